/*
 * Holds the player's saved game state in memory and writes each change back through two stores:
 * ZDatabase for sound settings, play and interstitial counters and the help flag, and
 * CryptoPlayerPrefs for coins, tickets, bat levels, stage progress, scores, the ads-free flag and
 * pending purchase receipts. LoadData must run first, since it creates the lists and dictionary
 * that the public methods index into. It takes one of three paths from two stored flags: seed
 * defaults, copy ZDatabase values into CryptoPlayerPrefs, or read CryptoPlayerPrefs. Most public
 * setters change one value and save the part they touched at once.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System;

public class Data : MonoBehaviour {

	//DataListKey
	private const string KeyDataSaved = "BBxWLrBY";
	private const string KeySubscrAlert = "xrn5eejp";
	private const string KeySEOff = "FKnUwNFS";
	private const string KeyBGMOff = "K0ai56I1n";
	private const string KeyPlayCount = "DabbYPmy";
	private const string KeyUserID = "JuA72RdZ";
	private const string KeyUserPW = "5T3JU9JJ";
	private const string KeyAdsFree = "NMjei38s";
	private const string KeyReceiptData = "Ieu3NBMq";
	private const string KeyInterstitialCount = "Oc7kInaawP";
	private const string KeyBatData = "In10ak5P";
	private const string KeyPitcherClearDataNormal = "Ub6aqjDK7K";
	private const string KeyPitcherClearDataStrong = "K9an32qq";
	private const string KeyVSBestScoreData = "a8oG7akFia";
	private const string KeyFreeBestScore = "Iz5ha32W";
	private const string KeyHomeRunBestDistance = "VxXn12a8ma";
	private const string KeyCoinData = "weRfan2mm";
	private const string KeyHelpOn = "LO4Inaa8a";
	private const string KeyNumOfTickets = "Afjkj3h2q";
	private const string KeyCrypted = "Cjij43ijta9";

	//public prop
	public int subscrAlert { private set; get; }
	public int seOff { private set; get; }
	public int bgmOff { private set; get; }
	public int playCount { private set; get; }
	public int adsFree { private set; get; }
	public Dictionary<string,string> receiptData  {get;private set;}
	public int showInterstitialCount { private set; get; }

	public List<int> batData { get; private set; }

	public List<int> pitcherClearDataNormal { get; private set; }
	public List<int> pitcherClearDataStrong { get; private set; }

	public List<int> vsBestScoreData { get; private set; }
	/// <summary>
	/// Plain public field that no load or save method here reads or writes.
	/// </summary>
	public int latestScore;
	public int freeBestScore { get; private set; }
	public int homerunBestDistance { get; private set; }
	public int coinData { get; private set; }

	public int helpOn { get; private set; }
	 
	public int tickets { get; private set; }
	/// <summary>
	/// Set to 1 by SaveDataAll; LoadData reads 0 as meaning nothing has yet been written to
	/// CryptoPlayerPrefs.
	/// </summary>
	private int crypted;

	public void LoadData(){
		// This flag comes from ZDatabase and crypted from CryptoPlayerPrefs; together they pick
		// the branch below.
		int _dataSaved = ZDatabase.ReadInt (KeyDataSaved, 0);
		// Fresh collections on every call, so a second LoadData drops in-memory receipts and lists
		// before reloading.
		receiptData = new Dictionary<string, string> ();
		batData = new List<int> ();
		pitcherClearDataNormal = new List<int> ();
		pitcherClearDataStrong = new List<int> ();
		vsBestScoreData = new List<int> ();
		crypted = (CryptoPlayerPrefs.HasKey (KeyCrypted)) ? CryptoPlayerPrefs.GetInt (KeyCrypted) : 0;
        //new data
		if (_dataSaved == 0 && crypted == 0) {
			// Neither flag is set, so defaults are seeded: each list gets nine zeros, then the
			// first bat and the first stage of both pitcher lists become 1, and tickets start at
			// 3.
			Debug.Log ("New Data");
	
			subscrAlert = 0;
			seOff = 0;
			bgmOff = 0;
			playCount = 0;
            adsFree = 0;
            showInterstitialCount = 0;
            
			//batdata
			CheckListLength (batData, 9);
			CheckListLength (pitcherClearDataNormal, 9);
			CheckListLength (vsBestScoreData, 9);
            CheckListLength(pitcherClearDataStrong, 9);

			batData [0] = 1;
			pitcherClearDataNormal [0] = 1;
            pitcherClearDataStrong[0] = 1;

			freeBestScore = 0;
			homerunBestDistance = 0;
			coinData = 0;

			helpOn = 0;

			tickets = 3;

			// Saving now sets crypted to 1, so the next launch takes the CryptoPlayerPrefs branch.
			SaveDataAll ();
		} else if (crypted == 0) {
			//no encrypted(old version)
			subscrAlert = ZDatabase.ReadInt (KeySubscrAlert,0);
			// Only ZDatabase holds values here; tickets default to 3 as in the new-data path.
			seOff = ZDatabase.ReadInt (KeySEOff,0);
			bgmOff = ZDatabase.ReadInt (KeyBGMOff,0);
			playCount = ZDatabase.ReadInt (KeyPlayCount,0);
			adsFree = ZDatabase.ReadInt (KeyAdsFree,0);
			showInterstitialCount = ZDatabase.ReadInt (KeyInterstitialCount, 0);

			var _receiptData = ZDatabase.ReadString (KeyReceiptData);
			LoadReceiptData (_receiptData);

			//batdata
			batData = GetString2List<int> (ZDatabase.ReadString (KeyBatData));
			pitcherClearDataNormal = GetString2List<int> (ZDatabase.ReadString (KeyPitcherClearDataNormal));
			pitcherClearDataStrong = GetString2List<int> (ZDatabase.ReadString (KeyPitcherClearDataStrong));
			vsBestScoreData = GetString2List<int> (ZDatabase.ReadString (KeyVSBestScoreData));

			freeBestScore = ZDatabase.ReadInt (KeyFreeBestScore, 0);
			homerunBestDistance = ZDatabase.ReadInt (KeyHomeRunBestDistance, 0);
			coinData = ZDatabase.ReadInt (KeyCoinData, 0);

			helpOn = ZDatabase.ReadInt (KeyHelpOn, 0);

			tickets = ZDatabase.ReadInt (KeyNumOfTickets, 3);

			// Rewrites every value into its usual store and sets crypted, so later launches read
			// from CryptoPlayerPrefs instead.
			SaveDataAll ();

		}else{
			//encrypted
			subscrAlert = ZDatabase.ReadInt (KeySubscrAlert,0);
			// Sound settings, counters and the help flag stay in ZDatabase even here; only the
			// values SaveDataAll sends to CryptoPlayerPrefs are read from it.
			seOff = ZDatabase.ReadInt (KeySEOff,0);
			bgmOff = ZDatabase.ReadInt (KeyBGMOff,0);
			playCount = ZDatabase.ReadInt (KeyPlayCount,0);
			adsFree = CryptoPlayerPrefs.GetInt (KeyAdsFree);
			showInterstitialCount = ZDatabase.ReadInt (KeyInterstitialCount, 0);
			var _receiptData = CryptoPlayerPrefs.GetString (KeyReceiptData);
			LoadReceiptData (_receiptData);

			//batdata
			batData = GetString2List<int> (CryptoPlayerPrefs.GetString (KeyBatData));
			pitcherClearDataNormal =  GetString2List<int> (CryptoPlayerPrefs.GetString (KeyPitcherClearDataNormal));
			pitcherClearDataStrong =  GetString2List<int> (CryptoPlayerPrefs.GetString (KeyPitcherClearDataStrong));
			vsBestScoreData = GetString2List<int> (CryptoPlayerPrefs.GetString (KeyVSBestScoreData));
			freeBestScore = CryptoPlayerPrefs.GetInt (KeyFreeBestScore);
			homerunBestDistance = CryptoPlayerPrefs.GetInt (KeyHomeRunBestDistance);
			coinData = CryptoPlayerPrefs.GetInt (KeyCoinData);

			helpOn = ZDatabase.ReadInt (KeyHelpOn, 0);

			tickets = CryptoPlayerPrefs.GetInt (KeyNumOfTickets);



		}
	}

	/// <summary>
	/// Writes the flags first, then every part through the same helpers the public setters call one
	/// at a time.
	/// </summary>
	private void SaveDataAll(){

		CryptoPlayerPrefs.SetInt (KeyCrypted, 1);

		CryptoPlayerPrefs.SetInt (KeyDataSaved, 1);

		ZDatabase.Write (KeyHelpOn, helpOn);

		SaveNonCryptoData ();

		SaveAdsFreeFlag();

		SaveReceiptDataCrypto ();

		SaveBattData();

        SavePitcherClearData ();

		SaveVSBestScoreData ();

		SaveFreeScore ();

		SaveHomeRunBestDisitance ();

		SaveCoinData ();

		SaveTicketData ();
	}

	/// <summary>
	/// All five ZDatabase values are written together, so SetSE, SetBGM, CountUpPlayCount and
	/// SetSubscrAlert each rewrite the other four too.
	/// </summary>
	private void SaveNonCryptoData(){
		ZDatabase.Write (KeySubscrAlert, subscrAlert);
		ZDatabase.Write (KeySEOff, seOff);
		ZDatabase.Write (KeyBGMOff, bgmOff);
		ZDatabase.Write (KeyPlayCount, playCount);
		ZDatabase.Write (KeyInterstitialCount, showInterstitialCount);
	}



	private void SaveAdsFreeFlag(){
		CryptoPlayerPrefs.SetInt (KeyAdsFree, adsFree);
	}

    private void SaveBattData()
    {
		string s = GetList2String (batData);
		CryptoPlayerPrefs.SetString (KeyBatData, s);
    }

    /// <summary>
    /// Both pitcher lists are saved together, whichever one changed.
    /// </summary>
    private void SavePitcherClearData()
    {
		string s = GetList2String(pitcherClearDataNormal);
		CryptoPlayerPrefs.SetString(KeyPitcherClearDataNormal, s);
		s = GetList2String(pitcherClearDataStrong);
		CryptoPlayerPrefs.SetString(KeyPitcherClearDataStrong, s);
    }

    private void SaveVSBestScoreData()
    {
		string s = GetList2String(vsBestScoreData);
		CryptoPlayerPrefs.SetString(KeyVSBestScoreData, s);
    }

    private void SaveFreeScore()
    {
		CryptoPlayerPrefs.SetInt (KeyFreeBestScore, freeBestScore);
    }

	private void SaveHomeRunBestDisitance(){
		CryptoPlayerPrefs.SetInt (KeyHomeRunBestDistance, homerunBestDistance);
	}

	private void SaveCoinData(){
		CryptoPlayerPrefs.SetInt (KeyCoinData, coinData);
	}

	private void SaveTicketData(){
		CryptoPlayerPrefs.SetInt (KeyNumOfTickets, tickets);
	}

	/// <summary>
	/// Joins elements with '/' and no trailing separator: {1,0,2} gives "1/0/2", and an empty array
	/// gives an empty string.
	/// </summary>
	private string GetArray2String<T>(T [] array ){
		StringBuilder str = new StringBuilder ();
		for (int i = 0; i < array.Length; i++) {
			str.Append (array [i]);
			if (i < array.Length - 1) {
				str.Append ("/");
			}
		}
		string s = str.ToString ();
		return s;
	}

	/// <summary>
	/// List form of the join above; its output is what GetString2List reads back on load.
	/// </summary>
	private string GetList2String<T>(List<T> list){
		StringBuilder str = new StringBuilder ();
		for (int i = 0; i < list.Count; i++) {
			str.Append (list[i]);
			if (i < list.Count - 1) {
				str.Append ("/");
			}
		}
		string s = str.ToString ();
		return s;
	}

	/// <summary>
	/// Pads a shorter list with zeros up to maxLengh, for int or float elements only; a list
	/// already that long or longer is left alone, since n is then zero or negative. An empty list
	/// and 9 give nine zeros.
	/// </summary>
	private void CheckListLength<T>(List<T> list, int maxLengh){
		//if maxLength != data length;
		if (maxLengh != list.Count) {
			int n = maxLengh - list.Count;
			for (int i = 0; i < n; i++) {
				if (typeof(T) == typeof(int)) {
					int d = 0;
					// Boxing then unboxing to T is only reached when T is int, so the cast
					// succeeds.
					T ds = (T)(object)d;
					list.Add (ds);
				}
				if (typeof(T) == typeof(float)) {
					float d = 0f;
					T ds = (T)(object)d;
					list.Add (ds);
				}
			}
		}
	}


	/// <summary>
	/// Splits on '/' and parses each piece; every piece must parse or Parse throws, and an empty
	/// string splits into one empty piece. Other element types keep their default values.
	/// </summary>
	private T[] GetString2Array<T>(string st){
		string[] s = st.Split (new Char[]{ '/' });
		T[] d = new T[s.Length];
		for (int i = 0; i < s.Length; i++) {
			if (typeof(T) == typeof(int)) {
				d[i] = (T)(object)int.Parse (s [i]);
			}
			if (typeof(T) == typeof(float)) {
				d[i] = (T)(object)float.Parse (s [i]);
			}
		}
		return d;
	}

	/// <summary>
	/// Inverse of GetList2String: "1/0/2" gives [1, 0, 2]. Each piece must parse as T, and for
	/// types other than int or float the list stays empty.
	/// </summary>
	private List<T> GetString2List<T>(string st){
		string[] s = st.Split (new Char[]{ '/' });
		List<T> d = new List<T> ();
		for (int i = 0; i < s.Length; i++) {
			if (typeof(T) == typeof(int)) {
				T t = (T)(object)int.Parse (s [i]);
				d.Add (t);
			}
			if (typeof(T) == typeof(float)) {
				T t = (T)(object)float.Parse (s [i]);
				d.Add (t);
			}
		}

		return d;
	}

	/// <summary>
	/// Rebuilds receiptData from the '|'-joined form SaveReceiptDataCrypto writes, keyed by each
	/// record's first comma field and storing the whole record. Records that do not split into
	/// exactly four fields are skipped, so an empty string adds nothing; "t1,p1,r,2|t2,p2,r,1" adds
	/// keys t1 and t2.
	/// </summary>
	private void LoadReceiptData(string str){
		// load ReceiptData
		string[] s = str.Split (new Char[]{ '|' });

		for (int i = 0; i < s.Length; i++) {
			string[] subS = s [i].Split(new Char[]{ ',' });
			if (subS.Length == 4) {
				receiptData.Add (subS [0], s [i]);
			}
		}
	}

	/// <summary>
	/// Joins non-empty records with '|', adding the bar only once the builder holds text, so none
	/// leads or trails; with no receipts an empty string is stored.
	/// </summary>
	private void SaveReceiptDataCrypto ()
	{
		string d = null;
		StringBuilder sb = new StringBuilder (string.Empty);
		foreach (var v in receiptData.Values) {
				
			if (v.Length == 0) {
				continue;
			}
			//update string
			if (0 < sb.Length) {
				sb.Append ("|");
			}
			sb.Append (v);
		}
		d = sb.ToString ();
		CryptoPlayerPrefs.SetString (KeyReceiptData, d);
	}

	//for debug
	private void CheckDebugLogArray<T> ( T[] array, string name){
		foreach (var v in array) {
			Debug.Log (name + " : " + v.ToString ());
		}
	}

	//for debug
	private void CheckDebugLogList<T>( List<T> list , string name){
		foreach (var v in list) {
			Debug.Log (name + " : " + v.ToString ());
		}
	}


		

	//================================================================
	//Public methods
	//================================================================

	public void SetHelpOn(){
		helpOn = 1;
		ZDatabase.Write (KeyHelpOn, helpOn);
	}

	/// <summary>
	/// Sets every bat level to 1; the two methods below do the same with 99 and 10.
	/// </summary>
	public void SetBatDataAllLevel1(){
		for (int i = 0; i < batData.Count; i++) {
			batData [i] = 1;
		}
		SaveBattData ();
	}

	public void SetBatDataAllLevelMax(){
		for (int i = 0; i < batData.Count; i++) {
			batData [i] = 99;
		}
		SaveBattData ();
	}

	public void SetBatDataAllLevel10(){
		for (int i = 0; i < batData.Count; i++) {
			batData [i] = 10;
		}
		SaveBattData ();
	}

	/// <summary>
	/// Set the pitcher data normal clear.
	/// </summary>
	/// <param name="pitcherNum">Pitcher number.</param>
	 public void SetPitcherDataNormalClear(int pitcherNum){
		// Stage values run 0, then 1 when reached from the previous stage, then 2 once cleared.
		// pitcherNum must be a valid index or the indexer throws.
		Debug.Log ("Clear Stage : " + pitcherNum.ToString());
		pitcherClearDataNormal[pitcherNum] = 2;
		int n = pitcherNum + 1;
		// Opens the next stage only if it exists and is still 0. Clearing 3 sets [3] to 2 and [4]
		// from 0 to 1; clearing 8 in a nine-entry list opens nothing.
		if (pitcherClearDataNormal.Count > n) {
			Debug.Log (pitcherClearDataNormal[n].ToString ());
			if (pitcherClearDataNormal [n] == 0) {
				pitcherClearDataNormal [n] = 1;
				Debug.Log ("Unlock Next Stage : " + n.ToString ());
			}
		}
		 SavePitcherClearData ();
	}

	/// <summary>
	/// Counts entries at 2 or above and subtracts them from nine, the length LoadData seeds: three
	/// cleared stages give 6.
	/// </summary>
	public int GetRemainigPitcherNormal(){
		int n = 0;
		for (int i = 0; i < pitcherClearDataNormal.Count; i++) {
			if (pitcherClearDataNormal [i] >= 2) {
				n++;
			}
		}
		return 9-n;
	}

	/// <summary>
	/// Set the pitcher data strong clear.
	/// </summary>
	/// <param name="pitcherNum">Pitcher number.</param>
	public void SetPitcherDataStrongClear(int pitcherNum){
		// Same rules as the normal list, applied to the strong list.
		Debug.Log ("Clear Stage : " + pitcherNum.ToString());
		pitcherClearDataStrong[pitcherNum] = 2;
		int n = pitcherNum + 1;
		if (pitcherClearDataStrong.Count > n) {
			Debug.Log (pitcherClearDataStrong[n].ToString ());
			if (pitcherClearDataStrong [n] == 0) {
				pitcherClearDataStrong [n] = 1;
				Debug.Log ("Unlock Next Stage : " + n.ToString ());
			}
		}
		SavePitcherClearData ();
	}

	public int GetRemainigPitcherStrong(){
		int n = 0;
		for (int i = 0; i < pitcherClearDataStrong.Count; i++) {
			if (pitcherClearDataStrong [i] >= 2) {
				n++;
			}
		}
		return 9-n;
	}

	public void AddCoin(int n){
		coinData += n;
		Debug.Log ("Add Coin : " + coinData.ToString ());
		SaveCoinData ();
	}

	public void UseCoin(int n){
		coinData -= n;
		//Coin *might be* -
		if (coinData < 0) {
			// Clamps at zero: with 5 coins, UseCoin(8) gives -3, stored as 0.
			coinData = 0;
		}
		Debug.Log ("Use Coin :" + coinData.ToString ());
		SaveCoinData ();
	}

	public void AddTickets(int n){
		tickets += n;
		Debug.Log ("Add tickets : " + tickets.ToString ());
		SaveTicketData ();
	}

	public void UseTickets()
	{
		// Tickets also clamp at zero rather than going negative.
		tickets--;
		if (tickets < 0)
		{
			tickets = 0;
		}
		Debug.Log ("Use tickets :" + tickets.ToString ());
		SaveTicketData ();
	}

	public void AddBatt(int n){
		// Skips indexes past the end and levels already at 99; the save runs either way.
		if (n < batData.Count && batData [n] < 99) {
			batData [n]++;
			Debug.Log ("Add Batt :" + batData [n].ToString ());
		}
		SaveBattData ();
	}

	/// <summary>
	///No Send if New Score is Less Than Old Score
	/// </summary>
	public void SendFreeScoreData(int score){
		// Keeps the higher of the stored and new scores; the save runs even when nothing changed.
		freeBestScore = (freeBestScore < score) ? score : freeBestScore;
		SaveFreeScore ();
	}

	/// <summary>
	///Save receipt data.
	/// </summary>
	public void AddReceiptData(string tranID, string prodID, string receipt, int num){
		//Format tranID, prodID, receiptString, buyNum
		string s = tranID + "," + prodID + "," + receipt + "," + num.ToString ();
		// A record with a comma inside any part splits into more than four fields and is dropped
		// on the next load. A transaction ID already stored is ignored and nothing is saved.
		if (!receiptData.ContainsKey (tranID)) {
			Debug.Log ("Set ReciptData And Save:" + tranID);
			receiptData.Add (tranID, s);
			SaveReceiptDataCrypto ();
		}

	}

	/// <summary>
	/// Receipts count here until RemoveReceiptData deletes them by transaction ID.
	/// </summary>
	public bool hasReceiptDataNotVerified(){
		return 0 < receiptData.Count;
	}

	public void RemoveReceiptData(string tranID)
	{
		if (receiptData.ContainsKey (tranID)) {
			receiptData.Remove (tranID);
			SaveReceiptDataCrypto ();
		}
	}

	/// <summary>
	/// Numbers of items in product by tranI.
	/// </summary>
	/// <returns>The of items in product by tranI.</returns>
	/// <param name="tranID">Tran I.</param>
	public int NumberOfItemsInProductByTranID(string tranID){
		// Returns the fourth field, the count, or 0 when the ID is unknown or the record lacks
		// four fields; a non-numeric count makes int.Parse throw.
		if (receiptData.ContainsKey (tranID)) {
			//Format tranID, prodID, receiptString, buyNum
			var s = receiptData [tranID];
			string[] subS = s.Split(new Char[]{ ',' });
			if (subS.Length == 4) {
				return int.Parse(subS [3]);
			}
		}
		return 0;
	}

	public void AddInterstitialCount(){
		showInterstitialCount++;
		// Written straight to ZDatabase, so only this counter is rewritten, not the other four
		// ZDatabase values.
		ZDatabase.Write (KeyInterstitialCount, showInterstitialCount);
	}

	public bool CheckAdsFreeFlag(){
		// Any non-zero stored value counts as ads-free.
		return (adsFree == 0) ? false : true;
	}

	public void SetSE(bool isOn){
		// Stored inverted, with on as 0, so the zero defaults mean sound and music are on.
		seOff = (isOn) ? 0 : 1;
		SaveNonCryptoData ();
	}

	public void SetBGM(bool isOn){
		bgmOff = (isOn) ? 0 : 1;
		SaveNonCryptoData ();
	}

	public void CountUpPlayCount(){
		playCount++;
		SaveNonCryptoData ();
	}

	public void SetAdsFree(){
		adsFree = 1;
		SaveAdsFreeFlag ();
	}

	public void SetSubscrAlert(){
		subscrAlert = 1;
		SaveNonCryptoData ();
	}



}
