using UnityEngine;

// エフェクト独自の処理をしたい場合は、NcEffectBehaviourから派生したクラスを作って、それを
// エフェクトのトップにコンポーネントしてください。

// エフェクト独自の処理を書いたスクリプトのサンプルです。


public class EffectScriptSample : NcEffectBehaviour
{
	/// <summary>
	/// Template only. Unity still calls empty message methods, so remove the ones you do not use.
	/// </summary>
	void Awake()
	{
	}

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	void FixedUpdate()
	{
	}

	public void LateUpdate()
	{
	}

	void OnDrawGizmos()
	{
	}
}
