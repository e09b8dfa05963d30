/*
 * Returns notices as an id with an image URL and a content URL.
 */
using UnityEngine;
using System.Collections.Generic;

public class APINoticeAllRes : APIResponse
{
	public List<Field> field;

	public class Field
	{
		public int id;
		public string image_url;
		public string content_url;
	}
}
