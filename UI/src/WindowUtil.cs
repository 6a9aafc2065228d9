/*
 * Static helpers that build WinForms controls and menus with one shared look. Each factory creates
 * a control, applies the caller's position, size, name and tab index, sets the shared INFOFONT and
 * returns the control without adding it to a parent. Menus are built bottom-up: items are created
 * first, nested through the submenu overload, then handed to CreateMainMenu. The image helpers
 * read pictures from manifest resources in the assembly of the given form's type, so the resource
 * names must match resources embedded there.
 */
using System;
using System.Drawing;
using UtilityLibrary.Menus;
using UtilityLibrary.WinControls;
using System.Windows.Forms;

namespace UI
{
	public class WindowUtil
	{
		/// <summary>
		/// These are static but not readonly, so a caller can reassign them; controls created
		/// afterwards get the new value, while earlier ones keep the object they were given.
		/// </summary>
		public static Color BACKCOLOR = Color.FromArgb(229,229,229);
		public static Font MAINFONT = new Font("Verdana",9);
		public static Font INFOFONT = new Font("Verdana",8);

		/// <summary>
		/// Tab indexes shared by the dialogs' controls.
		/// </summary>
		public static int EXTRA_LABEL = 0;
		public static int VALUES_COMBOBOX = 1;
		public static int OK_BUTTON = 2;
		public static int CANCEL_BUTTON = 3;

		public WindowUtil()
		{
		}

		/// <summary>
		/// Builds a submenu: the text-and-index overload creates the parent item, then the given
		/// children are appended in array order.
		/// </summary>
		public static MenuItemEx CreateMenuItem(string fsText, 
												int fiIndex, 
												MenuItemEx[] foMenuItem)
		{
			MenuItemEx loMenuItem = CreateMenuItem( fsText, fiIndex );
			loMenuItem.MenuItems.AddRange( foMenuItem );
			return loMenuItem;
		}

		/// <summary>
		/// Items appear on the menu bar in the order of the array.
		/// </summary>
		public static MainMenu CreateMainMenu(MenuItemEx[] foMenuItem)
		{
			MainMenu loMainMenu = new MainMenu();
			loMainMenu.MenuItems.AddRange( foMenuItem );			
			return loMainMenu;
		}

		public static MenuItemEx CreateMenuItem(string fsText,
												EventHandler foEventHandler,
											    int fiIndex)
		{
			MenuItemEx loMenuItem = new MenuItemEx(fsText, foEventHandler);
			loMenuItem.Index = 0;
			return loMenuItem;
		}

		public static MenuItemEx CreateMenuItem(string fsText,
			EventHandler foEventHandler,
			int fiIndex,
			ImageList foImageList,
			int fiImageIndex)
		{
			// The handler goes in through the constructor; the item shows image number
			// fiImageIndex from foImageList beside its text.
			MenuItemEx loMenuItem = new MenuItemEx(fsText, foEventHandler);
			loMenuItem.Index = 0;
			loMenuItem.ImageList = foImageList;
			loMenuItem.ImageIndex = fiImageIndex;
			return loMenuItem;
		}

		public static MenuItemEx CreateMenuItem(string fsText,
												EventHandler foEventHandler,
												int fiIndex,
												Shortcut foShortcut)
		{
			// The shortcut is passed to the constructor together with the click handler.
			MenuItemEx loMenuItem = new MenuItemEx(fsText, foEventHandler, foShortcut);
			loMenuItem.Index = 0;
			return loMenuItem;
		}

		public static MenuItemEx CreateMenuItem(string fsText,
			int fiIndex)
		{
			MenuItemEx loMenuItem = new MenuItemEx();
			// This overload applies fiIndex as given and attaches no click handler, which suits
			// parent items built by the submenu overload.
			loMenuItem.Index = fiIndex;
			loMenuItem.Text = fsText;
			return loMenuItem;
		}

		public static Splitter CreateSplitter(DockStyle foDockStyle)
		{
			Splitter loSplitter = new Splitter();
			loSplitter.Dock = foDockStyle;
			loSplitter.ForeColor = SystemColors.Window;
			// With no border, the splitter is a plain bar that the user drags to resize the docked
			// neighbours.
			loSplitter.BorderStyle = BorderStyle.None;
			return loSplitter;
		}		
		
