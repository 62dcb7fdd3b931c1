/*
 * Pairs a debug mode number and its long and short names with a parameterless callback.
 */
using System;

namespace Abi_2_Library.Visualizer
{
    public delegate void DebugModeFunc();

    /// <summary>
    /// 自作可視化プラグインで利用するデバッグ情報
    /// </summary>
    public struct DebugModeInfo
    {
        public int DebugMode;
        public string LongName;
        public string ShortName;
        public DebugModeFunc Func;
    }
}
