/*
 * Plays the lose animation, then its callback either returns to the main page or shows a popup
 * listing the penalties. Which one depends on the state passed in. Both paths store an
 * OverBackData with game_over set, which Generator.Start uses to refill normal items. Awake also
 * sets up the header, stops the BGM and plays the lose sound.
 */
using UnityEngine;

public class GameOverMain : MonoBehaviour
{		
	
	//=========================================================
	/// <summary>
	/// 初期ロード
	/// </summary>
	//=========================================================
	private void Awake ()
	{
        // ゲームオーバーの処理の前に演出
        CommonN.PlayFlash(WorldMapDialog.FLASH_LOSE,new LWFAnimation.CallBackFlashAnimation(StartGameOver),true,true);
		
		GameObject header = GameObject.Find("Header_Footre_UIRoot");
		header.GetComponent<Header_Footre>().SetHeaderBackGround(0);
		header.GetComponent<Header_Footre>().DeleteBelt();

		header.GetComponent<Header_Footre>().PlayParam();
        
        Singleton<SoundMan>.Instance.StopBGM();
        Singleton<SoundMan>.Instance.PlaySE("LOSE",1f);
	}

    //=========================================================
    /// <summary>
    /// ゲームオーバー会話演出用
    /// </summary>
    //=========================================================
    private void StartGameOver(int state)
    {
        // Only state 1 shows the penalty popup; any other value goes straight back to the main
        // page.
        if(state != 1)
        {
            BackToGameMain();
        }else
        {
  		    PlayerData pdata = Singleton<GameDataManagerN>.Instance.GetData<PlayerData>(GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);
  		    PopUP.PopUPData tData = new PopUP.PopUPData();
  		    tData.notBackCover = true;
  		    
  		    // The level shown is the one in player data at the time the callback runs.
  		    tData.title = "・キャラクターのレベルが" + pdata.lv + "に下がりました。\n・街が衰退しました。\n・敵兵が回復しました。"; 
  		    tData.TypeFlg = 2;
  			// The popup data is stored under POPUPDATA first, and then the FlashPopUp window is
  			// opened.
  			Singleton<GameDataManagerN>.Instance.SetData<PopUP.PopUPData>(tData,GameDataManagerN.GAME_DATA_TAG.POPUPDATA);
  			Singleton<DialogN>.Instance.SetDialogWindow("FlashPopUp", "FlashPopUp_UI_Root", "FlashPopUp_Panel");
		}
		
		// ゲームオーバーしたのを記録しておく
		OverBackData data = new OverBackData();
		data.game_over = true;
		Singleton<GameDataManagerN>.Instance.SetData<OverBackData>(data,GameDataManagerN.GAME_DATA_TAG.OVER_BACK);        
    }
	//=========================================================
	/// <summary>
	/// ゲームメインに戻る
	/// </summary>
	//=========================================================

    private void BackToGameMain()
    {               
        // Any open dialog window is closed before the scene changes.
        Singleton<DialogN>.Instance.DellDialogWindow();
        Singleton<SeenSelectSysN>.Instance.SelectSeen((int)SeenSelectSysN.SEEN_DATA.MAINPAGE);        
    }
    
	public class OverBackData
	{
		public bool game_over = false;
	}
}
