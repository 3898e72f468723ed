/*
 * Shows the end-of-battle result screen. It reads battle, player and character data and a pair of
 * callbacks from the shared data manager. Start fires the flash callback at once, then shows one
 * of two panels: the reward panel with a possible new companion on a clear, or else the damage
 * panel with its gauge animation. Update runs that animation as a small state machine, first the
 * gauge fill and then the winner circle. The OK button hands control back through the finish
 * callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleResult : MonoBehaviour {
	//　ゲージアニメーションデータ
	public AnimationCurve[] curves;
	public delegate void CallResultFinish();
	/// <summary>
	/// Pair of callbacks the screen reads from the data manager: callFlash runs at the start of
	/// Start, and callFinish runs when OK is pressed.
	/// </summary>
	public class BattleResultData {
		public CallResultFinish callFlash;
		public CallResultFinish callFinish;
	}

	public Panel1Data panel1;
	[System.Serializable]
	public struct Panel1Data {
		public GameObject	  parentObject;
		public GameObject       okBtn;
		public DigitsAction playerDamage;
		public DigitsAction enemyDamage;
		public UI2DSprite   playerDamageGauge; 
		public Transform	  damagePoint;
		public UILabel 	  coinLabel;
		public UILabel 	  milLabel;
		public UI2DSprite   playerWin;
		public UI2DSprite   enemyWin;
	}
	
	public Panel2Data panel2;
	[System.Serializable]
	public struct Panel2Data {
		public GameObject       parentObject;
		public GameObject       okBtn;
		public UI2DSprite   iconSprite;
		public UILabel      mainLabel;
		public UILabel      haveLabel;
		public UILabel      coinLabel;
		public UILabel      milLabel;
		public GameObject       getCharaParent;
	}

		UI2DSprite  winnerCircle;
		float		time;
		AnimationCurve curve;
		/// <summary>
		/// Animation phase read by Update: 0 idle, 1 gauge filling, 2 winner circle, 3 finished
		/// with nothing more to run.
		/// </summary>
		int			state;
		Vector3		workVec = Vector3.zero;
		public float gauge = 0.7f;
	public float gaugeTime = 2.0f;
	public float gaugeFinishRate = 0.8f;
	public float winnerCircleTime = 2.0f;

		//====================================================================
		//====================================================================
		//start
		//====================================================================
		//====================================================================
		void Start()
		{
			BattleData data = Singleton<GameDataManagerN>.Instance.GetData<BattleData>(GameDataManagerN.GAME_DATA_TAG.BATTLE_DATA);
			PlayerData player_data = Singleton<GameDataManagerN>.Instance.GetData<PlayerData>(GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);
			CharacterMaster chara_data = Singleton<GameDataManagerN>.Instance.GetData<CharacterMaster>(GameDataManagerN.GAME_DATA_TAG.CHARACTER_MASTER);
			BattleResultData result_data = Singleton<GameDataManagerN>.Instance.GetData<BattleResultData>(GameDataManagerN.GAME_DATA_TAG.BATTLE_RESULT);
			result_data.callFlash();
			//----------
			// 負けたら
			//----------
			if(data.clear_flg != (int)BattleMain.STATE.FINISH )
			{
				panel2.okBtn.SetActive(false);
				panel1.okBtn.SetActive(false);
			}

			//--------------
			// 仲間を入手したら
			//--------------
			if(data.clear_flg == (int)BattleMain.STATE.CLEAR)
			{
				panel2.parentObject.SetActive(true);
				panel1.parentObject.SetActive(false);
				panel2.coinLabel.text = ""+data.get_coin;
				panel2.milLabel.text = ""+data.get_mil;

				//仲間獲得処理
				if(player_data.world[data.world_data.id-1] == 1)
				{
					int getCharaAtlasID = data.world_data.get_chara_id;
					Sprite[] iconSpriteList = Singleton<GameDataManagerN>.Instance.GetData<List<Sprite>>(GameDataManagerN.GAME_DATA_TAG.ICON_SPRITE).ToArray();
					panel2.iconSprite.sprite2D = iconSpriteList[getCharaAtlasID];

					panel2.mainLabel.text = chara_data.GetByID(getCharaAtlasID).name+"が仲間になりました。";
					string haveText = "";
					// The owned-count line shows only when a spare count already exists, e.g. 2
					// becomes "2 ⇒ 3"; otherwise it stays blank.
					if(player_data.friendInvate[getCharaAtlasID-1]>0)
						haveText = ""+player_data.friendInvate[getCharaAtlasID-1]+" ⇒ "+(player_data.friendInvate[getCharaAtlasID-1]+1);
					panel2.haveLabel.text = haveText;
				}
				else {
					panel2.getCharaParent.SetActive(false);
				}
				
			}
			// 仲間じゃないとき
			else
			{
				panel2.parentObject.SetActive(false);
				panel1.parentObject.SetActive(true);

				panel1.coinLabel.text = ""+data.get_coin;
				panel1.milLabel.text = ""+data.get_mil;

			
				// The rate is a percentage, so 65 gives a final fill of 0.65. Below 50 the enemy's
				// circle is chosen, and at 50 or above the player's.
				gauge = data.player_rate*0.01f;

				// どっちが勝ったか判定
				int winner = 0;
				if(data.player_rate < 50) winner = 1;
				UI2DSprite[] winnerArray = new UI2DSprite[]{panel1.playerWin,panel1.enemyWin};
				winnerCircle = winnerArray[winner];
				// Digits are clamped to 1..99 so neither side shows zero: a rate of 0 shows 1
				// against 99.
				int player_damage = Mathf.Clamp(	data.player_rate ,1,99);
				panel1.playerDamage.ChangeDigits(	player_damage);	// プレイヤー
				panel1.enemyDamage.ChangeDigits(	100-player_damage);	// 敵
				
				PlayGaugeAnimation();
			}
			

		}

		//====================================================================
		// ゲージアニメーションの再生
		//====================================================================
		void PlayGaugeAnimation()
		{
			state = 1;
			time = 0;
			// Picks one of the inspector curves at random; the array needs at least one entry.
			int rand = Random.Range(0,curves.Length);
			curve = curves[rand];
		}

		//====================================================================
		// 時間切れ勝負判定の円を広げるアニメーション再生
		//====================================================================
		void PlayWinnerCircle()
		{
			state = 2;
			time = 0;
			panel1.playerWin.fillAmount = 0;
			panel1.enemyWin.fillAmount = 0;
		}

		//====================================================================
		// action
		//====================================================================
		void Update () {
			
			// ゲージアニメーション
			if(state == 1)
			{
				time += Time.deltaTime;

				float	curveTime = gaugeTime*gaugeFinishRate;
				float	easeTime  = gaugeTime-curveTime;
				// With the defaults 2.0 and 0.8, the curve runs for the first 1.6 s scaled to half
				// the bar. The last 0.4 s then eases from 0.5 to the final rate, so at 1.8 s with
				// a rate of 0.65 the fill is 0.575.
				float	f = curve.Evaluate(time/(curveTime));
				float	g = 0.5f*f;
				if(time>curveTime)
				{
					g = Mathf.Lerp(0.5f,gauge,(time-curveTime)/easeTime);
				}
				
				SetPlayerGauge(g);

				if(time>=gaugeTime)
				{
					PlayWinnerCircle();
				}
			}
			// 勝ち判定
			else if(state == 2)
			{
				time += Time.deltaTime;
				// The circle fills over the first second whatever winnerCircleTime is; the phase
				// ends at winnerCircleTime.
				float rate = Mathf.Clamp(time,0,1);
				winnerCircle.fillAmount = rate;
				if(time >= winnerCircleTime)
				{
					state = 3;	//　アニメーションの終了
				}
			}
		}

		

		//====================================================================
		// プレイヤーダメージゲージ伸ばす
		//====================================================================
		void SetPlayerGauge( float _rate)
		{

			#region not_strech_animation
			// Width is the rate's share of the sprite's texture width, truncated: 0.575 of 400
			// gives 230.
			int w = (int)Mathf.Lerp(0,panel1.playerDamageGauge.sprite2D.textureRect.width,_rate);

			panel1.playerDamageGauge.SetDimensions(w,(int)panel1.playerDamageGauge.sprite2D.textureRect.height);

			// The damage marker moves to that width so it sits at the gauge's end.
			workVec = panel1.damagePoint.localPosition;
			workVec.x = w;
			panel1.damagePoint.localPosition = workVec;
			#endregion not_strech_animation
		}

		#region button_action
		//====================================================================
		// ok ボタンが押されたとき
		//====================================================================
		public void OnButtonOK()
		{
			//フェード中なら操作不能
			if(Singleton<FadeMan>.Instance.IsFading()){
				// Presses during a fade are ignored.
				return;
			}
			// The open dialog is removed before the finish callback hands control back.
			Singleton<DialogN>.Instance.DellDialogWindow();
			BattleResultData result_data = Singleton<GameDataManagerN>.Instance.GetData<BattleResultData>(GameDataManagerN.GAME_DATA_TAG.BATTLE_RESULT);
			result_data.callFinish();
		}
		#endregion button_action
	
}
