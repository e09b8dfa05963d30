/*
 * Plain data holder for a notice's id and its image and content URLs.
 */
using UnityEngine;

public class NoticeData {
	public int id_;
	public string imageUrl_;
	public string contentUrl_;
	/// <summary>
	/// Starts null, and no code here fills it from imageUrl_.
	/// </summary>
	public Texture image_ = null;
}
