/*
 * Data shape for a stage list: a group list of groups, each holding stage names.
 */
using System.Collections.Generic;

namespace Abi_2_Library.Stage
{
	public class StageList
	{
		public GroupList GroupList { get; set; }
	}

	public class GroupList
	{
		public List<Group> Group { get; set; }
	}

	public class Group
	{
		public List<string> Stage { get; set; }
	}
}
