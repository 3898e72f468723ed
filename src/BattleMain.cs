using UnityEngine;

public class BattleMain : MonoBehaviour {

	//戦闘結果 (BattleData.clear_flg)
	public enum STATE
	{
		LOSE,		//引き分け
		WIN,		//引き分け(半分以上のダメージ)
		CLEAR,		//制圧
		GAME_CLEAR,	//最終制圧
		FINISH,		//負け
	}

	/** Reset data of BattleData
	 * save save-data
	 * */
	public void EndBattle()
	{
		// Returns while a fade is running, so a skip pressed during a transition does not apply
		// the result and credit rewards a second time.
		if(Singleton<FadeMan>.Instance.isFading)
		{
			return;
		}

		Logger.Log("EndBattle");

		int result_type = (int)STATE.WIN;

		// SetResult runs before either scene transition, so rewards are credited and player data
		// is saved before leaving.
		SetResult(result_type);

		if(result_type == (int)STATE.FINISH)
		{
			//EndGameOver 
			CommonN.StartGameOver();
		}
		else
		{
			//seenselect victory
			Singleton<SeenSelectSysN>.Instance.SelectSeen((int)SeenSelectSysN.SEEN_DATA.WORLDMAP_DIALOG);

		}
	}



	/// <summary>
	/// Stores the result code in BattleData and credits coin and mil through UpBattleCoin. It then
	/// applies the result's extra effects, saves PlayerData and writes BattleData back under its
	/// tag.
	/// </summary>
	private void SetResult(int  result)
	{

		//refer to
		var battle_data  = Singleton<GameDataManagerN>.Instance.GetData<BattleData>(GameDataManagerN.GAME_DATA_TAG.BATTLE_DATA);
		var world_master = Singleton<GameDataManagerN>.Instance.GetData<WorldMaster>(GameDataManagerN.GAME_DATA_TAG.WORLD_MASTER);
		
		var world_data =  battle_data.world_data;

		var player_data = Singleton<GameDataManagerN>.Instance.GetData<PlayerData>(GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);

		battle_data.clear_flg = result;
		
		//Setting for Header_Footer
		var gameobj = GameObject.Find("Header_Footre_UIRoot");
		// The header/footer update is skipped when that root object is not in the scene.
		if(gameobj != null)
		{
			gameobj.GetComponent<Header_Footre>().StopParam();
			gameobj.GetComponent<Header_Footre>().SetFooterActive(true);
			
		}
		


		//GET COIN  MIL	
		var got_coin = player_data.UpBattleCoin(battle_data.clear_flg,world_data.coin);

		// Each amount is added to the player's total and also kept in BattleData as this battle's
		// reward.
		player_data.coin += got_coin;
		battle_data.get_coin = got_coin;

		var got_mil = player_data.UpBattleCoin(battle_data.clear_flg,world_data.mil);

		player_data.mil += got_mil;
		battle_data.get_mil = got_mil;

		if(battle_data.clear_flg == (int)STATE.LOSE 
		 || battle_data.clear_flg == (int)STATE.WIN)
		{
			//no concquest and no rand_count
		}
		
		else if(battle_data.clear_flg == (int)STATE.CLEAR 
		      || battle_data.clear_flg == (int)STATE.GAME_CLEAR)
		{
			if(battle_data.clear_flg == (int)STATE.CLEAR)
			{
				// The master entry is looked up by the battle world's id, and an area_id that
				// differs from it increments drop_coin.
				var master = world_master.world_data[battle_data.world_data.id];

				if(world_data.area_id != master.area_id)
				{
					player_data.drop_coin++;
					Logger.Log("エリア開放");
				}
			}
			else if(battle_data.clear_flg == (int)STATE.GAME_CLEAR)
			{
				Logger.Log("中国統一");

				//TITLE HISTORY
				player_data.AddHistory("TOITSU");
				
			}

		}

		else if(battle_data.clear_flg == (int)STATE.FINISH)
		{
			// Player and battle data are reset here, before the save below, so the reset player
			// state is what gets saved.
			var game_over_data = new GameOverData();

			game_over_data.type = "HAIBOKU";

			CommonN.SetGameOver(game_over_data);
			player_data.Reset();
			battle_data.Reset();

		}

		//Setting flag

		battle_data.set_flg = true;

		//Saving data of PlayerData

		player_data.Save();

		Singleton<GameDataManagerN>.Instance.SetData<BattleData>(battle_data,GameDataManagerN.GAME_DATA_TAG.BATTLE_DATA);


	}



	public void OnButtonSkip()
	{
		// Plays the confirm sound, then ends the battle, which is still subject to the fade guard.
		Singleton<SoundMan>.Instance.PlaySE("OK", 1f);
		EndBattle();
	}



}
