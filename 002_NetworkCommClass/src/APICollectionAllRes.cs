/*
 * Holds collection data as three lists in one Field: collection definitions, reward results and
 * units. Each Collection carries one reward's type, id and count, and its unit_ids arrive as a
 * single string rather than a list.
 */
using UnityEngine;
using System.Collections.Generic;

public class APICollectionAllRes : APIResponse
{
	public List<Field> field;

	public class Field
	{
		public List<Collection> collection;
		public List<RewardResult> reward_result;
		public List<UnitList> unit_list;

		public class Collection
		{
			public int id;
			public string image_url;
			public string title;
			public string unit_ids;
			public int reward_id;
			public int reward_count;
			public string reward_type;
		}

		public class RewardResult
		{
			public int collection_id;
			public int reward;
		}

		public class UnitList
		{
			public int unit_id;
		}
	}
}
