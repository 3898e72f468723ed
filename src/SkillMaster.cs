/*
 * Holds skill master records and turns them into numbers and text. GetSkillDataByID searches by
 * id, while GetSkillEfffect indexes the list by id minus one. GetPowerUpSkill drops skill types 5,
 * 6 and 7, the ones that GetItemGenerateRate (5) and GetBattleSkillEffect (6 and 7) sum instead.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillMaster
{
	public List<SkillData> skill_data { get; set; }

	/// <summary>
	/// Scales _effect by rate percent per level and truncates: rate 10, lv 3, effect 100 gives 100
	/// * (3 * 0.1 + 1) = 130.
	/// </summary>
	public int GetSkillEfffect(int _id, int _lv, int _effect)
	{
		float add_rate = skill_data[_id -1].rate * 0.01f;
		float add_effect = _effect * (_lv * add_rate + 1);
		return (int)add_effect;
	}

	public string GetSkillText2 (int id, int data, int data2 = 0) {
		
		string text = string.Empty;
		
		SkillData skill_data = GetSkillDataByID(id);
		
		if (skill_data == null) {
			return string.Empty;
		}
		// text2 is a template split on '&'. Id 7 builds area name + part 1 + data/100 + part 2 and
		// drops part 0. Id 6 puts data/100 between parts 0 and 1, and other ids put data there as
		// an integer.
		string[] line = skill_data.text2.Split ('&');

		if (line.Length >= 2) {

			if(skill_data.id == 7)
			{
				WorldMaster world = Singleton<GameDataManagerN>.Instance.GetData<WorldMaster> (GameDataManagerN.GAME_DATA_TAG.WORLD_MASTER);
				// Clamped to 1..48 before the lookup, so an out-of-range area shows the name of
				// area 1 or 48.
				data2 = Mathf.Clamp(data2 , 1 , 48);
				text = string.Empty + world.GetAreaName(data2) + line[1] + ( data * 0.01f ) + line[2];
			}
			else if(skill_data.id == 6)
			{
				text = line[0] + (data * 0.01f) + string.Empty + line[1];
			}
			else
			{
				text = line[0] + data + string.Empty + line[1];
			}
		} else {
			// With fewer than two parts this only logs, and the method returns an empty string.
			Logger.Log("エラー出てますよ::;GetSkillText2");
		}

		text = text.Replace ("&", string.Empty);

		return text;
	}

	//スキルIDからマスター情報を返す
	public SkillData GetSkillDataByID(int _id) {

		foreach (var data in skill_data) {
			if(data.id == _id)
			{
				return data;
			}
		}
		return null;
	}

	/// <summary>
	/// Maps skill ids to parameter ids, keeping duplicates and skipping ids with no case or no
	/// record: ids {3, 11} with _add_exp gives {5, 5, 1, 2}.
	/// </summary>
	public int[] GetUpParamID(int[] _ids , bool _add_exp = false)
	{
		List<int> paramIds = new List<int>();
		if (_add_exp)
		{
			paramIds.Add(5);
		}
		foreach (var id in _ids)
		{
			SkillData data = GetSkillDataByID(id);

			if (data == null) continue;

			switch (data.id)
			{
				case 1://装備効率
					paramIds.Add(6);break;
				case 2://装備効率向上
					paramIds.Add(6);break;
				case 3://経験値アップ
					paramIds.Add(5);break;
				case 4://経験培養
					paramIds.Add(5);break;
				
				case 8:
					paramIds.Add(1);break;
				case 9:
					paramIds.Add(2);break;
				case 10:
					paramIds.Add(4);break;
				case 11:
					paramIds.Add(1);paramIds.Add(2);break;
				case 12:
					paramIds.Add(1);paramIds.Add(4);break;
				case 13:
					paramIds.Add(2);paramIds.Add(4);break;
				case 14:
					paramIds.Add(2);paramIds.Add(3);paramIds.Add(4);break;
				case 15:
					paramIds.Add(3);break;
			}
		}
		return paramIds.ToArray();
	}

	public CharacterMaster.CharacterSkillData[] GetPowerUpSkill(CharacterMaster.CharacterSkillData[] _data)
	{
		List<CharacterMaster.CharacterSkillData> powerUpSkills = new List<CharacterMaster.CharacterSkillData>();
		foreach (var data in _data)
		{
			if(data.skill_type != 7 && data.skill_type != 6 && data.skill_type != 5)
			{
				powerUpSkills.Add(data);
			}
		}
		return powerUpSkills.ToArray();
	}

	/// <summary>
	/// Sums effects as fractions, and type 7 counts only when skill_time equals _area_id: a type 6
	/// of 20 plus a matching type 7 of 10 gives 0.3.
	/// </summary>
	public float GetBattleSkillEffect(int _area_id,CharacterMaster.CharacterSkillData[] _skills)
	{
		float result = 0.0f;
		foreach (var skill in _skills)
		{
			switch (skill.skill_type)
			{
				case 6:
					result += skill.skill_effect * 0.01f;
					break;
				case 7:
					if (skill.skill_time == _area_id)
					{
						result += skill.skill_effect * 0.01f;
					}
					break;
			}
		}
		return result;
	}

	/// <summary>
	/// Sums raw type 5 effects, with no percent scaling.
	/// </summary>
	public int GetItemGenerateRate(CharacterMaster.CharacterSkillData[] _skills)
	{
		int result = 0;
		foreach (var skill in _skills)
		{
			switch (skill.skill_type)
			{
				case 5:
					result += skill.skill_effect;
					break;
			}
		}
		return result;
	}
}
