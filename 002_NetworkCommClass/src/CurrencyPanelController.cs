/*
 * Closes the panel by deactivating its own GameObject rather than destroying it.
 */
using UnityEngine;

public class CurrencyPanelController : MonoBehaviour
{
	public void ClosePanel()
	{
		gameObject.SetActive( false );
	}
}
