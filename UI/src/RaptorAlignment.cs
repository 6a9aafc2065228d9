namespace UI
{
	/// <summary>
	/// Where the caller of WindowUtil.CreateLabel places a label against its field. The label does
	/// not act on it: its text always starts at the label's left edge.
	/// </summary>
	public enum RaptorAlignment
	{
		TOP_LEFT,
		TOP_RIGHT
	}
}
