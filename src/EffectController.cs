/*
 * Positions an effect container at a local position and triggers its child Animator, either with a
 * random offset and an effect-type choice, or with a label text. FinishAnimation then schedules
 * End, which hides the container.
 */
using UnityEngine;

public class EffectController : MonoBehaviour
{
	public enum EFFECT_TYPE
	{
		ANIMATOR,
		PARTICLE,
        ITWEEN,
	}

    /// <summary>
    /// Public and static, so every instance shares one jitter size. The int overload of
    /// Random.Range excludes its maximum, so each offset falls in -50 to 49.
    /// </summary>
    public static int RAND_SIZE = 50;

	public void StartEffect(Vector3 _local_spos,EffectController.EFFECT_TYPE _type)
	{
		Animator ani = transform.GetComponentInChildren<Animator>();
        // Only x and y get jitter, and it is added before the move. For example (100,200,0) could
        // become (63,249,0).
        _local_spos.x += Random.Range(-RAND_SIZE,RAND_SIZE);
        _local_spos.y += Random.Range(-RAND_SIZE,RAND_SIZE);

		if(_type == EFFECT_TYPE.ANIMATOR)
		{
			ani.SetTrigger("EffectTrigger");
		}
		else
		if(_type == EFFECT_TYPE.PARTICLE)
		{
			ani.SetTrigger("NoEffectTrigger");
			ParticleSystem[] pss = gameObject.GetComponentsInChildren<ParticleSystem>();
			foreach(ParticleSystem ps in pss)
			{
			}
		}
        // The parent is moved rather than this object, so the container carries the Animator and
        // the labels with it.
        transform.parent.localPosition = _local_spos;
	}

    public void StartEffect(Vector3 _local_spos,string _text )
    {
        UILabel label = transform.GetComponentInChildren<UILabel>();
        label.text = _text;

        Animator ani = transform.GetComponentInChildren<Animator>();
        ani.SetTrigger("EffectTrigger");


        transform.parent.localPosition = _local_spos;
    }

	public void FinishAnimation()
	{	
		// Invoke looks up End by name, so renaming End breaks the call without any compile error.
		Invoke("End",0.001f);
		ParticleSystem[] pss = gameObject.GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem ps in pss)
		{
		}
	}

	public void End()
	{
		// The container is deactivated, not destroyed, and this object goes inactive along with
		// it.
		transform.parent.gameObject.SetActive(false);
	}
}
