using System.Drawing;

namespace UI
{
	/// <summary>
	/// Where a label made by WindowUtil.CreateLabel puts its text.
	/// </summary>
	public enum RaptorAlignment
	{
		TOP_LEFT = ContentAlignment.TopLeft,
		TOP_RIGHT = ContentAlignment.TopRight
	}
}
