/*
 * Shows a fixed-size about dialog, centered on screen, with a title, version and credit labels, a
 * picture and two link labels that hand their targets to the shell when clicked. The constructor
 * builds every control first, then loads the picture from an embedded resource. Dispose frees the
 * components container before the base form.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace UI
{
	public class AboutForm : Form
	{
		private PictureBox pictureBox1;
		private IContainer components;
		private Label moTitle;
		private LinkLabel moWebSite;
		private LinkLabel moEmail;

		public AboutForm()
		{
			// InitializeComponent creates pictureBox1, so it must run before the image is assigned
			// below.
			InitializeComponent();
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.ControlBox = true;
			try
			{
				// A missing "app.gif" resource makes this throw; the message is shown and the form
				// still opens, without a picture.
				pictureBox1.Image = Image.FromStream(this.GetType().Assembly.GetManifestResourceStream("app.gif"));
			}
			catch (Exception e)
			{
				MessageBox.Show(e.Message);
			}
		}

		/// <summary>
		/// Components are released only on an explicit dispose, not from a finalizer.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.Icon = new System.Drawing.Icon(this.GetType().Assembly.GetManifestResourceStream("app.ico"));
			this.components = new System.ComponentModel.Container();
			this.pictureBox1 = new PictureBox();
			this.pictureBox1.BorderStyle = BorderStyle.None;
			this.SuspendLayout();

			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			this.pictureBox1.Location = new System.Drawing.Point(10, 5);

			moTitle = WindowUtil.CreateLabel(new System.Drawing.Point(50, 12), "Raptor Audio", new System.Drawing.Size(150, 22), 0);
			moTitle.Font = new System.Drawing.Font("VerdanaBold", 20);

			moEmail = new LinkLabel();
			moEmail.Location = new System.Drawing.Point(52, 48);
			moEmail.Size = new System.Drawing.Size(150, 20);
			moEmail.TabIndex = 3;
			moEmail.Text = "Email Raptor Audio";
			moEmail.LinkClicked += new LinkLabelLinkClickedEventHandler(emailClicked);

			moWebSite = new LinkLabel();
			moWebSite.Location = new System.Drawing.Point(52, 62);
			moWebSite.Size = new System.Drawing.Size(128, 20);
			moWebSite.TabIndex = 3;
			moWebSite.Text = "Raptor Audio Website";
			moWebSite.LinkClicked += new LinkLabelLinkClickedEventHandler(websiteClicked);

			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(210, 140);
			this.Controls.AddRange(new Control[]
			{ WindowUtil.CreateLabel(new System.Drawing.Point(52, 105), "Uses Lame MP3 Encoder", new System.Drawing.Size(150, 22), 3),
			  WindowUtil.CreateLabel(new System.Drawing.Point(52, 92), "Built on .NET 1.1 framework", new System.Drawing.Size(180, 22), 2),
			  moWebSite,
			  moEmail,
			  WindowUtil.CreateLabel(new System.Drawing.Point(52, 33), "Version 1.2", new System.Drawing.Size(100, 22), 1),
			  moTitle,
			  pictureBox1
			});
			this.Name = "Raptor";
			this.BackColor = WindowUtil.BACKCOLOR;
			this.Text = "Raptor - About";
			this.Font = new System.Drawing.Font("Verdana", 12);
			this.ResumeLayout(false);
		}

		private void websiteClicked(Object sender, LinkLabelLinkClickedEventArgs e)
		{
			Process.Start("http://www.audio-ripper.example/");
		}

		private void emailClicked(Object sender, LinkLabelLinkClickedEventArgs e)
		{
			Process.Start("mailto:contact@audio-ripper.example");
		}
	}
}
