/*
 * A locked-door hazard. Its death animation, timed to the attack's travel time, swings both doors
 * open, flings the two locks away as physics bodies, and after 2.5 seconds returns the hazard to
 * SpawnManager's hazard pool. ResetEnemy puts the doors, locks, materials and state back and
 * deactivates the object for reuse. While flagged, Update shows the hazard tutorial once the
 * hazard comes within 65 units ahead of the camera.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class EnemyEnvironmental : Enemy {

	public Transform splatPosition;
	public bool shouldShowTutorial;

	public Transform leftDoor;
	public Transform rightDoor;
	public Rigidbody leftLockRigidbody;
	public Rigidbody rightLockRigidbody;

	public Ease doorEaseType;

	private Vector3 leftLockInitialPosition;
	private Vector3 rightLockInitialPosition;

	public Material[] materialToFade;
	private bool faded;

	void Awake()
	{
		trans = transform;
		// Lock start positions are captured once so ResetEnemy can put thrown locks back.
		leftLockInitialPosition = leftLockRigidbody.transform.localPosition;
		rightLockInitialPosition = rightLockRigidbody.transform.localPosition;
		ResetMaterials ();
	}

	public override IEnumerator PlayDeathAnim(AttackType attackType, Vector3 direction, float travelTime)
	{
		state = EnemyState.Dead;

		// The smash starts 0.05 seconds before the travel time ends, so a travel time of 0.3 waits
		// 0.25. Times of 0.05 or less are waited in full.
		if (travelTime > 0.05f) {
			travelTime -= 0.05f;
		}

		yield return new WaitForSeconds (travelTime);

		AudioManager.Instance.PlaySmashDoorClip ();
		// From the 180-degree rest angle set in ResetEnemy, the left door turns to 80 and the
		// right to 280, so they swing in opposite directions.
		leftDoor.DOLocalRotate (new Vector3 (0f, 80f, 0f), 0.25f, RotateMode.FastBeyond360).SetEase (doorEaseType);
		rightDoor.DOLocalRotate (new Vector3 (0f, 280f, 0f), 0.25f, RotateMode.FastBeyond360).SetEase (doorEaseType);

		// The lock becomes a non-kinematic, gravity-driven body so the force can act on it. The
		// random x pushes the left lock toward +x and the right lock toward -x, while the large z
		// throws both forward.
		leftLockRigidbody.isKinematic = false;
		leftLockRigidbody.useGravity = true;
		leftLockRigidbody.AddForceAtPosition (new Vector3 (Random.Range(150f, 350f), 200f, Random.Range(3000f, 4000f)), new Vector3 (0f, 2f, 0f));

		rightLockRigidbody.isKinematic = false;
		rightLockRigidbody.useGravity = true;
		rightLockRigidbody.AddForceAtPosition (new Vector3 (Random.Range(-150f, -350f), 200f, Random.Range(3000f, 4000f)), new Vector3 (0f, 2f, 0f));

		// Smashing the hazard during the tutorial ends the tutorial and hides the hazard
		// instructions.
		if (GameManager.Instance.tutorialManager.shouldShowTutorial)
		{
			GameManager.Instance.tutorialManager.shouldShowTutorial = false;
			GameManager.Instance.tutorialManager.UpdateTutorial(null);
			GameManager.Instance.tutorialManager.ShowHazardInsturctions(false);
		}

		StartCoroutine (DestroyEnemyAfterDelay (2.5f));
	}

	public override void DestroyEnemy ()
	{
		SpawnManager.Instance.RemoveHazardFromPool (this);
	}

	public override void ResetEnemy()
	{
		base.ResetEnemy();

		// Doors and locks return to the 180-degree rest angle that the death tweens start from.
		leftDoor.localRotation = Quaternion.Euler (new Vector3 (0f, 180f, 0f));
		rightDoor.localRotation = Quaternion.Euler (new Vector3 (0f, 180f, 0f));

		leftLockRigidbody.isKinematic = true;
		leftLockRigidbody.useGravity = false;

		rightLockRigidbody.isKinematic = true;
		rightLockRigidbody.useGravity = false;

		leftLockRigidbody.transform.localPosition = leftLockInitialPosition;
		rightLockRigidbody.transform.localPosition = rightLockInitialPosition;

		leftLockRigidbody.transform.localRotation = Quaternion.Euler (new Vector3 (0f, 180f, 0f));
		rightLockRigidbody.transform.localRotation = Quaternion.Euler (new Vector3 (0f, 180f, 0f));

		shouldShowTutorial = false;

		state = EnemyState.Alive;
		ResetMaterials ();

		// Deactivated last so the pooled object is only switched off once everything is reset.
		gameObject.SetActive (false);
	}

	void Update()
	{
		if (shouldShowTutorial) {

			if (state != EnemyState.Dead) {
			
				// Distance along z from the camera rig to this hazard. The tutorial triggers once
				// when it drops below 65, and a dead hazard clears the flag without showing it.
				float distance = trans.position.z - GameManager.Instance.cameraFollow.transform.position.z;

				if (distance < 65f) {
					GameManager.Instance.tutorialManager.UpdateTutorial (this);
					GameManager.Instance.tutorialManager.ShowHazardInsturctions (true);
					shouldShowTutorial = false;
				}

			} else {
				shouldShowTutorial = false;
			}

		}
	}

	void FadeMaterial()
	{
		for (int i = 0; i < materialToFade.Length; i++) {
			// Fades each material to half alpha over 0.25 seconds; ResetMaterials snaps alpha back
			// to 1 at once.
			materialToFade [i].DOFade (0.5f, 0.25f);
		}
		faded = true;
	}

	void ResetMaterials()
	{
		for (int i = 0; i < materialToFade.Length; i++) {
			Color newColor = materialToFade [i].color;
			newColor.a = 1f;
			materialToFade [i].color = newColor;
		}
		faded = false;
	}

	public override void PlayBlockHitAnimation ()
	{
		// A blocked hit punches both locks' scale for a quarter second.
		leftLockRigidbody.transform.DOPunchScale (new Vector3 (0.8f, 0.8f, 0.8f), 0.25f, 10, 1f);
		rightLockRigidbody.transform.DOPunchScale (new Vector3 (0.8f, 0.8f, 0.8f), 0.25f, 10, 1f);
	}

}
