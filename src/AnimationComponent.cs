using UnityEngine;

public class AnimationComponent : MonoBehaviour
{

	//種類
	public enum PARTICLE_TYPE
	{
		NON,
		ROTATE,
	}

	//再生する種類
	public PARTICLE_TYPE particleType = PARTICLE_TYPE.NON;

	//再生中か
	public bool isPlaying = false;

	//パーティクル
	public ParticleData particleData = new ParticleData();

	//パーティクルの途中計算に
	private Vector3 workVec = Vector3.zero;

	//オートスタートか
	public bool autoStart = true;

	/// <summary>
	/// 初めの一回
	/// </summary>
	void Start()
	{
		//アニメーション開始
		if (this.autoStart)
		{
			Play();
		}
	}

	/// <summary>
	/// いつものやつ
	/// </summary>
	void Update()
	{
		//Aキーを押したときにアニメーションを再生(デバッグ)
#if DEBUG
		if (Input.GetKey(KeyCode.A))
		{
			Play(PARTICLE_TYPE.ROTATE);
		}
#endif

		UpdateParticle();
	}

	public void Play()
	{
		Play(this.particleType);
	}

	/// <summary>
	/// パーティクル再生
	/// </summary>
	/// <param name="_type"></param>
	public void Play(PARTICLE_TYPE _type)
	{
		if (this.isPlaying)	{Finish();}
		Set(_type);
		//NONのときは再生するデータがないので再生しない
		this.isPlaying = _type != PARTICLE_TYPE.NON;
	}

	/// <summary>
	/// 回転アニメーションデータ
	/// </summary>
	void	setRotate()
	{
		ParticleData	param1			= new ParticleData();
		param1.finish		= 2;
		param1.moveStartVector	= transform.localPosition;
		param1.rotFlag		= true;
		param1.rotStartAngle	= transform.localEulerAngles;
		param1.rotFinishAngle	= new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, transform.localEulerAngles.z+360);
		param1.rotDelay		= 0;
		param1.rotEasing	= animationCurve;
		param1.rotFinish	= 2;
		
		param1.alphaFlag	= true;
		param1.alphaDelay	= 0.03f;
		param1.alphaFadeIn	= 1f;
		param1.alphaFadeOut	= 0.9f;
		
		particleData = param1;
	}


	/// <summary>
	/// パーティクルのアップデート
	/// </summary>
	private void UpdateParticle()
	{
		if (this.isPlaying)
		{
			if(this.particleData.UpdateParticle(this.transform))
			{
				Finish();
			}
		}
	}

	void Finish()
	{
		this.isPlaying = false;
		transform.localPosition = particleData.moveStartVector;
		particleData = null;
	}

	/// <summary>
	/// パーティクルの設定
	/// </summary>
	/// <returns>The set preset.</returns>
	/// <param name="_type">Type.</param>
	public void Set(PARTICLE_TYPE _type)
	{
		if (this.particleType != PARTICLE_TYPE.NON)
		{
			Logger.LogWarning("SCENE WORNING " + "インスペクターで設定しているパラメータを変更します →" + _type);
		}
		
		this.particleType = _type;
		
		switch (this.particleType)
		{
		case PARTICLE_TYPE.ROTATE:
			setRotate();
			break;
		case PARTICLE_TYPE.NON:
			Logger.LogWarning("PARAM ERROR (PARTICLE_TYPE)particleTypeが設定されていません");
			break;
		}
	}


	/// <summary>
	/// アニメーションカーブ
	/// </summary>
	public AnimationCurve animationCurve;

}
