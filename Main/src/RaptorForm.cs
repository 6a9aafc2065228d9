/*
 * Runs the main window of an audio CD tool that lists the tracks of an inserted disc, can fill in
 * album and track names from a freedb server, plays tracks and extracts checked tracks to MP3,
 * M4A, OGG, FLAC, WMA or WAV files. Options are loaded from an XML file beside the executable when
 * the form is built, and saved again when it closes. Drive events and the drive combo box lead to
 * OpenCD, which reads the table of contents and fills the track list. Extraction streams raw CD
 * data through WriteWaveData into the writer chosen by GetNewWriter. Boolean flags shared by the
 * handlers coordinate ripping, cancelling, drive reselection and slider updates.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;

using UtilityLibrary.WinControls;
using UtilityLibrary.Menus;

using RaptorFreeDB;
using RaptorAudio;
using RaptorAudio.CDDA;
using RaptorAudio.Lame;
using RaptorAudio.OggVorbis;
using RaptorAudio.MP4;
using RaptorAudio.flac;
using RaptorAudio.WMA;

using UI;

namespace Main
{
	public class RaptorForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// The writer for the track being ripped; GetNewWriter sets it, WriteWaveData feeds it, and
		/// CloseWriter closes it and sets it back to null.
		/// </summary>
		private AudioWriter moWriter = null;
		/// <summary>
		/// True only while a track is being read in ExtractFilesClick; RefreshView disables most
		/// controls while it is set, and Closing and Cancel ask before stopping a rip.
		/// </summary>
		private bool mboolRipping = false;
		/// <summary>
		/// Set by the Cancel button or the close prompt, passed to the drive through
		/// CdReadProgress, and cleared after the rip loop ends.
		/// </summary>
		private bool mboolCancelRip = false;
		/// <summary>
		/// Set when the user closes the window during a rip, so the rip loop calls Close itself
		/// once the partial file is deleted.
		/// </summary>
		private bool mboolCloseWindow = false;
		/// <summary>
		/// Set when a freedb lookup fails, so the OpenCD call that queryCDDBClick makes to rebuild
		/// the list does not query again; OpenCD clears it after filling the list from the disc.
		/// </summary>
		private bool mboolFailedCDDB = false;
		/// <summary>
		/// True when the opened disc has at least one audio track; it gates the track, info,
		/// toolbar and player controls and the volume and seek handlers.
		/// </summary>
		private bool mboolIsValidCD = false;
		/// <summary>
		/// Makes the next SelectedIndexChanged of the drive combo box do nothing, so reselecting a
		/// drive after a refresh does not reopen the disc.
		/// </summary>
		private bool mboolSkipSelection = false;
		/// <summary>
		/// True while UpdateTrackTime moves the position slider, so SetTrackPosition does not treat
		/// that move as a user seek and restart playback.
		/// </summary>
		private bool mboolUpdateTime = false;

		/// <summary>
		/// Resolved against the executable's folder by GetRootPath when read and saved.
		/// </summary>
		private static String CONFIGXML = "config.xml";
		/// <summary>
		/// Order matters: the player buttons in InitializeComponent take these images by index, 0
		/// play, 1 pause, 2 stop, 3 next, 4 prev and 5 eject.
		/// </summary>
		private static String[] PLAYER_IMAGES = {"start.gif","pause.gif","stop.gif","next.gif","prev.gif","eject.gif"};
		private static String[] TOOLBAR_IMAGES = { "rip.gif", "freedb.gif" };
		/// <summary>
		/// Index 3 is shown as the volume icon beside the volume slider.
		/// </summary>
		private static String[] SLIDER_IMAGES = { "slider-unpressed.gif", "slider-mouseover.gif", "slider-pressed.gif", "volume.gif" };
		private static String[] MENU_IMAGES = { "help.gif" };

		private static Font MAINFONT = WindowUtil.MAINFONT;
		private static Font INFOFONT = WindowUtil.INFOFONT;

		private UtilityLibrary.WinControls.TextComboBox moCBDrives;
		private UtilityLibrary.WinControls.TextComboBox moOutputTypes;
		private System.Windows.Forms.StatusBar moStatus;
		private System.Windows.Forms.GroupBox moGBCDCtrls;
		private System.Windows.Forms.GroupBox moGBOptions;
		private System.Windows.Forms.GroupBox moGBCDInfo;
		private System.Windows.Forms.GroupBox moGBCDPlayer;
		private UtilityLibrary.WinControls.TextBoxEx moArtistName;
		private UtilityLibrary.WinControls.TextBoxEx moAlbumName;
		private UtilityLibrary.WinControls.TextBoxEx moGenreName;
		private UtilityLibrary.WinControls.TextBoxEx moAlbumYear;
		private UtilityLibrary.WinControls.ListViewEx moTracks;
		private System.Windows.Forms.ProgressBar moProgress;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu moMainMenu;
		private UtilityLibrary.Menus.MenuItemEx moFileMenu;
		private UtilityLibrary.Menus.MenuItemEx moEditMenu;
		private UtilityLibrary.Menus.MenuItemEx moHelpMenu;
		private System.Windows.Forms.ToolBar moToolBar;
		private HSkinnedSlider moVolume;
		private HSkinnedSlider moTrackPos;
		private UtilityLibrary.WinControls.ButtonEx moCancel;
		private System.Windows.Forms.Button moEncodeConfig;
		private System.Windows.Forms.ContextMenu moListViewRClick;
		private System.Windows.Forms.Label moTrackTime;

		#region member vars for CDPlayer
		private CDDrive moDrive;
		private CDPlayer moPlayer;
		#endregion

		/// <summary>
		/// All option maps from the config file, keyed by each map's TYPE; the per-format maps
		/// below are entries in it, and the whole table is what SaveXMLOptions writes.
		/// </summary>
		private Hashtable moFormOptions;
		private OptionMap moOptions;
		private OptionMap moMP3Options;
		private OptionMap moWMAOptions;
		private OptionMap moOGGOptions;
		private OptionMap moMP4Options;
		private OptionMap moFLACOptions;

		public RaptorForm()
		{
			//
			// Required for Windows Form Designer support
			//
			this.InitializeComponent();
		}

		#region Main()
		[STAThread]
		static void Main() 
		{
			// Only one running copy opens a window; a second start calls RaiseOtherProcess on the
			// running one instead and then exits.
			using (Win32Process.SingleProgramInstance spi = new Win32Process.SingleProgramInstance("Raptor"))
			{
				if (spi.IsSingleInstance)
				{
					System.Windows.Forms.Application.EnableVisualStyles();
					System.Windows.Forms.Application.DoEvents();
					System.Windows.Forms.Application.Run(new RaptorForm());
				}
				else
				{
					spi.RaiseOtherProcess();
				}
			}
		}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Stops any playback before the components are released.
			if ( disposing )
			{
				if (moPlayer != null) 
					moPlayer.Stop();

				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			XMLOptions loOptions = new XMLOptions();
			moFormOptions = loOptions.ReadXMLIntoHash(GetRootPath() + "\\" + CONFIGXML);

			moOptions = (OptionMap)moFormOptions[MainOptionMap.TYPE];
			if (moOptions == null) 
			{
				moOptions = new MainOptionMap();
				moFormOptions[MainOptionMap.TYPE] = moOptions;
			}

			moMP3Options = (OptionMap)moFormOptions[MP3OptionMap.TYPE];
			if (moMP3Options == null)
			{
				moMP3Options = new MP3OptionMap();
				moFormOptions[MP3OptionMap.TYPE] = moMP3Options; 
			}

			moWMAOptions = (OptionMap)moFormOptions[WMAOptionMap.TYPE];
			if (moWMAOptions == null)
			{
				moWMAOptions = new WMAOptionMap();
				moFormOptions[WMAOptionMap.TYPE] = moWMAOptions; 
			}

			moOGGOptions = (OptionMap)moFormOptions[OGGOptionMap.TYPE];
			if (moOGGOptions == null)
			{
				moOGGOptions = new OGGOptionMap();
				moFormOptions[OGGOptionMap.TYPE] = moOGGOptions; 
			}

			moMP4Options = (OptionMap)moFormOptions[MP4OptionMap.TYPE];
			if (moMP4Options == null)
			{
				moMP4Options = new MP4OptionMap();
				moFormOptions[MP4OptionMap.TYPE] = moMP4Options; 
			}

			moFLACOptions = (OptionMap)moFormOptions[FLACOptionMap.TYPE];
			if (moFLACOptions == null)
			{
				moFLACOptions = new FLACOptionMap();
				moFormOptions[FLACOptionMap.TYPE] = moFLACOptions; 
			}

			Icon = new System.Drawing.Icon(this.GetType().Assembly.GetManifestResourceStream("app.ico"));

			ImageList loMenuImages = UI.WindowUtil.CreateImageList(this, MENU_IMAGES, new Size(16,16));
			moFileMenu = UI.WindowUtil.CreateMenuItem("File", 0, new MenuItemEx[] {
																				UI.WindowUtil.CreateMenuItem("Exit", new System.EventHandler(FileExit_Clicked), 0)
																			});
			moEditMenu = UI.WindowUtil.CreateMenuItem("Edit", 1, new MenuItemEx[]{
                                                                    UI.WindowUtil.CreateMenuItem("Options", new System.EventHandler(SetOptions), 1)
                                                                });
			moHelpMenu = UI.WindowUtil.CreateMenuItem("Help", 2, new MenuItemEx[] {
																				UI.WindowUtil.CreateMenuItem("About", new System.EventHandler(AboutClicked), 2, loMenuImages, 0)
																			});
			moMainMenu = UI.WindowUtil.CreateMainMenu(new MenuItemEx[]{moFileMenu,
																			moEditMenu,
																			moHelpMenu});

			moListViewRClick = new ContextMenu();
			moListViewRClick.MenuItems.AddRange(new MenuItem[] {
															UI.WindowUtil.CreateMenuItem("Extract", new System.EventHandler(ExtractTrack), 0),
															UI.WindowUtil.CreateMenuItem("Select All", new System.EventHandler(SelectAll), 1),
															UI.WindowUtil.CreateMenuItem("Unselect All", new System.EventHandler(UnselectAll), 2)});

			ImageList loPlayerImages = WindowUtil.CreateImageList(this, PLAYER_IMAGES, new Size(24,24));
			ImageList loToolImages = WindowUtil.CreateImageList(this, TOOLBAR_IMAGES, new Size(32,32));
			ImageList loSliderImages = WindowUtil.CreateImageList(this, SLIDER_IMAGES, new Size(16,16));
			Bitmap loBackground = new Bitmap(Image.FromStream(this.GetType().Assembly.GetManifestResourceStream("toolbarbackground.gif")));

			moVolume = WindowUtil.CreateHSkinnedSlider(loBackground,loSliderImages,new Point(365,17),new Size(150,5),0,100,0);
			moTrackPos = WindowUtil.CreateHSkinnedSlider(loBackground,loSliderImages,new Point(160,17),new Size(150,5),0,100,0);
			moVolume.Minimum = 0;
			moVolume.Maximum = 65535;
			moVolume.ValueChanged += new System.EventHandler(ChangeVolume);
			moTrackPos.ValueChanged += new System.EventHandler(SetTrackPosition);
			moTrackPos.Enabled = false;

			moToolBar = new System.Windows.Forms.ToolBar();
			moToolBar.Appearance = ToolBarAppearance.Flat;
			moToolBar.ImageList = loToolImages;
			moToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.ToolBarClicked);

			ToolBarButton loToolButton = new ToolBarButton();
			loToolButton.ToolTipText = "Extract";
			loToolButton.ImageIndex = 0;

			ToolBarButton loDatabase = new ToolBarButton();
			loDatabase.ToolTipText = "Query FreeDB";
			loDatabase.ImageIndex = 1;

			moToolBar.Buttons.Add(loToolButton);
			moToolBar.Buttons.Add(loDatabase);

			components = new System.ComponentModel.Container();
			moArtistName = new TextBoxEx();
			moAlbumName = new TextBoxEx();
			moGenreName = new TextBoxEx();
			moAlbumYear = new TextBoxEx();
			moCBDrives = new TextComboBox();
			moOutputTypes = new TextComboBox();
			moStatus = new System.Windows.Forms.StatusBar();
			moGBCDCtrls = new System.Windows.Forms.GroupBox();
			moGBOptions = new System.Windows.Forms.GroupBox();
			moGBCDInfo = new System.Windows.Forms.GroupBox();
			moGBCDPlayer = new System.Windows.Forms.GroupBox();
			moProgress = new System.Windows.Forms.ProgressBar();
			moTracks = UI.WindowUtil.CreateListView(new ColumnHeader[]{UI.WindowUtil.CreateColumnHeader("Title",443),UI.WindowUtil.CreateColumnHeader("Track Length(Minutes)",304)},"ListView",1,this);
			moGBCDCtrls.SuspendLayout();
			SuspendLayout();

			moArtistName.Location = new System.Drawing.Point(57, 20);
			moArtistName.Size = new System.Drawing.Size(160, 16);
			moArtistName.Font = INFOFONT;

			moAlbumName.Location = new System.Drawing.Point(57, 45);
			moAlbumName.Size = new System.Drawing.Size(160, 16);
			moAlbumName.Font = INFOFONT;

			moGenreName.Location = new System.Drawing.Point(57, 70);
			moGenreName.Size = new System.Drawing.Size(90, 16);
			moGenreName.Font = INFOFONT;

			moAlbumYear.Location = new System.Drawing.Point(190, 70);
			moAlbumYear.Size = new System.Drawing.Size(27, 16);
			moAlbumYear.Font = INFOFONT;
			
			moCBDrives.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			moCBDrives.Location = new System.Drawing.Point(77, 20);
			moCBDrives.Name = "moCBDrives";
			moCBDrives.Size = new System.Drawing.Size(100, 21);
			moCBDrives.TabIndex = 2;
			moCBDrives.SelectedIndexChanged += new System.EventHandler(this.comboBoxDrives_SelectedIndexChanged);
			moCBDrives.Font = INFOFONT;

			moOutputTypes.DropDownStyle = ComboBoxStyle.DropDownList;
			moOutputTypes.Location = new Point(77,48);
			moOutputTypes.Name = "moOutputTypes";
			moOutputTypes.Size = new System.Drawing.Size(100, 21);
			moOutputTypes.TabIndex = 2;
			moOutputTypes.SelectedIndexChanged += new System.EventHandler(this.outputTypeChanged);
			moOutputTypes.Items.Add("MP3");
			moOutputTypes.Items.Add("M4A");
			moOutputTypes.Items.Add("OGG");
			moOutputTypes.Items.Add("FLAC");
			moOutputTypes.Items.Add("WMA");
			moOutputTypes.Items.Add("WAV");
			moOutputTypes.Font = INFOFONT;

			moEncodeConfig = WindowUtil.CreateButton(new Point(183,49),"Configure",new Size(55,16), 1, new System.EventHandler(SetEncoderConfig));

			moOutputTypes.Text = (String)moOptions[MainOptionMap.DEFAULTOUT];

			moProgress.Location = new System.Drawing.Point(370, 5);
			moProgress.Name = "moProgress";
			moProgress.Size = new System.Drawing.Size(100, 8);
			moProgress.TabIndex = 7;
			moTrackTime = WindowUtil.CreateLabel(new Point(215,30),"",new Size(50,10),RaptorAlignment.TOP_RIGHT);
			moTrackTime.Visible = false;
			moTrackTime.Font = INFOFONT;

			moCancel = UI.WindowUtil.CreateButton(new Point(485,3),"Cancel",new Size(45,12), 1, new EventHandler(CancelClicked));
			// 
			// statusBar
			// 
			moStatus.Location = new System.Drawing.Point(0, 337);
			moStatus.Name = "moStatus";
			moStatus.Size = new System.Drawing.Size(550, 16);
			moStatus.TabIndex = 4;
			moStatus.Font = INFOFONT;
			moStatus.Controls.Add(moProgress);
			moStatus.Controls.Add(moCancel);
			// 
			// gbOptions
			// 
			moGBOptions.Controls.AddRange(new System.Windows.Forms.Control[] 
                                          {
                                              moEncodeConfig,
                                              moOutputTypes,
                                              UI.WindowUtil.CreateLabel(new Point(9, 50), "Output Type:", new Size(70,16), RaptorAlignment.TOP_RIGHT),
                                              UI.WindowUtil.CreateButton(loPlayerImages.Images[5], new Point(180, 17), new Size(24, 24), new System.EventHandler(this.Eject_Click)),
                                              moCBDrives,
                                              UI.WindowUtil.CreateLabel(new Point(16, 22), "CD Drives:", new Size(64, 16), RaptorAlignment.TOP_LEFT)});
			moGBOptions.Location = new System.Drawing.Point(270, 35);
			moGBOptions.Name = "Options";
			moGBOptions.Size = new System.Drawing.Size(265, 100);
			moGBOptions.TabIndex = 6;
			moGBOptions.FlatStyle = FlatStyle.Flat;
			moGBOptions.TabStop = false;
			moGBOptions.Text = "Options";
			// 
			// gbCDInfo
			// 
			moGBCDInfo.Controls.AddRange(new System.Windows.Forms.Control[] {
                                            moAlbumYear,
                                            moGenreName,
                                            moAlbumName,
                                            moArtistName,
                                            UI.WindowUtil.CreateLabel(new Point(160, 72), "Year:", new Size(64, 16), RaptorAlignment.TOP_RIGHT),
                                            UI.WindowUtil.CreateLabel(new Point(10, 72), "Genre:", new Size(64, 16), RaptorAlignment.TOP_RIGHT),
                                            UI.WindowUtil.CreateLabel(new Point(12, 22), "Artist:", new Size(64, 16), RaptorAlignment.TOP_RIGHT),
                                            UI.WindowUtil.CreateLabel(new Point(9, 48), "Album:", new Size(64, 16), RaptorAlignment.TOP_RIGHT)});
			moGBCDInfo.Location = new System.Drawing.Point(15, 35);
			moGBCDInfo.Name = "CD Info";
			moGBCDInfo.Size = new System.Drawing.Size(250, 100);
			moGBCDInfo.TabIndex = 6;
			moGBCDInfo.TabStop = false;
			moGBCDInfo.Text = "CD Information";
			moGBCDInfo.FlatStyle = FlatStyle.Flat;
			// 
			// gbCDPlayer
            // 
			moGBCDPlayer.Controls.AddRange(new System.Windows.Forms.Control[] {
																moVolume,
																moTrackTime,
																moTrackPos,
                                                                UI.WindowUtil.CreatePictureBox(loSliderImages.Images[3], new Point(350, 17), new Size(16, 16)),
                                                                UI.WindowUtil.CreateButton(loPlayerImages.Images[3], new Point(55,12), new Size(24,24), new System.EventHandler(this.NextTrack)),
                                                                UI.WindowUtil.CreateButton(loPlayerImages.Images[2], new Point(80,12), new Size(24,24), new System.EventHandler(this.StopTrack)),
																UI.WindowUtil.CreateButton(loPlayerImages.Images[1], new Point(105,12), new Size(24,24), new System.EventHandler(this.Pause)),
																UI.WindowUtil.CreateButton(loPlayerImages.Images[0], new Point(5,12), new Size(24,24), new EventHandler(this.PlayTrack)),
																UI.WindowUtil.CreateButton(loPlayerImages.Images[4], new Point(30,12), new Size(24,24), new System.EventHandler(this.PrevTrack))});
			moGBCDPlayer.Location = new System.Drawing.Point(15, 385);
			moGBCDPlayer.Name = "CD Player";
			moGBCDPlayer.Size = new System.Drawing.Size(520, 43);
			moGBCDPlayer.TabIndex = 6;
			moGBCDPlayer.TabStop = false;
			moGBCDPlayer.Text = "CD Player";
			moGBCDPlayer.FlatStyle = FlatStyle.Flat;
			// 
			// gbCDCtrls
			// 
			moGBCDCtrls.Controls.Add(moTracks);
			moGBCDCtrls.Enabled = false;
			moGBCDCtrls.Location = new System.Drawing.Point(15, 135);
			moGBCDCtrls.Name = "moGBCDCtrls";
			moGBCDCtrls.Size = new System.Drawing.Size(520, 250);
			moGBCDCtrls.TabIndex = 5;
			moGBCDCtrls.TabStop = false;
			moGBCDCtrls.Text = "Tracks";
			moGBCDCtrls.FlatStyle = FlatStyle.Flat;
			// 
			// lvTracks
			// 
			moTracks.Location = new System.Drawing.Point(5, 5);
			moTracks.EnabledChanged += new System.EventHandler(this.TracksEnabledChanged);
			moTracks.SelectedIndexChanged += new System.EventHandler(TracksSelectedChanged);
			moTracks.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.EditTrack);
			moTracks.ContextMenu = moListViewRClick;
			// 
			// MainWindow
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(550, 450);
			this.Controls.Add(moGBCDCtrls);
			this.Controls.Add(moStatus);
			this.Controls.Add(moGBCDPlayer);
			this.Controls.Add(moGBCDInfo);
			this.Controls.Add(moGBOptions);
			this.Controls.Add(moToolBar);
			this.Menu = this.moMainMenu;
			this.BackColor = WindowUtil.BACKCOLOR;
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "MainWindow";
			this.Text = "Raptor";
			this.Font = MAINFONT;

			this.Closing += new System.ComponentModel.CancelEventHandler(this.MainWindow_Closing);
			this.Load += new System.EventHandler(this.MainWindow_Load);

			moGBCDCtrls.ResumeLayout(false);
			ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// The drive object is created on Load, after the controls exist, because its insert and
		/// remove handlers update those controls.
		/// </summary>
		private void MainWindow_Load(object sender, System.EventArgs e)
		{
			moDrive = new CDDrive();
			moDrive.CDInserted += new EventHandler(m_Drive_CDInserted);
			moDrive.CDRemoved += new EventHandler(m_Drive_CDRemoved);
			RefreshDriveList();
			
			// Selecting the first drive fires comboBoxDrives_SelectedIndexChanged, which opens
			// that drive.
			if (moCBDrives.Items.Count > 0)
				moCBDrives.SelectedIndex = 0;
		}

		#region Methods
		/// <summary>
		/// Rebuilds the combo box entries as "name (X:)"; OpenCD later takes the drive letter back
		/// out of that text, so the format must stay in step.
		/// </summary>
		private void RefreshDriveList()
		{
			moCBDrives.Items.Clear();
			char[] driveLetters = CDDrive.GetCDDriveLetters();
			foreach (char letter in driveLetters)
			{
				String lsFullDriveName = CDDrive.GetDriveName(letter);
				if (lsFullDriveName == null || lsFullDriveName.Length < 1)
				lsFullDriveName = "CDROM";
				moCBDrives.Items.Add(lsFullDriveName + " (" + letter + ":)");
			}
		}

		/// <summary>
		/// Refreshes the list and restores the given selection with mboolSkipSelection set, so the
		/// selection change does not call OpenCD again; OpenCD itself ends by calling this method.
		/// </summary>
		private void RefreshDriveList(int fiIndex)
		{
			RefreshDriveList();
			if (moCBDrives.Items.Count > 0)
			{
				mboolSkipSelection = true;
				moCBDrives.SelectedIndex = fiIndex;
			}
		}

		private void RefreshView() 
		{
			// The tracks, album info, toolbar and player need a finished rip, an opened drive and
			// a valid audio CD; the options box only needs that no rip is running.
			moGBCDCtrls.Enabled = !mboolRipping & moDrive.IsOpened & mboolIsValidCD;
			moGBOptions.Enabled = !mboolRipping;
			moGBCDInfo.Enabled = !mboolRipping & moDrive.IsOpened & mboolIsValidCD;
			moToolBar.Enabled = !mboolRipping & moDrive.IsOpened & mboolIsValidCD;
			moGBCDPlayer.Enabled = !mboolRipping & moDrive.IsOpened & mboolIsValidCD;

			if (mboolRipping) 
			{
				moProgress.Visible = true;
				moCancel.Visible = true;
			}
			else 
			{
				moProgress.Visible = false;
				moCancel.Visible = false;
			}
		}

		/// <summary>
		/// A user change of drive stops playback, clears the album, opens the new drive and updates
		/// the controls; a change made by RefreshDriveList(int) is skipped once.
		/// </summary>
		private void comboBoxDrives_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (mboolSkipSelection)
				mboolSkipSelection = false;
			else 
			{
				StopTrack();
				ResetAlbumInfo();
				OpenCD();
				RefreshView();
			}
		}

		private void outputTypeChanged(object sender, System.EventArgs e)
		{
			// WAV has no encoder settings, so its Configure button is disabled.
			if (moOutputTypes.Text == "WAV")
				moEncodeConfig.Enabled = false; 
			else
				moEncodeConfig.Enabled = true;
		}
		
		private void ResetAlbumInfo() 
		{
			moTracks.Items.Clear();
			moArtistName.Text = "";
			moAlbumName.Text = "";
			moGenreName.Text = "";
			moAlbumYear.Text = "";
		}

		/// <summary>
		/// Takes the drive letter from the combo text, e.g. "CDROM (E:)" splits on whitespace to
		/// "(E:)" and becomes "E".
		/// </summary>
		private void OpenCD()
		{
			int liCDDB = 0;
			// With no drive listed, nothing is opened and the status and view stay as they are.
			if (moCBDrives.Text != null && moCBDrives.Text.Trim().Length > 0) 
			{
				string[] lsSplit = moCBDrives.Text.Split();
				string driveLetter = lsSplit[lsSplit.Length -1].Replace("(","").Replace(":)","");
				if(moDrive.Open(driveLetter.ToCharArray()[0]))
				{
					moStatus.Text = "Reading TOC";
					if (moDrive.Refresh())
					{
						if (moDrive.GetNumAudioTracks() < 1)
						{
							moStatus.Text = "Invalid Audio CD";
							mboolIsValidCD = false;
						}
						else
						{
							moPlayer = new CDPlayer(moDrive);
							moVolume.Value = moPlayer.GetVolume();
							mboolIsValidCD = true;
							moStatus.Text = "CD Ready";
							// The automatic freedb lookup runs only when the QUERYCDDB option is
							// "true" in any letter case and no lookup has just failed; on success
							// setCDDBInfo fills the list itself.
							if (!mboolFailedCDDB && moOptions[MainOptionMap.QUERYCDDB] != null &&
								((String)moOptions[MainOptionMap.QUERYCDDB]).ToUpper().Equals("TRUE"))
								liCDDB = setCDDBInfo();
							// When no lookup ran or it failed, the list is built from the disc
							// alone with generic names, skipping data tracks.
							if (liCDDB == 0) 
							{
								int numTracks = moDrive.GetNumTracks();
								for (int i=1; i<=numTracks; i++)
									if (moDrive.IsAudioTrack(i)) 
										AddListViewTrack(moDrive.TrackSize(i),i);
								mboolFailedCDDB = false;
							}
						}
					}
					else
						moStatus.Text = "No CD found";
				}
				else
					moStatus.Text = "CD drive could not be opened";
				moProgress.Value = 0;	
				RefreshView();
				// Restores the current drive selection without triggering another open.
				RefreshDriveList(moCBDrives.SelectedIndex);
			}
		}

		private void Eject_Click(object sender, System.EventArgs e)
		{
			moProgress.Value = 0;
			// The same button loads a tray that is out and reopens the disc, or clears the album
			// and ejects a loaded one.
			if (moDrive.IsEjected())
			{
				moDrive.LoadCD();
				OpenCD();
				RefreshView();
			}
			else 
			{
				ResetAlbumInfo();
				moDrive.EjectCD();
				RefreshView();
			}
		}

		private void TracksSelectedChanged(object sender, System.EventArgs e)
		{
			RefreshView();
		}
		
		private void TracksEnabledChanged(object sender, System.EventArgs e)
		{
			RefreshView();
		}

		/// <summary>
		/// Progress is the share of bytes read as a whole percent, e.g. 300 of 1200 gives 25.
		/// </summary>
		private void CdReadProgress(object sender, ReadProgressEventArgs ea)
		{
			ulong lulPercent = ea.BytesRead * 100 / ea.Bytes2Read;
			moProgress.Value = (int)lulPercent;
			// Pumping messages here keeps the window responsive during the read, which is how a
			// Cancel click can set mboolCancelRip mid-track.
			Application.DoEvents();
			// Once cancel is requested it is ORed in, so a request is never cleared while the read
			// continues.
			ea.CancelRead = ea.CancelRead | mboolCancelRip;
		}
		
		// write extracted data to a file
		public void WriteWaveData(object sender, DataReadEventArgs ea)
		{
			if (moWriter != null) 
				moWriter.Write(ea.Data,0,(int)ea.DataSize);
		}

		/// <summary>
		/// Opens the output file, then builds the writer for the chosen type with a tag holding the
		/// artist, album and track title.
		/// </summary>
		private AudioWriter GetNewWriter(String fsName, String fsTrackName)
		{
			Stream loOut = new FileStream(fsName, FileMode.Create, FileAccess.Write);
			ID3v2 loTag = new ID3v2();
			loTag.Artist = moArtistName.Text;
			loTag.Album = moAlbumName.Text;
			loTag.Title = fsTrackName;
			loTag.Encoded = "Raptor Audio";

			if(moOutputTypes.Text == "MP3") 
			{
				// For MP3 the ID3v2 tag is written ahead of the audio, and only when an artist
				// name was entered.
				if (moArtistName.Text != null && moArtistName.Text.Trim().Length > 0) 
					loTag.WriteID3ToStream(loOut);
				moWriter = new Mp3Writer(loOut, fsName, (MP3OptionMap)moMP3Options);
			}
			else if (moOutputTypes.Text == "OGG") 
				moWriter = new VorbisWriter(loOut, loTag, (OGGOptionMap)moOGGOptions);
			else if (moOutputTypes.Text == "FLAC") 
				moWriter = new flacWriter(loOut, loTag, (FLACOptionMap)moFLACOptions);
			else if (moOutputTypes.Text == "M4A") 
			{
				// The MP4 writer is given the file name instead of the stream, so the stream
				// opened above is closed first.
				loOut.Close();
				moWriter = new MP4Writer(fsName, loTag, (MP4OptionMap)moMP4Options);
			}
			else if (moOutputTypes.Text == "WMA") 
				moWriter = new WmaWriter(loOut, loTag, (WMAOptionMap)moWMAOptions);
			else
			{
				// Any other type, WAV included, gets raw CD audio: 44100 Hz, 16 bits, 2 channels.
				WaveFormat loFormat = new WaveFormat(44100,16,2);
				moWriter = new WaveWriter(loOut, loFormat);
			}

			return moWriter;
		}

		/// <summary>
		/// Falls back to "wav" just as GetNewWriter falls back to a WAV writer, so extension and
		/// format stay in step.
		/// </summary>
		private String GetExtension()
		{
			if(moOutputTypes.Text == "MP3")
				return "mp3";
			else if (moOutputTypes.Text == "OGG") 
				return "ogg";
			else if (moOutputTypes.Text == "FLAC") 
				return "flac";
			else if (moOutputTypes.Text == "M4A") 
				return "m4a";
			else if (moOutputTypes.Text == "WMA") 
				return "wma";
			else 
				return "wav";
		}

		/// <summary>
		/// Builds the output file path from OUTDIR, default "Output" under the executable folder,
		/// and the CREATEDIR pattern. Every segment of the pattern but the last becomes a folder
		/// and the last becomes the file name. E.g. "%a/%l/%t" with artist "Band", album "Live" and
		/// track "Track1.mp3" gives Output\Band\Live\Track1.mp3.
		/// </summary>
		private String GetOutputPath(String fsTrackName) 
		{
			String lsOutDir = (String)moOptions[MainOptionMap.OUTDIR];
			String lsCreateDir = (String)moOptions[MainOptionMap.CREATEDIR];

			String lsOutput = null;
			String lsFile = null;

			if (lsOutDir == null || lsOutDir.Trim().Length < 1)
				lsOutDir = "Output";
			lsOutDir = GetFullPath(lsOutDir);

			if (lsCreateDir != null) 
			{
				lsCreateDir = lsCreateDir.Replace('/','\\');
				lsCreateDir = parseOutputFormat(lsCreateDir, fsTrackName);
				String[] dirs = lsCreateDir.Split('\\');
				for (int i=0; i<dirs.Length-1; i++)
				{
					if (i != 0) 
						lsOutput += "\\";
					lsOutput += dirs[i];
				}
				lsFile = dirs[dirs.Length-1];
				if (lsOutput != null && lsOutput.Trim().Length > 0)
					lsOutDir = lsOutDir + "\\" + lsOutput;
			}
			// With no pattern or an empty last segment, the file is named after the track; a
			// pattern without %t names every track's file the same.
			if (lsFile == null || lsFile.Trim().Length < 1)
				lsFile = fsTrackName;
			// The folder chain is created when missing, so a pattern can add new folder levels.
			if(!Directory.Exists(lsOutDir))
				Directory.CreateDirectory(lsOutDir);
			return lsOutDir + @"\" + lsFile;
		}

		private void ToolBarClicked(object foSender, System.Windows.Forms.ToolBarButtonClickEventArgs foEventArgs)
		{
			// Buttons are matched by position: 0 extracts and 1 queries freedb, as added in
			// InitializeComponent.
			switch (moToolBar.Buttons.IndexOf(foEventArgs.Button))
			{
				case 0:
					ExtractFilesClick();
					break;
				case 1:
					queryCDDBClick();
					break;
			}
		}
		
		/// <summary>
		/// Rips each checked track in list order, with the CD locked for the length of each track.
		/// </summary>
		private void ExtractFilesClick()
		{
			// stop the CD from playing, if the users wishes to rip the file
			StopTrack();

			// set all of the items to checked, if none were checked
			if (moTracks.CheckedItems.Count == 0)
				toggleCheckItems(true);

			double ldCompletionTime = 0;
			// CheckedItems is re-read on each pass, so the checks must not change while ripping.
			// Each item's Tag holds its one-based CD track number.
			for (int i=0; i<moTracks.CheckedItems.Count; i++)
			{
				int track = (int)moTracks.CheckedItems[i].Tag;
				mboolRipping = true;

				try
				{
					moDrive.LockCD(); //lock the CD
					try
					{
						// get a new writer based upon the file type chosen and output file determined
						String lsTrackName = GetValidFile(moTracks.CheckedItems[i].Text + "." + 
															GetExtension());
						String lsOutFile = GetOutputPath(lsTrackName);

						moWriter = GetNewWriter(lsOutFile,moTracks.CheckedItems[i].Text);

						try
						{
							moStatus.Text = String.Format("Writing {0}", GetMaxString(lsTrackName,60));
							RefreshView();
						
							// rip track to file
							DateTime loCompletion = DateTime.Now;
							// The time of each successful read is added to the total shown at the
							// end.
							if (moDrive.ReadTrack(track, new CdDataReadEventHandler(WriteWaveData), new CdReadProgressEventHandler(CdReadProgress)) > 0)
							{
								TimeSpan loTime = DateTime.Now - loCompletion;
								ldCompletionTime = ldCompletionTime + loTime.TotalSeconds;
								// if canceled...delete the existing file
								if (mboolCancelRip)
								{
									// CloseWriter(true) also sets moWriter to null, so the finally
									// block below does not close it a second time.
									CloseWriter(true);
									if (File.Exists(lsOutFile))
										File.Delete(lsOutFile);
									moStatus.Text = "Audio extraction canceled";
									// Ripping is cleared before Close, so MainWindow_Closing lets
									// the window close without asking again.
									mboolRipping = false;
									if (mboolCloseWindow) 
										this.Close();
									// Leaving the loop skips the remaining tracks; the finally
									// blocks still unlock the CD and clear mboolRipping.
									break;
								}
							}
							else
							{
								moStatus.Text = String.Format("There was an error reading track {0}", track);
								CloseWriter(true);
								if (File.Exists(lsOutFile))
									File.Delete(lsOutFile);
								moProgress.Value = 0;
							}
						}
						finally 
						{
							if (moWriter != null) 
								CloseWriter(false);
						}
					}
					finally
					{
						moDrive.UnLockCD(); //unlock the CD
					}
				}
				finally
				{
					mboolRipping = false;
				}
			}
			
			// A cancelled run only resets the flag, keeping the canceled status; otherwise the
			// total time is shown when the progress bar is above zero.
			if (mboolCancelRip) 
				mboolCancelRip = false;
			else if (moProgress.Value > 0)
				moStatus.Text = String.Format("Audio extraction completed in {0} seconds",(long)ldCompletionTime);
					
			// All checks are cleared afterwards, so the next extraction without checks again takes
			// every track.
			toggleCheckItems(false);
			RefreshView();
		}

		private void SaveXMLOptions()
		{
			XMLOptions loOptions = new XMLOptions();
			// The current output type is stored as the default for the next start before the
			// options are written.
			moOptions[MainOptionMap.DEFAULTOUT] = moOutputTypes.Text;
			loOptions.Save(moFormOptions, GetRootPath() + "\\" + CONFIGXML);
		}


		/// <summary>
		/// Closing during a rip is always held back; after a Yes the rip loop deletes the partial
		/// file and closes the window itself.
		/// </summary>
		private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (mboolRipping) 
			{
				if (MessageBox.Show("Are you sure you want to cancel?",
					this.Text,
					MessageBoxButtons.YesNo) == DialogResult.Yes)
				{
					mboolCancelRip = true;
					mboolCloseWindow = true;
				}
				e.Cancel = true;
			}
			
			// Options are saved on every close attempt, including ones that were held back.
			SaveXMLOptions();
		}

		private void m_Drive_CDInserted(object sender, EventArgs e)
		{
			moTracks.Items.Clear();
			moProgress.Value = 0;
			moStatus.Text = "Reading TOC";

			OpenCD();
			RefreshView();
		}

		private void m_Drive_CDRemoved(object sender, EventArgs e)
		{
			StopTrack();

			ResetAlbumInfo();
			moProgress.Value = 0;
			moStatus.Text = "CD Removed";

			RefreshDriveList(moCBDrives.SelectedIndex);
			RefreshView();
		}

		private void SelectAll(object sender, System.EventArgs e)
		{
			toggleCheckItems(true);
		}

		private void UnselectAll(object sender, System.EventArgs e)
		{
			toggleCheckItems(false);
		}

		#region menu events
		/// <summary>
		/// The Closing handler saves the options again when Close runs.
		/// </summary>
		private void FileExit_Clicked(object foSender, EventArgs foEventArgs)
		{
			SaveXMLOptions();
			this.Close();
		}

		private void AboutClicked(object foSender, EventArgs foEventArgs) 
		{
			AboutForm loAbout = new AboutForm();
			loAbout.StartPosition = FormStartPosition.CenterParent;
			loAbout.ShowDialog();
		}

		/// <summary>
		/// Only requests the cancel; the rip loop notices the flag through CdReadProgress and
		/// cleans up.
		/// </summary>
		private void CancelClicked(object foSender, EventArgs foEventArgs) 
		{
			if (mboolRipping && MessageBox.Show("Are you sure you want to cancel?",
				this.Text,
				MessageBoxButtons.YesNo) == DialogResult.Yes)
				mboolCancelRip = true;
		}

		/// <summary>
		/// Extracts just the highlighted rows by checking them alone before running the normal
		/// extraction.
		/// </summary>
		private void ExtractTrack(object foSender, EventArgs foEventArgs)
		{
			StopTrack();
			toggleCheckItems(false);
			for(int i=0; i<moTracks.SelectedItems.Count; i++)
				moTracks.SelectedItems[i].Checked = true;
			ExtractFilesClick();
		}

		/// <summary>
		/// The options form returns the map that moOptions then refers to.
		/// </summary>
		private void SetOptions(object foSender, System.EventArgs foEventArgs)
		{
			OptionActionInputForm loInput = new OptionActionInputForm(moOptions, "Options");
			moOptions = loInput.ShowActionInput();
		}

		/// <summary>
		/// Each format gets its settings form with controls that do not apply to it turned off; WAV
		/// opens no form.
		/// </summary>
		private void SetEncoderConfig(object foSender, System.EventArgs foEventArgs) 
		{
			ActionInputForm loInput = null;
			if (moOutputTypes.Text == "MP3") 
			{
				loInput = new LossyActionInputForm(moMP3Options, "Lame MP3 Encoder Settings");
			}
			else if (moOutputTypes.Text == "WMA") 
			{
				loInput = new LossyActionInputForm(moWMAOptions, "Windows Media Audio Settings");
				((LossyActionInputForm) loInput).EnableEncoder(false);
				((LossyActionInputForm) loInput).EnableVBRQuality(false);
				((LossyActionInputForm) loInput).EnableCBRBox(false);
			}
			else if (moOutputTypes.Text == "OGG") 
			{
				loInput = new LossyActionInputForm(moOGGOptions, "Ogg Vorbis Encoder Settings");
				((LossyActionInputForm) loInput).EnableEncoder(false);
				((LossyActionInputForm) loInput).EnableVBRQuality(false);
			}
			else if (moOutputTypes.Text == "M4A") 
			{
				loInput = new LossyActionInputForm(moMP4Options, "MPEG4 Encoder Settings");
				((LossyActionInputForm) loInput).EnableEncoder(false);
				((LossyActionInputForm) loInput).EnableVBRQuality(false);
				((LossyActionInputForm) loInput).EnableCBRBox(false);
			}
			else if (moOutputTypes.Text == "FLAC") 
				loInput = new FLACActionInputForm(moFLACOptions, "FLAC Encoder Settings");
			if (loInput != null)
				loInput.ShowActionInput();
		}
		#endregion

		/// <summary>
		/// Raw CD audio runs at 176400 bytes per second, so e.g. 52,920,000 bytes gives 300
		/// seconds, shown as "5:00".
		/// </summary>
		private void AddListViewTrack(uint fiTrackSize, int fiTrackNum) 
		{
			// 44100 is the sample rate, 16 the bits per sample and 2 for stereo
			WaveFormat loFormat = new WaveFormat(44100, 16, 2);
			ListViewItem loListItem = new ListViewItem(new String[]{"Track"+fiTrackNum, GetMinutes(fiTrackSize / loFormat.nAvgBytesPerSec)}, 0);
			// The tag keeps the CD track number, because data tracks are skipped and row positions
			// need not match track numbers.
			loListItem.Tag = fiTrackNum;
			moTracks.Items.Add(loListItem);
		}

		private void toggleCheckItems(bool fboolState)
		{
			for (int i=0; i<moTracks.Items.Count; i++)
				moTracks.Items[i].Checked = fboolState;
		}

		/// <summary>
		/// Formats whole seconds as m:ss, e.g. 65 becomes "1:05"; minutes are not wrapped into
		/// hours.
		/// </summary>
		private String GetMinutes(long fiSeconds) 
		{
			long loMinutes = fiSeconds / 60;
			long loSeconds = fiSeconds % 60;
			if(loSeconds < 10)
				return loMinutes + ":0" + loSeconds;
			else
				return loMinutes + ":" + loSeconds;
		}

		/// <summary>
		/// Reads "m:ss" or "h:mm:ss", e.g. "1:02:03" gives 3723; any other number of parts gives 0,
		/// and non-numbers throw.
		/// </summary>
		private int GetSeconds(String fsTotalTime) 
		{
			int liSeconds = 0;
			String[] times = fsTotalTime.Split(':');
			if (times.Length == 2) 
			{
				liSeconds = liSeconds + Int32.Parse(times[0]) * 60;
				liSeconds = liSeconds + Int32.Parse(times[1]);
			}
			else if (times.Length == 3) 
			{
				liSeconds = liSeconds + Int32.Parse(times[0]) * 3600;
				liSeconds = liSeconds + Int32.Parse(times[1]) * 60;
				liSeconds = liSeconds + Int32.Parse(times[2]);
			}
			return liSeconds;
		}
			
		#region Media Controls
		private void PrevTrack(object foSender, EventArgs foEventArgs) 
		{
			PrevTrack();
		}

		/// <summary>
		/// Acts only while playing and not paused, selecting the previous row, wrapping from the
		/// first to the last, and playing it from the start.
		/// </summary>
		private void PrevTrack() 
		{
			if (moPlayer.IsPlaying() && !moPlayer.IsPaused()) 
			{
				int li = moTracks.SelectedItems[0].Index - 1;
				moTracks.SelectedItems[0].Selected = false;
				if (li < 0) 
					moTracks.Items[moTracks.Items.Count-1].Selected = true;
				else 
					moTracks.Items[li].Selected = true;
				PlayTrack(0);
			}
			moTracks.Focus();
		}

		private void NextTrack(object foSender, EventArgs foEventArgs) 
		{
			NextTrack();
		}

		/// <summary>
		/// Like PrevTrack but forwards, wrapping from the last row to the first.
		/// </summary>
		private void NextTrack() 
		{
			if (moPlayer.IsPlaying() && !moPlayer.IsPaused()) 
			{
				int li = moTracks.SelectedItems[0].Index + 1;
				moTracks.SelectedItems[0].Selected = false;
				if (li >= moTracks.Items.Count) 
					moTracks.Items[0].Selected = true;
				else 
					moTracks.Items[li].Selected = true;
				PlayTrack(0);
			}
			moTracks.Focus();
		}

		private void PlayTrack(object foSender, EventArgs foEventArgs) 
		{
			PlayTrack(0);
		}

		/// <summary>
		/// A paused player gets Pause again instead of a new Play, so fiStart is ignored then;
		/// otherwise the selected row, or the first when none, plays from fiStart seconds.
		/// </summary>
		private void PlayTrack(int fiStart) 
		{
			if (moPlayer != null) 
			{
				if (moPlayer.IsPaused())
					moPlayer.Pause();
				else 
				{
					if (moTracks.SelectedItems.Count < 1)
						moTracks.Items[0].Selected = true;
					int li = moTracks.SelectedItems[0].Index + 1;
					String lsTrackLength = moTracks.Items[li-1].SubItems[1].Text;
				
					// Plays by the CD track number kept in the row's tag; the player reports
					// elapsed time to UpdateTrackTime.
					moPlayer.Play((int)moTracks.Items[li-1].Tag, new PlayEventHandler(UpdateTrackTime),fiStart);

					moTrackTime.Visible = true;
					moTrackTime.Text = GetMinutes(fiStart) + "/" + lsTrackLength;
					moStatus.Text = "Playing " + moTracks.Items[li-1].Text;
					moTrackPos.Minimum = 0;
					// The position slider runs in seconds, from 0 to the track length shown in the
					// list.
					moTrackPos.Maximum = GetSeconds(lsTrackLength);
					moTrackPos.Enabled = true;
				}
			}
			moTracks.Focus();
		}

		private void StopTrack(object foSender, EventArgs foEventArgs) 
		{
			StopTrack();
		}

		private void StopTrack() 
		{
			if (moPlayer != null) 
			{
				moTrackPos.Enabled = false;
				moTrackTime.Visible = false;
				moStatus.Text = "CD Ready";
				moPlayer.Stop();
			}
			moTracks.Focus();
		}

		private void Pause(object foSender, EventArgs foEventArgs) 
		{
			Pause();
		}

		private void Pause() 
		{
			if (moPlayer != null) 
				moPlayer.Pause();
			moTracks.Focus();
		}

		/// <summary>
		/// Called by the player with elapsed seconds. It updates the "elapsed/total" label and
		/// slider while the elapsed time differs from the total, and returns 0 to keep playing.
		/// </summary>
		private int UpdateTrackTime(int fiSeconds) 
		{
			String lsTotalTime = moTrackTime.Text.Substring(moTrackTime.Text.IndexOf("/"));
			if (GetMinutes(fiSeconds) != lsTotalTime.Substring(1))
			{
				moTrackTime.Text = GetMinutes(fiSeconds) + lsTotalTime;
				mboolUpdateTime = true;
				// The flag around this assignment keeps SetTrackPosition from restarting playback
				// for a programmatic slider move.
				moTrackPos.Value = fiSeconds;
				mboolUpdateTime = false;
			}
			else
			{
				// Index is zero-based, so Index+2 is the one-based position of the next item. Past
				// the last item it wraps to the first, and the non-zero return, that item's CD
				// track number, tells the player which track to play next.
				int li = moTracks.SelectedItems[0].Index+2;
				moTracks.SelectedItems[0].Selected = false;
				if (li > moTracks.Items.Count) 
					li = 1;
				moTracks.Items[li-1].Selected = true;
				
				moTrackTime.Visible = true;
				moTrackTime.Text = "0:00" + "/" + moTracks.Items[li-1].SubItems[1].Text;
				moStatus.Text = "Playing " + moTracks.Items[li-1].Text;
				moTrackPos.Maximum = GetSeconds(moTracks.Items[li-1].SubItems[1].Text);

				return (int)moTracks.Items[li-1].Tag;
			}
			return 0;
		}
		
		private void ChangeVolume(object foSender, EventArgs foEventArgs) 
		{
			// The volume slider range is 0 to 65535, set in InitializeComponent, and its value is
			// passed straight to the player.
			if (moPlayer != null && mboolIsValidCD) 
				moPlayer.SetVolume(moVolume.Value);
		}

		private void SetTrackPosition(object foSender, EventArgs foEventArgs) 
		{
			// A user drag restarts the current track at the slider's second.
			if (moPlayer != null && mboolIsValidCD && !mboolUpdateTime) 
				PlayTrack(moTrackPos.Value);
		}
		#endregion

		#region CDDB Commands
		/// <summary>
		/// On failure the disc is reopened, and mboolFailedCDDB keeps OpenCD from querying again,
		/// so the generic track list returns.
		/// </summary>
		private void queryCDDBClick()
		{
			if (setCDDBInfo() == 0)
			{
				OpenCD();	//reset the CD
				moStatus.Text = "Unable to query CDDB";
			}
			else 
			{
				moStatus.Text = "Query Successful";
			}
		}

		/// <summary>
		/// Clears the album, builds the freedb query from the disc, and fills the album fields and
		/// track list from the first match. It returns 1 on success and 0 on failure, setting
		/// mboolFailedCDDB.
		/// </summary>
		private int setCDDBInfo() 
		{
			ResetAlbumInfo();
			FreedbHelper hlpFreedb = getNewFreeDB(); 
			String lsQueryString;
			try 
			{
				lsQueryString = moDrive.GetCDDBQuery();	// holds the track offsets with the prefix cddb query
			}
			catch (Exception) 
			{
				mboolFailedCDDB = true;
				moStatus.Text = "Unable to query CDDB";
				return 0;
			}

			QueryResult res;
			QueryResultCollection loResults;
			String lsStatus = String.Empty;

			try 
			{
				lsStatus = hlpFreedb.Query(lsQueryString,out res,out loResults); 
			}
			catch (Exception)
			{
				mboolFailedCDDB = true;
				moStatus.Text = "Unable to query CDDB";
				return 0;
			}

			// In the CDDB protocol 200 is one exact match and 210 or 211 a list of matches, of
			// which the first is taken; any other code is a failure.
			if (lsStatus == "210" || lsStatus == "211")
			{
				res = loResults[0];
			}
			else if (lsStatus != "200")
			{
				mboolFailedCDDB = true;
				moStatus.Text = "Unable to query CDDB";
				return 0;
			}

			CDEntry cde;
			lsStatus = hlpFreedb.Read(res, out cde);
			moArtistName.Text = cde.GetArtist();
			moAlbumName.Text = cde.GetAlbumTitle();
			moGenreName.Text = cde.GetGenre();
			moAlbumYear.Text = cde.GetYear();

			AddListViewTracks(cde);
			return 1;
		}

		private FreedbHelper getNewFreeDB() 
		{
			// The server comes from the WEBADDR option, with a default when it is missing or
			// blank.
			String lsSite = (String)moOptions[MainOptionMap.WEBADDR];
			if (lsSite == null || lsSite.Trim().Length < 1)
				lsSite = "us.freedb.org";

			FreedbHelper hlpFreedb = new FreedbHelper();
			// this data don't care
			hlpFreedb.UserName = "Raptor";
			hlpFreedb.Hostname = "Raptor";
			hlpFreedb.ClientName = "Raptor";
			hlpFreedb.Version = "1.0";
			hlpFreedb.SetDefaultSiteAddress(lsSite);

			return hlpFreedb;
		}

		/// <summary>
		/// Titles are taken from the freedb entry by CD track number minus one, and rows are tagged
		/// with the track number as in AddListViewTrack.
		/// </summary>
		private void AddListViewTracks(CDEntry foEntry) 
		{
			int liNumTracks = moDrive.GetNumTracks();
			ListViewItem loItem = null;
			for (int i=1; i<=liNumTracks; i++)
			{
				if (moDrive.IsAudioTrack(i)) 
				{
					Track loTrack = foEntry.Tracks[i-1];
					WaveFormat loFormat = new WaveFormat(44100,16,2);
					loItem = new ListViewItem(new String[]{loTrack.Title, GetMinutes(moDrive.TrackSize(i) / loFormat.nAvgBytesPerSec)}, 0);
					loItem.Tag = i;
					moTracks.Items.Add(loItem);
				}
			}
		}
		#endregion

		#region String methods
		private String GetValidPath(String fsPath) 
		{
			String loStr = fsPath;
			char [] toCheck = {':','*','?','"','<','>'};
			for (int i=0; i<toCheck.Length; i++) 
				loStr = loStr.Replace(toCheck[i],' ');
			return loStr;
		}

		/// <summary>
		/// Replaces characters that cannot appear in a file name, slashes included, with spaces,
		/// e.g. "AC/DC: Live?" becomes "AC DC  Live ".
		/// </summary>
		private String GetValidFile(String fsFile) 
		{
			String loStr = fsFile;
			char [] toCheck = {'/','\\', ':','*','?','"','<','>'};
			for (int i=0; i<toCheck.Length; i++) 
				loStr = loStr.Replace(toCheck[i],' ');
			return loStr;
		}

		/// <summary>
		/// Cuts the text to at most fiMaxLen characters for the status bar.
		/// </summary>
		private String GetMaxString(String fsString, int fiMaxLen) 
		{
			if (fsString.Length > fiMaxLen)
				return fsString.Substring(0, fiMaxLen);
			else 
				return fsString;
		}

		private String GetRootPath() 
		{
			return Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
		}

		/// <summary>
		/// A path starting with a drive letter is kept; anything else is taken as relative to the
		/// executable folder.
		/// </summary>
		private String GetFullPath(String fsOutput) 
		{
			String lsOutput = fsOutput;
			if (!Regex.IsMatch(fsOutput, "^[A-Za-z]:"))
				lsOutput = GetRootPath() + "\\" + lsOutput; 
			return lsOutput;
		}

		/// <summary>
		/// Replaces %a artist, %y year, %g genre, %t track name and %l album, in either letter
		/// case, with values made safe as single path segments.
		/// </summary>
		private String parseOutputFormat(String fsFormat, String fsTrackName) 
		{
			String lsRet = Regex.Replace(fsFormat,"%[aA]",GetPathPart(moArtistName.Text));
			lsRet = Regex.Replace(lsRet,"%[yY]",GetPathPart(moAlbumYear.Text));
			lsRet = Regex.Replace(lsRet,"%[gG]",GetPathPart(moGenreName.Text));
			lsRet = Regex.Replace(lsRet,"%[tT]",GetPathPart(fsTrackName));
			lsRet = Regex.Replace(lsRet,"%[lL]",GetPathPart(moAlbumName.Text));
			return lsRet;
		}

		private String GetPathPart(String fsValue)
		{
			String lsValue = GetValidFile(fsValue == null ? "" : fsValue);
			// Slashes are already gone, so a value cannot add folder levels; a value of only dots
			// and spaces, such as "..", has its dots turned to spaces so it cannot name a parent
			// folder.
			if (lsValue.Trim().Trim('.').Trim().Length == 0)
				lsValue = lsValue.Replace('.', ' ');
			return lsValue;
		}
		#endregion

		/// <summary>
		/// Requires an open writer; true passes the cancel to the writer, and the field is cleared
		/// either way.
		/// </summary>
		private void CloseWriter(bool fboolCancel) 
		{
			moWriter.Close(fboolCancel);
			moWriter = null;
		}

		private void EditTrack(Object foObject, LabelEditEventArgs foEvent)
		{
			// Empty or blank titles are refused, since the row title becomes the output file name
			// when ripping.
			if (foEvent.Label == null || foEvent.Label.Trim().Length < 1)
				foEvent.CancelEdit = true;
		}
		#endregion
	}
}
