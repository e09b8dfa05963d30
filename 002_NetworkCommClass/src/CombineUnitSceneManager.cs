/*
 * Shares the combine screen's panels and the currently pressed inventory item with other scripts,
 * and on Start hides the result panel and requests "event_all/". From a successful response
 * (result 0) it keeps the value of the field whose id is 21 as the combine event rate, which stays
 * 0 until then.
 */
using UnityEngine;

public class CombineUnitSceneManager : Singleton<CombineUnitSceneManager> {
    public CombineUnitMainPanel mainPanel;
    public CombineUnitContainer combineUnitContainer;
    public CombineResultPanel combineResultPanel;

    public InventoryUnitForCombine currentSelectInventoryUnitItem;
    public CombineAnimationController combineAnimationController;

    int combineEventRate = 0;

    public CombineUnitSceneManager() { }



    void Start() {
        combineResultPanel.gameObject.SetActive(false);
        RequestEventAll();
    }

    void RequestEventAll() {
        APIEventAllReq req = new APIEventAllReq();

        NetworkProcesser.SendProcess("event_all/", req, ResponsEventAll, true);
    }

    void ResponsEventAll(WWW respons) {
        var res = NetworkProcesser.RecvProcess<APIEventAllRes>(respons, null, true, true);
        if (res.result == 0) {
            foreach (var item in res.field) {
                // If several fields carry that id, the last one wins.
                if (item.id == 21) {
                    combineEventRate = item.value;
                }
            }
        }
    }

    public int GetCombineEventRate() {
        return combineEventRate;
    }
}
