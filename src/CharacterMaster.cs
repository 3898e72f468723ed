/*
 * Holds the character table and answers queries on it: filtering by rarity, finding by id, and
 * turning ids into skill entries and level-scaled battle stats. Most methods index character_data
 * with id minus one, so they rely on entry i holding id i+1, while GetByID scans by id instead.
 * GetCharactersSkills reads friend levels and the skill table from GameDataManagerN, and
 * SarchCharacterChange draws its candidates through GetCharasByRare.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterMaster {

	public static string[] CHARACTER_ICON_NAMES = new string[]{
		"icon_chara_00",	//	0
		"icon_chara_01",	//	1
		"icon_chara_02",	//	2
		"icon_chara_03",	//	3
		"icon_chara_04",
		"icon_chara_05",
		"icon_chara_06",
		"icon_chara_07",
		"icon_chara_08",
		"icon_chara_09",
		"icon_chara_10",	//	10
		"icon_chara_11",
		"icon_chara_12",
		"icon_chara_13",
		"icon_chara_14",
		"icon_chara_15",
		"icon_chara_16",
		"icon_chara_17",
		"icon_chara_18",
		"icon_chara_19",
		"icon_chara_20",
		"icon_chara_21",
		"icon_chara_22",
		"icon_chara_23",
		"icon_chara_24",
		"icon_chara_25",
		"icon_chara_26",
		"icon_chara_27",
		"icon_chara_28",
		"icon_chara_29",
		"icon_chara_30",
		"icon_chara_30",
		"icon_chara_30",
		"icon_chara_30",
		"icon_chara_30",
		"icon_chara_30"}; 


	public CharacterMaster()
	{

	}
	public List<CharacterData> character_data{get;set;}

	/// <summary>
	/// Keeps characters of the given rarity; with player data, also drops any whose friend plus
	/// friendInvate count reaches 99, so 60+39 is dropped and 60+38 kept.
	/// </summary>
	public CharacterData[] GetCharasByRare(int _rare,PlayerData _player_data )
	{
		List<CharacterData> list = new List<CharacterData>();
		foreach( CharacterData data in character_data )
		{
			if( data.rarity == _rare )
			{
				list.Add(data);
			}
		}
		if( _player_data != null )
		{
			// Walking backwards means that removing an entry does not shift the entries still to
			// be visited.
			for( int i = list.Count -1;i >= 0;i-- )
			{
				 CharacterData data = list[i];
				if( _player_data.friend[data.id -1] + _player_data.friendInvate[data.id-1] >= 99 )
				{
					list.Remove(data);
				}
			}
		}
		return list.ToArray();
	}
	public CharacterData GetByID(int _id)
	{
		foreach( CharacterData data in character_data )
		{
			if( data.id == _id )
			{
				return data;
			}
		}
		// Returns null when no id matches.
		return null;
	}
	public CharacterSkillData[] GetCharactersSkills(int[] _ids)
	{
		List<CharacterSkillData> skills = new List<CharacterSkillData>();
		PlayerData playerData = GameDataManagerN.Instance.GetData<PlayerData>(GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);
		SkillMaster skillMaster = GameDataManagerN.Instance.GetData<SkillMaster>(GameDataManagerN.GAME_DATA_TAG.SKILL_MASTER);
		for( int i = 0; i < _ids.Length;i++ )
		{
			 // Ids of zero or below are skipped, and each remaining id adds two entries, both
			 // scaled by the player's friend level for that character.
			 int id = _ids[i] -1;
			if( id < 0 ) 
			{
				continue;
			}
			CharacterData data = character_data[id];
			int lv = playerData.friend[id];
			skills.Add(new CharacterSkillData(data.skill_type,skillMaster.GetSkillEfffect(data.skill_type , lv , data.skill_effect),data.skill_time));
			skills.Add(new CharacterSkillData(data.skill_type2,skillMaster.GetSkillEfffect(data.skill_type2 , lv , data.skill_effect2),data.skill_time2));
		}
		return skills.ToArray();
	}

	public int SarchCharacterChange(PlayerData _player_data )
	{
		List<int> list =new List<int>();
		// Only levels divisible by 5 qualify, and the rest return -1; for example, level 45 picks
		// from rarity 2, below 40 from rarity 1, and 70 or above from rarity 3.
		if( _player_data.lv % 5 != 0 ) return -1;
		CharacterData[] chara_data;

		if( _player_data.lv < 40 )
			chara_data = GetCharasByRare(1,null);
		else if( _player_data.lv < 70 )
			chara_data = GetCharasByRare(2,null);
		else
			chara_data = GetCharasByRare(3,null);

		// A tie between ls_lv and pp_lv falls to the type 1 pool.
		if( _player_data.ls_lv > _player_data.pp_lv )
		{
			foreach( CharacterData data in chara_data )
			{
				if( data.type == 2 )
					list.Add(data.id);
			}
		}else
		{
			foreach( CharacterData data in chara_data )
			{
				if( data.type == 1 )
					list.Add(data.id);
			}
		}
		// The integer Random.Range excludes its upper bound, so any candidate can be chosen.
		int index = Random.Range(0,list.Count);
		return list[index];
	}
	public int[] GetsFlagListInMeetTheRequired(int[] _list , int _level )
	{
		return _list;
	}
	[System.Serializable]
	public class CharacterSkillData
	{
		public CharacterSkillData(int type ,int effect, int time )
		{
			skill_type = type;
			skill_effect = effect;
			skill_time = time;
		}

		public int skill_type{get;set;}
		public int skill_effect{get;set;}
		public int skill_time{get;set;}
	}

	//ATKはcharacters.binに書いてある値を1lvの値として
	public int GetBattleMilitary(int _id,int _lv )
	{
			// Base military 100 at level 3 gives 100+100*0.6*2=220, and the result is then clamped
			// to 1..9900.
			int retval  = (int)(character_data[_id-1].military + character_data[_id -1].military * 0.6f * ( _lv - 1));
		retval = Mathf.Clamp(retval,1,9900);
		return  retval;
	}


	public int GetBattleAttack(int _id,int _lv )
	{
		// Each level past 1 adds half the base attack, and no clamp is applied.
		int retval = (int)(character_data[_id-1].attack + character_data[_id -1].attack * 0.5f * ( _lv - 1));
		return  retval;
	}

	public int GetBattleSpeed(int _id , int _lv )
	{
		// Base speed 10 at level 11 gives 10+10*0.05*10=15, and the cast truncates the result
		// before it is clamped to 1..29.
		int retval = (int)(character_data[_id-1].speed + character_data[_id -1].speed * 0.05f * ( _lv - 1));
		retval = Mathf.Clamp(retval,1,29);
		return  retval;
	}
}
