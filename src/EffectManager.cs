/*
 * Moves and plays shared particle effects, fireworks and the sword slash effect at positions that
 * callers pass in. Other scripts reach it through the static Instance set in Awake. Each effect is
 * one reused object, so a new call moves and restarts it.
 */
using UnityEngine;

public class EffectManager : MonoBehaviour {

	public static EffectManager Instance;

	public ParticleSystem bloodSplatter;
	public ParticleSystem parryHit;
	public SlashEffect slashEffect;

	public Transform fireworkParent;
	public Firework[] fireworks;

	void Awake()
	{
		Instance = this;
	}

	public void PlayBloodySplatter(Vector3 position)
	{
		PlayEffect (bloodSplatter, position);
	}

	public void PlayParryHit(Vector3 position)
	{
		PlayEffect (parryHit, position);
	}

	public void PlayFireworks(Vector3 position)
	{
		fireworkParent.position = position;
		for (int i = 0; i < fireworks.Length; i++) {
			// Each firework waits its own random 0.25 to 1 second, so the burst is staggered.
			float delay = Random.Range (0.25f, 1f);
			fireworks [i].PlayAfterDelay (delay);
		}
	}

	public void PlaySwordSwipe(Vector3 position, Direction direction, AttackColor color)
	{
		slashEffect.SetRotation (direction);
		slashEffect.transform.position = position;
		// Turning the object off and then on restarts the slash even if the previous one is still
		// showing.
		slashEffect.gameObject.SetActive (false);
		slashEffect.gameObject.SetActive (true);
		slashEffect.SetColor (color);
	}

	private void PlayEffect(ParticleSystem particleToPlay, Vector3 position)
	{
		particleToPlay.transform.position = position;
		particleToPlay.Play ();
	}

	void Update()
	{
		// Pressing M plays the parry effect at the player's position.
		if (Input.GetKeyDown (KeyCode.M)) {
			PlayParryHit (GameManager.Instance.player.trans.position);
		}
	}

}
