/*
 * Base class for enemies. It holds the shared state, attack color and object references, and
 * leaves behavior to virtual methods whose base versions do nothing; the base PlayDeathAnim only
 * waits one frame. Subclasses override DestroyEnemy to decide what removal means, and
 * DestroyEnemyAfterDelay calls it after a timed wait.
 */
using UnityEngine;
using System.Collections;

public class Enemy : MonoBehaviour {

	public enum EnemyState{
		Alive,
		Dead,
		Alerted,
		Attacking}

	public AttackColor attackColor;
	public Transform trans;
	public Transform modelTransform;
	public Rigidbody rigidbody;
	public SpriteRenderer colorIndicatorSprite;
	public Animator animator;

	public bool shouldBePooled;
	public int spawnNumber;

	public bool spawnedLeft;

	public Transform positionForHighscoreIndicator;
	public bool isHighScoreEnemy;

	public EnemyState state;

	void Awake()
	{
		// Caches the transform. A subclass that declares its own Awake has to set it too, as
		// EnemyEnvironmental does.
		trans = transform;
	}

	public virtual void SetAttackColor(AttackColor color)
	{
		attackColor = color;
	}

	protected IEnumerator DestroyEnemyAfterDelay(float delay)
	{
		yield return new WaitForSeconds (delay);
		DestroyEnemy ();
	}

	public virtual void DestroyEnemy()
	{
	}

	public virtual void StartWalking(float distanceFromMin, float distanceFromMax)
	{
	}

	public virtual void ResetEnemy()
	{
		// Hides the shared high-score indicator only if this enemy carried it, so resetting other
		// enemies leaves it visible.
		if (isHighScoreEnemy) {
			isHighScoreEnemy = false;
			UIManager.Instance.highscoreIndicator.gameObject.SetActive(false);
		}
	}

	public virtual void PulseColorIndicator()
	{
	}

	public virtual IEnumerator PlayDeathAnim(AttackType attackType, Vector3 direction, float travelTime)
	{
		yield return null;
	}

	public virtual void PlayBlockingAnimation()
	{
	}

	public virtual void PlayBlockHitAnimation()
	{
	}

}
