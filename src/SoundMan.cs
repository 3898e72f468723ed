/*
 * Plays background music and sound effects through two AudioSources that InitSound adds to this
 * object. Sounds are addressed by the keys in the resources table; InitSound copies each row into
 * audioClips. Each play method loads the clip from Resources on first use and keeps it on the
 * shared AudioClipInfo. All effects share one source, so StopSE and PlaySELoopPitch also act on
 * one-shot effects, while music has its own source.
 */
using UnityEngine;
using System.Collections.Generic;

/***
 * サウンド鳴らす
 */
public class SoundMan : Singleton<SoundMan> {

	//オーディオ読み込み用
	class AudioClipInfo {
		public AudioClip clip;//再生する音
		public float volume;
		public string resourceName = string.Empty;
		string name = string.Empty;

		public AudioClipInfo(string name, string resourceName, float volume){
			this.resourceName = resourceName;
			this.name =	name;
			this.volume = volume;
		}
	}


	AudioSource audioSourceSE;
	AudioSource audioSourceBGM; 

	/// <summary>
	/// Each row holds the key, the Resources path and the base volume as text, which InitSound
	/// parses with float.Parse.
	/// </summary>
	string[,] resources = new string[19,3] 
	{
		{ "BGM_MAIN","Sound/bgm_main","0.1"},
		{ "BGM_BATTLE","Sound/00rpg_15_loop","0.1"},
		{ "M02_MAIN","Sound/m02_main","0.1"},
		{ "LEVELUP","Sound/levelup","0.1"},
		{ "LEVELUP2","Sound/levelup2","0.1"},

		//TUTORIAL
		{"OK","Sound/ok","0.3"},
		//clear
		{"OK2","Sound/ok2","0.3"},
		{"WIN","Sound/win","0.3"},
		{"LOSE","Sound/lose","0.3"},

		//HUD
		{"ITEM"	,"Sound/item",	"0.3"	},
		{"JUMP"	,"Sound/jump",	"0.3"	},
		{"ATTACK","Sound/attack",	"0.3"	},
		{"ROOPLINE","Sound/getfriend",	"0.3"	},
		{"EVENT","Sound/event",	"0.3"	},
		
		{"GETFRIEND","Sound/00ALARM Arcade Panning Sliding Pingpong",	"0.3"	},

		{"ATTACK2","Sound/00se_maoudamashii_battle03",	"0.3"	},

		{"ATTACK3","Sound/00BLASTER Simple Model A Long (mono)",	"0.3"	},

		//BUTTON
		{"se001","Sound/se001",	"0.3"	},
		{"se002","Sound/se002",	"0.3"	},
    };

	//オーディオ一覧用ノンキー
	Dictionary<string, AudioClipInfo> audioClips = new Dictionary<string,AudioClipInfo>();

	string playingBGMName = string.Empty;

	/// <summary>
	/// InitSound runs only for the surviving instance, so the audio sources are added once to the
	/// kept object.
	/// </summary>
	void Awake() //シングルトンなのでインスタンスも作成
	{	
		if (this != Instance)
		{
			Destroy (this.gameObject);
			return;
		}
		DontDestroyOnLoad (this.gameObject);
		base.Awake ();
		InitSound();
	}

	// Use this for initialization
	void Start() {
	}
	
	// Update is called once per frame
	void Update() {
	}
	

	/**
	 * サウンド調整
	 */
	public void SetBGMVolume(int _bgmVolume) {
	}
	
	public void SetSEVolume(int _seVolume) {
	}
	
	/**
	 * サウンド初期化
	 */
	public void InitSound() {
		//SE用audioSource作成
		audioSourceSE = gameObject.AddComponent<AudioSource>();
		//BGM用audioSource作成
		audioSourceBGM = gameObject.AddComponent<AudioSource>();
		
		// 配列数取得
		int count = resources.Length /(resources.Rank + 1);
		
		// count is Length / (Rank + 1): 57 cells with a rank of 2 give 57 / 3 = 19 rows, the
		// divisor here being equal to the table's three columns.
		Logger.Log(""+resources.Length + "::" + resources.Rank);

		for( int cnt = 0;cnt < count;cnt++){
			// Entries are assigned by key, so a repeated key keeps only its last row.
			Logger.Log(""+resources[cnt,0] + "::" + resources[cnt,1] + "::" + resources[cnt,2] + "::" + count);
			//辞書に格納
			audioClips[resources[cnt,0]] = new AudioClipInfo( resources[cnt,0], "" + resources[cnt,1] , float.Parse(resources[cnt,2]));
		}
	}
	
