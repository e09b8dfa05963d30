/*
 * Lists asset bundles, each given as a path with an int version.
 */
using UnityEngine;
using System.Collections.Generic;

public class APIAssetbundleAllRes : APIResponse
{
	public List<Field> field;

	public class Field
	{
		public int version;
		public string path;
	}
}
