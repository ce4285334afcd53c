/*
 * Each call creates a new copy of the gacha or help dialog prefab and opens the dialog component
 * found on it, so repeated calls stack separate dialogs.
 */
using UnityEngine;

public class GUIController : MonoBehaviour {

	public GameObject prefabCanvasDialogHelp;
	private GameObject objDialogMessageCanvas;
	private GameObject objPanelDialogMessage;
	private GameObject objCanvssDialogAppPurchase;
	private GameObject objPanelDialogAppPurchase;
	public GameObject prefabCanvasDialogGacha;

	public void ShowDialogGacha(){
		var obj = Instantiate (prefabCanvasDialogGacha);


		GachaDialogScript m = obj.GetComponent<GachaDialogScript>();
		m.ShowDialog (0);
	}

	public void ShowDialogHelp(){
		
		var obj = Instantiate (prefabCanvasDialogHelp);

		GUIDialog m = obj.GetComponentInChildren<GUIDialog> ();
		m.ShowDialog ();
	}

}
