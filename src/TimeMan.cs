/*
 * Runs repeating countdown timers keyed by a TIMER_KEY name plus an id string, where each expiry
 * is counted rather than signalled. Update subtracts frame time from every timer and, on each
 * underflow, reloads it by its period and increments its counter, which GetTimerFinishCount reads
 * and clears. Timers and a wall-clock stamp are saved through SaveDataN on pause and on destroy.
 * On load or resume, the seconds since that stamp go into resumeTime and are subtracted once on
 * the next Update, so time spent away still fires timers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/**
 * タイマーセット
 */
[UnityEngine.AddComponentMenu("MyScript/singleton/TimeMan")]
public class TimeMan : Singleton<TimeMan> {

	/// <summary>
	/// Offline seconds waiting to be applied; Update adds them to one frame's delta for every
	/// timer, then sets them back to zero.
	/// </summary>
	private double resumeTime = 0;
	private TimeData timeData = new TimeData();

	//キーなければ削除してる
	public enum TIMER_KEY {
		NON,

		GENERATER,     //生成機タイマー
		GUEST_TIMER,   //ゲストキャラタイマー
		MEMBER_TIMER,  //仲間タイマー
		ENEMY_TIMER,   //敵キャラタイマー

		SEARCH_TIMER,

		FIREEVENT_TIMER,
	}

	private Dictionary<string,TimeList> timerDic = new Dictionary<string,TimeList>();

	void Awake(){
		// LoadData yields an empty dictionary when nothing is saved, so Update can iterate without
		// a null check.
		timerDic = Singleton<SaveDataN>.Instance.LoadData<Dictionary<string,TimeList>>( SaveDataN.DATA_TAG.TIMEER_DATA );
		UpdateBackgroundTimer();
	}

	// Update is called once per frame
	void Update () {
		string log = string.Empty;
		foreach(string key in timerDic.Keys)
		{
			timerDic[key].time -= Time.deltaTime + (float)resumeTime;

			bool flg = true;

			while(flg){
				// Each underflow adds one period and one count until time is non-negative.
				// Example: period 10, time 3, 25 offline seconds gives 3 - 25 = -22, then -12, -2
				// and 8, so counter rises by 3. finish_value must be positive or this loop never
				// ends.
				if(timerDic[key].time < 0){
					timerDic[key].time += timerDic[key].finish_value;
					timerDic[key].counter ++;
				}else{
					flg = false;
				}
			}

			log = log + key + "  " + (int)timerDic[key].time + " count : " + timerDic[key].counter + "\n";
		}

		// Cleared after the loop so the offline span is applied to every timer exactly once.
		resumeTime = 0;

		UserDebug.SetDebugText ("LabelText", log);
	}

	/***
	 * 指定した時間になった回数を返す
	 * 一度だけのタイマーは回数を返したらリストから削除する
	 * @param TIMER_KEY _key タイマーのキー
	 * @param string _id 最終的なキー名
	 * @param bool erase 回数をリセットするか
	 */ 
	public int GetTimerFinishCount(TIMER_KEY _key,string _id = "0",bool erase = true)
	{
		// The key is the enum name plus the id: GENERATER with the default id gives "GENERATER0".
		string timer_key = _key.ToString() + _id;
		
		// -1 marks an unknown key and is distinct from a timer that has not fired yet, which
		// returns 0.
		if(!timerDic.ContainsKey(timer_key)){
			return -1;
		}

		int counter = timerDic[timer_key].counter;

		if(erase){
			timerDic[timer_key].counter = 0;
			// A once timer is removed only by a read that saw at least one expiry, so reading it
			// before it fires keeps it.
			if(counter != 0 && timerDic[timer_key].once){
				timerDic.Remove(timer_key);
			}
		}

		return counter;
	}

	//残り時間取得
	public int GetTimerRemaining (TIMER_KEY _key,string _id = "0")
	{
		string timer_key = _key.ToString() + _id;

		// The dictionary indexer throws KeyNotFoundException for an unknown key; the remaining
		// time is truncated to whole seconds, and a once timer is removed by this read.
		int sec_sum = (int)(timerDic[timer_key].time);
		
		if(timerDic[timer_key].once){
			timerDic.Remove(timer_key);
		}

		return sec_sum;
	}

	public TimeDetale GetTimerRemainingDetale (TIMER_KEY _key,string _id = "0")
	{
		string timer_key = _key.ToString() + _id;
		
		int sec_sum = (int)(timerDic[timer_key].time);
		
		if(timerDic[timer_key].once){
			timerDic.Remove(timer_key);
		}
		
		// Example: 3725 seconds gives hour 1, min 2, sec 5.
		return new TimeDetale(){
			hour = (sec_sum) / 60 / 60,
			min = (sec_sum) /60 % 60,
			sec = (sec_sum) %60,
       };
	}
	
	public class TimeDetale{
		public int hour,min,sec;	
		
	}


