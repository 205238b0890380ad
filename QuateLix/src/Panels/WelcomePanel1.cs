/*
 * Shows the welcome screen, which lets the user move the hosting WizardForm to its backup or
 * settings page. It does this through an embedded Flash movie or, when Flash cannot be used,
 * through a static panel with a picture and two buttons. OnLoad checks the registry, creates the
 * Flash control, checks its version and then sends it the hardware type, the button captions and
 * the animation strings. Any failure along the way sets _axFlash to null, and UseDownGradePath
 * then reveals panelDownGrade. While the movie runs, it calls back into OnFlashCall, which answers
 * queries through CallFunction or moves the wizard to another page. Every place that picks a drive
 * uses the same rule: the DRIVE command-line argument if present, otherwise the first drive
 * PridetecServer reports.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QuateLix.Controls;
using QuateLix.Utilities;
using Microsoft.Win32;
using Flash;
using QuateLix.Pridetec;
using System.IO;
using System.ComponentModel;

namespace QuateLix.Panels
{
    public class WelcomePanel1 : GradientPanel
	{
		private System.ComponentModel.IContainer components;
		private QuateLix.Controls.WelcomeButton btnSettings;
		private QuateLix.Controls.WelcomeButton btnBackup;
		private QuateLix.Controls.NotificationLabel lblStatus;
        private QuateLix.Controls.ThemedCheckBox cbDontShowAgain;
        /// <summary>
        /// Fallback container holding the static picture and the Backup and Customize buttons. The
        /// designer hides it, and only OnLoad shows it, when the Flash path is not used.
        /// </summary>
        private System.Windows.Forms.Panel panelDownGrade;
        private System.Windows.Forms.PictureBox pictureBox1;
        private InfoButton btnInfo;
        /// <summary>
        /// Created in OnLoad and left null when the registry check, the version check or setup
        /// fails. UseDownGradePath treats a null or hidden control as the signal to show
        /// panelDownGrade.
        /// </summary>
        private AxShockwaveFlash _axFlash;
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Owned components are released only on an explicit Dispose call, not when disposing
			// is false.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		/// <summary>
		/// Designer-generated layout. The constructor overwrites the captions set here with
		/// localized text, and panelDownGrade starts hidden until OnLoad decides which path to
		/// show.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WelcomePanel1));
            this.cbDontShowAgain = new QuateLix.Controls.ThemedCheckBox();
            this.lblStatus = new QuateLix.Controls.NotificationLabel();
            this.btnSettings = new QuateLix.Controls.WelcomeButton();
            this.btnBackup = new QuateLix.Controls.WelcomeButton();
            this.panelDownGrade = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.btnInfo = new QuateLix.Controls.InfoButton();
            this.panelDownGrade.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // cbDontShowAgain
            // 
            this.cbDontShowAgain.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cbDontShowAgain.AutoSize = true;
            this.cbDontShowAgain.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbDontShowAgain.Location = new System.Drawing.Point(13, 2456);
            this.cbDontShowAgain.Margin = new System.Windows.Forms.Padding(4);
            this.cbDontShowAgain.Name = "cbDontShowAgain";
            this.cbDontShowAgain.Size = new System.Drawing.Size(327, 16);
            this.cbDontShowAgain.TabIndex = 13;
            this.cbDontShowAgain.Text = "Do not show this screen the next time I plug in my drive.";
            this.cbDontShowAgain.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbDontShowAgain.UseVisualStyleBackColor = false;
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new System.Drawing.Point(10, 12);
            this.lblStatus.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(177, 16);
            this.lblStatus.TabIndex = 9;
            this.lblStatus.Text = "What would you like to do?";
            // 
            // btnSettings
            // 
            this.btnSettings.Location = new System.Drawing.Point(249, 247);
            this.btnSettings.Name = "btnSettings";
            this.btnSettings.Size = new System.Drawing.Size(152, 60);
            this.btnSettings.TabIndex = 5;
            this.btnSettings.Text = "Customize Drive";
            this.btnSettings.Click += new System.EventHandler(this.btnSettings_Click);
            // 
            // btnBackup
            // 
            this.btnBackup.Location = new System.Drawing.Point(53, 247);
            this.btnBackup.Name = "btnBackup";
            this.btnBackup.Size = new System.Drawing.Size(152, 60);
            this.btnBackup.TabIndex = 4;
            this.btnBackup.Text = "Backup Files";
            this.btnBackup.Click += new System.EventHandler(this.btnBackup_Click);
            // 
            // panelDownGrade
            // 
            this.panelDownGrade.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panelDownGrade.BackColor = System.Drawing.Color.Transparent;
            this.panelDownGrade.Controls.Add(this.pictureBox1);
            this.panelDownGrade.Controls.Add(this.btnBackup);
            this.panelDownGrade.Controls.Add(this.btnSettings);
            this.panelDownGrade.Location = new System.Drawing.Point(20, 68);
            this.panelDownGrade.Name = "panelDownGrade";
            this.panelDownGrade.Size = new System.Drawing.Size(455, 343);
            this.panelDownGrade.TabIndex = 16;
            this.panelDownGrade.Visible = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::QuateLix.Properties.Resources.Welcome_graphic;
            this.pictureBox1.Location = new System.Drawing.Point(1, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(454, 240);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 16;
            this.pictureBox1.TabStop = false;
            // 
            // btnInfo
            // 
            this.btnInfo.BorderColor = System.Drawing.Color.DarkBlue;
            this.btnInfo.FocusRectangleEnabled = true;
            this.btnInfo.Image = null;
            this.btnInfo.ImageBorderColor = System.Drawing.Color.Chocolate;
            this.btnInfo.ImageBorderEnabled = true;
            this.btnInfo.ImageDropShadow = false;
            this.btnInfo.ImageFocused = null;
            this.btnInfo.ImageInactive = null;
            this.btnInfo.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("btnInfo.ImageMouseOver")));
            this.btnInfo.ImageNormal = ((System.Drawing.Image)(resources.GetObject("btnInfo.ImageNormal")));
            this.btnInfo.ImagePressed = ((System.Drawing.Image)(resources.GetObject("btnInfo.ImagePressed")));
            this.btnInfo.InnerBorderColor = System.Drawing.Color.LightGray;
            this.btnInfo.InnerBorderColor_Focus = System.Drawing.Color.LightBlue;
            this.btnInfo.InnerBorderColor_MouseOver = System.Drawing.Color.Gold;
            this.btnInfo.Location = new System.Drawing.Point(460, 6);
            this.btnInfo.OffsetPressedContent = true;
            this.btnInfo.StretchImage = false;
            this.btnInfo.TextDropShadow = true;
            this.btnInfo.Click += new System.EventHandler(this.btnInfo_Click);
            // 
            // WelcomePanel1
            // 
            this.Controls.Add(this.btnInfo);
            this.Controls.Add(this.panelDownGrade);
            this.Controls.Add(this.cbDontShowAgain);
            this.Controls.Add(this.lblStatus);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "WelcomePanel1";
            this.ShowEcoSystemDivider = false;
            this.Size = new System.Drawing.Size(492, 464);
            this.panelDownGrade.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		public WelcomePanel1()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
			// The same two resource IDs are sent to the movie as captions in SetFlashProperties,
			// and they come back from the movie as button names in OnFlashCall.
			btnBackup.Text = LocaleMgr.LookupStringResource("WELCOME_BUTTON_BACKUP");
			btnSettings.Text = LocaleMgr.LookupStringResource("WELCOME_BUTTON_SETUPDRIVE");
            lblStatus.Text = LocaleMgr.LookupStringResource("WELCOME_NOTIFICATION_CHOOSETASK");
		}

        /// <summary>
        /// Walks up the Parent chain and returns the first WizardForm ancestor. The loop stops at
        /// the first match and yields null when the panel has no such ancestor.
        /// </summary>
        protected WizardForm wizard
        { 
            get 
            {
                WizardForm myWizard = null;
                for (Control c = this.Parent; (c != null)&&(myWizard == null);c = c.Parent)
                {
                    myWizard = c as WizardForm;
                }
                return myWizard;
            }
        }

		/// <summary>
		/// Expects the panel to sit inside a WizardForm. It switches to the backup page, which is
		/// the same thing a backup button event from the movie does in OnFlashCall.
		/// </summary>
		private void btnBackup_Click(object sender, System.EventArgs e)
		{
            WizardForm myWizard = this.wizard;

			myWizard.DisplayPanel(ParlorPanel.Backup);
		}

		/// <summary>
		/// Counterpart of btnBackup_Click for the settings page, also matching the Flash button
		/// event in OnFlashCall.
		/// </summary>
		private void btnSettings_Click(object sender, System.EventArgs e)
		{
            WizardForm myWizard = this.wizard;

			myWizard.DisplayPanel(ParlorPanel.Settings);
		}
        private void btnInfo_Click(object sender, System.EventArgs e)
        {
            // The info window is tied to the top-level form that contains this panel and is given
            // two string keys, one for the topic and one for the URL.
            System.Windows.Forms.Form frm = WindowUtilities.GetParentForm(this);
            DisplayInfoWindow(frm, "WELCOME_INFO_WELC1A_TOPIC", "WELCOME_INFO_URL_WELC1A");
        }

        /// <summary>
        /// The request is deserialized into a name and arguments, and the name is matched ignoring
        /// case. Any reply is sent back through CallFunction as a FlashFunction named by
        /// arguments[0], which is the callback the movie supplied. Unknown names and button events
        /// produce no reply.
        /// </summary>
        private void OnFlashCall(object sender, _IShockwaveFlashEvents_FlashCallEvent e)
        {
            FlashFunction functionCalled = FlashFunction.Deserialize(e.request);
            FlashFunction functionReturn = null;
            string[] arguments = functionCalled.Arguments;
            // The reply carries two strings: "1" or "0" for whether the computer is a laptop, then
            // a fixed value for each of the five listed drive types.
            if (String.Compare(functionCalled.Name, "getHardwareTypeForFlash", true) == 0)
            {
                functionReturn = new FlashFunction(arguments[0]);
                string[] retArg = new string[2]; 
                retArg[0] = (ComputerMgr.IsLaptop() == true)?"1":"0";
                ValraVex[] drives = PridetecServer.ValraVexs;
                string driveId = CommandLineArgumentsMgr.Lookup("DRIVE");
                // With no DRIVE argument, the first drive reported by PridetecServer is used. If there
                // are no drives, driveId stays empty and no drive matches.
                if ((string.IsNullOrEmpty(driveId) == true)
                    && (drives.Length > 0))
                {
                    driveId = Convert.ToString(drives[0].DriveLetter);
                }
                ValraVex target = null;
                foreach (ValraVex drive in drives)
                {
                    // Drive letters are compared as strings ignoring case, so a DRIVE value of "e"
                    // matches a drive whose letter is E.
                    if (String.Compare(Convert.ToString(drive.DriveLetter), driveId, true) == 0)
                    {
                        target = drive;
                        break;
                    }
                }
                // If no drive matches, or the matched type is not one of the five cases, retArg[1]
                // stays null in this reply.
                if (target != null)
                {
                    switch (target.DriveType)
                    {
                        case ValraVexTypes.MyBookStudio:
                            retArg[1] = "1112";
                            break;
                        case ValraVexTypes.MyBookElite:
                            retArg[1] = "1111";
                            break;
                        case ValraVexTypes.MyBookEssential:
                            retArg[1] = "1110";
                            break;
                        case ValraVexTypes.MyPassportElite:
                            retArg[1] = "070B";
                            break;
                        case ValraVexTypes.MyPassportEssential:
                            retArg[1] = "070A";
                            break;
                    }
                }
                functionReturn.Arguments = retArg;
            }
            else if (String.Compare(functionCalled.Name, "getLocalizedStringForFlash", true) == 0)
            {
                // arguments[0] names the callback for the reply, and arguments[1] is the resource
                // ID to look up and return as the only argument.
                string resID = arguments[1];
                functionReturn = new FlashFunction(arguments[0]);
                functionReturn.Arguments = new string[1]{LocaleMgr.LookupStringResource(resID)};
            }
            else if (String.Compare(functionCalled.Name, "executeButtonEventFromFlash", true) == 0)
            {
                // Button names are the resource IDs used for the captions. A match changes the
                // wizard page, and functionReturn stays null, so nothing is sent back.
                string strButtonName = arguments[0];
                WizardForm myWizard = this.wizard;
                if (String.Compare(strButtonName, "WELCOME_BUTTON_BACKUP", true) == 0)
                {
                    myWizard.DisplayPanel(ParlorPanel.Backup);
                }
                if (String.Compare(strButtonName, "WELCOME_BUTTON_SETUPDRIVE", true) == 0)
                {
                    myWizard.DisplayPanel(ParlorPanel.Settings);
                }
            }
            if (functionReturn != null)
            {
                // Replies are dropped when _axFlash has been cleared.
                if (_axFlash != null)
                {
                    _axFlash.CallFunction(functionReturn.ToString());
                }
            }
        }
        /// <summary>
        /// Reports whether a particular CLSID key exists under
        /// HKEY_LOCAL_MACHINE\SOFTWARE\Classes\CLSID, and OnLoad only tries to create the Flash
        /// control when it does. Any exception while opening the key leaves the result false.
        /// </summary>
        private bool IsFlashAvailable()
        {
            bool bRet = false;
            using (RegistryKey local = Registry.LocalMachine)
            {
                try
                {

                    // The braces are passed as format arguments because literal braces inside a
                    // format string would otherwise have to be doubled.
                    string strKeyName = string.Format(@"SOFTWARE\Classes\CLSID\{0}{1}{2}",
                        '{', "d27cdb6e-ae6d-11cf-96b8-444553540000", '}');
                    using (RegistryKey key = local.OpenSubKey(strKeyName, RegistryKeyPermissionCheck.ReadSubTree))
                    {
                        bRet = (null != key);
                    }
                }
                catch
                {
				    // let exception filter out.
                }
            }
            return bRet;
        }
        /// <summary>
        /// Packs a name and its arguments into a FlashFunction and invokes it in the movie. It
        /// needs a non-null _axFlash and is only reached from the Flash branch of OnLoad, through
        /// SetFlashProperties.
        /// </summary>
        private void SetFlashProperty(string name, string[] arguments)
        {
            FlashFunction func = new FlashFunction(name);
            func.Arguments = arguments;
            _axFlash.CallFunction(func.ToString());
        }
        /// <summary>
        /// Pushes the same two-value hardware description that OnFlashCall returns for
        /// getHardwareTypeForFlash, without waiting to be asked. Here the second value defaults to
        /// an empty string when no drive or listed type matches.
        /// </summary>
        private void SetHardwareType()
        {
            string[] retArg = new string[2]; 
            retArg[0] = (ComputerMgr.IsLaptop() == true)?"1":"0";
            ValraVex[] drives = PridetecServer.ValraVexs;
            string driveId = CommandLineArgumentsMgr.Lookup("DRIVE");
            if ((string.IsNullOrEmpty(driveId) == true)
                && (drives.Length > 0))
            {
                driveId = Convert.ToString(drives[0].DriveLetter);
            }
            retArg[1] = string.Empty;
            ValraVex target = null;
            foreach (ValraVex drive in drives)
            {
                if (String.Compare(Convert.ToString(drive.DriveLetter), driveId, true) == 0)
                {
                    target = drive;
                    break;
                }
            }
            if (target != null)
            {
                switch (target.DriveType)
                {
                    case ValraVexTypes.MyBookStudio:
                        retArg[1] = "1112";
                        break;
                    case ValraVexTypes.MyBookElite:
                        retArg[1] = "1111";
                        break;
                    case ValraVexTypes.MyBookEssential:
                        retArg[1] = "1110";
                        break;
                    case ValraVexTypes.MyPassportElite:
                        retArg[1] = "070B";
                        break;
                    case ValraVexTypes.MyPassportEssential:
                        retArg[1] = "070A";
                        break;
                }
            }
            SetFlashProperty("setHardwareType", retArg);
        }
        /// <summary>
        /// Sends the hardware type first, then the two button captions, then one setTextString call
        /// per animation resource. Each of those calls carries the resource ID together with its
        /// localized text, seven pairs in all.
        /// </summary>
        private void SetFlashProperties()
        {
            SetHardwareType();
            SetFlashProperty("setBackUpButton", new string[] {LocaleMgr.LookupStringResource("WELCOME_BUTTON_BACKUP")});
            SetFlashProperty("setCustomizeButton", new string[] {LocaleMgr.LookupStringResource("WELCOME_BUTTON_SETUPDRIVE")});
            string[] strFlashResList = new string[] {
                "WELCOME_ANIMATION_BACKUPSEQUENCE_1",
                "WELCOME_ANIMATION_BACKUPSEQUENCE_2",
                "WELCOME_ANIMATION_BACKUPSEQUENCE_3",
                "WELCOME_ANIMATION_CUSTOMIZESEQUENCE_1",
                "WELCOME_ANIMATION_CUSTOMIZESEQUENCE_2",
                "WELCOME_ANIMATION_CUSTOMIZESEQUENCE_3",
                "WELCOME_ANIMATION_WELCOMETOQUATELIX"
            };
            foreach (string strResID in strFlashResList)
            {
                SetFlashProperty("setTextString", new string[] { strResID, LocaleMgr.LookupStringResource(strResID)});
            }
        }
        /// <summary>
        /// True when there is no Flash control or it is hidden. OnLoad calls this after setup to
        /// choose between the movie and panelDownGrade.
        /// </summary>
        protected bool UseDownGradePath()
        {
            bool bDownGrade = (null == _axFlash);
            if (_axFlash != null)
            {
                bDownGrade = (!_axFlash.Visible);
            }
            return bDownGrade;
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ShowBottomDivider = false;
            ShowEcoSystemDivider = false;
            // Flash is attempted only when the registry check passes. Otherwise _axFlash stays
            // null and the static panel is used.
            if (IsFlashAvailable() == true)
            {
                try
                {
                    _axFlash = new AxShockwaveFlash();
                    _axFlash.Size = new Size(490, 390);
                    _axFlash.Location = new Point(0, 45);
                    this.Controls.Add(_axFlash);
                    int flashVersion = _axFlash.FlashVersion();
                    // Takes bits 16–23 of the reported version. For example, 0x00090000 gives 9
                    // and is accepted, while 0x00080000 gives 8 and is rejected.
                    int minor = (flashVersion & 0x00FF0000) >> 16;
                    if (minor >= 9)
                    {
                        // The callback handler is attached before the movie is loaded.
                        // SetFlashProperties runs after Movie is set because its calls go into the
                        // loaded movie, and the control is made visible and started only after
                        // that.
                        _axFlash.FlashCall += new _IShockwaveFlashEvents_FlashCallEventHandler(OnFlashCall);
                        _axFlash.Movie = Application.StartupPath + @"\WelcomeAnimation.swf";
                        SetFlashProperties();
                        _axFlash.Visible = true;
                        _axFlash.Play();
                    }
                    else
                    {
                        ApplicationLog.Instance.LogEvent(string.Format("WelcomePanel.OnLoad: invalid flash version - {0}", 
                            minor));
                        // A rejected version hides the control and clears _axFlash, so
                        // UseDownGradePath returns true.
                        _axFlash.Visible = false;
                        _axFlash = null;
                    }
                }
                catch (Exception ex)
                {
                    // Any setup failure is logged and then handled like a rejected version. Errors
                    // raised while hiding the control are swallowed.
                    ApplicationLog.Instance.LogEvent(ex);
                    try
                    {
                        if (_axFlash != null)
                        {
                            _axFlash.Visible = false;
                            _axFlash = null;
                        }
                    }
                    catch
                    {
				        // let exception filter out.
                    }

                }
            }
            else
            {
                try
                {
                    if (_axFlash != null)
                    {
                        _axFlash.Visible = false;
                        _axFlash = null;
                    }
                }
                catch
                {
				    // let exception filter out.
                }
            }
            // Picks the fallback picture by drive type. No matching drive and unlisted types get
            // the same default graphic as the first three cases, and only the last two cases get
            // the alternate graphic.
            if (UseDownGradePath())
            {
                ValraVex[] drives = PridetecServer.ValraVexs;
                ValraVex target = null;
				string driveId = CommandLineArgumentsMgr.Lookup("DRIVE");
				if ((string.IsNullOrEmpty(driveId) == true)
					&& (drives.Length > 0))
				{
					driveId = Convert.ToString(drives[0].DriveLetter);
				}
				foreach (ValraVex drive in drives)
				{
					if (String.Compare(Convert.ToString(drive.DriveLetter), driveId, true) == 0)
					{
						target = drive;
						break;
					}
                }
                if (target == null)
				{
                    this.pictureBox1.Image = global::QuateLix.Properties.Resources.Welcome_graphic_MyBook;
				}
				else
				{
					switch (target.DriveType)
					{
						case ValraVexTypes.MyBookEssential:
						case ValraVexTypes.MyBookElite:
						case ValraVexTypes.MyBookStudio:
                            this.pictureBox1.Image = global::QuateLix.Properties.Resources.Welcome_graphic_MyBook;
							break;
						case ValraVexTypes.MyPassportEssential:
						case ValraVexTypes.MyPassportElite:
                            this.pictureBox1.Image = global::QuateLix.Properties.Resources.Welcome_graphic_MyPassport;
							break;
						default:
                            this.pictureBox1.Image = global::QuateLix.Properties.Resources.Welcome_graphic_MyBook;
							break;
					}
				}
                panelDownGrade.Visible = true;
            }
            else
            {
                panelDownGrade.Visible = false;
            }
        }
    }
}
