/*
 * Holds the notice list across scenes and remembers which notices the player chose not to see
 * today. AddNotice stores a notice unless a saved skip mark carries today's date. ImageDownload
 * then fetches each notice's image in list order. NoticeMain reads the head notice, removes
 * notices as they close and saves skip marks through SetNoSeeToday.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class NoticeManager : Singleton<NoticeManager> {
	public class SawNotice{
		public int id_;
		public string date_;
	}

	public delegate void DownloadCallback(string eventMsg);

	private DownloadCallback dlCallback_;

	private List<NoticeData> noticeList_;
	private DataSaveManager noSeeTodayDataSave_;

	protected override void OnAwake(){
		DontDestroyOnLoad(this);

		noticeList_ = new List<NoticeData>();
		noSeeTodayDataSave_ = new DataSaveManager("NoticeFlag");
		noSeeTodayDataSave_.Load();
	}

	public void AddNotice(int id, string imageUrl, string contentUrl){
		SawNotice sawNotice = new SawNotice();
		// Looks up a skip mark saved under the notice id; a null result means none was saved.
		noSeeTodayDataSave_.GetData(id + "", out sawNotice, null);

		if(sawNotice != null){
			DateTime saveTime = DateTime.Parse(sawNotice.date_);
			// Both dates are parsed from yyyy-MM-dd strings, so the difference counts whole days.
			// A mark from today gives 0 and the notice is dropped.
			DateTime todayTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd"));
			TimeSpan dayDiff = saveTime - todayTime;
			if(dayDiff.Days == 0){
				return;
			}
		}

		NoticeData notice = new NoticeData();
		notice.id_ = id;
		notice.imageUrl_ = imageUrl;
		notice.contentUrl_ = contentUrl;
		noticeList_.Add(notice);
	}

	public void ImageDownload(DownloadCallback callback){
		dlCallback_ = callback;
		StartCoroutine(DownLoad());
	}

	private	IEnumerator DownLoad(){
		bool bError = false;
		for(int i = 0 ; i < noticeList_.Count; ++i){
			CLog.Log("Notice Image Download : " + noticeList_[i].imageUrl_, CLog.LEVEL.NORMAL);
			string time = "" + DateTime.Now.Ticks;
			// The tick count appended as a query makes each request URL distinct.
			WWW imageWWW = new WWW(noticeList_[i].imageUrl_ + "?" + time);
			yield return imageWWW;
			
			// With a callback set, the first failure reports Error once, stops the loop and
			// suppresses Complete. Otherwise the failed notice keeps no image and the loop goes
			// on.
			if(imageWWW.error != null){
				if(dlCallback_ != null){
					CLog.Log("Download Error: " + noticeList_[i].imageUrl_ + " - " + imageWWW.error, CLog.LEVEL.WARNING);
					dlCallback_("Error");
					bError = true;
					break;
				}
			}else{
				noticeList_[i].image_ = imageWWW.texture;
			}
		}
		if(!bError && dlCallback_ != null){
			dlCallback_("Complete");
		}
	}

	public NoticeData GetEffectiveHeadNotice(){
		if(noticeList_.Count > 0){
			return noticeList_[0];
		}
		return null;
	}

	public NoticeData GetNotice(int id){
		for(int i = 0; i < noticeList_.Count; ++i){
			if(noticeList_[i].id_ == id){
				return noticeList_[i];
			}
		}
		return null;
	}

	public int GetNoticeCount(){
		return noticeList_.Count;
	}

	public void RemoveNotice(int id){
		for(int i = 0; i < noticeList_.Count; ++i){
			if(noticeList_[i].id_ == id){
				noticeList_.Remove(noticeList_[i]);
				return;
			}
		}
	}

	public void SetNoSeeToday(int id){
		SawNotice sawNotice = new SawNotice();
		sawNotice.id_ = id;
		// Only the date is stored, so the mark stops matching once the local day changes.
		sawNotice.date_ = DateTime.Today.ToString("yyyy-MM-dd");
		noSeeTodayDataSave_.AddData(id + "", sawNotice);
		noSeeTodayDataSave_.Save();
	}
}
