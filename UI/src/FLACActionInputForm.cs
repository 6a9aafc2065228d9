/*
 * Modal dialog with one 0–8 compression track bar bound to the FLACOptionMap.COMPRESSION key; OK
 * saves the bar's position into the map, and Cancel just closes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace UI
{
	public class FLACActionInputForm : ActionInputForm
	{
		GroupBox moCompressionBox = null;

		public FLACActionInputForm(OptionMap foOptions, String fsTitle) : base(foOptions, fsTitle)
		{
		}

		protected override void InitializeComponent()
		{
			moCompressionBox = new GroupBox();
			TrackBar tbCompressionLevel = new TrackBar();
			tbCompressionLevel.Location = new System.Drawing.Point(70,40);
			tbCompressionLevel.Size = new System.Drawing.Size(300,25);
			tbCompressionLevel.Maximum = 8;
			tbCompressionLevel.Minimum = 0;
			tbCompressionLevel.TickFrequency = 1;
			tbCompressionLevel.TickStyle = TickStyle.TopLeft;

			moCompressionBox.Location = new System.Drawing.Point(10,10);
			moCompressionBox.Name = "Compression Level";
			moCompressionBox.Text = "Compression Level ( 0 is lowest - 8 is best compression )";
			moCompressionBox.Size = new System.Drawing.Size(430,100);
			moCompressionBox.FlatStyle = FlatStyle.System;
			moCompressionBox.Controls.AddRange(new Control[] 
					{ WindowUtil.CreateLabel(new System.Drawing.Point(349, 25),"8",new System.Drawing.Size(30,18), WindowUtil.EXTRA_LABEL),
					  WindowUtil.CreateLabel(new System.Drawing.Point(315, 25),"7",new System.Drawing.Size(20,18), WindowUtil.EXTRA_LABEL),
					  WindowUtil.CreateLabel(new System.Drawing.Point(281, 25),"6",new System.Drawing.Size(20,18), WindowUtil.EXTRA_LABEL),
					  WindowUtil.CreateLabel(new System.Drawing.Point(247, 25),"5",new System.Drawing.Size(20,18), WindowUtil.EXTRA_LABEL),
					  WindowUtil.CreateLabel(new System.Drawing.Point(213, 25),"4",new System.Drawing.Size(20,18), WindowUtil.EXTRA_LABEL),
					  WindowUtil.CreateLabel(new System.Drawing.Point(179, 25),"3",new System.Drawing.Size(20,18), WindowUtil.EXTRA_LABEL),
					  WindowUtil.CreateLabel(new System.Drawing.Point(145, 25),"2",new System.Drawing.Size(20,18), WindowUtil.EXTRA_LABEL),
					  WindowUtil.CreateLabel(new System.Drawing.Point(111, 25),"1",new System.Drawing.Size(20,18), WindowUtil.EXTRA_LABEL),
					  WindowUtil.CreateLabel(new System.Drawing.Point(78, 25),"0",new System.Drawing.Size(20,18), WindowUtil.EXTRA_LABEL),
					  tbCompressionLevel
					});

			moControls = new Control[] 
			{ WindowUtil.CreateButton(  new System.Drawing.Point(370, 120), "Cancel", new System.Drawing.Size(70,20), WindowUtil.CANCEL_BUTTON ,new EventHandler(Cancel_Clicked)),
			  WindowUtil.CreateButton(	new System.Drawing.Point(295, 120), "OK", new System.Drawing.Size(70,20), WindowUtil.OK_BUTTON ,new EventHandler(OK_Clicked)),
			  moCompressionBox
			};

			moControlMapping[FLACOptionMap.COMPRESSION] = tbCompressionLevel;

			base.InitializeComponent();
			this.ClientSize = new System.Drawing.Size(450, 150);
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
