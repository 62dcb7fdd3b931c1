/*
 * Groups a credit stage's event, SEP and score definition arrays with the time at which its fade
 * starts.
 */
namespace Abi_2_Library.Credit
{
    public class CreditStageEventList
    {
        public CreditStageEvent[] EventList;
        public CreditSepDefinition[] SepList;
        public CreditScoreDefinition[] ScoreList;

        public float FadeStartTime;
    }
}
