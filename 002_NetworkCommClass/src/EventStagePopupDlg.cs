/*
 * Lists event stages. Start requests event_stage_all/, and an OK answer builds one grid row per
 * event, wiring each row's detail and site buttons back to this dialog. The detail button stores
 * the chosen event id globally, closes this dialog without animation and loads the event stage
 * scene. The site button only stores the id.
 */
using UnityEngine;

public class EventStagePopupDlg : DialogBase
{
  public GameObject itemPrefab_;
  public GameObject emptyPrefab_;
  public UIGrid grid_;

  public override void Start()
  {
    base.Start();

    RequestEventStageAll();
  }

  private void RequestEventStageAll()
  {
    APIEventStageAllReq req = new APIEventStageAllReq();
    NetworkProcesser.SendProcess( "event_stage_all/" , req , this.ResponsEvenStageAll );
  }

  private void ResponsEvenStageAll( WWW respons )
  {
    APIEventStageAllRes res = NetworkProcesser.RecvProcess<APIEventStageAllRes>( respons );

    if ( res.result == (int)ResponseCode.OK )
    {
      Init( res.field );
    }
  }

  public void Init( System.Collections.Generic.List< APIEventStageAllRes.Field > itemList )
  {
    int num = 0;
    foreach ( APIEventStageAllRes.Field item in itemList )
    {
      var child = NGUITools.AddChild( grid_.gameObject, itemPrefab_ );
      child.GetComponent<EventStagePopupItem>().InitItem( item );
      child.GetComponent<EventStagePopupItem>().OnDetailButton_ += this.OnEventStageDetail;
      child.GetComponent<EventStagePopupItem>().OnSiteButton_ += this.OnEventStageSite;
      num++;
      Debug.Log( num );
    }

    // When there are fewer than two events, one empty placeholder row is added.
    if ( num < 2 )
    {
      var child = NGUITools.AddChild( grid_.gameObject, emptyPrefab_ );
    }

    // Asks the grid to lay out the newly added rows.
    grid_.repositionNow = true;
  }

  /// <summary>
  /// イベントボタンをクリックした時にイベントIdを渡します
  /// </summary>
  /// <param name="id">Identifier.</param>
  public void OnEventStageDetail( int id )
  {
    GlobalSceneDataManager.Instance.selectEventId_ = id;
    // Closing without animation destroys the dialog at once, before the scene load begins.
    this.Close( false );

    SceneManager.Instance.LoadScene( Define.SceneIndex.EVENT_STAGE_SCENE, false, 0.3f, 0.0f );
  }

  public void OnEventStageSite( int id )
  {
    GlobalSceneDataManager.Instance.selectEventId_ = id;
  }
}
