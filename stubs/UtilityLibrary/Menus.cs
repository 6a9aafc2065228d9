// Stand-in for the outside UtilityLibrary control library, which no registry serves: the menu
// item with an image that Raptor uses, on the plain Windows Forms menu item.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace UtilityLibrary.Menus
{
	/// <summary>
	/// A menu item that draws ImageList's image at ImageIndex beside its text.
	/// </summary>
	public class MenuItemEx : MenuItem
	{
		private static int IMAGE_SPACE = 20;

		private ImageList moImageList = null;
		public int ImageIndex = -1;

		public MenuItemEx()
		{
		}

		public MenuItemEx(String fsText, EventHandler foClick) : base(fsText, foClick)
		{
		}

		public MenuItemEx(String fsText, EventHandler foClick, Shortcut foShortcut) : base(fsText, foClick, foShortcut)
		{
		}

		/// <summary>
		/// Setting an image list makes the item draw itself.
		/// </summary>
		public ImageList ImageList
		{
			get { return moImageList; }
			set
			{
				moImageList = value;
				OwnerDraw = value != null;
			}
		}

		protected override void OnMeasureItem(MeasureItemEventArgs foEvent)
		{
			Size loSize = TextRenderer.MeasureText(Text, SystemInformation.MenuFont);
			foEvent.ItemWidth = loSize.Width + IMAGE_SPACE;
			foEvent.ItemHeight = Math.Max(loSize.Height, ImageList.ImageSize.Height) + 4;
		}

		protected override void OnDrawItem(DrawItemEventArgs foEvent)
		{
			foEvent.DrawBackground();
			if (ImageIndex >= 0 && ImageIndex < ImageList.Images.Count)
				foEvent.Graphics.DrawImage(ImageList.Images[ImageIndex], foEvent.Bounds.Left + 2, foEvent.Bounds.Top + 2);
			TextRenderer.DrawText(foEvent.Graphics, Text, SystemInformation.MenuFont,
				new Point(foEvent.Bounds.Left + IMAGE_SPACE, foEvent.Bounds.Top + 2), foEvent.ForeColor);
		}
	}
}
