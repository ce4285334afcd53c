/*
 * A persistent singleton hub. The first instance keeps its object across scene loads and loads
 * saved data, and later copies destroy themselves. It holds the Data, ads, GUI and web config
 * components that other scripts reach through Instance, plus static selection state (bat, pitcher,
 * phase) that survives scene changes. Start applies the saved sound settings, then fetches the web
 * config and shows the title web view in its callback. It also wraps scene loading, leaderboard
 * reporting, screenshot sharing and localized bat names.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.IO;

public class AppManager : MonoBehaviour {

	public enum GamePhase {
		Title,
		FREEBatSelect,
		VSEnemySelect,
		FREEGame,
		VSGame,
		Gacha
	}

	public static int selectedBatNum;
	public static int selectedPitcherNum;
	public static GamePhase currentGamePhase;

	protected static AppManager instance;
	public static AppManager Instance {
		get {
			if (instance == null) {
				// The instance is looked up lazily; it stays null while no AppManager exists, and
				// the lookup repeats on every access until one does.
				instance = (AppManager)FindObjectOfType (typeof(AppManager));
			}
			return instance;
		}
	}

	public Data data;
	public AdsManager ads;
	public GUIController gui;
	public WebConfig webConfig;
	public float fRateWasabiBonus = 1f;

	public WebView webViewTitle = new WebView ();
	public WebView webViewGameEnd = new WebView ();

	private const string LeaderboardID = "homerun_free_score";
	private const string ScreenshotFile = "screenshot.png";

	private static readonly string[] batNamesJP = {
		"木のバット", "竹のバット", "金属バット", "ロングバット", "わさびバット",
		"ゴールドバット", "ダイヤバット", "伝説のバット", "宇宙バット"
	};
	private static readonly string[] batNamesEN = {
		"Wooden Bat", "Bamboo Bat", "Metal Bat", "Long Bat", "Wasabi Bat",
		"Gold Bat", "Diamond Bat", "Legendary Bat", "Cosmic Bat"
	};

	void Awake(){
		if (Instance != this) {
			// A duplicate from a reloaded title scene removes itself and returns before loading
			// data a second time.
			Destroy (gameObject);
			return;
		}
		DontDestroyOnLoad (gameObject);
		data.LoadData ();
	}

	void Start(){
		SoundManager sm = SoundManager.Instance;
		// A stored 0 means on, so seOff = 0 turns sound effects on.
		sm.ChangeSEOnOff (data.seOff == 0);
		sm.ChangeBGMOnOff (data.bgmOff == 0);
		LoadWebConfig (ShowWebViewForTitle);
	}

	public void LoadWebConfig(System.Action callback){
		StartCoroutine (webConfig.ConnectConfigFile (callback));
	}

	public void LoadScene(string sceneName){
		SceneManager.LoadScene (sceneName);
	}

	public void InitWebViewForGameEnd(){
		webViewGameEnd.Load (webConfig.urlForNativeAd);
		webViewGameEnd.SetVisibility (false);
	}

	public void ShowWebViewForGameEnd(){
		webViewGameEnd.SetVisibility (true);
	}

	public void HideWebViewForGameEnd(){
		webViewGameEnd.SetVisibility (false);
	}

	public void ShowWebViewForTitle(){
		// An empty URL skips the title web view entirely.
		if (webConfig.MyAdTitleHeaderURL != string.Empty) {
			webViewTitle.Load (webConfig.MyAdTitleHeaderURL);
			webViewTitle.SetVisibility (true);
		}
	}

	public void HideWebViewForTitle(){
		webViewTitle.SetVisibility (false);
	}

	public void SendRankingScoreGameEnd(int score){
		Social.ReportScore (score, LeaderboardID, success => Debug.Log ("ReportScore " + score + " : " + success));
	}

	public void SendRankingScoreButton(int score){
		SendRankingScoreGameEnd (score);
		Social.ShowLeaderboardUI ();
	}

	public IEnumerator PostTwitterScreenshot(){
		return PostScreenshot ("Twitter");
	}

	public IEnumerator PostFBScreenshot(){
		return PostScreenshot ("Facebook");
	}

	IEnumerator PostScreenshot(string service){
		// The capture is taken at the end of a frame, and the second wait gives it time to be
		// written before its path is used.
		yield return new WaitForEndOfFrame ();
		ScreenCapture.CaptureScreenshot (ScreenshotFile);
		yield return new WaitForEndOfFrame ();

		// A missing shareFormat falls back to "{0}", so a score of 120 posts as "120" followed by
		// a space and shareURL.
		string text = string.Format (webConfig.shareFormat ?? "{0}", data.latestScore) + " " + webConfig.shareURL;
		ShareSheet.Post (service, text, Path.Combine (Application.persistentDataPath, ScreenshotFile));
	}

	public string GetBatNames(int n){
		// A Japanese system language picks the Japanese names; n must be 0-8 for either list.
		string[] names = (Application.systemLanguage == SystemLanguage.Japanese) ? batNamesJP : batNamesEN;
		return names [n];
	}
}
