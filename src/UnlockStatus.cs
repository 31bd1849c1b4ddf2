/// <summary>
/// Stored per costume; NotUnlocked comes first, since a missing PlayerPrefs key reads 0.
/// </summary>
public enum UnlockStatus
{
	NotUnlocked,
	Unlocked_Unseen,
	Unlocked_Seen
}
