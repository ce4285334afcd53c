// WebRequest.cs HTTP通信を担当します
using UnityEngine;
using System.Collections;
using System.Net;
using System.Text;

/// <summary>
/// HTTP通信を担当します。
/// </summary>
public class WebRequest : MonoBehaviour {
	/// <summary>
	/// リクエストのタイムアウト秒数
	/// </summary>
	const float WWWRequestTimeOut = 10; // 超えたら通信処理を終了する

	/// <summary>
	/// Every endpoint URL is this base followed by one of the script names below.
	/// </summary>
	private const string URLBaseForRequest = "http://game-server.example/ari/api/";
	private const string URLRequestNewUID = "newuid.php";	// UIDを発行してもらうあれ
	private const string URLRequestLoginLog = "loginlog.php";	// ログイン送信
	private const string URLRequestCheckAlive = "checkalive.php";	// 生きてるか通信
	private const string URLRequestIOSVerify = "iosverify.php";	// ios課金認証
	private const string URLRequestAndroidVerify = "androidverify.php";	// android課金認証
	private const string URLRequestReceived = "received.php";	// 受領通知
	private const string URLRequestItemChange = "itemchange.php";	// アイテムが同期、移動したとき

  /// <summary>
  /// The ck check value depends on both of these strings, so changing either one changes the ck of
  /// every request.
  /// </summary>
  private const string KeyForHashHead = "YOUR_HASH_KEY_HEAD";  // ここを決めるのがクライアントサーバー管理者
  private const string KeyForHashTail = "YOUR_HASH_KEY_TAIL";  // ここを決めるのがクライアントサーバー管理者

  /// <summary>
  /// Builds the ck check value from the head key, then each parameter value in list order with no
  /// separator, then the tail key. The result is MD5-hashed over its UTF-8 bytes and written as 32
  /// lowercase hex digits. Keys are left out, so the values "a" and "b" hash the same as the single
  /// value "ab".
  /// </summary>
  private string HashStringForRequestParam(System.Collections.Generic.List<ParamsKeyAndValue> listParams)
  {
    System.Text.StringBuilder sb = new System.Text.StringBuilder();
    sb.Append(KeyForHashHead);
    for (int i = 0; i < listParams.Count; i++)
    {
      sb.Append(listParams[i].value);
    }
    sb.Append(KeyForHashTail);

    // StringをByte列に変換
    System.Byte[] bytes = System.Text.Encoding.UTF8.GetBytes(sb.ToString());

    // ハッシュ値を求める
    System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
    System.Byte[] result = md5.ComputeHash(bytes);

    //リソース解法
    md5.Clear();

    // 文字列に変換
    string strResult = System.BitConverter.ToString(result).ToLower().Replace("-", System.String.Empty);

    Debug.Log("HashStringForRequestParam ck:" + strResult);

    return strResult;
  }

  /// <summary>
  /// Adds a fresh GUID as the rand parameter, so two otherwise identical requests get different ck
  /// values.
  /// </summary>
  private ParamsKeyAndValue GetRandomParam()
  {
    System.Guid guid = System.Guid.NewGuid();
    string strGuid = guid.ToString();

    ParamsKeyAndValue paramRand = new ParamsKeyAndValue("rand", strGuid);

    return paramRand;
  }


	/// <summary>
	/// サーバへリクエストを送信
	/// </summary>
	/// <param name="url">リクエストを送るURL.</param>
	/// <param name="listParams">POSTデータのパラメータリスト.</param>
	IEnumerator RequestToWebServer(string url, System.Collections.Generic.List<ParamsKeyAndValue> listParams, System.Action<string> callback )
	{
		// HTTPのPOSTのためのオブジェクト
		WWWForm form = new WWWForm ();

    // Fields go into the form in list order, and ck is computed from that same list before it is
    // appended, so ck is not part of its own hash.
    foreach (ParamsKeyAndValue param in listParams)
    {
      form.AddField(param.key, param.value);
    }

    // 照合用のキーを送信パラメータから作り出す
    string ck = HashStringForRequestParam(listParams);
    form.AddField("ck", ck);

    // リクエストを発行
    WWW www = new WWW (url, form);

    // タイムアウト付きでWebServerの返事を待つ
    yield return StartCoroutine (CheckForResponceTimeOutWWW (www, WWWRequestTimeOut));

    // The wait above ends when the response arrives or after 10 seconds. On timeout, when isDone
    // is still false, or on an HTTP error, the callback gets an empty string; on success it gets
    // the response text. An empty string therefore signals failure.
    if (www.isDone == false)
    {
      if( callback != null )
        callback(string.Empty);
    }
    else if( www.error == null )
    {
      if( callback != null )
        callback(www.text);
    }
    else
    {
      Debug.Log(www.error);
      if( callback != null )
        callback(string.Empty);
    }

    // Runs on every path, including after a timeout, and always after the callback.
    www.Dispose ();
  }

	/// <summary>
	/// Sends the OS name and device model with a rand value; the callback receives the server's
	/// reply text, or an empty string on failure.
	/// </summary>
	public void GetNewUserID(System.Action<string> callback)
	{
    string strOsName = SystemInfo.operatingSystem;
		string strDeviceName = SystemInfo.deviceModel;

		Debug.Log("os:" + strOsName + " device:" + strDeviceName);

    System.Collections.Generic.List<ParamsKeyAndValue> listParams = new System.Collections.Generic.List<ParamsKeyAndValue>();

		listParams.Add( new ParamsKeyAndValue("os", strOsName));
		listParams.Add( new ParamsKeyAndValue("dvname", strDeviceName));
    listParams.Add(GetRandomParam());

    string url = URLBaseForRequest + URLRequestNewUID;

    StartCoroutine(RequestToWebServer(url, listParams, callback));
	}

