/*
 * Describes the credit stage list as nested settable properties: a group list that holds groups,
 * each of which names its stages as strings.
 */
using System.Collections.Generic;

namespace Abi_2_Library.Credit
{
    public class CreditStageList
    {
        public CreditGroupList GroupList { get; set; }
    }

    public class CreditGroupList 
    {
        public List<CreditGroup> Group { get; set; }
    }
    public class CreditGroup 
    {
        public List<string> Stage { get; set; }
    }
}
