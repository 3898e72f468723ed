/*
 * Soldier character that slides in horizontally, then repeats a jump pattern. In that pattern it
 * hops up, hops back down, then waits three state changes before hopping again. StartChild picks
 * the target x and can place the soldier at one of five preset heights.
 */
using UnityEngine;

[AddComponentMenu("MyScript/script/SolderController")]
public class SolderController : CharacterContoller, IGenerateObject{
	// コンポーネント定義
	float[] startPosition = {-80f,-140f, -220f, -304f, -380f};
	/// <summary>
	/// Indexed by type, so type must be 0 or 1.
	/// </summary>
	float[] fadePositionX = {-140f,140f};
	public int type;
	public bool randPosFlag;
	public float positionY = 5;
	private float positionX;
	private int jumpFlg;
	private int time;

	// Use this for initialization
	public override void StartChild() {
		// 開始位置を設定
		positionX = fadePositionX[type] + Random.Range(-70, 70);
		// 最初のステートを設定
		state = STATE.FADEIN;
		if (randPosFlag) {
			// Random.Range on ints excludes the maximum, so every index in startPosition can be
			// chosen.
			int id = Random.Range(0, startPosition.Length);
			// The picked height is written to y; x and z stay.
			transform.localPosition = new Vector3(transform.localPosition.x, startPosition[id], transform.localPosition.z);
		}
	}

	// Update is called once per frame
	public override void UpdateChild() {

	}
	
	/// <summary>
	/// キャラクターのモード振り分けリストを作ります。ここでモードのOn Offを選びます。
	/// </summary>
	protected override void CreateStateList()
	{
		// FadeIn
		////////////////////////
		stateList.fadeinState.Add(STATE.FADEIN);
		
		// Normal
		////////////////////////
		stateList.normalState.Add(STATE.WAIT);	
	}
	
	/// <summary>
	/// ステートの切り替わりの時に呼び出される処理を記述します。基本ここにあるようにステートの数をカウントして数を超えたらリセットします。
	/// </summary>
	protected override void ChangeState()
	{
		switch (state) {
		case STATE.FADEIN:
			// 次のポジション
			SetNextPosition(2f, positionX, transform.localPosition.y, iTween.EaseType.linear);
			state = STATE.JUMP;
			break;
		case STATE.JUMP:	// ジャンプ
			Singleton<SoundMan>.Instance.PlaySE("JUMP",0.8f);
			// Each jump offsets y by positionY and then flips its sign, so the moves alternate up
			// and down.
			SetNextPosition(1.5f, transform.localPosition.x, transform.localPosition.y + positionY, iTween.EaseType.linear);
			positionY *= -1;
			// Example: with positionY 5, the first jump goes +5 and stays in JUMP, and the second
			// goes -5 and switches to WAIT.
			if(positionY > 0) {
				state = STATE.WAIT;
				initFlag = true;
				time = 3;
			}
			break;
		case STATE.WAIT:
			time--;
			// The third WAIT call re-enters ChangeState as JUMP, so the hop starts in the same
			// call.
			if(time == 0){
				state = STATE.JUMP;
				ChangeState();
				return;
			}
			break;
		default: // ここが来たら何かの間違い
			initFlag = true;
			break;
		}
	}
	
	public void SetDataObject(string obj){
	}
	public string GetDataObject() {
		return string.Empty;
	}
}
