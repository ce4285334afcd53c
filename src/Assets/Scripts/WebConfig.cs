/*
 * Downloads a JSON ad and sharing configuration and exposes its values as read-only properties.
 * Awake picks the language from the system setting and creates the ad-order table;
 * ConnectConfigFile, run as a coroutine, fetches the file, reads each value under a key carrying
 * JP or EN, and then invokes the caller's callback. GetAdOrderArray serves the comma-split ad
 * network lists by screen key, with a one-entry default when nothing was loaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Boomlagoon.JSON;

public class WebConfig : MonoBehaviour
{
	public bool loading{ get; private set; }
	public bool loaded{ get; private set;}
	public bool error{ get; private set;}
	public string shareFormat{ get; private set; }
	public string shareURL{ get; private set; }
	public int lanucherPopupRate{ get; private set; }
	public int insteRateEnd{ get; private set; }
	public int RewardRatio{ get; private set; }

	public int RewardInterval{ get; private set;}
	public bool isJP {
		get;
		private set;
	}
	public string MyAdTitleHeaderURL {
		get;
		private set;
	}

	public int iRewardRatio {
		get;
		private set;
	}

	public int iRewardInterval {
		get;
		private set;
	}
	public string sRewardCoin {
		get;
		private set; 
	}
	public string urlForNativeAd{ get; private set;}

	private const string DefaultAdnetworkID = "6";


	[HideInInspector]
	public string[] rewardCoinsMinMax;

	//AdOrder
	private Dictionary<string,string[]> adOrderDictionary;

	private string [] RewardHint;

	private const string ConfigURL = "https://adconfig.example/adorder/5091A.txt";

	// Callback
	private System.Action callbackConfigLoaded;

	/// <summary>
	/// isJP is only set true here, so every other system language reads the EN keys.
	/// </summary>
	public void Awake(){
		MyAdTitleHeaderURL = string.Empty;
		urlForNativeAd = string.Empty;
		if (Application.systemLanguage == SystemLanguage.Japanese) {
			isJP = true;
		}
		adOrderDictionary = new Dictionary<string, string[]> ();

	}

	//Connection to the web
	public IEnumerator ConnectConfigFile(System.Action callback)
	{
		Debug.Log ("ConnectConfigFile");
		// The callback is stored before the busy check, so a call made during a download returns
		// at once but replaces the callback that the running download will invoke.
		callbackConfigLoaded = callback;
		if(loading)
		{
			yield break;
		}
		loading = true;

		WWW www = new WWW (ConfigURL);
		yield return www;
		// A network error or an unparsable body both leave json null and set error.
		JSONObject json = (www.error == null) ? JSONObject.Parse(www.text) : null;
		if (json == null) {
			Debug.Log ("ConnectConfigFile Error:" + www.error);
			error = true;
		} else {
			Debug.Log ("Connected ConfigFile");

			//Json Obj
			string langMark = (isJP)?"JP":"EN";



			// Keys are built by inserting the language mark, e.g. "SHARE URL EN" or "AD ORDER JP
			// TITLE".
			shareFormat = json.GetString ("SHARE FORMAT " + langMark);
			Debug.Log ("shareFormat:" + shareFormat);

			shareURL = json.GetString ("SHARE URL " + langMark) ;
			Debug.Log ("shareURL:" + shareURL);

			MyAdTitleHeaderURL = json.GetString ("MYAD TITLE HEADER URL " + langMark);
			Debug.Log ("MyAdTitleHeaderURL :" + MyAdTitleHeaderURL);



			string s = string.Empty;
			s = json.GetString ("AD ORDER "+ langMark + " TITLE");
			Debug.Log ("adOrderTitle:" + s);
			// Each ad order is kept as a string array, e.g. "3,1" becomes ["3","1"].
			adOrderDictionary["TITLE"] = s.Split (new char[]{ ',' });

			s = json.GetString ("AD ORDER "+ langMark + " SELECT");
			Debug.Log ("adOrderSelect:" + s);
			adOrderDictionary["SELECT"] = s.Split (new char[]{ ',' });

			s = json.GetString ("AD ORDER "+ langMark + " GAME");
			Debug.Log ("adOrderGame:" + s);
			adOrderDictionary["GAME"] = s.Split (new char[]{ ',' });

			s = json.GetString ("AD ORDER "+ langMark + " PAUSE");
			Debug.Log ("adOrderPause:" + s);
			adOrderDictionary["PAUSE"] = s.Split (new char[]{ ',' });

			s = json.GetString ("AD ORDER "+ langMark + " END");
			Debug.Log ("adOrderEnd:" + s);
			adOrderDictionary["END"] = s.Split (new char[]{ ',' });

			s = json.GetString ("AD ORDER "+ langMark + " INSTE");
			Debug.Log ("adOrderInste:" + s);
			adOrderDictionary["INSTE"] = s.Split (new char[]{ ',' });

			// GetNumber gives a double; the int cast drops any fraction.
			insteRateEnd = (int)json.GetNumber ("INSTE RATE " + langMark +" GAMEEND");
			Debug.Log ("insteRateEnd:"+ insteRateEnd.ToString ());

			lanucherPopupRate = (int)json.GetNumber ("AD LAUNCH POPUP RATE " + langMark);
			Debug.Log ("launchPopUpRate:"+ lanucherPopupRate.ToString ());



			if (isJP) {
				iRewardRatio = (int)json.GetNumber ("REWARD RATIO JP");
			} else {
				iRewardRatio = (int)json.GetNumber ("REWARD RATIO EN");
			}
			Debug.Log ("iRewardRatio:" + iRewardRatio.ToString ());

			if (isJP) {
				iRewardInterval = (int)json.GetNumber ("REWARD INTERVAL JP");
			} else {
				iRewardInterval = (int)json.GetNumber ("REWARD INTERVAL EN");
			}
			Debug.Log ("iRewardInterval:" + iRewardInterval.ToString ());

			if (isJP) {
				sRewardCoin = json.GetString ("REWARD COIN JP");
			} else {
				sRewardCoin = json.GetString ("REWARD COIN EN");
			}
			Debug.Log ("sRewardCoin:" + sRewardCoin);
			// The split does not check how many entries come back.
			rewardCoinsMinMax = sRewardCoin.Split (new char[]{ ',' });

			urlForNativeAd = json.GetString ("URL NATIVE AD " + langMark);
			Debug.Log ("urlForNativeAd :" + urlForNativeAd);


		}
		// Set even after an error, and the callback still runs, so callers must check error.
		loaded = true;
		loading = false;

		callbackConfigLoaded ();
	}

	/// <summary>
	/// Returns the stored array for TITLE, SELECT, GAME, PAUSE, END or INSTE, or a new one-element
	/// array holding DefaultAdnetworkID when the key is absent, as before a successful load.
	/// </summary>
	public string[] GetAdOrderArray(string key){
		if (!adOrderDictionary.ContainsKey (key)) {
			Debug.Log ("Key is not found, return default");
			return new string[]{ DefaultAdnetworkID };
		}
		string[] orderArray = adOrderDictionary [key];
		if (orderArray == null) {
			return new string[]{ DefaultAdnetworkID };
		}
		return orderArray;

	}
}
