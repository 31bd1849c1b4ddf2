/*
 * A subclass of EnvironmentalHazardOld that adds no members.
 */
using UnityEngine;

public class SlidingDoors : EnvironmentalHazardOld {

}
