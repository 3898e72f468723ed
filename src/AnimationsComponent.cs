using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives each child's position and alpha from a matching ParticleData entry; particleDatas is
/// indexed by child index, so children must not be added or removed while playing.
/// </summary>
public class AnimationsComponent : MonoBehaviour {

	public bool            isPlaying;
	public AnimationCurve  animationCurve;
	public AnimationCurve[] moveCurve;
	public float           moveRange;
	public enum PARTICLE_TYPE 
	{
		NON,
		POWAPOWA

	}

	public PARTICLE_TYPE particleType = PARTICLE_TYPE.POWAPOWA;

	public List<ParticleData> particleDatas = new List<ParticleData>();

	private Vector3 workVec = Vector3.zero;

	public bool autoStart = true;

	private void Start()
	{
		if(this.autoStart)Play();
	}
	
	private void Update()
	{
#if DEBUG
		if(Input.GetKey(KeyCode.A))
			Play(PARTICLE_TYPE.POWAPOWA);
#endif
		
		UpdateParticle();
	}
	
	public void Play()
	{
		Play(particleType);
	}

	/// <summary>
	/// Restarting mid-play first snaps children back to their start positions before new data is
	/// built.
	/// </summary>
	public void Play(PARTICLE_TYPE _type)
	{
		if (isPlaying) Finish();

		Set(_type);

		isPlaying = true;
	}
	
	private void setPowaPowa()
	{
		particleDatas.Clear();

		// particleDatas[i] belongs to child i, as UpdateParticle and Finish read it.
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			
			ParticleData particleData = new ParticleData();

			particleData.moveFlag = true;
			// Children are fanned 30 degrees apart with up to 5 degrees of jitter; Random.Range on
			// ints excludes the upper bound, giving -5..4.
			particleData.moveAngle = 30*i + UnityEngine.Random.Range(-5,5);
			// Integer division groups children in threes: i = 0..2 start at 0s, 3..5 at 0.3s, 6..8
			// at 0.6s.
			particleData.moveDelay = i/3 * 0.3f;
			particleData.moveDistance = 50f;
			particleData.moveRange = moveRange;
			particleData.moveDirEasing = animationCurve;

			particleData.alphaFlag = true;
			particleData.alphaDelay = i/3 * 0.3f;
			particleData.alphaFadeIn = 0.03f;
			particleData.alphaFadeOut = 0.5f;
			particleData.finish = BattleLineMain.BATTLE_LINE_LIMIT;

			int rand =	UnityEngine.Random.Range (0, moveCurve.Length) ;

			particleData.moveEasing = this.moveCurve[rand];

			particleData.moveStartVector = child.localPosition;

			particleData.moveFinishVector = particleData.moveStartVector + new Vector3(
				Mathf.Cos(0f-particleData.moveAngle*Mathf.Deg2Rad)*particleData.moveDistance,
				Mathf.Sin(0f-particleData.moveAngle*Mathf.Deg2Rad)*particleData.moveDistance,
				0);
			
			particleDatas.Add(particleData);
		}
	}

	private void UpdateParticle()
	{
		
		if (isPlaying)
		{
			int count = 0;
			for (int i = 0; i < transform.childCount; i++)
			{
				Transform child = transform.GetChild(i);
				
				ParticleData particleData = particleDatas[i];

				if (particleData.UpdateParticle(child)) count++;
			}

			// Ends the burst only when every entry reports done; with zero children this is true
			// on the first frame.
			if (count == particleDatas.Count)
			{
				Finish();
			}
		}
	}
	
	private void Finish()
	{
		isPlaying = false;

		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			
			ParticleData particleData = particleDatas[i];
			
			child.localPosition = particleData.moveStartVector;

			particleData.ResetDefalt(child);
		}
	}

	/// <summary>
	/// Overwrites the Inspector's particleType, which is why a warning is logged whenever it was
	/// not NON.
	/// </summary>
	public void Set(PARTICLE_TYPE _type)
	{
		if(this.particleType != PARTICLE_TYPE.NON)
			Logger.LogWarning("SCENE WORNING インスペクターで設定しているパラメータを変更します →" + _type);
		this.particleType = _type;
		switch (particleType)
		{
			case PARTICLE_TYPE.POWAPOWA:
				setPowaPowa();
				break;
		}
	}
}