	/*
	 * 時間制限生成
	 * @param TIMER_KEY _timer_key タイマーキー
	 * @param float _range 時間
	 * @param float _value 刻み値
	 */ 
	public void CreateTimer(TIMER_KEY _timer_key,float _range,float _value, string _id = "0", bool _eachFlg = false){
		
		string timer_key = _timer_key.ToString() + _id;

		// A new timer starts with a full period; an existing one keeps its counter and, unless
		// _eachFlg is true, its running time, taking only the new period.
		if(!timerDic.ContainsKey(timer_key)){	

			//新規生成 オブジェクト入れる
			timerDic[timer_key] = new TimeList( _range , _value );

		}else{
			Logger.Log(timer_key + " : " + timerDic[timer_key].time);
			//_range ...タイマー初期値、値
			//_value …終了値 
			timerDic[timer_key].Set( _range , _value , _eachFlg);

		}
	}

	//前の値削除
	public void ReCreateTimer(TIMER_KEY _timer_key,float _range,float _value, string _id = "0"){

		string timer_key = _timer_key.ToString() + _id;

		if(timerDic.ContainsKey(timer_key)){	
			timerDic.Remove(timer_key);
		}

		// Always a fresh TimeList, so the counter and the once flag start cleared.
		timerDic[timer_key] = new TimeList( _range , _value );
	}

	/***
	 * タイマー生成 既にあれば残り時間も設定し直す
	 */ 
	public void CreateTimerOnce(TIMER_KEY _timer_key,float _range, float _value, string _id = "0")
	{	
		string timer_key = _timer_key.ToString() + _id;
		if(!timerDic.ContainsKey(timer_key)){
			timerDic[timer_key] = new TimeList( _range , _value );
		}else{
			timerDic[timer_key].Set( _range , _value , true);
		}
		// Marks the timer for removal by the first GetTimerFinishCount that returns a non-zero
		// count; the running time is reset whether or not the timer already existed.
		timerDic[timer_key].once = true;
	}

	/***
	 * 指定したキーが存在するかどうか
	 */ 
	public bool IsKeyActive(TIMER_KEY _timer_key,string _id = "0")
	{
		string timer_key = _timer_key.ToString() + _id;
		return timerDic.ContainsKey(timer_key);
	}
	
	/***
	 * 通常ロード
	 */ 
	private void UpdateBackgroundTimer(){
		//時間取得
		timeData = Singleton<SaveDataN>.Instance.LoadData<TimeData>( SaveDataN.DATA_TAG.DATE_TIME );

		//空じゃないならログイン記録中
		if(timeData.old_date != string.Empty)
		{
			// Parses the string that DateTime.Now.ToString() wrote, both in the current culture;
			// the span is reduced to whole seconds with days included.
			DateTime before_log =  DateTime.Parse(timeData.old_date);
			// A clock set earlier than the stamp gives a negative span, which adds time to every
			// timer in Update.
			TimeSpan time = DateTime.Now - before_log;

			//秒に変換
			resumeTime = time.Seconds + time.Minutes*60 + time.Hours*60*60 + time.Days*24*60*60;
		}
	}

	private class TimeData{
		public string old_date = string.Empty;
	}

	/***
	 * 中断
	 */ 
	void OnApplicationPause(bool pause){
		// Pausing saves the stamp and all timers; resuming recomputes resumeTime from the saved
		// stamp.
		if(pause)
		{
			//時間記録
			timeData.old_date = DateTime.Now.ToString();
			//時間記録セーブ
			Singleton<SaveDataN>.Instance.SaveData<TimeData>( timeData, SaveDataN.DATA_TAG.DATE_TIME);

			//リストにたまっているものを一度記録しておく
			SaveKeys();
		}else{
			//前回の記録を更新する
			UpdateBackgroundTimer();
		}
	}
	
	public void DeleteKey(TIMER_KEY _key,string _id = "0"){	
		string timer_key = _key.ToString() + _id;
		if(timerDic.ContainsKey(timer_key))
		{
			timerDic.Remove(timer_key);
		}

	}

	/***
	 * 中断
	 */ 
	void OnDestroy(){

		//時間記録
		timeData.old_date = DateTime.Now.ToString();

		//時間記録セーブ
		Singleton<SaveDataN>.Instance.SaveData<TimeData>( timeData, SaveDataN.DATA_TAG.DATE_TIME);

		// Destruction saves the same stamp and timers as pausing, so the next Awake can measure
		// the time spent away.
		SaveKeys();
	}
	
	private class TimeList{

		public double finish_value;
		public double time;
		public int counter;
		public bool once;
		public int id = -1;

		public TimeList(){

		}

		/// <summary>
		/// The period is _time_range / _finish_value: 60 and 4 give 15 seconds, and the timer
		/// starts full.
		/// </summary>
		public TimeList(float _time_range,float _finish_value){
			//タイマー初期設定
			finish_value = (_time_range / _finish_value);
			time = (_time_range / _finish_value);
		}

		/// <summary>
		/// Changes the period; the running time is reloaded only when _eachflg is true.
		/// </summary>
		public void Set( float _time_range, float _finish_value, bool _eachflg){
			finish_value = (_time_range / _finish_value);
			if(_eachflg)
				time = (_time_range / _finish_value);

		}
	}

	/// <summary>
	/// Writes the whole dictionary, counters and once flags included, under TIMEER_DATA in
	/// PlayerPrefs.
	/// </summary>
	public void SaveKeys()
	{
		//時間記録セーブ
		Singleton<SaveDataN>.Instance.SaveData<Dictionary<string,TimeList>>
			( timerDic, SaveDataN.DATA_TAG.TIMEER_DATA);
	}
}