  public void SendLoginLog(string uid)
  {
    System.Collections.Generic.List<ParamsKeyAndValue> listParams = new System.Collections.Generic.List<ParamsKeyAndValue>();

    listParams.Add(new ParamsKeyAndValue("diu", uid));
    listParams.Add(GetRandomParam());

    string url = URLBaseForRequest + URLRequestLoginLog;

    // A null callback makes this fire-and-forget, because RequestToWebServer skips the call.
    StartCoroutine(RequestToWebServer(url, listParams, null));
	}

  public void CheckAlive(System.Action<string> callback)
  {
    System.Collections.Generic.List<ParamsKeyAndValue> listParams = new System.Collections.Generic.List<ParamsKeyAndValue>();

    listParams.Add(GetRandomParam());

    string url = URLBaseForRequest + URLRequestCheckAlive;

    StartCoroutine (RequestToWebServer (url, listParams, callback));
  }

  // IOS課金のサーバーでの認証
  public void VerifyIOSAppPurchase(string receipt, string uid, string tranID, string prodID, System.Action<string> callback)
  {
    System.Collections.Generic.List<ParamsKeyAndValue> listParams = new System.Collections.Generic.List<ParamsKeyAndValue>();

    listParams.Add(new ParamsKeyAndValue("receipt", receipt));
    // An empty uid is sent as "0"; a null uid is passed through unchanged, since only string.Empty
    // is matched.
    listParams.Add(new ParamsKeyAndValue("diu", (uid == string.Empty)?"0":uid));
    listParams.Add(new ParamsKeyAndValue("tranid", tranID));
    listParams.Add(new ParamsKeyAndValue("prodid", prodID));
    listParams.Add(GetRandomParam());

    string url = URLBaseForRequest + URLRequestIOSVerify;

    StartCoroutine (RequestToWebServer (url, listParams, callback));
  }

  // ANDROID課金のサーバーでの認証
  public void VerifyAndroidAppPurchase(string uid, string tranID, string prodID, string ptimems, System.Action<string> callback)
  {
    System.Collections.Generic.List<ParamsKeyAndValue> listParams = new System.Collections.Generic.List<ParamsKeyAndValue>();

    listParams.Add(new ParamsKeyAndValue("diu", (uid == string.Empty) ? "0" : uid));
    listParams.Add(new ParamsKeyAndValue("tranid", tranID));
    listParams.Add(new ParamsKeyAndValue("prodid", prodID));
    listParams.Add(new ParamsKeyAndValue("ptimems", ptimems));
    listParams.Add(GetRandomParam());

    string url = URLBaseForRequest + URLRequestAndroidVerify;

    StartCoroutine(RequestToWebServer(url, listParams, callback));
  }

  public void ReceivedVerifyResponse(string tranID)
  {
    System.Collections.Generic.List<ParamsKeyAndValue> listParams = new System.Collections.Generic.List<ParamsKeyAndValue>();

    listParams.Add(new ParamsKeyAndValue("tranid", tranID));
    listParams.Add(GetRandomParam());

    string url = URLBaseForRequest + URLRequestReceived;

    StartCoroutine(RequestToWebServer(url, listParams, null));
  }

  // アイテームを送るとき
  public void SendItemChange(string uid, string itemid, int sugars)
  {
    System.Collections.Generic.List<ParamsKeyAndValue> listParams = new System.Collections.Generic.List<ParamsKeyAndValue>();

    listParams.Add(new ParamsKeyAndValue("diu", (uid == string.Empty) ? "0" : uid));
    listParams.Add(new ParamsKeyAndValue("itemid", itemid));
    // sugars is sent and hashed as its decimal text, so 150 becomes "150".
    listParams.Add(new ParamsKeyAndValue("sugars", sugars.ToString()));
    listParams.Add(GetRandomParam());

    string url = URLBaseForRequest + URLRequestItemChange;

    StartCoroutine(RequestToWebServer(url, listParams, null));
  }

  /// <summary>
  /// WebServerへのリクエストのタイムアウト
  /// </summary>
  /// <param name="www">Www.</param>
  /// <param name="timeout">Timeout.</param>
	public IEnumerator CheckForResponceTimeOutWWW (WWW www, float timeout) {
		// Time.time is scaled game time, so the 10-second limit stretches while timeScale is below
		// 1 and stops advancing while it is 0.
		float requestTime = Time.time;

		// Once the limit passes with the request unfinished, yield break ends the wait, and the
		// caller then sees isDone as false.
		while (!www.isDone) {
			if (Time.time - requestTime < timeout) {
				yield return null;
			} else {
				Debug.Log("WWW Request TimeOut");
				yield break;
			}
		}
		// After completion, one extra frame passes before control returns to the caller.
		yield return null;
	}
}

/// <summary>
/// Plain key/value pair with public fields; the value fields of a request's pairs are what the ck
/// hash is built from.
/// </summary>
public class ParamsKeyAndValue
{
  public string key;
  public string value;

  public ParamsKeyAndValue(string key, string value)
  {
    this.key = key;
    this.value = value;
  }
}
