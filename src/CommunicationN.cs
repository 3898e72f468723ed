/*
 * Sends API requests as a POST whose only field holds the parameters as JSON, then passes the
 * response text and an error flag to the caller's delegate. In debug mode it instead reads a
 * stored response from Resources and calls back at once. One instance survives scene loads, and
 * isComm is true only while a request is in flight.
 */
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using LitJson;
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// 通信管理
/// 通信の受け渡し
/// 通信したことがあるように擬似的に見せる
/// </summary>
public class CommunicationN : Singleton<CommunicationN> {
	
	
	public delegate void CommunicationDelegate(string result, bool error = false);
	
	public static string URL_LPZ = "http://game.app-backend.example/a/api.php";
	public static string URL_LPZ_TEST = "http://dev.app-backend.example/a/api.php";
	
	[System.NonSerialized]
	public bool isComm;
	
	public bool powerMaintenanceFlag = false;
	
	public static string[] ERROR_NOTE =
	{
		"Enough"
	};
	
	
	void Awake()
	{
		if (this != Singleton<CommunicationN>.Instance)
        {

            // If already created by other object, destroy the object
            Destroy(gameObject);
            return;
        }
        
        // Make self objects destoroy is blocked.
        DontDestroyOnLoad(gameObject);
	}
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
		
	}
	
	public void TryCommunication(string function_name, Dictionary<string, object> paramaters, CommunicationDelegate callback, bool debug = false)
	{
		if(!debug)
		{
			// "shop/buy.php" becomes "shop_buy", which is sent as "com". The caller's dictionary
			// is changed in place.
			function_name = function_name.Replace("/", "_");
			function_name = function_name.Replace(".php", "");
			
			paramaters["com"] = function_name;
			
			StartCoroutine(CallAPI(URL_LPZ, paramaters, callback));
		}
		else
		{
			//先に動かしたいときはその通信結果を使う
			function_name = function_name.Replace(".php", "");
			
			// The debug path keeps slashes in the name and calls back synchronously. If no such
			// text asset exists, ret is null and reading ret.text throws.
			TextAsset ret = Resources.Load("APIJson/" + function_name ) as TextAsset;
			callback(ret.text, false);
		}

	}
	
	private IEnumerator CallAPI(string url, Dictionary<string, object> paramaters, CommunicationDelegate callback)
	{
		isComm = true;
		string json = JsonMapper.ToJson(paramaters);
		string md5text = calcMd5(json);
        int type = 0;
        string sid = "XXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX";
        // The field name is the type digit, then the lowercase hex MD5 of the exact JSON, then
        // sid. The JSON itself is the value.
        string key = type + md5text + sid;
		
		WWWForm form = new WWWForm();
		
		form.AddField ( key, json);
		WWW web = new WWW(url, form);
		
		yield return web;

		isComm = false;

		Logger.Log (web.text);
		if(!string.IsNullOrEmpty(web.error))
		{
			//エラーダイアログ
			Singleton<Tutrial2N>.Instance.StartErrorDialogText(1, "通信エラー", "通信環境の良いところでもう一度お試しください");
			Invoke("ShowError", 0.1f);
		}
		// The callback runs on failure too, after the error dialog has started, with error true
		// whenever web.error is non-empty.
		callback(web.text, !string.IsNullOrEmpty(web.error));
		
		web.Dispose() ;
		
	}
	
	
	public void ShowError(string text)
	{
		Singleton<Tutrial2N>.Instance.StartErrorDialogText(-1, "エラー", "" + text);
	}
	
	public void ShowMentenance(string text)
	{
		Singleton<Tutrial2N>.Instance.StartErrorDialogText(99, "エラー", "" + text);
	}

	//--------------------------------------------
	// MD5文字列生成
	// @param srcStr : MD5変換対象文字列
	// @return MD5 変換後文字列
	//--------------------------------------------
	private string calcMd5(string srcStr) {
		MD5 md5 = MD5.Create();
		// 元の文字列をハッシュ値を求めるためにバイト型配列に変換
		byte[] byteOrg = System.Text.Encoding.UTF8.GetBytes (srcStr);
		
		// ハッシュ値を計算
		byte[] bs = md5.ComputeHash(byteOrg);
		
		// 結果を文字列に変換
		System.Text.StringBuilder result = new System.Text.StringBuilder();
		
		// バイト型配列内のハッシュ値を16進数に整形
		// x：16進数　2：2桁
		foreach (byte b in bs) result.Append(b.ToString("x2"));
		// 結果の文字列を返す
		return result.ToString();
	}
	
}
