/*
 * Added to a parent by Create, it relays speed changes and recursive activation to the linked
 * object through NsEffectManager.
 */
using UnityEngine;

// 親オブジェクトから切り離されたオブジェクトへメッセージを送るために必要なスクリプト
// 親オブジェクトから切り離された場合、メッセージは、リンクオブジェクトのこのスクリプトへ送られます
// 親オブジェクトではなく、こちらのスクリプトでメッセージの処理を行なってください。

public class NcDetachObject : NcEffectBehaviour
{
	public GameObject m_LinkGameObject;

	public static NcDetachObject Create(GameObject parentObj, GameObject linkObject)
	{
		NcDetachObject scr = parentObj.AddComponent<NcDetachObject>();
		scr.m_LinkGameObject = linkObject;

		return scr;
	}

	public override void OnUpdateEffectSpeed(float fSpeedRate, bool bRuntime)
	{
		// Speed changes made outside runtime are not forwarded.
		if (bRuntime) NsEffectManager.AdjustSpeedRuntime(m_LinkGameObject, fSpeedRate);
	}

	public override void OnSetActiveRecursively(bool bActive)
	{
		if (m_LinkGameObject != null) NsEffectManager.SetActiveRecursively(m_LinkGameObject, bActive);
	}
}
