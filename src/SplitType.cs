/// <summary>
/// The two split orientations, Horizontal and Vertical.
/// </summary>
public enum SplitType
{
	Horizontal,
	Vertical
}
