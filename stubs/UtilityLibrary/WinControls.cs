// Stand-in for the outside UtilityLibrary control library, which no registry serves: the
// controls Raptor uses, on the plain Windows Forms controls.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace UtilityLibrary.WinControls
{
	/// <summary>
	/// A combo box for text items.
	/// </summary>
	public class TextComboBox : ComboBox
	{
	}

	/// <summary>
	/// A flat single-line text box.
	/// </summary>
	public class TextBoxEx : TextBox
	{
		public TextBoxEx()
		{
			BorderStyle = BorderStyle.FixedSingle;
		}
	}

	/// <summary>
	/// A list view that keeps its items sorted when SortingEnabled is set.
	/// </summary>
	public class ListViewEx : ListView
	{
		public bool SortingEnabled
		{
			get { return Sorting != SortOrder.None; }
			set { Sorting = value ? SortOrder.Ascending : SortOrder.None; }
		}

		/// <summary>
		/// Rows shaded alternately, like a check book; Raptor always turns it off.
		/// </summary>
		public bool CheckBookLookEnabled { get; set; }
	}

	/// <summary>
	/// A flat button that takes its parent's back colour when UseBackColor is set and draws no border
	/// when DrawBorder is cleared.
	/// </summary>
	public class ButtonEx : Button
	{
		private bool mboolDrawBorder = true;

		public ButtonEx()
		{
			FlatStyle = FlatStyle.Flat;
		}

		public bool UseBackColor { get; set; }

		public bool DrawBorder
		{
			get { return mboolDrawBorder; }
			set
			{
				mboolDrawBorder = value;
				FlatAppearance.BorderSize = value ? 1 : 0;
			}
		}

		protected override void OnParentChanged(EventArgs foEvent)
		{
			base.OnParentChanged(foEvent);
			if (UseBackColor && Parent != null)
				BackColor = Parent.BackColor;
		}
	}
}
