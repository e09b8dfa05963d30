/*
 * Asks for confirmation in a Yes/No dialog, then destroys this button's parent row and makes the
 * grandparent UIGrid lay out again.
 */
using UnityEngine;

public class DeleteTempIdButton : MonoBehaviour {

    void OnClick()
    {
        Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", "Delete?", CallbackDelete, Dialog.Option.BLACK_MASK);
    }

    void CallbackDelete(string buttonId)
    {
        if(buttonId == "Yes")
        {
            UIGrid grid = transform.parent.parent.GetComponent<UIGrid>();
            Destroy(transform.parent.gameObject);
            grid.repositionNow = true;
        }
    }

}
