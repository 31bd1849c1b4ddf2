/*
 * Inspector data: a fixed color sequence, or a flag that picks colors at random instead.
 */
using UnityEngine;

public class SpawnColorOrder : MonoBehaviour 
{
	public AttackColor[] colorOrder;
	public bool random;
}
