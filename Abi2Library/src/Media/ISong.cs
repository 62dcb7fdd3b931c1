using System;

namespace Abi_2_Library.Media
{
    /// <summary>
    /// 曲を再生するのに足る最低限の情報
    /// </summary>
    public interface ISong
    {
        /// <summary>
        /// 再生時間
        /// </summary>
        TimeSpan Duration { get; }
        /// <summary>
        /// 曲名
        /// </summary>
        string Name { get; }
    }
}
