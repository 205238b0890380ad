/*
 * Shows the advanced drive settings screen: a column of navigation buttons on the left picks which
 * docked sub-panel fills the right-hand area, and a drive picture with info labels describes the
 * selected drive. The constructor builds every sub-panel once, hides it, docks it into panelDock
 * and stores it in its button's Tag. OnCheckChanged reads that Tag and passes it to
 * DisplaySubPanel, which keeps at most one sub-panel visible through _currentPanel. Setting
 * SelectedDevice stores the drive, redraws the drive information and pushes the drive to the
 * sub-panels. Sub-panel events feed the status strip at the top, where lblStatus, the progress bar
 * and the icon with lblTestrunTime take turns being visible.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Tanagra.Utility;
using Tanagra.DataClad;
using Tanagra.BMU;
using QuateLix.Pridetec;
using QuateLix.Controls;    
using QuateLix.Properties;
using QuateLix.Utilities;

namespace QuateLix.Panels
{
    public partial class DriveSettingsPanel1 : GradientPanel
    {
        #region Types

        /// <summary>
        /// Has the same signature as EraseDriveUpdateEvent, so EraseDriveUpdateDelegate can pass
        /// that method to Control.Invoke when an update arrives off the UI thread.
        /// </summary>
        private delegate void DelegateEraseDriveUpdateEvent(object sender, EraseDriveUpdateEventArgs e);

        #endregion

        #region Member Variables
        /// <summary>
        /// Drive whose settings are shown. It stays null until SelectedDevice is set, so several
        /// methods here check it for null before reading from it.
        /// </summary>
        private ValraVex _selectedDrive;
		/// <summary>
		/// Sub-panel now visible inside panelDock, or null when none is shown. DisplaySubPanel
		/// hides it before showing another, and btnInfo_Click reads its help keys.
		/// </summary>
		private UserControl _currentPanel;
    	private DriveSettingsSubPanel1 _panelSetLabel;
        private DriveSettingsSubPanel2 _panelSetSecurity;
        private DriveSettingsSubPanel3 _panelRegistration;
        private RegistrationCompleteSubPanel1 _panelRegistrationComplete;
        private DiagnosticsSubPanel1 _panelDiagnostics;
        private ChangeSecuritySubPanel1 _panelChangeSecurity;
        private SleepTimerSubPanel1 _panelSleepTimer;
        private EraseDriveSubPanel1 _panelEraseDrive;
		/// <summary>
		/// Has no navigation button. DisplaySubPanel shows it instead of the erase panel when the
		/// erase panel is requested while it is already current.
		/// </summary>
		private ResetPasswordReminderPanel _panelResetPassword;    
		private VirtualCDPanel _panelVirtualCD;		
		private VirtualCDChangePanel _panelVirtualCDChange;
		/// <summary>
		/// Last navigation button whose panel was actually displayed. OnCheckChanged re-checks it
		/// when a button with no panel is clicked or no drive is selected, and SetSelectedDevice
		/// unchecks it when the drive changes.
		/// </summary>
		private TertiaryNavigationButton _LastChecked = null; 
        /// <summary>
        /// Only Set Label, Set Security and Register have a checkmark picture. Lookups for any
        /// other button must therefore be guarded with ContainsKey, as UpdateSubPanel does.
        /// </summary>
        private Dictionary<TertiaryNavigationButton, PictureBox> _mapButtonToPicture = new Dictionary<TertiaryNavigationButton, PictureBox>();
        /// <summary>
        /// Changed only through IsWizardMode. It selects the wizard layout, the wizard help keys
        /// and whether step checkmarks are shown.
        /// </summary>
        private bool _isWizardMode = false;
        #endregion		
        
        #region Constructor
        /// <summary>
        /// Creates every sub-panel once and keeps it for the life of this panel. Switching options
        /// only toggles visibility, so a sub-panel's state lasts until SelectedDevice resets the
        /// selection.
        /// </summary>
        public DriveSettingsPanel1()
        {
            InitializeComponent();

            ApolloDrive.Visible = false;  //Drive Selection Not Available, Disabling it
            btnHome.Visible = false;    //Same as above for Advance Settings
            // Layout is suspended here and resumed at the end of the constructor, so the many
            // position and text changes below cause a single layout pass.
            this.SuspendLayout();
            // Scroll bars appear only when the panel is shorter than 680 pixels. At the designer
            // height of 710, AutoScroll starts out false.
            panel4.AutoScroll = this.Height < 680;
            // Mouse-wheel scrolling inside panel4 triggers a full repaint of this panel through
            // OnMouseWheel.
            panel4.MouseWheel += this.OnMouseWheel;

            // Each sub-panel starts hidden and fill-docked. Panels that raise status messages are
            // wired to SubPanelStatusHandler, so all their messages land in lblStatus.
            this._panelSetLabel = new DriveSettingsSubPanel1();
            this._panelSetLabel.Visible = false;
            this._panelSetLabel.Dock = DockStyle.Fill;
            this._panelSetSecurity = new DriveSettingsSubPanel2();
            this._panelSetSecurity.Visible = false;
            this._panelSetSecurity.RaiseStatusEvent += SubPanelStatusHandler;
            this._panelSetSecurity.Dock = DockStyle.Fill;
            this._panelRegistration = new DriveSettingsSubPanel3();
            this._panelRegistration.Visible = false;
            this._panelRegistration.RaiseStatusEvent += SubPanelStatusHandler;
            this._panelRegistration.Dock = DockStyle.Fill;
            // Registration completion is routed to SubPanelRegistrationCompleteHandler, which
            // shows the completion panel on success.
            this._panelRegistration.RaiseRegistrationStartEvent += SubPanelRegistrationStartHander;
            this._panelRegistration.RaiseRegistrationCompleteEvent += SubPanelRegistrationCompleteHandler;
            this._panelRegistrationComplete = new RegistrationCompleteSubPanel1();
            this._panelRegistrationComplete.Visible = false;
            this._panelRegistrationComplete.Dock = DockStyle.Fill;
            this._panelDiagnostics = new DiagnosticsSubPanel1();
            this._panelDiagnostics.Visible = false;
            // Diagnostics has two extra channels: SMART results go to DiagnosticsSmartDriveEvent
            // and self-test progress goes to DiagnosticsSelfTestUpdateEvent. Both draw into the
            // status strip at the top.
            this._panelDiagnostics.RaiseSmartStatusEvent += DiagnosticsSmartDriveEvent;
            this._panelDiagnostics.RaiseDiagnosticUpdateEvent += DiagnosticsSelfTestUpdateEvent;
            this._panelDiagnostics.RaiseStatusEvent += SubPanelStatusHandler;
            this._panelDiagnostics.Dock = DockStyle.Fill;
            this._panelChangeSecurity = new ChangeSecuritySubPanel1();
            this._panelChangeSecurity.Visible = false;
            this._panelChangeSecurity.RaiseStatusEvent += SubPanelStatusHandler;
            this._panelChangeSecurity.Dock = DockStyle.Fill;
            this._panelSleepTimer = new SleepTimerSubPanel1();
            this._panelSleepTimer.Visible = false;
            this._panelSleepTimer.RaiseStatusEvent += SubPanelStatusHandler;
            this._panelSleepTimer.Dock = DockStyle.Fill;
            this._panelEraseDrive = new EraseDriveSubPanel1();
            this._panelEraseDrive.Visible = false;
            this._panelEraseDrive.RaiseStatusEvent += SubPanelStatusHandler;
            // Erase progress goes through EraseDriveUpdateDelegate, which moves the work to the UI
            // thread before any control is touched.
            this._panelEraseDrive.RaiseEraseDriveUpdateEvent += EraseDriveUpdateDelegate;
            this._panelEraseDrive.Dock = DockStyle.Fill;
            // The reset-password and virtual CD change panels get no button Tag below. They are
            // reached only through DisplaySubPanel, from an erase-panel re-request or from
            // DisplayVirtualCDChangePanel.
            this._panelResetPassword = new ResetPasswordReminderPanel();
            this._panelResetPassword.Visible = false;
            this._panelResetPassword.Dock = DockStyle.Fill;
			_panelVirtualCD = new VirtualCDPanel();
			_panelVirtualCD.Visible = false;
			_panelVirtualCD.Dock = DockStyle.Fill;
            _panelVirtualCD.RaiseStatusEvent += SubPanelStatusHandler;
			_panelVirtualCDChange = new VirtualCDChangePanel();
			_panelVirtualCDChange.Visible = false;
			_panelVirtualCDChange.Dock = DockStyle.Fill;

            // Every sub-panel is a child of panelDock from the start, so later switching never
            // adds or removes controls and only flips Visible.
            panelDock.Controls.Add(this._panelSetLabel);
            panelDock.Controls.Add(this._panelSetSecurity);
            panelDock.Controls.Add(this._panelRegistration);
            panelDock.Controls.Add(this._panelRegistrationComplete);
            panelDock.Controls.Add(this._panelDiagnostics);
            panelDock.Controls.Add(this._panelChangeSecurity);
            panelDock.Controls.Add(this._panelSleepTimer);
            panelDock.Controls.Add(this._panelEraseDrive);
            panelDock.Controls.Add(this._panelResetPassword);  
			panelDock.Controls.Add(this._panelVirtualCD);
			panelDock.Controls.Add(this._panelVirtualCDChange);
            
            // The Tag links a button to its panel: OnCheckChanged displays whatever UserControl a
            // checked button's Tag holds. btnSetSecurity's Tag is swapped later between the
            // set-security and change-security panels.
            btnSetLabel.Tag = this._panelSetLabel;
            btnSetSecurity.Tag = this._panelSetSecurity;
            btnRegister.Tag = this._panelRegistration;
            btnDiagnostics.Tag = this._panelDiagnostics;
            btnSleepTimer.Tag = this._panelSleepTimer;
            btnEraseDrive.Tag = this._panelEraseDrive;
			btnVirtualCD.Tag = this._panelVirtualCD;
            
            // These three checkmarks start hidden in the designer and are made visible only in
            // wizard mode, as each step is reached or completed.
            _mapButtonToPicture.Add(btnSetLabel, setLabelOK);
            _mapButtonToPicture.Add(btnSetSecurity, setSecurityOK);
            _mapButtonToPicture.Add(btnRegister, registerOK);

            //Loading child subpanel layouts
            ShowSmartStatus(false);
            // The status strip starts with only lblStatus visible. Because _selectedDrive is still
            // null, UpdateDriveInfo clears the picture and fills the labels with empty values and
            // zero capacity, and UpdateAllowableOptions hides Set Label.
            ShowDiagnosticsProgress(false);
            UpdateDriveInfo();
            CreateEcosystem();
            UpdateAllowableOptions();
            
            // The localized texts replace the designer's placeholder captions before layout
            // resumes.
            lblStatus.Text = LocaleMgr.LookupStringResource("GENERIC_NOTIFICATION_ADVANCEDDRIVESETTINGS");
            lblAboutYourDrive.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_ABOUTDRIVE");
            btnBack.Text = LocaleMgr.LookupStringResource("SETTINGS_BUTTON_BACKTOMAINSETTINGS");
            btnHome.Text = LocaleMgr.LookupStringResource("SETTINGS_BUTTON_CONTINUETOHOME");

            btnSetLabel.Text = LocaleMgr.LookupStringResource("SETTINGS_BUTTON_SETLABEL");
            btnSetSecurity.Text = LocaleMgr.LookupStringResource("SETTINGS_BUTTON_SETSECURITY");
            btnRegister.Text = LocaleMgr.LookupStringResource("SETTINGS_BUTTON_REGISTRATION");
            btnDiagnostics.Text = LocaleMgr.LookupStringResource("SETTINGS_BUTTON_DIAGNOSTICS");
            btnSleepTimer.Text = LocaleMgr.LookupStringResource("SETTINGS_BUTTON_SETSLEEPTIMER");
            btnEraseDrive.Text = LocaleMgr.LookupStringResource("SETTINGS_BUTTON_ERASEDRIVE");
            btnVirtualCD.Text = LocaleMgr.LookupStringResource("SETTINGS_BUTTON_VIRTUALCD");
            this.ResumeLayout();
        }
        
        /// <summary>
        /// Re-applies the 680-pixel test on every resize: a height of 650 turns the scroll bars on,
        /// and 700 turns them off.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            panel4.AutoScroll = this.Height < 680;
        }

        /// <summary>
        /// Switches between the wizard layout and the tabbed settings layout, and passes the same
        /// mode to every sub-panel.
        /// </summary>
        public bool IsWizardMode{
            get{
                return _isWizardMode;
            }
            set{
                // The main-settings caption is the default. Wizard mode replaces it with the
                // back-to-welcome caption.
                string strBackButtonText = LocaleMgr.LookupStringResource("SETTINGS_BUTTON_BACKTOMAINSETTINGS");
                _isWizardMode = value;
                if (_isWizardMode)
                {
                    strBackButtonText = LocaleMgr.LookupStringResource("GENERIC_BUTTON_BACKTOWELCOME");
                    // In the wizard layout the drive picture grows to 552 pixels high and moves up
                    // to y=20, and panelDock moves so its top matches the picture's top.
                    pictureBox2.Size = new Size(pictureBox2.Size.Width, 552);
                    pictureBox2.Location = new Point(pictureBox2.Location.X, 20);
                    panelDock.Location = new Point(panelDock.Location.X, pictureBox2.Location.Y);
                    
                   
                }
                else
                {
                    // In the non-wizard layout the checkmark column shrinks to 4 pixels wide, and
                    // every navigation button widens to 185. Checkmarks are only made visible in
                    // wizard mode, so they need no room here.
                    flowLayoutPanel1.Location = new Point(flowLayoutPanel1.Location.X, 371);
                    pictureBox2.Size = new Size(pictureBox2.Size.Width, 485);  
                    // The divider sits 8 pixels right of the picture's right edge, level with its
                    // top: a picture at X=0 with width 325 puts the line at X=333.
                    panelLine.Location = new Point(pictureBox2.Location.X + pictureBox2.Width + 8, pictureBox2.Location.Y  );
                    #region Resetting sizes of Sidebar items 
                    setSecurityOK.SizeMode = PictureBoxSizeMode.StretchImage;
                    setLabelOK.SizeMode = PictureBoxSizeMode.StretchImage;
                    registerOK.SizeMode = PictureBoxSizeMode.StretchImage;
                    panel1.AutoSize = false;
                    setLabelOK.Width = 4;
                    setSecurityOK.Width = 4;
                    registerOK.Width = 4;
                    panel1.Width = 4;
                    btnSetLabel.Size = new Size(185, btnSetLabel.Size.Height);
                    btnSetSecurity.Size = new Size(185, btnSetSecurity.Size.Height);
                    btnRegister.Size = new Size(185, btnRegister.Size.Height);
                    btnDiagnostics.Size = new Size(185, btnDiagnostics.Size.Height);
                    btnEraseDrive.Size = new Size(185, btnEraseDrive.Size.Height);
                    btnSleepTimer.Size = new Size(185, btnSleepTimer.Size.Height);
                    btnVirtualCD.Size = new Size(185, btnVirtualCD.Size.Height);
                    #endregion
                }
                btnBack.Text =  strBackButtonText;
                // The drive ecosystem row and its divider are shown only outside wizard mode.
                ecoDrivePanel.Visible = !_isWizardMode;
                ShowEcoSystemDivider = !_isWizardMode;
                // Every sub-panel, including those without a navigation button, receives the same
                // mode so all of them lay themselves out consistently.
                _panelSetLabel.IsWizardMode = this._isWizardMode;
                _panelSetSecurity.IsWizardMode = this._isWizardMode;
                _panelRegistration.IsWizardMode = this._isWizardMode;
                _panelDiagnostics.IsWizardMode = this._isWizardMode;
                _panelRegistrationComplete.IsWizardMode = this._isWizardMode;
                _panelChangeSecurity.IsWizardMode = this._isWizardMode;
                _panelSleepTimer.IsWizardMode = this._isWizardMode;
                _panelEraseDrive.IsWizardMode = this._isWizardMode;
                _panelResetPassword.IsWizardMode = this._isWizardMode;
                _panelVirtualCD.IsWizardMode = this._isWizardMode;
                _panelVirtualCDChange.IsWizardMode = this._isWizardMode;

            }
        }

        /// <summary>
        /// Shows the virtual CD change panel directly. No button maps to this panel, so no button's
        /// check state changes.
        /// </summary>
        public void DisplayVirtualCDChangePanel()
            {
                DisplaySubPanel(_panelVirtualCDChange);
            }
        
        /// <summary>
        /// Wizard path into Registration. It can first tick the Set Security checkmark as done,
        /// then checks btnRegister, whose CheckedChanged handler (OnCheckChanged) brings up the
        /// panel.
        /// </summary>
        public void DisplayRegistrationPanel(bool setSecurityCheck)
        {
            if (_isWizardMode)
            {
                if (setSecurityCheck)
                {
                    // The key is always present, because btnSetSecurity is added to the map in the
                    // constructor.
                    _mapButtonToPicture[btnSetSecurity].Visible = true;
                }                
            }
            btnRegister.Checked = true;

        }


        /// <summary>
        /// Wizard path into Security. It can first tick the Set Label checkmark, then checks
        /// btnSetSecurity so OnCheckChanged picks the set or change security panel.
        /// </summary>
        public void DisplaySecurityPanel(bool setLabelCheck)
        {
            if (_isWizardMode)
            {
                if (setLabelCheck)
                {
                    _mapButtonToPicture[btnSetLabel].Visible = true;
                }   
            }
            btnSetSecurity.Checked = true;

        }
        
        
		/// <summary>
		/// UpdateSubPanel
		/// Display currently checked sub-panel or the item clicked on in the left-hand column.
		/// </summary>
		public void UpdateSubPanel()
		{
			// Walks panelNavigation's children in collection order and acts only on the first
			// checked navigation button. Both branches break, so any later checked button is
			// ignored.
			foreach(Control control in panelNavigation.Controls)
			{
				if(control is TertiaryNavigationButton)
				{
					TertiaryNavigationButton b = (TertiaryNavigationButton)control;
					if(b.Checked)
					{
                        // In wizard mode, a checked step that has a checkmark is marked as
                        // reached.
                        if (_isWizardMode)
                        {
                            if (_mapButtonToPicture.ContainsKey(b))
                            {
                                _mapButtonToPicture[b].Visible = true;
                            }
                        }

                        // In wizard mode a checked Set Security step moves on to Register instead
                        // of showing security again. Checking btnRegister reaches its panel
                        // through OnCheckChanged.
                        if (b.Name == "btnSetSecurity" && _isWizardMode)
                        {
                            btnRegister.Checked = true;
                            break;
                        }
						// Otherwise re-runs the selection logic as if the button had just been
						// checked. This also refreshes the Set Security Tag from the drive's
						// current security state.
						OnCheckChanged(b, new EventArgs());
						break;
					}
				}            
			}
		}
        
        /// <summary>
        /// Hides the previous sub-panel and shows the requested one. Requesting the panel that is
        /// already current does nothing, except for the erase panel. The panel argument must not be
        /// null, because it is docked and shown right after being stored.
        /// </summary>
        public void DisplaySubPanel(UserControl panel)
        {
            if (panel != _currentPanel)
            {
                if (_currentPanel != null)
                    _currentPanel.Visible = false;

                //If needed (i.e. no Diagnostics) hide the SMART status and test progress bar.
                if (panel != _panelDiagnostics)
                {
                    // Leaving diagnostics clears the SMART icon and progress bar and brings back
                    // lblStatus. Switching into diagnostics leaves the strip as it is, so a
                    // running test's display survives.
                    ShowSmartStatus(false);
                    ShowDiagnosticsProgress(false);
                    lblStatus.Visible = true;
                }
                _currentPanel = panel;
                
                _currentPanel.Dock = DockStyle.Fill;
                _currentPanel.Visible = true;
            }   
            else if (panel == _panelEraseDrive)
            {
                // a previously chosen erase drive panel has been found - switch to the reset password panel
                _currentPanel.Visible = false;
                // A repeated request for the erase panel swaps in the reset-password panel. For
                // example, when erasing finishes, EraseDriveUpdateEvent calls
                // DisplaySubPanel(_panelEraseDrive): if the erase panel is current the
                // reset-password panel appears, otherwise the erase panel is shown.
                _currentPanel = _panelResetPassword;
                _currentPanel.Visible = true;
            }
        }

        /// <summary>
        /// Chooses the drive picture from a state given by the caller rather than querying the
        /// drive as UpdateDriveInfo does. RefreshAll and any unlisted state fall back to
        /// UpdateDriveInfo. _selectedDrive must be set, because its type is read before the switch.
        /// </summary>
        public void RefreshDriveInfo(DriveInfoUpdateType state)
        {
            ValraVexTypes etype = _selectedDrive.DriveType;
            switch (state)
            {
                case DriveInfoUpdateType.RefreshAll:
                    UpdateDriveInfo();
                    break;
                // In each state, a drive type without a branch leaves pictureBox2 unchanged. For
                // example, MyBookEssential in InvertedState keeps whatever image was already
                // there.
                case DriveInfoUpdateType.NormalState:
                    if (etype == ValraVexTypes.MyBookStudio)
                    {
                        pictureBox2.Image = Resources.SP_Book_Best;
                    }
                    else if (etype == ValraVexTypes.MyBookElite)
                    {
                        pictureBox2.Image = Resources.SP_Book_Better;
                    }
                    else if (etype == ValraVexTypes.MyBookEssential)
                    {
                        pictureBox2.Image = Resources.SP_book_good;
                    }
                    else if (etype == ValraVexTypes.MyPassportStudio)
                    {
                        pictureBox2.Image = Resources.SP_Passport_Best;
                    }
                    else if (etype == ValraVexTypes.MyPassportElite)
                    {
                        pictureBox2.Image = Resources.SP_Passport_Better;
                    }
                    break;
                case DriveInfoUpdateType.LockedState:
                    if (etype == ValraVexTypes.MyBookStudio)
                    {
                        pictureBox2.Image = Resources.SP_Book_Best_Locked1;
                    }
                    else if (etype == ValraVexTypes.MyBookElite)
                    {
                        pictureBox2.Image = Resources.SP_Book_Better_Locked1;
                    }
                    else if (etype == ValraVexTypes.MyBookEssential)
                    {
                        pictureBox2.Image = Resources.SP_book_good_locked1;
                    }
                    else if (etype == ValraVexTypes.MyPassportStudio)
                    {
                        pictureBox2.Image = Resources.SP_Passport_Best_Locked1;
                    }
                    else if (etype == ValraVexTypes.MyPassportElite)
                    {
                        pictureBox2.Image = Resources.SP_Passport_better_locked1;
                    }
                    break;
                case DriveInfoUpdateType.InvertedState:
                    if (etype == ValraVexTypes.MyBookStudio)
                    {
                        pictureBox2.Image = Resources.SP_Book_Best_Revs;
                    }
                    else if (etype == ValraVexTypes.MyBookElite)
                    {
                        pictureBox2.Image = Resources.SP_Book_Better_Revs;
                    }
                    else if (etype == ValraVexTypes.MyPassportStudio)
                    {
                        pictureBox2.Image = Resources.SP_Passport_Best_Revs;
                    }
                    else if (etype == ValraVexTypes.MyPassportElite)
                    {
                        pictureBox2.Image = Resources.SP_Passport_Better_Revs;
                    }
                    break;
                case DriveInfoUpdateType.LockedInvertedState:
                    if (etype == ValraVexTypes.MyBookStudio)
                    {
                        pictureBox2.Image = Resources.SP_Book_Best_Locked1_Revs;
                    }
                    else if (etype == ValraVexTypes.MyBookElite)
                    {
                        pictureBox2.Image = Resources.SP_Book_Better_Locked1_revs;
                    }
                    else if (etype == ValraVexTypes.MyPassportStudio)
                    {
                        pictureBox2.Image = Resources.SP_Passport_Best_Locked1_Revs;
                    }
                    else if (etype == ValraVexTypes.MyPassportElite)
                    {
                        pictureBox2.Image = Resources.SP_Passport_Better_Locked1_Revs;
                    }
                    break;
                default:
                    UpdateDriveInfo();
                    break;
            }

        }
        #endregion

        #region Events

        private void SubPanelRegistrationStartHander(object sender, RegistrationStatusEventArgs e)
        {
        }

        /// <summary>
        /// Forwards the message to the status line. On success it re-runs UpdateSubPanel, ticks
        /// Register in wizard mode, and only then shows the completion panel, so the final
        /// DisplaySubPanel wins over any panel UpdateSubPanel brought up.
        /// </summary>
        private void SubPanelRegistrationCompleteHandler(object sender, RegistrationStatusEventArgs e)
        {
            SubPanelStatusHandler(sender, e);
            if (!e.IsError)
            {
                UpdateSubPanel();
                if (this._isWizardMode)
                {
                    _mapButtonToPicture[btnRegister].Visible = true;
                }

                DisplaySubPanel(_panelRegistrationComplete);
            }
        }

        /// <summary>
        /// Picks help keys from the drive type first: Studio and unknown types use the base keys,
        /// Elite uses the BETTERBEST keys and Essential uses the GOOD keys. A null drive counts as
        /// Unknown.
        /// </summary>
        private void btnInfo_Click(object sender, EventArgs e)
        {
            Form parent = WindowUtilities.GetParentForm(this);
            string strURL = "SETTINGS_INFO_URL_FP_SETS3A";
            string strTopic = "SETTINGS_INFO_TOPIC_FP_SETS3A"; ;
            switch (_selectedDrive != null ? _selectedDrive.DriveType : ValraVexTypes.Unknown)
            {
                case ValraVexTypes.MyBookStudio:
                case ValraVexTypes.MyPassportStudio:
                    strURL = "SETTINGS_INFO_URL_FP_SETS3A";
                    strTopic = "SETTINGS_INFO_TOPIC_FP_SETS3A";
                    break;
                case ValraVexTypes.MyBookElite:
                case ValraVexTypes.MyPassportElite:
                    strURL = "SETTINGS_INFO_URL_FP_SETS3A_BETTERBEST";
                    strTopic = "SETTINGS_INFO_TOPIC_FP_SETS3A_BETTERBEST";
                    break;
                case ValraVexTypes.MyBookEssential:
                case ValraVexTypes.MyPassportEssential:
                    strURL = "SETTINGS_INFO_URL_FP_SETS3A_GOOD";
                    strTopic = "SETTINGS_INFO_TOPIC_FP_SETS3A_GOOD";
                    break;
                default:
                    strURL = "SETTINGS_INFO_URL_FP_SETS3A";
                    strTopic = "SETTINGS_INFO_TOPIC_FP_SETS3A";
                    break;
            }

            // When a sub-panel is shown, its own help keys replace the drive-type keys, using the
            // wizard or normal variant to match _isWizardMode. The cast requires every panel that
            // can become current to derive from BaseSubPanel.
            if (this._currentPanel != null)
            {
                if (!this._isWizardMode)
                {
                    strURL = ((BaseSubPanel)this._currentPanel).ContextHelpURL;
                    strTopic = ((BaseSubPanel)this._currentPanel).ContextHelpTopic;
                }
                else
                {
                    strURL = ((BaseSubPanel)this._currentPanel).WizardContextHelpURL;
                    strTopic = ((BaseSubPanel)this._currentPanel).WizardContextHelpTopic;

                }
            }
            
            DisplayInfoWindow(parent, strTopic, strURL);	
        }

        /// <summary>
        /// Goes back according to the host form: a WizardForm returns to its Welcome panel, and a
        /// TabbedForm shows its DriveSettings panel. Any other parent, or none, does nothing.
        /// </summary>
        private void btnBack_Click(object sender, EventArgs e)
        {
            Form parentForm = WindowUtilities.GetParentForm(this);
            if (parentForm != null)
            {
                if (parentForm is WizardForm)
                {
                    ((WizardForm)parentForm).DisplayPanel(ParlorPanel.Welcome);
                }
                else if (parentForm is TabbedForm)
                {
                    ((TabbedForm)parentForm).DisplayPanel(TabbedFormPanel.DriveSettings);
                }   
            }


        }
                
        /// <summary>
        /// Sets up the host computer tile with a laptop or desktop picture and the machine name. It
        /// is disabled and always checked, so it cannot be toggled off.
        /// </summary>
        private void CreateEcosystem()
        {
            SystemDrive.Picture = ComputerMgr.IsLaptop() ? EcosystemDrive.PictureType.Laptop : EcosystemDrive.PictureType.Desktop;
            SystemDrive.Text = global::QuateLix.Utilities.ComputerMgr.ComputerName;
            SystemDrive.Enabled = false;
            SystemDrive.Checked = true;
        }
        
        /// <summary>
        /// Wraps a message in PanelStatusEventArgs so local code can share the same path as the
        /// sub-panel status events.
        /// </summary>
        private void SetPanelStatusText(object sender, string message, bool isError)
        {
            PanelStatusEventArgs ea = new PanelStatusEventArgs(message, isError);
            SubPanelStatusHandler(sender, ea);
        }

        /// <summary>
        /// Status messages take over the strip: progress and SMART display are hidden first,
        /// because they share lblTestrunTime with the strip, and then lblStatus is shown.
        /// </summary>
        private void SubPanelStatusHandler(object sender, PanelStatusEventArgs e)
        {
            ShowDiagnosticsProgress(false);
            ShowSmartStatus(false);

            if (!lblStatus.Visible)
            {
                lblStatus.Visible = true;
            }

            //Display status message
            lblStatus.Text = e.Message;

            if (e.IsError)
            {
                // Errors use a fixed red, ARGB (255, 193, 39, 45). Non-error messages go back to
                // the theme text colour, so a previous error colour does not linger.
                lblStatus.ForeColor = System.Drawing.Color.FromArgb(255, 193, 39, 45);
            }
            else
            {
                lblStatus.ForeColor = QuateLix.Controls.Colors.TextColor;
            }
        }

        /// <summary>
        /// Shows Set Label only when a drive is selected and reports label support. With no drive
        /// selected the button is hidden.
        /// </summary>
        private void UpdateAllowableOptions()
        {
            bool bLabelSupported = false;
            if (this._selectedDrive != null)
            {
                bLabelSupported = this._selectedDrive.IsLabel1Supported;
            }
            btnSetLabel.Visible = bLabelSupported;
        }

        /// <summary>
        /// Update the drive information that is common to all panels.
        /// </summary>
        private void UpdateDriveInfo()
        {
            // These defaults apply when no drive is selected: empty texts, zero capacity, and the
            // Unknown type, which clears the picture.
            string driveType = string.Empty;
            string serialNumber = string.Empty;
            string firmwareVersion = string.Empty;
            string firmwareString = string.Empty;
            long capacity = 0;
            ValraVexTypes etype = ValraVexTypes.Unknown;
            bool isCyrusInvert, isCyrusLock, isGrantLock;

            if (_selectedDrive != null)
            {
                etype = _selectedDrive.DriveType;
                driveType = _selectedDrive.ToString();
                serialNumber = _selectedDrive.SerialNumber;
                firmwareVersion = _selectedDrive.FirmwareVersion;
                capacity = _selectedDrive.TotalSize;
            }

            // Studio and Elite books choose among four pictures by lock and invert state.
            // Essential book and Passport Elite choose by lock only, and Passport Essential has a
            // single picture. Unlisted types such as MyPassportStudio keep the current picture.
            // The drive is read only in branches that a non-null drive can reach.
            switch (etype)
            {
                case ValraVexTypes.MyBookStudio:
                    isCyrusInvert = _selectedDrive.GetInvertDisplay();
                    isCyrusLock = _selectedDrive.IsSecuritySet;
                    if (isCyrusLock == true && isCyrusInvert == true)
                    {
                        pictureBox2.Image = Resources.SP_Book_Best_Locked1_Revs;
                    }
                    else if (isCyrusLock == true)
                    {
                        pictureBox2.Image = Resources.SP_Book_Best_Locked1;
                    }
                    else if (isCyrusInvert == true)
                    {
                        pictureBox2.Image = Resources.SP_Book_Best_Revs;
                    }
                    else
                    {
                        pictureBox2.Image = Resources.SP_Book_Best;
                    }
                    break;
                case ValraVexTypes.MyBookEssential:
                    isGrantLock = _selectedDrive.IsSecuritySet;
                    if (isGrantLock == true)
                    {
                        pictureBox2.Image = Resources.SP_book_good_locked1;
                    }
                    else
                    {
                        pictureBox2.Image = Resources.SP_book_good;
                    }
                    break;
                case ValraVexTypes.MyBookElite:
                    isCyrusInvert = _selectedDrive.GetInvertDisplay();
                    isCyrusLock = _selectedDrive.IsSecuritySet;
                    if (isCyrusLock == true && isCyrusInvert == true)
                    {
                        pictureBox2.Image = Resources.SP_Book_Better_Locked1_revs;
                    }
                    else if (isCyrusLock == true)
                    {
                        pictureBox2.Image = Resources.SP_Book_Better_Locked1;
                    }
                    else if (isCyrusInvert == true)
                    {
                        pictureBox2.Image = Resources.SP_Book_Better_Revs;
                    }
                    else
                    {
                        pictureBox2.Image = Resources.SP_Book_Better;
                    }
                    break;
                case ValraVexTypes.MyPassportEssential:
                    pictureBox2.Image = Resources.SP_Passport_Good;
                    break;
                case ValraVexTypes.MyPassportElite:
                    isGrantLock = _selectedDrive.IsSecuritySet;
                    if (isGrantLock == true)
                    {
                        pictureBox2.Image = Resources.SP_Passport_better_locked1;
                    }
                    else
                    {
                        pictureBox2.Image = Resources.SP_Passport_Better;
                    }
                    break;
                case ValraVexTypes.Unknown:
                    pictureBox2.Image = null;
                    break;
            }
            // Keeps the divider line level with the top of the picture after any change to the
            // picture.
            this.panelLine.Location = new Point(this.panelLine.Location.X, this.pictureBox2.Location.Y);
            lblProductName.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_PRODUCTNAME", driveType);
            lblSerialNumber.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_SERIALNUMBER", serialNumber);
            // Capacity is formatted from bytes into readable text before being placed into the
            // localized label. A capacity of 0 is shown when no drive is selected.
            lblSizeOfDrive.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_SIZEOFDRIVE", Utilities.SizeConverter.BytesToString(capacity), "");
            lblOS.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_OSOFATTACHEDPC", ComputerMgr.OSVersion);
            
            //Format Firmware revision to have a period before the minor version (i.e. "100a"must be "1.00a")
            firmwareString = LocaleMgr.LookupStringResource("SETTINGS_LABEL_FIRMWAREREVISION", firmwareVersion);
            if (firmwareVersion != string.Empty)
            {
                // The period is inserted three characters before the end of the whole formatted
                // label, not of the version itself. This relies on the version being the last text
                // in the label and being at least three characters long; it is skipped when the
                // version is empty.
                firmwareString = firmwareString.Insert(firmwareString.Length - 3, ".");
            }
            lblFirmwareVersion.Text = firmwareString;
        }

        /// <summary>
        /// Shared by every navigation button. It acts only when a button becomes checked, so the
        /// matching uncheck of the previous button is ignored.
        /// </summary>
        private void OnCheckChanged(object sender, EventArgs e)
        {
            TertiaryNavigationButton btnSelected = sender as TertiaryNavigationButton;
            if (btnSelected != null && btnSelected.Checked)
            {
                // A panel in the Tag and a selected drive are both required. Otherwise the
                // previous selection is re-checked, so the column never points at a panel that
                // cannot be shown.
                if (btnSelected.Tag != null && _selectedDrive != null)
                {
                    //If set label/set security, update toggle based on device selected
                    if (btnSelected.Name == "btnSetSecurity")
                    {
                        bool isSet = _selectedDrive.IsSecuritySet;
                        // The security button picks its panel each time it is chosen: a drive with
                        // security set gets the change-security panel, and any other drive gets
                        // the set-security panel. UpdateDriveInfo then redraws the locked or
                        // unlocked picture.
                        btnSelected.Tag = (isSet) ? (object)_panelChangeSecurity : _panelSetSecurity;
                        UpdateDriveInfo();
                    }
                    else if (btnSelected.Name == "btnDiagnostics")
                    {
                        //Once this drive has defected to the new diagnostics UI, record its serial number in the settings so
                        //that its statis is preserved when the drive is removed and we start all over again with a new serial
                        //number.
                        if (!Properties.Settings.Default.DriveDiagnostics.Contains(_selectedDrive.SerialNumber))
                        {
                            // The serial number is stored once in the persisted settings: Contains
                            // prevents duplicates, and Save writes the change immediately.
                            Properties.Settings.Default.DriveDiagnostics.Add(_selectedDrive.SerialNumber);
                            Properties.Settings.Default.Save();
                        }
                    }
                    
                    DisplaySubPanel(btnSelected.Tag as UserControl);
                    // Set only after a successful display, so _LastChecked is always a button that
                    // passed the Tag and drive checks.
                    _LastChecked = btnSelected;
                }
                else
                {
                    if (_LastChecked != null)
                    {
                        _LastChecked.Checked = true;
                    }
                }
            }
        }

        /// <summary>
        /// A null destination device hides the drive tile and clears the selected drive through
        /// SelectedDevice. A non-null device is shown as a checked, disabled tile with its name and
        /// type.
        /// </summary>
        internal void OnDestinationDeviceChanged(object sender, DestinationDeviceChangedEventArgs e)
        {
            ApolloDrive.Visible = !(null == e.DestinationDevice);   //Show the object if destination device is not null
            ApolloDrive.Enabled = false;    //No Drop-down on Advanced Settings Panel

            if (e.DestinationDevice != null)
            {
                ApolloDrive.Text = e.DestinationDevice.DriveName;
                ApolloDrive.DriveType = e.DestinationDevice.DriveType;
                ApolloDrive.Checked = true;
            }

            this.SelectedDevice = e.DestinationDevice;
        }
        /// <summary>
        /// Write-only. All work happens in SetSelectedDevice.
        /// </summary>
        public ValraVex SelectedDevice
        {
            set
            {
                SetSelectedDevice(value);
            }
        }
        private void SetSelectedDevice(ValraVex drive)
        {
            // The drive is stored first, so UpdateDriveInfo, CreateEcosystem and
            // UpdateAllowableOptions all read the new drive.
            _selectedDrive = drive;
            UpdateDriveInfo();
            CreateEcosystem();
            UpdateAllowableOptions();
            if (_selectedDrive == null || !_selectedDrive.IsLabel1Supported)
            {
                // When Set Label is hidden, the navigation column moves 5 pixels higher relative
                // to the picture's top.
                panelNavigation.Location = new Point(0, pictureBox2.Location.Y - 5);
            }
            else
            {
                panelNavigation.Location = new Point(0, pictureBox2.Location.Y);
            }

            // Each sub-panel with a navigation path receives the new drive, so it reads from the
            // same device as this panel.
            _panelSetLabel.SelectedDevice = drive;
            _panelSetSecurity.SelectedDevice = drive;
            _panelRegistration.SelectedDevice = drive;
            _panelDiagnostics.SelectedDevice = drive;
            _panelChangeSecurity.SelectedDevice = drive;
            _panelSleepTimer.SelectedDevice = drive;
            _panelEraseDrive.SelectedDevice = drive;
            _panelVirtualCD.SelectedDevice = drive;
            _panelVirtualCDChange.SelectedDevice = drive;

            //Since drive has changed, Reset whatever option was selected so that we do not have to worry about stale panel states.
            if (this._LastChecked != null)
            {
                // Unchecking raises nothing that OnCheckChanged acts on, so no new panel appears.
                // _LastChecked keeps pointing at that button.
                this._LastChecked.Checked = false;
            }
            // The erase and reset-password panels stay visible across a drive change. Any other
            // current panel is hidden and cleared, so the next selection starts fresh.
            if (this._currentPanel != null &&
                this._currentPanel != this._panelEraseDrive &&
                this._currentPanel != this._panelResetPassword)
            {
                _currentPanel.Visible = false;
                _currentPanel = null;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The FORM command-line argument defaults to TABBED. Only WIZARD, compared without
            // regard to case, changes the layout below.
            string formType = CommandLineArgumentsMgr.Lookup("FORM", "TABBED");

            //Setting Display Panel X Coordinate
            this.panelDock.Location = new Point(this.pictureBox2.Right + 27, this.panelDock.Location.Y);

            if (formType.Equals("WIZARD", StringComparison.OrdinalIgnoreCase))
            {
                // The wizard form offers only the label, security and registration options, shows
                // the Home button and changes the back caption.
                btnSleepTimer.Visible = false;
                btnDiagnostics.Visible = false;
                btnEraseDrive.Visible = false;
				btnVirtualCD.Visible = false;
                btnHome.Visible = true;
                btnBack.Text = LocaleMgr.LookupStringResource("GENERIC_BUTTON_BACKTOWELCOME");
                
                // Walks panelNavigation's tab order, skipping hidden controls and anything that is
                // not a RadioButton, and checks the first one found so an initial option is
                // selected. If none qualifies, nothing is checked.
                Control firstChild = panelNavigation.GetNextControl(this, true);
                while(firstChild != null && (!firstChild.Visible || (!(firstChild is RadioButton))))
                {
                    firstChild = panelNavigation.GetNextControl(firstChild, true);
                }

                if (firstChild != null)
                {
                    RadioButton rb = firstChild as RadioButton;
                    if (rb != null)
                    {
                        rb.Checked = true;
                    }
                }
            }

        }

        /// <summary>
        /// Erase updates may arrive from another thread. Invoke runs EraseDriveUpdateEvent on the
        /// thread that owns the controls and blocks until it finishes; on the UI thread it is
        /// called directly.
        /// </summary>
        private void EraseDriveUpdateDelegate(object sender, EraseDriveUpdateEventArgs e)
        {
            //Manage cross threading
            if (this.InvokeRequired)
            {
                try
                {
                    DelegateEraseDriveUpdateEvent dele = EraseDriveUpdateEvent;
                    this.Invoke(dele, new object[] { sender, e });
                }
                catch (Exception ex)
                {
                    //If things are shutting down, the form may tear down while we are still trying to log our exception.
                    //Since the act of logging updates our scoreboard visual, the window may not be available when we attempt the update.caused cross thread error.
                    //Most likely the app was closing when this error happened.  Just log and return...
                    ApplicationLog.Instance.LogEvent(ex);
                }
            }
            else
            {
                EraseDriveUpdateEvent(sender,e);
            }
            

        }
        /// <summary>
        /// Progress arrives as UpdateInterval: below 100 means the erase is still running, and 100
        /// or more means it has finished.
        /// </summary>
        private void EraseDriveUpdateEvent(object sender, EraseDriveUpdateEventArgs e)
        {
            lblTestrunTime.Text = e.Message;
            if (e.UpdateInterval < 100)
            {
                // The layout is set only on the first running update, while the bar is still
                // hidden. The bar at (14, 15) with width 144 ends at x 158, so the label lands at
                // (162, 13).
                if (!pbProgress.Visible)
                {
                    pbProgress.Location = new Point(14, 15);
                    lblTestrunTime.Location = new Point(pbProgress.Right + 4, pbProgress.Top - 2);
                    ShowEraseDriveProgress(true);
                }
                if (e.HasError)
                {
                    // An error during the run swaps the bar for the warning icon, but the erase
                    // panel itself stays in place.
                    HandleStatusError(e.Message);
                }
            }
            else
            {
                // The top-level window titled "QuateLix" is looked up before the UI is changed. A
                // zero handle skips the notification at the end.
                IntPtr winHandle = WinApi.FindWindow(null, "QuateLix");
                // Finish display: the checkmark icon goes at (14, 6) and the message sits to its
                // right, with progress and SMART hidden.
                pictureBox1.Location = new Point(14, 6);
                pictureBox1.Image = Resources.Checkmark;
                lblTestrunTime.Location = new Point(pictureBox1.Right + 4, 10);
                ShowEraseDriveProgress(false);
                ShowDiagnosticsProgress(false);
                ShowSmartStatus(false);
                pictureBox1.Visible = true;
                lblTestrunTime.Visible = true;
                lblTestrunTime.Text = e.Message;

                // go back to erase drive panel - even an error will send back to the first page of 
                // the erase drive wizard.
                DisplaySubPanel(_panelEraseDrive);

                if (winHandle != IntPtr.Zero)
                {
                    // The drive's short name is copied to unmanaged memory and sent with the drive
                    // letter as WM_APP_DRIVEVOLUMENAMECHANGED. The memory is freed as soon as the
                    // call returns, which relies on SendMessage finishing before it returns.
                    // _selectedDrive must be set.
                    IntPtr ptr = System.Runtime.InteropServices.Marshal.StringToCoTaskMemAuto(_selectedDrive.ToShortString());
                    WinApi.SendMessage(winHandle, WinApi.WM_APP_DRIVEVOLUMENAMECHANGED, (IntPtr)(int)_selectedDrive.DriveLetter, ptr);
                    System.Runtime.InteropServices.Marshal.FreeCoTaskMem(ptr);
                }

            }
        }

        /// <summary>
        /// Uses the same convention as the erase updates: below 100 is a running test and the
        /// interval is the bar value; 100 or more is the end of the test.
        /// </summary>
        private void DiagnosticsSelfTestUpdateEvent(object sender, DiagnosticsUpdateEventArgs e)
        {
            //If the diagnostics panel is not current active, return.  Make sure we do not update the status incorrectly.
            if (!btnDiagnostics.Checked)
                return;

            lblTestrunTime.Text = e.EstimatedTime;
            if (e.UpdateInterval < 100)
            {
                if (!pbProgress.Visible)
                {
                    pbProgress.Location = new Point(14, 15);
                    lblTestrunTime.Location = new Point(pbProgress.Right + 4, pbProgress.Top - 2);
                    ShowDiagnosticsProgress(true);
                }

                // "start" resets the bar to 1, and any positive interval then overrides it. An
                // interval of 0 with "start" shows 1; an interval of 45 shows 45.
                if (e.ElapsedTime.Equals("start"))
                {
                    pbProgress.Value = 1;
                }
                
                if (e.UpdateInterval > 0)
                {
                    pbProgress.Value = e.UpdateInterval;
                }

                if (e.HasError)
                {
                    HandleStatusError(e.EstimatedTime);
                }
            }
            else
            {
                //Resume with Smart status updates
                if (e.ElapsedTime.Equals("cancelled"))
                {
                    // A cancelled test brings back the lblStatus caption and hides the bar and
                    // SMART display, instead of showing a result icon.
                    ShowPanelCaption(true);
                }
                else
                {
                    if (e.HasError)
                    {
                        // A finished test with an error shows the warning icon and the message. A
                        // test without an error shows the checkmark.
                        HandleStatusError(e.EstimatedTime);
                    }
                    else
                    {
                        pictureBox1.Location = new Point(14, 6);
                        pictureBox1.Image = Resources.Checkmark;
                        lblTestrunTime.Location = new Point(pictureBox1.Right + 4, 10);
                        ShowDiagnosticsProgress(false);
                        ShowSmartStatus(false);
                        pictureBox1.Visible = true;
                        lblTestrunTime.Visible = true;
                        lblTestrunTime.Text = e.EstimatedTime;
                    }
                }
            }
        }
        /// <summary>
        /// Shared error display for erase and diagnostics: the warning icon goes at (14, 6) with
        /// the message beside it, replacing any progress bar.
        /// </summary>
        private void HandleStatusError(string message)
        {
            pictureBox1.Location = new Point(14, 6);
            pictureBox1.Image = Resources.warning;
            lblTestrunTime.Location = new Point(pictureBox1.Right + 4, 10);
            ShowDiagnosticsProgress(false);
            ShowSmartStatus(false);
            pictureBox1.Visible = true;
            lblTestrunTime.Visible = true;
            lblTestrunTime.Text = message;
        }
        /// <summary>
        /// Shows the SMART result as a warning icon or a checkmark. ShowSmartStatus(true) then
        /// hides lblStatus and the progress bar.
        /// </summary>
        private void DiagnosticsSmartDriveEvent(object sender, SmartStatusEventArgs e)
        {
            pictureBox1.Location = new Point(14, 6);
            lblTestrunTime.Location = new Point(pictureBox1.Right + 4, 10);
            if (e.HasErrors)
            {
                pictureBox1.Image = Resources.warning;
            }
            else
            {
                pictureBox1.Image = Resources.Checkmark;
            }
            lblTestrunTime.Text = e.StatusMessage;
            ShowSmartStatus(true);
        }

        /// <summary>
        /// Showing the caption first hides progress and SMART display, because they share the same
        /// strip. Hiding it touches lblStatus only.
        /// </summary>
        private void ShowPanelCaption(bool show)
        {
            if (show)
            {
                ShowDiagnosticsProgress(false);
                ShowSmartStatus(false);
            }
            lblStatus.Visible = show;
        }

        /// <summary>
        /// This method and ShowDiagnosticsProgress call each other only with false, which never
        /// calls back, so there is no loop. The order matters: the nested call hides
        /// lblTestrunTime, and the following line shows it again.
        /// </summary>
        private void ShowSmartStatus(bool show)
        {
            if (show)
            {
                lblStatus.Visible = false;
                ShowDiagnosticsProgress(false);
            }
            lblTestrunTime.Visible = show;
            pictureBox1.Visible = show;
        }

        private void ShowDiagnosticsProgress(bool show)
        {
            if (show)
            {
                ShowSmartStatus(false);
                lblStatus.Visible = false;
            }
            pbProgress.Visible = show;
            lblTestrunTime.Visible = show;
        }

        /// <summary>
        /// Uses the same bar and label as diagnostics progress. Turning it on hides everything else
        /// in the strip first.
        /// </summary>
        private void ShowEraseDriveProgress(bool show)
        {
            if (show)
            {
                ShowDiagnosticsProgress(false);
                ShowSmartStatus(false);
                lblStatus.Visible = false;
            }
            lblTestrunTime.Visible = show;
            pbProgress.Visible = show;
        }
        /// <summary>
        /// Re-reads the drive's security state when focus returns, for example after a spawned
        /// security dialog closes. DisplaySubPanel changes nothing if the chosen panel is already
        /// current. _selectedDrive must be set whenever btnSetSecurity is checked.
        /// </summary>
        private void DriveSettingsPanel1_Enter(object sender, EventArgs e)
        {
            // display the expected panel every time the panel is brought into focus
            // this is used when returning from a spawned sub panel e.g. Set Security
            if (btnSetSecurity.Checked)
            {
                btnSetSecurity.Tag = (_selectedDrive.IsSecuritySet) ? 
                    (object)_panelChangeSecurity : _panelSetSecurity;
                
                DisplaySubPanel(btnSetSecurity.Tag as UserControl);
            }
        }

        /// <summary>
        /// Records the normal-view argument and the continue flag before closing the main form, so
        /// whatever runs after the close can read them.
        /// </summary>
        private void OnContinueToHome(object sender, EventArgs e)
        {
            CommandLineArgumentsMgr.SetKeyValue("VIEW", "SHOW_NORMAL");
            Program.ContinueToHome = true;
            Program.MainForm.Close();
        }

        /// <summary>
        /// Ignores volume name change notifications.
        /// </summary>
        public override void DriveVolumeNameChanged(char driveLetter, string volumeName)
        {            
        }
        /// <summary>
        /// Passes the new scroll position to the base panel's ScrollWorkArea.
        /// </summary>
        private void OnScrollWorkArea(object sender, ScrollEventArgs e)
        {
            ScrollWorkArea(e.NewValue);
        }
        /// <summary>
        /// Repaints the whole panel after wheel scrolling.
        /// </summary>
        private void OnMouseWheel(object sender, MouseEventArgs e)
        {
            this.Invalidate();
        }
        #endregion
    }
}
