/*
 * Turns the slash transform to one of two rotations set in the inspector and swaps the shared
 * material's main texture. Any direction other than Left takes the right rotation, and any color
 * other than Red takes the blue texture.
 */
using UnityEngine;

public class SlashEffect : MonoBehaviour
{
	public Transform slashTransform;
	public Vector3 rightSwipeRotation;
	public Vector3 leftSwipeRotation;
    public Texture redTexture;
    public Texture blueTexture;
    public Material materialToSwap;
	
	public void SetRotation(Direction direction)
	{
		if (direction == Direction.Left) 
		{
			slashTransform.localRotation = Quaternion.Euler (leftSwipeRotation);
		}
		else 
		{
			slashTransform.localRotation = Quaternion.Euler (rightSwipeRotation);
		}
	}

    public void SetColor(AttackColor color)
    {
        if (color == AttackColor.Red)
        {
            materialToSwap.mainTexture = redTexture;
        }
        else
        {
            materialToSwap.mainTexture = blueTexture;
        }
    }
}
