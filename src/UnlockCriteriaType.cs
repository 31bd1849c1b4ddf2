/// <summary>
/// Unlock goals: total or one-run counts of kills, blue, red or doors, games played, or
/// NotUnlockable.
/// </summary>
public enum UnlockCriteriaType
{
	KillsTotal,
	KillsInOneRun,
	BlueTotal,
	BlueInOneRun,
	RedTotal,
	RedInOneRun,
	DoorsTotal,
	DoorsInOneRun,
	GamesPlayedInOneSession,
	TotalGamesPlayed,
	NotUnlockable
}
