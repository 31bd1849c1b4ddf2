/*
 * Loops a door forever between two local x positions. Each close tween, when done, schedules an
 * open after 0.5 seconds, and each open schedules a close after 1.5 seconds.
 */
using UnityEngine;
using DG.Tweening;

public class Door : MonoBehaviour {

	public float startPositionX;
	public float endPositionX;

	public Transform trans;

	void Awake()
	{
		trans = transform;
	}

	public void StartAnimation (float delay) {
		// Kills the running chain before starting again, so repeated calls do not stack parallel
		// loops.
		trans.DOKill ();
		CloseDoor (delay);
	}

	void OpenDoor(float delay)
	{
		trans.DOLocalMoveX (endPositionX, 0.25f).SetEase (Ease.InOutCubic).OnComplete (
			() => {
				CloseDoor(1.5f);
			}).SetDelay(delay);
	}

	void CloseDoor(float delay)
	{
		trans.DOLocalMoveX (startPositionX, 0.25f).SetEase (Ease.InOutCubic).OnComplete (
			() => {
				OpenDoor(0.5f);
			}).SetDelay(delay);
	}

}
