/*
 * Bundles a stage's event, SEP and score definition arrays together.
 */
namespace Abi_2_Library.Stage
{
    public class StageEventList
    {
        public StageEvent[] EventList;
        public SepDefinition[] SepList;
        public ScoreDefinition[] ScoreList;
    }
}