		public static void DisplayError(string fsHeader, string fsMsg)
		{
			// MessageBox.Show takes the message first and the caption second, so fsHeader becomes
			// the window title.
			MessageBox.Show(fsMsg,
				fsHeader,
				MessageBoxButtons.OK,
				MessageBoxIcon.Error);
		}

		public static TextComboBox CreateComboBox(   Point foPoint,
								string fsName,
								Size foSize,
								int fiTabIndex,
								object[] foControls)
		{
			TextComboBox loComboBox = new TextComboBox();

			loComboBox.Items.AddRange(foControls);
			loComboBox.Location = foPoint;
			loComboBox.Name = fsName;
			loComboBox.Size = foSize;
			loComboBox.TabIndex = fiTabIndex;
			// DropDownList lets the user pick only from foControls, added in array order; the box
			// cannot hold free text.
			loComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			loComboBox.Font = INFOFONT;
			
			return loComboBox;
		}

		public static TextBoxEx CreateTextBox(   Point foPoint,
												string fsName,
												Size foSize,
												int fiTabIndex)
		{
			TextBoxEx loTextEx = new TextBoxEx();

			loTextEx.Location = foPoint;
			loTextEx.Name = fsName;
			loTextEx.Size = foSize;
			loTextEx.TabIndex = fiTabIndex;
			// The box always starts empty; callers fill in any value afterwards.
			loTextEx.Text = "";
			loTextEx.Font = INFOFONT;

			return loTextEx;
		}

		public static System.Windows.Forms.Label CreateLabel(Point foPoint,
			string fsLabel,
			Size foSize,
			int fiTabIndex)
		{
			System.Windows.Forms.Label loLabel = new System.Windows.Forms.Label();

			loLabel.ForeColor = Color.Black;
			loLabel.Location = foPoint;
			// The label text also becomes the control's Name, so two labels with the same text
			// share a name.
			loLabel.Name = fsLabel;
			loLabel.Size = foSize;
			loLabel.TabIndex = fiTabIndex;
			loLabel.Text = fsLabel;
			loLabel.Font = INFOFONT;

			return loLabel;
		}

		/// <summary>
		/// A label as the overload with a tab index makes it; the alignment is not applied, so the
		/// text starts at the label's left edge, where the callers' coordinates put it.
		/// </summary>
		public static System.Windows.Forms.Label CreateLabel(Point foPoint,
			string fsLabel,
			Size foSize,
			RaptorAlignment foAlignment)
		{
			return CreateLabel(foPoint, fsLabel, foSize, 0);
		}

		public static ButtonEx CreateButton( Image foBackImage,
											 Point foPoint,													
											 Size foSize,
											 EventHandler foClickHandler )
		{
			// An image-only button: it has no text, no tab index and no border, and the caller's
			// handler is added to Click.
			ButtonEx loButtonEx = new ButtonEx();

			loButtonEx.Size = foSize;
			loButtonEx.Image = foBackImage;
			loButtonEx.Location = foPoint;
			loButtonEx.Click += foClickHandler;
			loButtonEx.UseBackColor = true;
			loButtonEx.DrawBorder = false;
			loButtonEx.Font = INFOFONT;

			return loButtonEx;
		}

		public static ButtonEx CreateButton(Point foPoint,
											string fsText,
											Size foSize,
											int fiTabIndex,
											EventHandler foClickHandler )
		{
			ButtonEx loButtonEx = new ButtonEx();

			loButtonEx.Text = fsText;
			loButtonEx.Size = foSize;
			loButtonEx.Location = foPoint;
			loButtonEx.TabIndex = fiTabIndex;
			loButtonEx.ForeColor = Color.Black;
			loButtonEx.Click += foClickHandler;
			// The back colour is used for drawing, as in the image overload, but here the border
			// is left at its default.
			loButtonEx.UseBackColor = true;
			loButtonEx.Font = INFOFONT;

			return loButtonEx;
		}

