/*
 * An empty MonoBehaviour that SlidingDoors uses as its base class.
 */
using UnityEngine;

public class EnvironmentalHazardOld : MonoBehaviour {

}
