/*
 * Holds a model split into two halves that stay hidden and kinematic until Explode turns the
 * object on, enables physics and pushes the halves apart with random forces. Reset puts the halves
 * back at their local origin, makes them kinematic again and hides the object. Both methods fetch
 * the two rigidbodies the first time they are needed.
 */
using UnityEngine;

public class EnemySplit : MonoBehaviour
{
	public Transform[] splitPieces;
	public Rigidbody[] rigidBodies;
	public Transform splitPieceLeft;
	public Transform splitPieceRight;
	public SplitType splitType;
	public Vector3 forceDirectionMin;
	public Vector3 forceDirectionMax;
	public Vector2 yPosRange;

	private Rigidbody rigidbodyLeft;
	private Rigidbody rigidbodyRight;

	public void Reset ()
	{
		if (rigidbodyLeft == null || rigidbodyRight == null)
		{
			AssignRigidbodies ();
		}
		
		ToggleRigidbodies (rigidbodyLeft, false);
		ToggleRigidbodies (rigidbodyRight, false);
		ResetSplitPiece (splitPieceLeft);
		ResetSplitPiece (splitPieceRight);
		// Deactivated after the reset so the pieces stay hidden until the next Explode.
		gameObject.SetActive (false);

	}

	public void Explode ()
	{
        // Activated before the forces are applied so the rigidbodies simulate.
        gameObject.SetActive (true);

		if (rigidbodyLeft == null || rigidbodyRight == null)
		{
			AssignRigidbodies ();
		}

		ToggleRigidbodies (rigidbodyRight, true);
		ToggleRigidbodies (rigidbodyLeft, true);
		ApplyForceToRigidbodies (rigidbodyRight, false);
		ApplyForceToRigidbodies (rigidbodyLeft, true);
	}

	void AssignRigidbodies ()
	{
		rigidbodyLeft = splitPieceLeft.GetComponent<Rigidbody> ();
		rigidbodyRight = splitPieceRight.GetComponent<Rigidbody> ();
	}

	void ToggleRigidbodies (Rigidbody rigidbodyToToggle, bool usePhysics)
	{
        rigidbodyToToggle.isKinematic = !usePhysics;
        rigidbodyToToggle.useGravity = usePhysics;
	}

	void ResetSplitPiece (Transform pieceToReset)
	{
		pieceToReset.localPosition = Vector3.zero;
		pieceToReset.localRotation  = Quaternion.Euler (Vector3.zero);
	}

	/// <summary>
	/// Each force component is drawn between the matching min and max values. The right piece's X
	/// is negated: with X in 2..4, the left piece gets about +3 and the right about -3. The force
	/// is applied at a random height above this object, which also spins the piece.
	/// </summary>
	void ApplyForceToRigidbodies (Rigidbody rigidbodyToForce, bool isLeft)
	{
		float newX = Random.Range (forceDirectionMin.x, forceDirectionMax.x);
		float newY = Random.Range (forceDirectionMin.y, forceDirectionMax.y);
		float newZ = Random.Range (forceDirectionMin.z, forceDirectionMax.z);

		float newYPos = Random.Range (yPosRange.x, yPosRange.y);

		if (!isLeft)
		{
			newX *= -1f;
		}

		Vector3 newVector = new Vector3 (newX, newY, newZ);

		rigidbodyToForce.AddForceAtPosition(newVector, transform.position + new Vector3(0, newYPos, 0));
	}
}
