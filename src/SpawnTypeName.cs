/// <summary>
/// Names of the spawn layouts that a spawn section can pick.
/// </summary>
public enum SpawnTypeName
{
	Match,
	Opposite,
	BothRows,
	AllEnemiesOnLeft,
	AllEnemiesOnLeft_HazardHeavy,
	AllEnemiesOnRight,
	AllEnemiesOnRight_HazardHeavy
}
