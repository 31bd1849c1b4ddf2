/// <summary>
/// Which side each colour spawns on: Match puts blue left and red right, Opposite swaps them,
/// BothRows uses the whole width.
/// </summary>
public enum EnemiesMatchButtons
{
	Match,
	Opposite,
	BothRows
}
