/*
 * Sealed exception type derived from ExternalException; its three constructors pass an optional
 * message and inner exception straight to the base class.
 */
using System;
using System.Runtime.InteropServices;

namespace Abi_2_Library.Media
{
    /// <summary>
    /// MediaPlayerの再生状態がMediaState.StoppedまたはMediaState.PausedでMediaPlayer.Stop()でないカレントソング操作メソッドを実行した際に投げられます。
    /// </summary>
    public sealed class NotControlException : System.Runtime.InteropServices.ExternalException
    {
        public NotControlException() : base() { }
        public NotControlException(string message) : base(message) { }
        public NotControlException(string message, Exception inner) : base(message, inner) { }
    }
}
