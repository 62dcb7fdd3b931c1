/*
 * Selects which song sources MediaPlayer.FindSongs searches: content, library, or both.
 */
namespace Abi_2_Library.Media
{
    /// <summary>
    /// 曲の検索方法
    /// </summary>
    public enum FindTargetType
    {
        Local = 0, Extention = 1, All = 2
    }
}