	/**
	 * SE再生
	 */
	public bool PlaySE(string seName, float volume = 1) {
		// An unknown key, or a clip that fails to load, returns false without playing.
		if(!audioClips.ContainsKey(seName)){
			Logger.Log("PlaySE : キーが見つかりません。 key : " + seName);
			return false;
		}
		AudioClipInfo info = audioClips[seName];
		if (info.clip == null) {
			Logger.Log("info.resourceName : " + info.resourceName);
			info.clip = Resources.Load(info.resourceName) as AudioClip;
			if (info.clip == null) {
				Logger.Log("PlaySE : リソースが見つかりません");
				return false;
			}
		}

		audioSourceSE.loop = true;
		// Final volume is the row's base volume times the argument: ITEM at 0.3 with volume 0.5
		// plays at 0.15.
		audioSourceSE.volume = info.volume * volume;

		// PlayOneShot layers the clip over whatever the SE source is already playing, including a
		// loop started by PlaySELoop.
		audioSourceSE.PlayOneShot(info.clip);
		return true;
	}

	/**
	 * SEループ再生
	 */
	public bool PlaySELoop(string seName, float volume = 1) {
		if(!audioClips.ContainsKey(seName)){
			Logger.Log("PlayBGM : キーが見つかりません。 key : " + seName);
			return false;
		}
		AudioClipInfo info = audioClips[seName];
		if (info.clip == null) {
			Logger.Log("info.resourceName : " + info.resourceName);
			info.clip = Resources.Load(info.resourceName) as AudioClip;
			if (info.clip == null) {
				Logger.Log("PlayBGM : リソースが見つかりません");
			}
		}
		
		// The looping effect replaces the SE source's clip and uses a fixed 0.05 volume; Play is
		// called only when the source is idle, so a running loop is not restarted.
		audioSourceSE.clip = info.clip;
		audioSourceSE.loop = true;
		audioSourceSE.volume = 0.05f;
		if(!audioSourceSE.isPlaying)
			audioSourceSE.Play();

		return true;
	}

	/**
	 * SEループ再生Pitch変更
	 */
	public void PlaySELoopPitch(float pitch) {
		// Pitch applies to the whole SE source, so one-shot effects played afterwards are shifted
		// as well.
		if(audioSourceSE != null)
			audioSourceSE.pitch = pitch;
	}

	/***
	 * SE停止
	 */ 
	public void StopSE () {
		// This stops the SE source that both effect methods share.
		audioSourceSE.Stop ();
	}
	
	/**
	 * BGM再生
	 */
	public bool PlayBGM(string bgmName, float volume = 1) {
		Logger.Log ("PlayBGM : " + bgmName);
		
		// The name is recorded before the key check, so IsPlayingBGMName reports it even when the
		// key is unknown.
		playingBGMName = bgmName;
		if(!audioClips.ContainsKey(bgmName)){
			Logger.Log("PlayBGM : キーが見つかりません。 key : " + bgmName);
			return false;
		}
		AudioClipInfo info = audioClips[bgmName];
		if (info.clip == null) {
			Logger.Log("info.resourceName : " + info.resourceName);
			info.clip = Resources.Load(info.resourceName) as AudioClip;
			if (info.clip == null) {
				Logger.Log("PlayBGM : リソースが見つかりません");
			}
		}
		
		audioSourceBGM.clip = info.clip;
		audioSourceBGM.loop = true;
		// Music uses a fixed 0.05 volume and resets pitch to 1, which undoes any ChangeBGMPitch;
		// Play is called only when the source is not already playing.
		audioSourceBGM.volume = 0.05f;
		audioSourceBGM.pitch = 1;
		if(!audioSourceBGM.isPlaying)
			audioSourceBGM.Play();
		
		return true;
	}

	public void ChangeBGMPitch(float pitch){
	
		if(audioSourceBGM != null)
			audioSourceBGM.pitch = pitch;
	
	}

	/*
	 * BGM停止
	 */ 
	public void StopBGM () {
		if(audioSourceBGM != null)
		audioSourceBGM.Stop ();
	}
	
	/***
	 * 現在流れているBGM
	 */ 
	public bool IsPlayingBGMName (string name) {
		
		// Compares with the last name passed to PlayBGM; StopBGM does not clear it, so this
		// reflects requests rather than actual playback.
		if (playingBGMName == name){
			return true;
		}
		return false;
	}

	/***
	 * ボタンSE
	 */ 
	
	public void PlayButtonSE(bool flg){
		// true plays se001, false plays se002.
		if(flg){
			PlaySE("se001");
		}else{
			PlaySE("se002");
		}
	}
}
