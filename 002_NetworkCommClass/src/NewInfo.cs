/*
 * Keeps a list of string ids, each with a flag saying whether it is still new. AddData adds an
 * unknown id flagged new and ignores ids already present, so an id already marked seen stays seen.
 * IdentifyData clears the flag, and IsNew reports whether any entry is still flagged. All lookups
 * use FindData's linear scan, and the List setter replaces the whole list, as NewMarkManager does
 * when loading.
 */
using UnityEngine;
using System.Collections.Generic;

public class NewInfo
{
	public class Data
	{
		public string id_ = default(string);
		public bool bNew_ = false;
	};
	private List<Data> list_ = new List<Data>();

	public List<Data> List{set{list_=value;}get{return list_;}}
	
	public void AddData(string id)
	{
		int index = FindData(id);
		if(index == -1)
		{
			Data temp = new Data();
			temp.id_ = id;
			temp.bNew_ = true;
			list_.Add(temp);
		}
	}
	
	public void IdentifyData(string id)
	{
		int index = FindData(id);
		if(index == -1)
			return;
		
		list_[index].bNew_ = false;
	}
	
	public void IdentifyDataAll()
	{
		for(int i=0; i<list_.Count; ++i)
			IdentifyData(list_[i].id_);
	}
	
	public bool IsNewById(string id)
	{
		int index = FindData(id);
		if(index != -1)
			return list_[index].bNew_ ;
		else
			return false;
	}
	
	public bool IsNew()
	{
		for(int i=0; i<list_.Count; ++i)
		{
			if(list_[i].bNew_)
				return true;
		}
		
		return false;
	}
	
	public bool IsContainId(string id)
	{
		int index = FindData(id);
		if(index != -1)
			return true;
		else
			return false;
	}
	
	public void DeleteData(string id)
	{
		int index = FindData(id);
		if(index != -1)
			list_.Remove(list_[index]);
	}
	
	public void ClearData()
	{
		list_.Clear();
	}
	
	/// <summary>
	/// Returns the first matching index, or -1 when the id is absent. String == compares by value.
	/// </summary>
	private int FindData(string id)
	{
		int retVal = -1;
		for(int i=0; i<list_.Count; ++i)
		{
			if(list_[i].id_ == id)
			{
				retVal = i;
				break;
			}
		}
		return retVal;
	}
}
