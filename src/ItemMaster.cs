/*
 * Holds the item list and builds skill text by appending numbers to the lines of a
 * newline-separated template.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemMaster
{
	public List<ItemData> item_data { get; set; }
	
	/// <summary>
	/// Split drops the newlines, so only lines that get a number appended end with one: "A\nB" with
	/// _num 1 and _add1 3 gives "A3\nB"; a _num larger than the line count throws.
	/// </summary>
	public string GetSkillText (string _text, int _num,int _add1,int _add_exp = 0) {

		PlayerData playerData = Singleton<GameDataManagerN>.Instance.GetData<PlayerData>(GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);
		if (_num == 0) {
			_add1 = _add1 + playerData.GetClearStage();
		}
		int first_key = 0;
		string[] texts = _text.Split ('\n') ;
		if (_add_exp > 0) {
			_text = "経験値上昇\n" + _text;
			first_key++;
			texts = _text.Split ('\n');
			if (texts [0] != string.Empty) {
				texts[0] += _add_exp + "\n";
			}
		}
		for (int n = 0; n < _num; n++) {
			if (texts [n + first_key] != string.Empty) {
				texts [n + first_key] += _add1 + "\n";
			}
		}
		
		string text = string.Empty;
		foreach( string word in texts)
		{
			text += word;
		}

		return text;
	}
}
