/*
 * Persistent singleton that signs the local user into Unity's Social service on Awake. It wraps
 * leaderboard and achievement display, achievement progress and score reporting, and every result
 * is only logged.
 */
using UnityEngine;
using System.Collections.Generic;           // List<> 
using UnityEngine.SocialPlatforms;          // ILeaderboard

public class UtilityRanking : Singleton<UtilityRanking>{


	public static readonly int ACHIEVEID_FRIEND=0;
	public static readonly int ACHIEVEID_AREA_COUNT=30;
	public static readonly int ACHIEVEID_ITME_COUNT=40;
	public static readonly int ACHIEVEID_WIN_COUNT=50;



	public static readonly int[] ACHIEVERATE_ITEM_COUNT={100,1000,10000,20000,30000};
	public static readonly int[] ACHIEVERATE_WIN_COUNT={10,50,100,300,600,900,1000};

	void Awake()
	{
		
		if (this != Singleton<UtilityRanking>.Instance)
		{
			Destroy(gameObject);
			return;
		}
		
		DontDestroyOnLoad(gameObject);
		// Duplicates return before this, so only the kept instance runs the base Awake and
		// authenticates.
		base.Awake();
		Auth();
	}

	// Use this for initialization
	void Start () {

	}

	//サイン
	public void Auth()
	{
		Social.localUser.Authenticate(ProcessAuthentication);
	}

	//認証
	private void ProcessAuthentication(bool success)
	{
		if (success)
		{
			Debug.Log("Authenticated, checking achievements");
		}
		else
		{
			Debug.Log("Failed to authenticate");
		}
	}
	
	//ランキング表示
	public void ShowLeaderboardUI()
	{
		Social.ShowLeaderboardUI();
	}
	
	//実績解除表示
	public void ShowAchivementUI()
	{
		Social.ShowAchievementsUI();
	}
	
	//実績解除
	public void SetAchivementUI(int id,int par)
	{
		
		Debug.Log(""+id);


		string acId="jp.co.garlebex015_a";


		// Ids below 10 get a leading zero, so id 5 yields the prefix plus "05" and id 30 yields
		// the prefix plus "30".
		if(id <10){

			acId+="0"+id;

		}else{

			acId+=id;

		}


		Debug.Log(""+id+"::::::"+acId);


		// par is passed as the progress value; the callback only logs success or failure.
		Social.ReportProgress(acId, par, (bool success) => {
			Debug.Log(success ? "成功しました" : "失敗しました");
		});
		
	}
	
	//スコア送信
	public void ReportScore(long score)
	{
		// Every score goes to the single leaderboard with id "score".
		string leaderboard_ID = "score";
		Debug.Log ("スコア " + score + " を次の Leaderboard に報告します。" + leaderboard_ID);
		Social.ReportScore(score, leaderboard_ID, (bool success) => {
			Debug.Log(success ? "スコア報告は成功しました" : "スコア報告は失敗しました");
		});	
	}
}
