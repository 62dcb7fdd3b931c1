using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Hound.UI
{
    /// <summary>
    /// ボタンに適用するキーフレームのプリセットの列挙子
    /// </summary>
    public enum NamedFramePresetType
    {
        /// <summary>Normal</summary>
        Normal = 0,

        /// <summary>Push</summary>
        Push = 1,

        /// <summary>Press</summary>
        Press = 2,

        /// <summary>InFocus</summary>
        InFocus = 3,

        /// <summary>Focus</summary>
        Focus = 4,

        /// <summary>OutFocus</summary>
        OutFocus = 5,

        /// <summary>Disable</summary>
        Disable = 6,

        /// <summary>TransFrom</summary>
        TransFrom = 7,

        /// <summary>TransTo</summary>
        TransTo = 8,

        /// <summary>TransBackFrom</summary>
        TransBackFrom = 9,

        /// <summary>TransBackTo</summary>
        TransBackTo = 10,
    } // public enum NamedFramePresetType
}
