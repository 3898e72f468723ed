/*
 * Debug helpers: SetDebugText writes to the UILabel on an object found by name, if that object
 * exists. MaxFriends sets every friend flag to 1 except the first three, which it sets to 0, then
 * saves; it needs at least three entries.
 */
using UnityEngine;

public class UserDebug
{

	public static void SetDebugText(string _label_name, string _text)
	{
		GameObject obj = GameObject.Find (_label_name);
		if (obj != null)
		{
			obj.GetComponent<UILabel>().text = _text;
		}
	}
	public static void MaxFriends()
	{
		var playerData = Singleton<GameDataManagerN>.Instance.GetData<PlayerData> (GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);
		for(int i =0 ;i < playerData.friend.Length ; i++)
		{
			playerData.friend[i] = 1;
		}
		playerData.friend[0] = 0;
		playerData.friend[1] = 0;
		playerData.friend[2] = 0;
		playerData.Save();


	}
}
