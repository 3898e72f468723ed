using UnityEngine;

public class ParticleDeleter : MonoBehaviour
{
	private ParticleSystem particleSystem;

	// Use this for initialization
	void Start ()
	{
		particleSystem = GetComponent<ParticleSystem> ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (particleSystem != null && particleSystem.isStopped) {
			// Destroys the parent, not this object, once emission has fully stopped; the object
			// needs a parent.
			Destroy (transform.parent.gameObject);
		}
	}
}
