using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Hound.Scene
{
    /// <summary>
    /// シーンの状態を表現する列挙体
    /// </summary>
    public enum SceneState
    {
        /// <summary>未初期化</summary>
        Uninitialized = 0,
        /// <summary>初期化中（初期化開始時に設定する）</summary>
        Initializing = 1,
        /// <summary>初期化が終了し、更新できる状態</summary>
        Enable = 2,
        /// <summary>更新を禁止</summary>
        Disable = 3,
        /// <summary>終了開始時に設定する</summary>
        Exiting = 4,
        /// <summary>終了した状態</summary>
        Exited = 5,
    } // enum SceneState
} // namespace Hound.Scene
