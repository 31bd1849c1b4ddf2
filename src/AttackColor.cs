/// <summary>
/// Colour of an enemy and of the button that strikes it; Both is the gate, struck with both
/// buttons at once.
/// </summary>
public enum AttackColor
{
	None,
	Blue,
	Red,
	Both
}
