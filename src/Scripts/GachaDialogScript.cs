/*
 * Runs a coin-paid roulette draw and its result dialog. StartGacha takes 500 coins and starts the
 * Gacha coroutine. The coroutine fades the panels, spins the roulette, draws a weighted result
 * with CalculateGacha and waits for the roulette's stop event through flagRouletteStop. It then
 * adds the item, refreshes buttons, item displays and coin text, and shows dialog 1. DeleteDialog
 * closes any active dialogs, fades the end panel and destroys this object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using UnityEngine.UI;

public class GachaDialogScript : MonoBehaviour {

	public GUIDialog[] myDialogs;
	public GameObject panelGacha;

	public CanvasGroup groupPanelStop;
	public CanvasGroup groupPanelEnd;
	public CanvasGroup groupImageBG;
	public Button buttonRouletteStop;

	
	public Button[] buttonGacha;
	public Text textCoin;

	public GameObject panelCoinReturn;

	bool flagRouletteStop;

	// Use this for initialization
	void Start () {
		SetButtonInteractable ();
	}
	
	// Update is called once per frame
	void Update () {

	  


	}

	/// <summary>
	/// Buttons are hidden rather than disabled; exactly 500 coins keeps them shown, since the test
	/// is strictly below 500.
	/// </summary>
	void SetButtonInteractable(){
	
		int coin = GetCoin ();
		bool flag = coin < 500;

		for(int i = 0; i < buttonGacha.Length ; i++){
	
			if(flag){
			
			   //coin不足時、ボタン無効
				buttonGacha[i].gameObject.SetActive(false);
			}
			else{
				
				buttonGacha[i].gameObject.SetActive(true);
	
			}
			
			
		}


	}
	public void StartGacha(){
	
		panelGacha.SetActive (true);
		
		AppManager.Instance.data.UseCoin (500);
		
		GameObject.FindWithTag ("GameController").SendMessage ("SetAllText");
		
		StartCoroutine (Gacha());
		
		AppManager.Instance.HideWebViewForTitle();
		
		SoundManager.Instance.PlaySE (0);

	}
	
	IEnumerator Gacha(){
		
		groupPanelEnd.blocksRaycasts = false;
		groupPanelStop.blocksRaycasts = true;
		
		// Alpha drops about 3 per second, so a full fade from 1 takes roughly a third of a second;
		// the background follows the same value.
		while(groupPanelEnd.alpha > 0.0f){
		
			groupPanelEnd.alpha -= Time.deltaTime * 3.0f;
			groupImageBG.alpha = groupPanelEnd.alpha;
			yield return new WaitForEndOfFrame();
		}
		
		SoundManager.Instance.PlayBGM (2);
		
		CloseDialog (0);
		
		AppManager.currentGamePhase = AppManager.GamePhase.Gacha;
		GameObject.FindWithTag ("GameController").SendMessage ("ShowGachaUIPanel");
		
		yield return new WaitForSeconds (0.5f);
		
		RouletteController rc = GameObject.FindWithTag ("Roulette").GetComponent<RouletteController> ();
		
		AppManager am = AppManager.Instance;
		
		int i;
		
		GameObject[] items = rc.GetRouletteItems ();
		
		// Each roulette item whose batData entry is above zero gets ChangeMatDisplayed; batData
		// needs at least as many entries as there are items.
		for (i = 0; i < items.Length; i++) {
		
			
			
			bool flag = am.data.batData [i] > 0;
			
			if(flag)
			items [i].BroadcastMessage ("ChangeMatDisplayed");
			
			
		}
		
		int randomInt = CalculateGacha ();
		
		Debug.Log ("Get Item num :" + randomInt.ToString ());
		yield return new WaitForSeconds (0.3f);
		
		rc.RouletteStart ();
		
		
		flagRouletteStop = false;
		// StopRoulette only catches a stop event raised during the 0.4 second spin below.
		rc.RouletteStopEvent.AddListener (StopRoulette);
		
		
		yield return new WaitForSeconds (0.4f);
		
		
		rc.RouletteStop (randomInt);
		// After RouletteStop the listeners are replaced by a delegate that sets the same flag, so
		// the wait loop ends once the roulette reports its stop.
		rc.RouletteStopEvent.RemoveAllListeners ();
		
		rc.RouletteStopEvent.AddListener (delegate
		                                                            {
			
			flagRouletteStop = true;
			
		});
		
		while(!flagRouletteStop){
		
			   yield return new WaitForEndOfFrame();
		
	    }
		
		// The count is raised before the second pass, so an item that has just reached one is
		// included; items already above zero receive the message again.
		am.data.AddBatt (randomInt);
		SetButtonInteractable();
		
		for (i= 0; i < items.Length; i++) {
			
			bool flag = am.data.batData [i] > 0;
			
			if(flag)
			items [i].BroadcastMessage ("ChangeMatDisplayed");
			
		}
		
		
		textCoin.text = AppManager.Instance.data.coinData.ToString ("0,#");
		
		yield return new WaitForSeconds (0.5f);
		
		// The loop ends when the stop panel reaches zero; the end panel and background keep
		// falling in the same steps.
		while(groupPanelStop.alpha > 0.0f ){
			
			groupPanelEnd.alpha -= Time.deltaTime * 3.0f;
			groupImageBG.alpha = groupPanelEnd.alpha;
			groupPanelStop.alpha -= Time.deltaTime * 3.0f;
			yield return new WaitForEndOfFrame();
			
		}
		SoundManager.Instance.StopBGM ();
		yield return new WaitForSeconds (0.5f);
		
		SoundManager.Instance.PlaySE (14);
		string batName = am.GetBatNames (randomInt);
		int lv = am.data.batData [randomInt];
		
		SetTextLevel (1, lv);
		
		SetText (1, batName);
		
		ShowDialog (1);
		
		
		groupPanelStop.blocksRaycasts = false;
		
		yield return new WaitForSeconds(1.0f);
		
		while (groupPanelEnd.alpha < 1.0f) {
		
			groupPanelEnd.alpha += Time.deltaTime * 3.0f;
			groupImageBG.alpha = groupPanelEnd.alpha;
			yield return new WaitForEndOfFrame();
		}    
		
		// Input is blocked by the end panel only once its fade-in is complete.
		groupPanelEnd.blocksRaycasts = true;

		

	}

	public void PlaySEButtonON(){
	
		SoundManager.Instance.PlaySE (0);
	}
	public void PlaySEButtonReturn(){
	
		SoundManager.Instance.PlaySE (1);
	}
	
	public void StopRoulette(){
		flagRouletteStop = true;
		Debug.Log ("flagRouletteStop = true");
		
	}



    
	public void ShowDialog(int n){
		myDialogs [n].ShowDialog ();
	}
	
	public void CloseDialog(int n){
		myDialogs [n].CloseDialogDontDestroy();
	}
	
	public void SetText(int n, string text){
		myDialogs [n].textMessage.text = text;
	}
	
	public void SetTextLevel(int n, int level){
		myDialogs [n].SetTextLevel (level);
	}
	
	public void DeleteDialog(){
		
		StartCoroutine (DeleteCanvas ());
	}
	
	public void ChangeTitleUI(){
	
		AppManager.Instance.ShowWebViewForTitle();
		GameObject.FindWithTag ("GameController").SendMessage ("EndGachaUIPanel");
	}
	
	IEnumerator DeleteCanvas(){

		foreach (GUIDialog dialog in myDialogs) {
		
			if(dialog.isActiveAndEnabled){
		
			   dialog.CloseDialog();
			}

		}

		while (groupPanelEnd.alpha > 0.0f) {

			groupPanelEnd.alpha -= Time.deltaTime * 3.0f;
			yield return new WaitForEndOfFrame();
		}    

		yield return new WaitForSeconds (0.4f);

		Destroy(this.gameObject);
	}
	

	int GetCoin(){
	
		return AppManager.Instance.data.coinData;
	}

	int CalculateGacha(){

		int resultNum = 0;
		// Base weights for the nine items sum to 96. Each weight is scaled by 1 - 0.5 * n / 99,
		// where n is the owned count, then truncated. For example, weight 30 with n = 99 becomes
		// 15, and weight 3 with n = 50 becomes 2.24, which truncates to 2.
		int[] useList = new int[] {30, 20, 10, 10, 9, 7, 5, 3, 2};
		
		for (int i = 0; i < useList.Length; i++) {
								
			int n = AppManager.Instance.data.batData[i];
			float f = useList[i];
			f *= 1.0f - 0.5f * (float)n /99.0f;
			useList[i] = (int)f;


		}
		
		int sum = 0;
		for (int i = 0; i < useList.Length; i++)
			sum += useList[i];
		// Random.Range on ints excludes sum. The walk returns the first index whose running total
		// exceeds the roll; with base weights, a roll of 45 passes 30 and stops at 50, giving
		// index 1. If every weight is zero, the roll is 0, the loop finds nothing and 0 is
		// returned.
		int randomNum = UnityEngine.Random.Range(0, sum);
		
		for (int i = 0; i < useList.Length; i++)
		{
			resultNum += useList[i];
			if (randomNum < resultNum)
				return i;
		}
		return 0;

	}
}
