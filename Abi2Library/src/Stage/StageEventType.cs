/*
 * Kinds of event a stage can contain, matching the credit stage's.
 */
namespace Abi_2_Library.Stage
{
    /// <summary>
    /// ステージのイベント
    /// </summary>
    public enum StageEventType
    {
        Tempo = 0, Score = 1, Sep = 2, WireColor = 3
    }
}
