/*
 * Dialog base that edits an OptionMap. A subclass's InitializeComponent override fills moControls
 * and moControlMapping, then calls this version, which adds the controls and loads each mapped
 * control from the map. An OK handler calls WriteOptionMap to copy the control state back into the
 * same map, and ShowActionInput returns that map when the modal dialog closes.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;

namespace UI
{
	public abstract class ActionInputForm : Form
	{
        private System.ComponentModel.Container moComponents = null;

		protected Hashtable moControlMapping = null;
		protected OptionMap moOptions = null;
		protected Control[] moControls = null;
		protected String msTitle = null;

		public ActionInputForm(OptionMap foOptions, String fsTitle)
		{
			// Created before InitializeComponent because subclass overrides register their
			// controls in it during that call.
			moControlMapping = new Hashtable();
			moOptions = foOptions;
			msTitle = fsTitle;
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( moComponents != null )
					moComponents.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		protected virtual void InitializeComponent()
		{
			this.ForeColor=System.Drawing.Color.Black;
			this.Name = "ActionInputForm";
			this.Text = GetTitle();
			this.StartPosition = FormStartPosition.CenterScreen; 
			this.ClientSize = new System.Drawing.Size(500, 400);
			this.MinimizeBox = false;
			this.MaximizeBox = false;	
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.BackColor =  WindowUtil.BACKCOLOR;	
			this.Font = new System.Drawing.Font("Verdana",9);
			this.Controls.AddRange( moControls );	
			SetControls();
		}

		/// <summary>
		/// Returns the same map after Cancel too, left unchanged unless WriteOptionMap ran.
		/// </summary>
		public OptionMap ShowActionInput()
		{
			this.ShowDialog();
			return moOptions;
		}

		protected String GetTitle()
		{
			return msTitle;
		}

		protected void SetControls()
		{
			String key = null;
			Control control = null;
			String value = null;

			foreach( Object obj in moControlMapping.Keys )
			{
				key = (String)obj;
				control = (Control)moControlMapping[key];

				// Matched case-insensitively, so "true" from the defaults and "True" written back
				// by WriteOptionMap both check the control; null or any other text unchecks it.
				if (control is RadioButton)
				{
					value = (String)moOptions[key];
					if (value != null && value.ToUpper().Equals("TRUE"))
						((RadioButton)control).Checked = true;
					else
						((RadioButton)control).Checked = false;
				}
				else if (control is CheckBox)
				{
					value = (String)moOptions[key];
					if (value != null && value.ToUpper().Equals("TRUE"))
						((CheckBox)control).Checked = true;
					else
						((CheckBox)control).Checked = false;
				}
				else if (control is TrackBar)
				{
					value = (String)moOptions[key];
					// An empty or missing value leaves the bar where it is.
					if (value != null && value.Length > 0)
						((TrackBar)control).Value = Int32.Parse(value);
				}
				else
					control.Text = (String)moOptions[key];
			}
		}

		protected void WriteOptionMap()
		{
			String key = null;
			Control control = null;

			foreach( Object obj in moControlMapping.Keys )
			{
				key = (String)obj;
				control = (Control)moControlMapping[key];

				if (control is RadioButton)
					moOptions[key] = ((RadioButton)control).Checked.ToString();
				else if (control is CheckBox)
					moOptions[key] = ((CheckBox)control).Checked.ToString();
				else if (control is TrackBar)
					moOptions[key] = ((TrackBar)control).Value.ToString();
				else
					moOptions[key] = control.Text;
			}
		}
	}
}
