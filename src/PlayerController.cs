/*
 * Player character: StartChild shows the sprite for the saved character id, or id 0 when no player
 * data exists. The normal state cycle alternates WAIT and MOVE.
 */
using UnityEngine;

public class PlayerController : CharacterContoller {
	private PlayerData playerData;
	public override void StartChild() {
		int charaId = 0;
		playerData = Singleton<GameDataManagerN>.Instance.GetData<PlayerData>(GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);
		if (playerData != null) {
			charaId = playerData.id;
		}
		SetCharacterSprite (charaId, true);
	}

	public override void UpdateChild() {
		
	}

	/// <summary>
	/// キャラクターのモード振り分けリストを作ります。ここでモードのOn Offを選びます。
	/// </summary>
	protected override void CreateStateList() {
		
		// Normal
		////////////////////////
		stateList.normalState.Add(STATE.WAIT);
		stateList.normalState.Add (STATE.MOVE);
	}

	/// <summary>
	/// ステートの切り替わりの時に呼び出される処理を記述します。基本ここにあるようにステートの数をカウントして数を超えたらリセットします。
	/// </summary>
	protected override void ChangeState() {
		
		initFlag = true;
		state = stateList.normalState [step];
		int listSize =  stateList.normalState.Count;
		step ++;
		// Example: step 0 yields WAIT and becomes 1; step 1 yields MOVE and wraps to 0.
		step %= listSize;
	}
}
