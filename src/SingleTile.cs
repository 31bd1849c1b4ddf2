/*
 * Saves the tile's local position, rotation and scale in Awake, so ResetTile can restore them and
 * put the rigidbody back under kinematic control. DropTileWithForce hands the tile to physics and
 * shrinks it slightly; the coroutine version waits before doing so. CrackTile shrinks a tile in
 * place and gives it a small random twist.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class SingleTile : MonoBehaviour
{
	private Vector3 initialLocalPosition;
	private Quaternion initialLocalRotation;
	private Vector3 initialScale;

	private Rigidbody rb;

    public Transform trans;

	private void Awake()
	{
        trans = transform;
		rb = GetComponent<Rigidbody> ();
		initialLocalPosition = trans.localPosition;
		initialLocalRotation = trans.localRotation;
		initialScale = trans.localScale;
	}

	public void ResetTile()
	{
		rb.isKinematic = true;
		rb.useGravity = false;
		// Stops any DOTween tweens on this transform before the saved pose is written back, so a
		// running tween cannot overwrite it.
		transform.DOKill ();
		trans.localPosition = initialLocalPosition;
		trans.localRotation = initialLocalRotation;
		trans.localScale = initialScale;
	}

	public void DropTileWithForce(Vector3 force)
	{
		rb.isKinematic = false;
		rb.useGravity = true;
		trans.localScale = initialScale * 0.95f;
        // The force is applied 10 units above the tile's position, so it adds spin as well as
        // push.
        rb.AddForceAtPosition (force, trans.position + new Vector3(0,10,0));
	}

	public void CrackTile()
	{
		trans.localScale = initialScale * 0.98f;
		var testRot = Random.Range (-5f, 5f);
		trans.Rotate (new Vector3 (0, testRot, 0));
	}

	public IEnumerator DropTileWithForceAndDelay(Vector3 force, float delay)
	{
		yield return new WaitForSeconds (delay);
		DropTileWithForce (force);
	}
}
