/*
 * Plays the attached particle system after a delay, with a coroutine timed to the same delay so
 * the firework sound starts with the emission.
 */
using UnityEngine;
using System.Collections;

public class Firework : MonoBehaviour 
{
	private ParticleSystem particleSystem;

	void Awake ()
	{
		particleSystem = gameObject.GetComponent<ParticleSystem>();
	}

	public void PlayAfterDelay (float delay)
	{
		particleSystem.startDelay = delay;
		particleSystem.Play ();
		StartCoroutine (PlayAudioAfterDelay (delay));
	}

	IEnumerator PlayAudioAfterDelay (float delay)
	{
		yield return new WaitForSeconds (delay);

		AudioManager.Instance.PlayFireworkClip ();
	}
}
