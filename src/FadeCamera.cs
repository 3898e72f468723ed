/*
 * Drives the "_Rule" float on the target sprite's material from 0 to 1 (FadeOut) or from 1 to 0
 * (FadeIn) over the requested seconds. At the end it sets the sprite active or inactive, disables
 * itself and runs the completion action. Fades start only through FadeOut or FadeIn, which reset
 * the timer and re-enable the component.
 */
using System;
using UnityEngine;

public class FadeCamera : SingletonMonoBehaviour<FadeCamera>
{
	private float goalTime;
	private float time;
	public SpriteRenderer targetRender;
	private Material material;
	
	private Action action;
	private bool fadein = true;
	static readonly string cutoff = "_Rule";
	
	
	protected void Awake()
	{
		if (CheckInstance ())
		{
			DontDestroyOnLoad(gameObject);
			this.material = targetRender.material;
		}
		else
		{
			Destroy (gameObject);
		}
	}
	// Enableになるたびに呼ばれる
	void OnEnable ()
	{
	}
	// Disableになるたびに呼ばれる 
	void OnDisable ()
	{
	}
	
	void Update ()
	{
		
		if(goalTime < time){
			// FadeOut ends with the sprite left active, and FadeIn ends with it hidden.
			targetRender.gameObject.SetActive(fadein);
			enabled = false;
			if(action != null) action();
		}
		
		time += Time.deltaTime;
		
		if(fadein)
		{
			float value = time / goalTime;
			material.SetFloat(cutoff, value);
		}
		else
		{
			float value = 1 -(time / goalTime);
			material.SetFloat(cutoff, value);
		}
	}
	
	public bool fading
	{
		// True from a FadeOut or FadeIn call until the elapsed time passes goalTime.
		get { return goalTime > time; }
	}
		
	public void UpdateTexture (Texture texture)
	{
	
	}
	
	public void UpdateMaskTexture (Texture texture)
	{
		
	}
	
	public void FadeOut(float requestTime, Action act)
	{
		fadein = true;
		TimerSetup(requestTime, act);
	}
	
	public void FadeIn(float requestTime, Action act)
	{
		fadein = false;
		TimerSetup(requestTime, act);
	}
	
	private void TimerSetup(float requestTime, Action act)
	{
		targetRender.gameObject.SetActive(true);
		
		action = act;
		goalTime = requestTime;
		time = 0;
		this.enabled = true;
	}
}
