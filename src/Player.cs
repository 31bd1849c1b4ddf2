/*
 * Reads player input each frame against the next enemy from SpawnManager, dashes the player onto
 * that enemy with a DOTween move and plays the matching attack. Normal enemies need one press of
 * the matching side, and environmental enemies need both sides pressed within 0.15 s. A wrong
 * input starts a hitback sequence that UpdateAnimations steps through frame by frame. The
 * attacking flag blocks new attacks until either the dash tween completes or the hitback ends.
 * LateUpdate turns frame-to-frame motion into the animator's MoveSpeed.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;


public class Player : MonoBehaviour
{

	public Transform trans;
	public float dashSpeed;
	public DG.Tweening.Ease easeType;

	public Animator animator;

	/// <summary>
	/// The spawn point, which ResetPlayer returns the player to.
	/// </summary>
	private Vector3 initialPosition;

	public Enemy currentTarget;

	public float delayOnTrail;
	public float timeOfTrail;
	public TrailRenderer swordTrail;

	public ControlsButton buttonRed;
	public ControlsButton buttonBlue;

	/// <summary>
	/// Position from the previous LateUpdate, used to measure movement speed.
	/// </summary>
	private Vector3 lastPosition;

	private AttackType currentAttackType;
	
	
	/// <summary>
	/// State for environmental enemies: whether the first side has been pressed, which side it was,
	/// and how long the player has waited for the second side.
	/// </summary>
	private bool inputStarted;
	private AttackColor firstInputColor;

	private float inputHeldTimer;

	public Transform leftSwordTransform;
	public Transform rightSwordTransform;

	public GameObject leftSword;
	public GameObject rightSword;

	private Rigidbody rigidbody;


	/// <summary>
	/// Set while a dash or a hitback is running, and cleared by FinishAttack or EndHitbackAnim.
	/// </summary>
	private bool attacking;


	/// <summary>
	/// Steps of the hitback after a wrong input: closing in, a brief freeze, then knockback.
	/// </summary>
	private enum HitbackAnimState{none, attacking, frozen, fallingBack};
	private HitbackAnimState animState;
	private float hitbackStartTime;

	private bool hasPlayedScaredAnim;
	
	void Awake()
	{
		trans = transform;
		initialPosition = trans.position;
		rigidbody = GetComponent<Rigidbody>();
	}

	void Start()
	{
		ApplyCostumePose();
	}


	/// <summary>
	/// Starts a dash to the enemy and its attack animation, or a hitback when success is false.
	/// </summary>
	public void Attack(Enemy enemyToAttack, bool success)
	{
		if(GameManager.Instance.gameState != GameManager.GameState.playing && GameManager.Instance.gameState != GameManager.GameState.preGame)
			return;


		if(attacking)
			return;

		attacking = true;

		// Stops any earlier movement tween so the new dash does not fight it.
		trans.DOKill();

		float distanceToMove = 0f;
		float timeToMove = 0f;
		Vector3 posOfTarget = enemyToAttack.trans.position;

		Vector3 posOfModel = enemyToAttack.modelTransform.position;

		if(enemyToAttack)
		{
			currentTarget = enemyToAttack;

			distanceToMove = Vector3.Distance(enemyToAttack.modelTransform.position, trans.position);
			// The dash time grows with distance, so a 20-unit gap at a dashSpeed of 40 takes 0.5
			// s.
			timeToMove = distanceToMove / dashSpeed; 

			Vector3 directionFromPlayerToEnemy = Vector3.Normalize(enemyToAttack.modelTransform.position - trans.position);
			if(success)
			{
				StartCoroutine(PlayAttackAnim(directionFromPlayerToEnemy, timeToMove, true, enemyToAttack.attackColor));
				UnlockManager.Instance.RecordKill(enemyToAttack.attackColor);
				
				if(enemyToAttack.spawnNumber == 0)
				{
					AudioManager.Instance.PlayVoiceOverGoodClip();
				}

				if(enemyToAttack.GetType() == typeof(EnemyEnvironmental))
				{
					// For environmental enemies the dash target lies 10 units further along z, so
					// the player ends up past the obstacle.
					posOfTarget.z += 10f;
				}
				
			}
			else
			{
				// A wrong input plays the swing of the other color, so a blue enemy gets a red
				// swing and any other enemy gets a blue one.
				AttackColor opponentColor = AttackColor.Blue;
				if(enemyToAttack.attackColor == AttackColor.Blue)
				{
					opponentColor = AttackColor.Red;
				}
				StartCoroutine(PlayAttackAnim(directionFromPlayerToEnemy, timeToMove, false, opponentColor));

				StartHitback();
			}
		}
		
		// On a wrong input the hitback's FreezePlayer kills this tween before it completes, so
		// FinishAttack does not run and EndHitbackAnim clears attacking instead.
		trans.DOMove(posOfTarget, timeToMove).SetEase(easeType).OnComplete(FinishAttack);
		trans.LookAt(posOfModel, Vector3.up);
	}

	private void FinishAttack()
	{
		attacking = false;
	}

	public void ResetPlayer()
	{
		
		trans.DOKill();
		trans.position = initialPosition;
		trans.rotation = Quaternion.Euler(Vector3.zero);
		// Undoes the physics that ShootPlayer turns on.
		rigidbody.isKinematic = true;
		rigidbody.useGravity = false;
		attacking = false;
		animator.SetFloat("MoveSpeed", 0f);
		animator.SetInteger("Attack", 0);
		animator.SetTrigger("ForceIdle");
		animator.speed = 1f;
	}



	void Update()
	{
		CheckInput();

		UpdateAnimations();

		if(GameManager.Instance.gameState == GameManager.GameState.cinematic)
		{
			UpdateCinematicAnimation();
		}
	}

	private void CheckInput()
	{

		// Both inputs and the on-screen button visuals are ignored unless the game is in play or
		// pregame and not paused.
		if(GameManager.Instance.gameState != GameManager.GameState.playing && GameManager.Instance.gameState != GameManager.GameState.preGame ||
			UIManager.Instance.paused)
			return;

		Enemy nextEnemy = SpawnManager.Instance.GetNextEnemy();

		if(nextEnemy)
		{
			if(nextEnemy.attackColor == AttackColor.Blue || nextEnemy.attackColor == AttackColor.Red)
			{
				CheckInputAgainstNormalEnemy(nextEnemy);
			}
			else
			{
				CheckInputAgainstEnvironmentalEnemy(nextEnemy);
			}
		}

		bool redOverride = false;
		bool blueOverride = false;

		for (int i = 0; i < Input.touches.Length; i++)
		{
			Touch touch = Input.touches[i];

			if(touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Moved)
			{
				// Only touches in the bottom fifth of the screen count, with the left half as blue
				// and the right half as red. On a 1920-pixel-tall screen that means y below 384.
				if(touch.position.y < Screen.height / 5f)
				{
					if(touch.position.x <= Screen.width / 2f)
					{
						blueOverride = true;
					}
					else
					{
						redOverride = true;
					}
				}
			}
		}

		if(Input.GetKey(KeyCode.LeftArrow))
		{
			blueOverride = true;
		}
		if(Input.GetKey(KeyCode.RightArrow))
		{
			redOverride = true;
		}

		buttonRed.UpdatePressed(redOverride);
		buttonBlue.UpdatePressed(blueOverride);
	}

	private void CheckInputAgainstNormalEnemy(Enemy nextEnemy)
	{
		AttackColor inputtedColor = AttackColor.None;

		// A click in the bottom fifth picks a color by screen half. An arrow key pressed in the
		// same frame overrides it.
		if(Input.GetMouseButtonDown(0))
		{
			if(Input.mousePosition.y < Screen.height / 5f)
			{
				if(Input.mousePosition.x <= Screen.width / 2f)
				{
					inputtedColor = AttackColor.Blue;

				}
				else
				{
					 inputtedColor = AttackColor.Red;
				}
			}
		}
	

		if(Input.GetKeyDown(KeyCode.LeftArrow))
		{
			inputtedColor = AttackColor.Blue;
		}
		else if(Input.GetKeyDown(KeyCode.RightArrow))
		{
			inputtedColor = AttackColor.Red;
		}

		

		

		if(inputtedColor != AttackColor.None)
		{
			// During the tutorial a wrong color is ignored completely, so it neither starts the
			// game nor triggers a failed attack.
			if(GameManager.Instance.tutorialManager.shouldShowTutorial)
			{
				
				if(inputtedColor != nextEnemy.attackColor)
				{
					return;
				}
				else
				{
					StartPlaying();
				}

				
			}
			else
			{
				StartPlaying();
			}

			if(nextEnemy.attackColor == inputtedColor)
			{
				Attack(nextEnemy, true);
			}
			else
			{
				Attack(nextEnemy, false);
			}
		}
	}

	private void StartPlaying()
	{
		// Only the first valid input moves the game from pregame into play and hides the
		// instructions.
		if(GameManager.Instance.gameState != GameManager.GameState.playing)
		{
			GameManager.Instance.StartPlaying();
			UIManager.Instance.HideInstructions();
		}
	}

	private void CheckInputAgainstEnvironmentalEnemy(Enemy nextEnemy)
	{
		bool successInput = false;

		if(Input.GetKeyDown(KeyCode.LeftArrow))
		{
			if(!inputStarted)
			{
				inputStarted = true;
				firstInputColor = AttackColor.Blue;
			}

			if(inputStarted)
			{
				// Pressing one arrow counts as success if the other arrow is already held or
				// pressed in the same frame.
				if(Input.GetKey(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.RightArrow))
				{
					successInput = true;
				}
			}
				
			
		}
		else if(Input.GetKeyDown(KeyCode.RightArrow))
		{
			if(!inputStarted)
			{
				inputStarted = true;
				firstInputColor = AttackColor.Red;
			}

			if(inputStarted)
			{
				if(Input.GetKey(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.LeftArrow))
				{
					successInput = true;
				}
			}
		}


		foreach (var touch in Input.touches)
		{
			if(touch.phase == TouchPhase.Began)
			{
				if(touch.position.y < Screen.height / 5f)
				{
					AttackColor touchColor = AttackColor.None;

					if(touch.position.x <= Screen.width / 2f)
					{
						touchColor = AttackColor.Blue;

					}
					else
					{
						touchColor = AttackColor.Red;
					}

					if(!inputStarted)
					{
						inputStarted = true;
						firstInputColor = touchColor;
					}
					else
					{
						// A second touch on the opposite half of the screen, after the first side
						// was recorded, completes the two-side input.
						if(firstInputColor != touchColor)
						{
							successInput = true;
						}
					}
				}
			}
		}

		if(inputStarted)
		{
			inputHeldTimer += Time.deltaTime;
		}

		// The timeout is checked before success, so a second press that arrives after 0.15 s still
		// fails. At 60 fps that is about ten frames.
		if(inputHeldTimer > 0.15f)
		{
			if(!GameManager.Instance.tutorialManager.shouldShowTutorial)
			{
				Attack(nextEnemy, false);
			}
			
			inputHeldTimer = 0f;
			inputStarted = false;
		}
		else if(successInput)
		{
			Attack(nextEnemy, true);
			inputHeldTimer = 0f;
			inputStarted = false;
		}
	}

	private void LateUpdate()
	{
		if(GameManager.Instance.gameState == GameManager.GameState.demo || GameManager.Instance.gameState == GameManager.GameState.preGame ||
		GameManager.Instance.gameState == GameManager.GameState.cinematic || GameManager.Instance.gameState == GameManager.GameState.gameOver)
		return;

		// The speed comes from frame displacement, so 0.1 units in a 1/60 s frame is 6 units/s and
		// sends 60 to MoveSpeed.
		float distanceTraveled = Vector3.Distance(trans.position, lastPosition);
		float movementSpeed = distanceTraveled / Time.deltaTime;
		lastPosition = trans.position;
		animator.SetFloat("MoveSpeed", movementSpeed * 10f);
	}





	/// <summary>
	/// Hands the player to physics and knocks them away from the given point.
	/// </summary>
	public void ShootPlayer(Vector3 position)
	{
		rigidbody.isKinematic = false;
		rigidbody.useGravity = true;

		Vector3 directionFromPositionToPlayer = Vector3.Normalize(trans.position - position);
		// The y value is set after normalizing, so a flat direction of (0,0,1) becomes
		// (0,750,1000) once multiplied by 1000.
		directionFromPositionToPlayer.y = 0.75f;

	
		directionFromPositionToPlayer *= 1000f;
		// The force is applied 2.5 units above the pivot, which also gives the body a spin.
		rigidbody.AddForceAtPosition(directionFromPositionToPlayer, trans.position + new Vector3(0f, 2.5f, 0f));
	}

	private IEnumerator PlayAttackAnim(Vector3 direction, float travelTime, bool success, AttackColor colorHit)
	{
		


		// Resetting Attack to 0 and waiting a frame makes sure the animator sees a change even
		// when the same attack number repeats.
		animator.SetInteger("Attack", 0);
		yield return new WaitForEndOfFrame();
		// The integer Random.Range excludes its upper bound, so red swings pick 1 or 2 and blue
		// swings pick 3 or 4.
		int randomAttack = Random.Range(1,3);

		if(colorHit == AttackColor.Blue)
		{
			randomAttack = Random.Range(3, 5);
		}

		Direction directionOfAttack = Direction.Left;

		switch (randomAttack)
		{
			case 1:
			currentAttackType = AttackType.RangedShort;
			animator.SetInteger("Attack", randomAttack);
			directionOfAttack = Direction.Right;
			break;

			case 2:
			currentAttackType = AttackType.RangedShort;
			animator.SetInteger("Attack", randomAttack);
			directionOfAttack = Direction.Right;
			break;

			case 3:
			currentAttackType = AttackType.RangedShort;
			animator.SetInteger("Attack", randomAttack);
			directionOfAttack = Direction.Left;
			break;

			case 4:
			currentAttackType = AttackType.RangedShort;
			animator.SetInteger("Attack", randomAttack);
			directionOfAttack = Direction.Left;
			break;

			
		}

		

		if(success)
		{
			
			if(currentTarget)
			{
				// The kill gets the dash time so it can line up with the player reaching the
				// enemy.
				SpawnManager.Instance.Kill(currentTarget, currentAttackType, direction, travelTime);
				
				StartCoroutine(ShowTrail(directionOfAttack, colorHit));

				
				
			}
			GameManager.Instance.IncreaseScore(1);
		}

		AudioManager.Instance.PlaySuccessSlashClip();

		yield return new WaitForEndOfFrame();

		// Clearing Attack after one more frame makes the value act as a short pulse rather than a
		// held state.
		animator.SetInteger("Attack", 0);

	}

	public void StartFallingAnimation()
	{
		trans.DOKill();
		// Drops the player to y = -150 over 2.5 s after a 0.5 s wait, and switches to the fall
		// animation when the drop begins.
		trans.DOMoveY(-150f, 2.5f).SetDelay(0.5f).OnStart(SwapToFallingAnimation);
	}

	public void SwapToFallingAnimation()
	{
		animator.SetTrigger("Fall");
	}

	private void StartHitback()
	{
		animState = HitbackAnimState.attacking;
		currentTarget.PlayBlockingAnimation();
	}

	public void FreezePlayer()
	{
		trans.DOKill();
		animator.speed = 0f;
	}

	public void UnfreezePlayer()
	{
		animator.speed = 1f;
	}

	public void StartHitbackAnimation()
	{
		

		// Knocks the player 3 units back along z over 0.25 s. The floor impact sound is delayed to
		// match.
		trans.DOMoveZ(trans.position.z - 3f, 0.25f);

		animator.speed = 1f;
		animator.SetTrigger("Hit");

		AudioManager.Instance.PlayClipAfterDelay(AudioManager.Instance.floorImpact, 0.5f);
	}

	public void FreezeForEnemyAttack()
	{
		trans.DOKill();
		animator.speed = 0f;
	}

	private void UpdateAnimations()
	{
		// Steps the hitback state machine once per frame.
		if(animState != HitbackAnimState.none)
		{
			switch (animState)
			{
				case HitbackAnimState.attacking:
				float distance = Vector3.Distance(trans.position, currentTarget.trans.position);
				// When the player comes within 8 units of the target, the dash and the animation
				// freeze at the moment of impact.
				if(distance < 8f)
				{
					animState = HitbackAnimState.frozen;
					FreezePlayer(); // freeze animation
					hitbackStartTime = Time.time;
				}
				break;

				case HitbackAnimState.frozen:
				// After the 0.02 s freeze, the enemy shows its block and the player is knocked
				// back.
				if(Time.time > hitbackStartTime + 0.02f)
				{
					currentTarget.PlayBlockHitAnimation();
					StartHitbackAnimation();
					animState = HitbackAnimState.fallingBack;
				}
				break;

				case HitbackAnimState.fallingBack:
				// Both timings count from the freeze, so the hitback ends 1.65 s after impact and
				// new attacks can start again.
				if(Time.time > hitbackStartTime + 1.65f)
				{
					EndHitbackAnim();
				}
				break;
				
			}
		}
		
	}

	private void EndHitbackAnim()
	{
		attacking = false;
		animState = HitbackAnimState.none;
		// Turns animator layer 2 off again when the hitback is over.
		animator.SetLayerWeight(2, 0f);
	}

	public void ApplyCostumePose()
	{
		animator.SetTrigger("PoseForCostume");
	}


	private IEnumerator ShowTrail(Direction attackDirection, AttackColor color)
	{
		yield return new WaitForSeconds(delayOnTrail);

		// The swipe appears 1 unit toward -z from the target, at whatever currentTarget holds once
		// the delay ends.
		EffectManager.Instance.PlaySwordSwipe(currentTarget.trans.position + new Vector3(0f, 0f, -1f), attackDirection, color);
	}

	private void SetLayerWeightsToFullBody()
	{
	}

	private void UpdateCinematicAnimation()
	{
		if(!hasPlayedScaredAnim)
		{
			float distanceToBeginning = Mathf.Abs(trans.position.z - (GameManager.Instance.tileManager.tileMarker.position.z));

			// Plays the scared reaction and scream once, when the player comes within 65 units
			// along z of the tile marker.
			if(distanceToBeginning < 65f)
			{
				animator.SetTrigger("Scared");
				hasPlayedScaredAnim = true;
				AudioManager.Instance.PlayClipAfterDelay(AudioManager.Instance.introScream, 0.1f);
				
			}
		}
		
	}

}
