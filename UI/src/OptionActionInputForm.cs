/*
 * Dialog for the main options. InitializeComponent maps each editable control to its MainOptionMap
 * key before calling the base. OK calls WriteOptionMap and closes, while Cancel closes without it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using UtilityLibrary.WinControls;

namespace UI
{
	public class OptionActionInputForm : ActionInputForm
	{
		public OptionActionInputForm(OptionMap foOptions, String fsTitle) : base(foOptions, fsTitle)
		{
		}

		/// <summary>
		/// The FreeDB server, output folder, query on load and output name pattern of the main
		/// options; the pattern takes %a artist, %l album, %t track, %y year and %g genre.
		/// </summary>
		protected override void InitializeComponent()
		{
			TextBoxEx loWebAddr = WindowUtil.CreateTextBox(new System.Drawing.Point(130,20), "WebAddr", new System.Drawing.Size(290,18), 1);
			TextBoxEx loOutDir = WindowUtil.CreateTextBox(new System.Drawing.Point(130,45), "OutDir", new System.Drawing.Size(290,18), 2);
			TextBoxEx loCreateDir = WindowUtil.CreateTextBox(new System.Drawing.Point(130,70), "CreateDir", new System.Drawing.Size(290,18), 3);
			CheckBox loQueryCDDB = new CheckBox();
			loQueryCDDB.Location = new System.Drawing.Point(130,95);
			loQueryCDDB.Size = new System.Drawing.Size(15,15);
			loQueryCDDB.FlatStyle = FlatStyle.System;
			loQueryCDDB.TabIndex = 4;

			moControls = new Control[] 
			{ WindowUtil.CreateButton(  new System.Drawing.Point(350, 125), "Cancel", new System.Drawing.Size(70,20), WindowUtil.CANCEL_BUTTON ,new EventHandler(Cancel_Clicked)),
			  WindowUtil.CreateButton(	new System.Drawing.Point(275, 125), "OK", new System.Drawing.Size(70,20), WindowUtil.OK_BUTTON ,new EventHandler(OK_Clicked)),
			  WindowUtil.CreateLabel(new System.Drawing.Point(10, 22), "FreeDB Server:", new System.Drawing.Size(115,18), RaptorAlignment.TOP_RIGHT),
			  WindowUtil.CreateLabel(new System.Drawing.Point(10, 47), "Output Folder:", new System.Drawing.Size(115,18), RaptorAlignment.TOP_RIGHT),
			  WindowUtil.CreateLabel(new System.Drawing.Point(10, 72), "Output Name:", new System.Drawing.Size(115,18), RaptorAlignment.TOP_RIGHT),
			  WindowUtil.CreateLabel(new System.Drawing.Point(150, 96), "Query FreeDB when a CD is opened", new System.Drawing.Size(260,18), RaptorAlignment.TOP_LEFT),
			  loWebAddr,
			  loOutDir,
			  loCreateDir,
			  loQueryCDDB
			};

			moControlMapping[MainOptionMap.WEBADDR] = loWebAddr;
			moControlMapping[MainOptionMap.OUTDIR] = loOutDir;
			moControlMapping[MainOptionMap.CREATEDIR] = loCreateDir;
			moControlMapping[MainOptionMap.QUERYCDDB] = loQueryCDDB;

			base.InitializeComponent();
			this.ClientSize = new System.Drawing.Size(430, 155);
		}

		protected void OK_Clicked(Object foSender, EventArgs foEventArgs)
		{
			WriteOptionMap();
			this.Close();
		}

		protected void Cancel_Clicked(Object foSender, EventArgs foEventArgs)
		{
			this.Close();
		}
	}
}
