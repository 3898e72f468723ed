/*
 * Plain record of one character's master values: identity, battle stats, element, three skill
 * slots and two text strings, all settable properties with no logic or validation.
 */
using UnityEngine;


public class CharacterData
{
	public string name{ get; set; }

	public int id{ get; set; }

	public int gender{ get; set; }

	public int type{ get; set; }

	public int rarity{ get; set; }

	public int combo{ get; set; }

	public int lazer{ get; set; }

	public int attack{ get; set; }

	public int speed{ get; set; }

	public int military{ get; set; }

	public int element{ get; set; }

	/// <summary>
	/// Three skill slots follow, each a type, effect and time triple, with no checks between them.
	/// </summary>
	public int skill_type{ get; set; }

	public int skill_effect{ get; set; }

	public int skill_time{ get; set; }

	public int skill_type2{ get; set; }

	public int skill_effect2{ get; set; }

	public int skill_time2{ get; set; }

	public int skill_type3{ get; set; }

	public int skill_effect3{ get; set; }

	public int skill_time3{ get; set; }

	public string text1{ get; set; }

	public string text2{ get; set; }
}
