/*
 * Drives the gameplay camera rig. During play it pushes a target forward along z at a rising speed
 * and keeps the rig at a fixed offset from the followed transform. Between game states it tweens
 * the rig with DOTween to the gameplay, cinematic or costume viewpoints. Awake records the start
 * positions that ResetCamera restores. Reaching the gameplay pose hands control to GameManager
 * through SetupForGameplay, and StartFollowing must run before the rig tracks anything.
 */
using UnityEngine;
using DG.Tweening;

public class CameraFollow : MonoBehaviour {

	public float cameraInitialSpeed;
	public float cameraMaxSpeed;

	public Transform transformToFollow;
	public Transform cameraTarget;

	public bool shouldBeFollowing;

	public Transform gamePlayPosition;
	public Transform cinematicPosition;
	public Transform cameraTransform;
	public Transform costumePosition;
	public Transform endCharacterCostumePosition;

	public Camera camera;

	private float currentCameraSpeed;
	private float camSpeedDifference;

	private Vector3 initialFollowOffset;
	private Vector3 initialPosition;
	private Vector3 initialFollowPosition;

	private bool screenShaking;

	private float depthOfField;

	// Use this for initialization
	void Awake () {
		// Offset from the followed transform to the gameplay pose, captured once at startup so
		// that follow positions keep the same spacing.
		initialFollowOffset = gamePlayPosition.position - transformToFollow.position; 
		initialPosition = gamePlayPosition.position;
		initialFollowPosition = transformToFollow.position;
	}
	
	// Update is called once per frame
	void LateUpdate () {
		if (GameManager.Instance.gameState == GameManager.GameState.playing ||
		    GameManager.Instance.gameState == GameManager.GameState.beingAttacked) {
			if (shouldBeFollowing && !screenShaking && transformToFollow) {
				// Only z tracks the target. The offset alone sets x, and y first cancels the
				// offset's y and then adds it back, so the rig keeps the gameplay pose's height.
				// For example, a pose at (0,10,-5) with the target at the origin gives an offset
				// of (0,10,-5); with the target at z = 30 the rig sits at (0,10,25).
				transform.position = new Vector3 (0f, initialPosition.y - initialFollowOffset.y, transformToFollow.position.z) + initialFollowOffset;
			}
		}
	}

	void Update () {
		if (shouldBeFollowing && GameManager.Instance.gameState == GameManager.GameState.playing) {
			// Speed grows by 1.25 per second and is capped at cameraMaxSpeed. It moves
			// cameraTarget, not the rig itself.
			currentCameraSpeed += 1.25f * Time.deltaTime;
			currentCameraSpeed = Mathf.Clamp (currentCameraSpeed, 0f, cameraMaxSpeed);
			cameraTarget.position +=  new Vector3 (0f, 0f, currentCameraSpeed * Time.deltaTime);
		}
	}

	public void ResetCamera()
	{
		// Restores the positions captured in Awake and stops following. StartFollowing sets the
		// speed again when play resumes.
		transform.position = initialPosition;
		transformToFollow.position = initialFollowPosition;
		shouldBeFollowing = false;
		currentCameraSpeed = cameraInitialSpeed;
	}

	public void ScreenShake()
	{
		cameraTransform.DOShakePosition (0.25f, 0.25f, 100);
	}

	public void CinematicScreenShake(float strength)
	{
		cameraTransform.DOShakePosition (0.25f, strength); 
	}

	private void StartFollowingAgain()
	{
		screenShaking = false;
	}

	public void StartAttackingCamera(Vector3 positionOfAttck)
	{
		shouldBeFollowing = false;
		// Slides the rig to 20 units behind the attack point on z over half a second, with
		// following switched off so LateUpdate does not pull it back.
		transform.DOMoveZ (positionOfAttck.z - 20f, 0.5f);
	}

	public void MoveToGameplayPosition()
	{
		transform.DOMove (gamePlayPosition.position, 1f);
		// Only the rotation tween calls SetupForGameplay. Both tweens last one second, so the move
		// is done by then.
		transform.DOLocalRotateQuaternion (gamePlayPosition.rotation, 1f).OnComplete (SetupForGameplay);
		camera.DOFieldOfView (60f, 1f);
	}

	public void MoveToCinematicPosition()
	{
		GameManager.Instance.player.animator.SetLayerWeight(1, 1f);

		transform.DOMove (cinematicPosition.position, 1f);
		transform.DOLocalRotateQuaternion (cinematicPosition.rotation, 1f);
		camera.DOFieldOfView (60f, 1f);
	}

	public void MoveToCostumePosition()
	{
		transform.DOMove (costumePosition.position, 1f);
		transform.DOLocalRotateQuaternion (costumePosition.rotation, 1f);
		camera.DOFieldOfView (111.4f, 1f);
	}

	public void JumpToGameplayPosition()
	{
		// Kills the rig's running tweens first so an unfinished move or rotation cannot drag it
		// away from the snapped pose.
		transform.DOKill ();
		transform.position = gamePlayPosition.position;
		transform.localRotation = gamePlayPosition.rotation;
		camera.fieldOfView = 60f;
	}

	public void SetupForGameplay()
	{
		// The tile marker is parented to the rig so it travels with the camera, and then the
		// pre-game phase starts.
		GameManager.Instance.tileManager.tileMarker.parent = transform;
		GameManager.Instance.StartPreGame ();
	}

	public void StartFollowing()
	{
		// While the tutorial is showing, the speed starts at 1 instead of cameraInitialSpeed and
		// accelerates from there.
		if (GameManager.Instance.tutorialManager.shouldShowTutorial) {
			currentCameraSpeed = 1f;
		} else {
			currentCameraSpeed = cameraInitialSpeed;
		}
		shouldBeFollowing = true;
	}

	public void ShowFallingFloor()
	{
		transform.DOKill ();
		// Cancels any tween on the rig and pulls it back 15 units on z over half a second.
		transform.DOMoveZ (transform.position.z - 15f, 0.5f);
	}

}
