/*
 * Holds one gacha entry's values as plain public fields, with no logic.
 */
using UnityEngine;

public class GachaInfo {
	public int id_;
	public string name_;
	public int coin_;
	public int seal_;
	public int count_;
	public string description_;
	public string image_url_;
	public bool bEvent;
}
