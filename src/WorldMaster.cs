/*
 * Data holders for world stages, map positions, game-over state and battle state. WorldMaster
 * looks up area names by area_id across its WorldData rows. GameOverData and BattleData each store
 * themselves with GameDataManagerN on Reset, under their own tags.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldMaster
{
	public List<WorldData> world_data {get; set;}

	public static int CLEAR = 9999;

	/// <summary>
	/// Linear search that returns the first row with a matching area_id. With no match it logs an
	/// error and returns an empty string, which SkillMaster.GetSkillText2 then places into its
	/// text.
	/// </summary>
	public string GetAreaName(int area_id)
	{
		for (int i = 0 ;i < world_data.Count; i ++)
		{
			if (world_data[i].area_id == area_id) { return world_data[i].area;	}
		}
		Logger.LogError("このエリアIDの名前がみつかりませんでした : " + area_id);
		return string.Empty;
	}
	
	/// <summary>
	/// One stage row: area, ids, coin and mil, turn count, enemy settings and six enemy slots, each
	/// an id, a combo id and a lazer value.
	/// </summary>
	public class WorldData
	{
		public string area { get; set; }
		
		public int area_id { get; set; }

		public int id { get; set; }
		
		public int place_id { get; set; }
		
		public string name { get; set; }
		
		public int coin { get; set; }

		public int mil { get; set; }
		
		public int turn { get; set; }
		
		public int enemy_attack { get; set; }
		
		public int enemy_paturn { get; set; }
		
		public int enemy_place { get; set; }
		
		public int enemy1_id { get; set; }
		
		public int enemy1_combo_id { get; set; }
		
		public int enemy1_lazer { get; set; }
		
		public int enemy2_id { get; set;}
		
		public int enemy2_combo_id { get; set;}
		
		public int enemy2_lazer { get; set;}
		
		public int enemy3_id { get; set;}
		
		public int enemy3_combo_id { get; set;}
		
		public int enemy3_lazer { get; set; }
		
		public int enemy4_id { get; set;}
		
		public int enemy4_combo_id { get; set;}
		
		public int enemy4_lazer { get; set;}
		
		public int enemy5_id { get; set;}
		
		public int enemy5_combo_id { get; set;}
		
		public int enemy5_lazer { get; set;}
		
		public int enemy6_id { get; set;}
		
		public int enemy6_combo_id { get; set;}
		
		public int enemy6_lazer { get; set; }

		public int get_chara_id { get; set; }
	}
}


/// <summary>
/// Map and icon positions as plain integer x/y records; MapPos also carries width and height.
/// </summary>
public class WorldMapPos
{
	public List<MapPos> map_pos { get; set; }

	public List<IconPos>icon_pos { get; set; }

	public class MapPos
	{
		public int width { get; set; }
		public int height { get; set; }
		public int y { get; set; }
		public int x{ get; set; }
	}

	public class IconPos
	{
		public int y { get; set; }
		public int x{ get; set; }
	}

}

public class GameOverData {
	
	/// <summary>
	/// -1 is the unset value; Reset restores it and the parameterless constructor keeps it.
	/// </summary>
	public int city_rate = -1; 
	
	public GameOverData()
	{
		type = string.Empty;
	}

	public GameOverData(string _type , int _city_rate = -1)
	{
		type = _type;
		city_rate = _city_rate;
	}

	
	public string type { get; set;}
	
	/// <summary>
	/// Clears both values, then stores this instance under the GAME_OVER tag.
	/// </summary>
	public void Reset() {
		type = string.Empty;
		city_rate =-1;
		Singleton<GameDataManagerN>.Instance.SetData<GameOverData>(this, GameDataManagerN.GAME_DATA_TAG.GAME_OVER);
	}
}

public class BattleData
{
	//--------入れるデータ

	public BattlePlayerData[] players;

	public BattlePlayerData[] enemys;

	public WorldMaster.WorldData world_data;

	public int enemy_paturn;

	public int enemy_attack;

	public int enemy_rem_mil = 0;
	
	public bool set_flg = false;

	public int clear_flg = 0;

	public int get_mil = 0;

	public int get_coin = 0;

	public bool next_area = false;

	public int player_rate = 0;
	
	public int player_rem = 0;


	/// <summary>
	/// データをリセットする
	/// Initialize
	/// </summary>
	public void Reset() {

		//game reset

		enemy_rem_mil = 0;

		set_flg = false;
	
		clear_flg = 0;
	
		// Only enemy_rem_mil, set_flg and clear_flg are cleared; players, enemys, world_data and
		// the reward fields keep their values when this instance is stored under BATTLE_DATA.
		Singleton<GameDataManagerN>.Instance.SetData<BattleData>(this, GameDataManagerN.GAME_DATA_TAG.BATTLE_DATA);
	}

	/// <summary>
	/// マスターデータ用クラス
	/// 
	/// </summary>
	public class BattlePlayerData
	{
		/// <summary>
		/// Per-unit battle stats as plain public fields with no logic.
		/// </summary>
		public int     id;

		public string  name;
		
		public int     mil;

		public int     attack;

		public int     speed;

		public int     combo;

		public int     lazer;

		public int     element;
	}
}