		public static ButtonEx CreateButton(Point foPoint,
			string fsText,
			Size foSize,
			int fiTabIndex,
			EventHandler foClickHandler,
			DialogResult foResult)
		{
			// Unlike the other text overload, this one sets DialogResult to foResult and leaves
			// UseBackColor unset.
			ButtonEx loButtonEx = new ButtonEx();

			loButtonEx.Text = fsText;
			loButtonEx.Size = foSize;
			loButtonEx.Location = foPoint;
			loButtonEx.TabIndex = fiTabIndex;
			loButtonEx.ForeColor = Color.Black;
			loButtonEx.Click += foClickHandler;
			loButtonEx.DialogResult = foResult;
			loButtonEx.Font = INFOFONT;

			return loButtonEx;
		}

		public static ListViewEx CreateListView(ColumnHeader[] foColHeader,
												string fsName,
												int fiTabIndex,
												Form foMainForm)
		{
			// add image list
			ImageList loImageList = new ImageList();
            // The row icon is the manifest resource "track.gif" in the assembly of foMainForm's
            // type; if that resource is absent, GetManifestResourceStream returns null and loading
            // the image throws.
            loImageList.Images.Add( Image.FromStream( foMainForm.GetType().Assembly.GetManifestResourceStream( "track.gif" ) ) );

			ListViewEx loListViewEx = new ListViewEx();

			loListViewEx.BorderStyle = BorderStyle.FixedSingle;
			loListViewEx.Columns.AddRange( foColHeader );
			loListViewEx.Dock = DockStyle.Top;
			loListViewEx.FullRowSelect = true;
			loListViewEx.MultiSelect = true;
			loListViewEx.Name = fsName;
			// With Dock set to Top, docking stretches the width to the parent, so only the
			// 230-pixel height of this size takes effect.
			loListViewEx.Size = new Size(520, 230);
			loListViewEx.TabIndex = fiTabIndex;
			loListViewEx.View = View.Details;
			loListViewEx.SortingEnabled = false;
			loListViewEx.CheckBookLookEnabled = false;
			// Rows can be checked, several can be selected at once, and LabelEdit lets the user
			// rename an item's first column in place.
			loListViewEx.CheckBoxes = true;
			loListViewEx.SmallImageList = loImageList;
			loListViewEx.LabelEdit = true;
			loListViewEx.Font = INFOFONT;

			return loListViewEx;
		}

		public static ColumnHeader CreateColumnHeader(string fsName,
												      int fiWidth)
		{
			ColumnHeader loColHeader = new ColumnHeader();

			loColHeader.Text = fsName;
			// A width of zero or less leaves the default width in place; for example, 0 keeps the
			// default while 120 sets 120 pixels.
			if (fiWidth > 0)
				loColHeader.Width = fiWidth;

			return loColHeader;
		}

		public static ImageList CreateImageList(Form foForm,
												string[] fsImages, 
												Size foImageSize)
		{
			ImageList loImageList = new ImageList();
			
			// Images are added in array order, so position i in the list is the picture named by
			// fsImages[i], which is what callers use as an image index.
			for (int liCtr = 0; liCtr < fsImages.Length; liCtr++)
			{
				loImageList.Images.Add( Image.FromStream( foForm.GetType().Assembly.GetManifestResourceStream(fsImages[liCtr]) ) );
			}
			
			loImageList.ImageSize = foImageSize;
			return loImageList;
		}

		public static PictureBox CreatePictureBox(Image foImage,
												  Point foPoint,
												  Size foSize)
		{
			PictureBox loPictureBox = new PictureBox();

			loPictureBox.Image = foImage;
			loPictureBox.Location = foPoint;
			loPictureBox.Size = foSize;

			return loPictureBox;
		}

		public static HSkinnedSlider CreateHSkinnedSlider(  Bitmap foBackground,
															ImageList foStateList,
															Point foPoint,
															Size foSize,
															int fiMin,
															int fiMax,
															int fiValue)
		{

			HSkinnedSlider loSkinnedSlider = new HSkinnedSlider(foBackground,
				foStateList);

			loSkinnedSlider.Location = foPoint;
			loSkinnedSlider.Size = foSize;
			// Minimum and Maximum are set before Value, so the value is applied against the
			// caller's range rather than the slider's initial one.
			loSkinnedSlider.Minimum = fiMin;
			loSkinnedSlider.Maximum = fiMax;
			loSkinnedSlider.Value = fiValue;

			return loSkinnedSlider;
		}

	}
}
