/// <summary>
/// Kinds of attack; RangedShort is the only one defined.
/// </summary>
public enum AttackType
{
	RangedShort
}
