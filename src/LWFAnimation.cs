/*
 * Runs one timed effect at a time: PlayFlashAnimation resets the clock and the callback, and
 * Update adds unscaled frame time until flashTime has passed, then goes idle again.
 */
using UnityEngine;

/// <summary>
/// フラッシュ演出。FlashAnimationRootの子に付けて、名前で指定した演出を再生する
/// btnがtrueなら再生の途中でコールバックに1、終わりに-1を渡す。falseなら終わりの-1だけ渡す
/// </summary>
public class LWFAnimation : MonoBehaviour
{
	public delegate void CallBackFlashAnimation(int state);

	//演出の長さ(秒)
	public float flashTime = 2.0f;

	private string playName = string.Empty;
	private CallBackFlashAnimation callBack;
	private float playTime;
	private bool halfCall;

	/// <summary>
	/// 演出を再生する。再生中の演出がある時、addがfalseなら再生せずfalseを返す
	/// </summary>
	public bool PlayFlashAnimation(string name, CallBackFlashAnimation call, bool add, bool btn)
	{
		if (playName != string.Empty && !add)
		{
			return false;
		}
		Logger.Log("PlayFlash : " + name);
		playName = name;
		callBack = call;
		playTime = 0;
		halfCall = !btn;
		return true;
	}

	// ダイアログでtimeScaleが0でも演出は進む
	void Update()
	{
		if (playName == string.Empty)
		{
			return;
		}
		playTime += Time.unscaledDeltaTime;
		CallBackFlashAnimation call = callBack;
		if (!halfCall && playTime >= flashTime * 0.5f)
		{
			halfCall = true;
			if (call != null) call(1);
		}
		if (playTime >= flashTime)
		{
			// The effect is marked idle before the -1 call, so that callback can start the next
			// effect even with add false. With flashTime 2, the 1 fires on the first frame where
			// playTime reaches 1.
			playName = string.Empty;
			callBack = null;
			if (call != null) call(-1);
		}
	}
}
