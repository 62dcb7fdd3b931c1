/*
 * Playback states MediaPlayer reports, mirrored from XNA's player state changes.
 */
namespace Abi_2_Library.Media
{
    /// <summary>
    /// メディア状態
    /// </summary>
    public enum MediaState
    {
        Paused = 0, Playing = 1, Stopped = 2
    }
}
