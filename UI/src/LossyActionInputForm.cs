/*
 * Dialog for lossy encoder options. Two radio buttons choose between a bitrate track bar (index
 * 0–11) and a quality track bar (0–9), and ToggleView enables only the chosen group. Seven
 * controls are mapped to LossyOptionMap keys, so OK saves all of them through WriteOptionMap.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using UtilityLibrary.WinControls;

namespace UI
{
	public class LossyActionInputForm : ActionInputForm
	{
		GroupBox moBitRateBox = null;
		GroupBox moQualityBox = null;
		TextComboBox moEncoderValues = null;
		TextComboBox moVBRQuality = null;
		CheckBox moCBR = null;
		RadioButton moBitrate = null;
		RadioButton moQuality = null;

		public LossyActionInputForm(OptionMap foOptions, String fsTitle) : base(foOptions, fsTitle)
		{
		}

		protected override void InitializeComponent()
		{
			GroupBox lgpTarget = new GroupBox();
			GroupBox lgpEncodeQuality = new GroupBox();
			moBitRateBox = new GroupBox();
			moQualityBox = new GroupBox();

			moBitrate = new RadioButton();
			moBitrate.Checked = true;
			moBitrate.Location = new System.Drawing.Point(15,20);
			moBitrate.Size = new System.Drawing.Size(15,15);
			moBitrate.CheckedChanged += new System.EventHandler(ToggleView);
			moBitrate.FlatStyle = FlatStyle.System;

			moQuality = new RadioButton();
			moQuality.Location = new System.Drawing.Point(15,42);
			moQuality.Size = new System.Drawing.Size(15,15);
			moQuality.CheckedChanged += new System.EventHandler(ToggleView);
			moQuality.FlatStyle = FlatStyle.System;

			moCBR = new CheckBox();
			moCBR.Location = new System.Drawing.Point(22,91);
			moCBR.Size = new System.Drawing.Size(15,15);
			moCBR.FlatStyle = FlatStyle.System;

			TrackBar tbBitrate = new TrackBar();
			tbBitrate.Location = new System.Drawing.Point(15,40);
			tbBitrate.Size = new System.Drawing.Size(400,25);
			tbBitrate.Maximum = 11;
			tbBitrate.Minimum = 0;
			tbBitrate.TickFrequency = 1;
			tbBitrate.TickStyle = TickStyle.TopLeft;

			TrackBar tbQuality = new TrackBar();
			tbQuality.Location = new System.Drawing.Point(85,40);
			tbQuality.Size = new System.Drawing.Size(300,25);
			tbQuality.Maximum = 9;
			tbQuality.Minimum = 0;
			tbQuality.TickFrequency = 1;
			tbQuality.TickStyle = TickStyle.TopLeft;

			moEncoderValues = 
				WindowUtil.CreateComboBox(	new System.Drawing.Point(35,25), 
					"EncoderValues", 
					new System.Drawing.Size(100,18), 
					WindowUtil.VALUES_COMBOBOX, 
				new String[] { "Standard", "Fast", "High"});

			moVBRQuality = 
				WindowUtil.CreateComboBox(	new System.Drawing.Point(169,85), 
				"VBRQuality", 
				new System.Drawing.Size(100,18), 
				WindowUtil.VALUES_COMBOBOX, 
				new String[] { "Standard", "Fast"});
			////Start Designer controls

			lgpTarget.Location = new System.Drawing.Point(10,5);
			lgpTarget.Name = "Target";
			lgpTarget.Text = "Target";
			lgpTarget.Size = new System.Drawing.Size(115,70);
			lgpTarget.FlatStyle = FlatStyle.System;
			lgpTarget.Controls.AddRange(new Control[] { moBitrate,
														  moQuality,
														  WindowUtil.CreateLabel(new System.Drawing.Point(32, 20),"Bitrate",new System.Drawing.Size(65,18), WindowUtil.EXTRA_LABEL),
														  WindowUtil.CreateLabel(new System.Drawing.Point(32,42),"Quality",new System.Drawing.Size(65, 18), WindowUtil.EXTRA_LABEL)});

			lgpEncodeQuality.Location = new System.Drawing.Point(130,5);
			lgpEncodeQuality.Name = "Encoder Engine Quality";
			lgpEncodeQuality.Text = "Encoder Engine Quality";
			lgpEncodeQuality.Size = new System.Drawing.Size(170,70);
			lgpEncodeQuality.FlatStyle = FlatStyle.System;
			lgpEncodeQuality.Controls.AddRange(new Control[] {moEncoderValues});

			moBitRateBox.Location = new System.Drawing.Point(10,80);
			moBitRateBox.Name = "Bitrate";
			moBitRateBox.Text = "Bitrate";
			moBitRateBox.Size = new System.Drawing.Size(430,120);
			moBitRateBox.FlatStyle = FlatStyle.System;
			moBitRateBox.Controls.AddRange(new Control[] 
					{ WindowUtil.CreateLabel(new System.Drawing.Point(388, 25),"320",new System.Drawing.Size(30,18), WindowUtil.EXTRA_LABEL),
					  WindowUtil.CreateLabel(new System.Drawing.Point(355, 25),"256",new System.Drawing.Size(30,18), WindowUtil.EXTRA_LABEL),
					  WindowUtil.CreateLabel(new System.Drawing.Point(320, 25),"224",new System.Drawing.Size(30,18), WindowUtil.EXTRA_LABEL),
					  WindowUtil.CreateLabel(new System.Drawing.Point(285, 25),"192",new System.Drawing.Size(30,18), WindowUtil.EXTRA_LABEL),
					  WindowUtil.CreateLabel(new System.Drawing.Point(251, 25),"160",new System.Drawing.Size(30,18), WindowUtil.EXTRA_LABEL),
					  WindowUtil.CreateLabel(new System.Drawing.Point(216,25),"128",new System.Drawing.Size(30,18), WindowUtil.EXTRA_LABEL),
					  WindowUtil.CreateLabel(new System.Drawing.Point(183,25),"112",new System.Drawing.Size(30,18), WindowUtil.EXTRA_LABEL),
					  WindowUtil.CreateLabel(new System.Drawing.Point(155,25),"96",new System.Drawing.Size(30,18), WindowUtil.EXTRA_LABEL),
					  WindowUtil.CreateLabel(new System.Drawing.Point(121,25),"80",new System.Drawing.Size(30,18), WindowUtil.EXTRA_LABEL),
					  WindowUtil.CreateLabel(new System.Drawing.Point(86,25),"64",new System.Drawing.Size(20,18), WindowUtil.EXTRA_LABEL),
					  WindowUtil.CreateLabel(new System.Drawing.Point(52,25),"48",new System.Drawing.Size(20,18), WindowUtil.EXTRA_LABEL),
					  WindowUtil.CreateLabel(new System.Drawing.Point(20,25),"32",new System.Drawing.Size(20,18), WindowUtil.EXTRA_LABEL),
					  WindowUtil.CreateLabel(new System.Drawing.Point(37,90),"Restrict encoder to constant bitrate",new System.Drawing.Size(235,18), WindowUtil.EXTRA_LABEL),
					  tbBitrate,
					  moCBR
					});

			moQualityBox.Location = new System.Drawing.Point(10,210);
			moQualityBox.Name = "Quality";
			moQualityBox.Text = "Quality";
			moQualityBox.Size = new System.Drawing.Size(430,120);
			moQualityBox.FlatStyle = FlatStyle.System;

			moQualityBox.Controls.AddRange(new Control[] 
					{ 
						  WindowUtil.CreateLabel(new System.Drawing.Point(358, 25),"100",new System.Drawing.Size(30,18), WindowUtil.EXTRA_LABEL),
						  WindowUtil.CreateLabel(new System.Drawing.Point(208, 25),"50",new System.Drawing.Size(20,18), WindowUtil.EXTRA_LABEL),
						  WindowUtil.CreateLabel(new System.Drawing.Point(90, 25),"10",new System.Drawing.Size(20,18), WindowUtil.EXTRA_LABEL),
						  WindowUtil.CreateLabel(new System.Drawing.Point(22, 90),"Variable Bitrate Mode",new System.Drawing.Size(145,18), WindowUtil.EXTRA_LABEL),
						  tbQuality,
						  moVBRQuality
					});

			moControls = new Control[] 
			{ WindowUtil.CreateButton(  new System.Drawing.Point(370, 340), "Cancel", new System.Drawing.Size(70,20), WindowUtil.CANCEL_BUTTON ,new EventHandler(Cancel_Clicked)),
			  WindowUtil.CreateButton(	new System.Drawing.Point(295, 340), "OK", new System.Drawing.Size(70,20), WindowUtil.OK_BUTTON ,new EventHandler(OK_Clicked)),
			  moQualityBox,
			  moBitRateBox,
			  lgpEncodeQuality,
			  lgpTarget
													 };
			// End Designer controls

			moControlMapping[LossyOptionMap.TARGETBITRATE] = moBitrate;
			moControlMapping[LossyOptionMap.TARGETQUALITY] = moQuality;
			moControlMapping[LossyOptionMap.BITRATE] = tbBitrate;
			moControlMapping[LossyOptionMap.QUALITY] = tbQuality;
			moControlMapping[LossyOptionMap.ENCODERQUALITY] = moEncoderValues;
			moControlMapping[LossyOptionMap.VBR_MODE] = moVBRQuality;
			moControlMapping[LossyOptionMap.RESTRICTCBR] = moCBR;

			base.InitializeComponent();
			ToggleView();
			this.ClientSize = new System.Drawing.Size(450, 370);
		}

		public void EnableEncoder(bool fboolEnable)
		{
			if (fboolEnable)
				moEncoderValues.Enabled = true;
			else
				moEncoderValues.Enabled = false;
		}

		public void EnableVBRQuality(bool fboolEnable)
		{
			if (fboolEnable)
				moVBRQuality.Enabled = true;
			else
				moVBRQuality.Enabled = false;
		}

		public void EnableCBRBox(bool fboolEnable)
		{
			if (fboolEnable)
				moCBR.Enabled = true;
			else
				moCBR.Enabled = false;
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

		private void ToggleView( Object foSender, EventArgs foEventArgs)
		{
			ToggleView();
		}

		/// <summary>
		/// Runs once after the base loads the saved values, because CheckedChanged may not fire
		/// when the loaded state matches the initial one, and again on each radio change.
		/// </summary>
		private void ToggleView()
		{
			if (moBitrate.Checked)
			{
				moBitRateBox.Enabled=true;
				moQualityBox.Enabled= false;
			}
			else
			{
				moBitRateBox.Enabled=false;
				moQualityBox.Enabled= true;
			}
		}
	}
}
