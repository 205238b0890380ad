/*
 * Shows a dialog, offered after too many unlock attempts, that erases the drive by running
 * EraseDrive.exe as a separate process. The left button stays disabled until the confirmation box
 * is ticked. Its click hides the title, shows a progress bar and countdown, starts a one-second
 * timer and launches a worker thread that starts the process and waits up to 59 seconds. The
 * worker, the process's Exited handler and the timer share _formatComplete and _threadStatus: each
 * tick counts the label down until _formatComplete is true, then HandleFormatComplete reports the
 * result.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;

using QuateLix.Model;
using QuateLix.Utilities;
using QuateLix.Pridetec;
using QuateLix.Controls;

namespace QuateLix.Panels {
	public class EraseDriveDlg : SmartWareDialog {
		#region Private member variables.

		private System.ComponentModel.IContainer components;
		private PictureBox pictureBox1;
		private StandardTextLabel lblTooManyAttempts;
		private LocaleMgrExtender localeMgrExtender1;
		private QuateLix.Controls.WarningLabel lblWarning;
		private QuateLix.Controls.SmallTextLabel lblWarningDescription;
		private QuateLix.Controls.ThemedCheckBox chkIUnderstand;
		private QuateLix.Controls.ProgressBar progressBar1;
		private QuateLix.Controls.StandardTextLabel lblProgress;
		private System.Windows.Forms.Timer timer1;
		private TableLayoutPanel tableLayoutPanel2;
		/// <summary>
		/// Created on the worker thread; the Exited handler reads the exit code from it.
		/// </summary>
		private System.Diagnostics.Process _eraseDriveProcess;

		ValraVex _drive;

		/// <summary>
		/// Countdown shown in the progress label: it starts at 59 seconds and loses one second per
		/// timer tick, whatever the process is actually doing.
		/// </summary>
		TimeSpan _timeRemaining;
		System.Windows.Forms.Cursor _oldCursor;
		/// <summary>
		/// Set only by HandleFormatComplete; decides whether the exit button closes the dialog with
		/// OK or Cancel.
		/// </summary>
		bool _eraseSuccess;
		/// <summary>
		/// Exit code of EraseDrive.exe, or -1 if none was recorded; written off the UI thread and
		/// read by the timer tick.
		/// </summary>
		int _threadStatus;
		/// <summary>
		/// Ticks run on the UI thread only after the click handler returns, and by then this has
		/// been set false, so the timer never sees a stale true.
		/// </summary>
		bool _formatComplete;

		private Panel panelVerticalLine;
		#endregion Private member variables.

		#region methods

		protected override void Dispose( bool disposing ) {
			if ( disposing && components != null ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( EraseDriveDlg ) );
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.lblTooManyAttempts = new QuateLix.Controls.StandardTextLabel();
			this.localeMgrExtender1 = new QuateLix.Controls.LocaleMgrExtender( this.components );
			this.lblWarning = new QuateLix.Controls.WarningLabel();
			this.lblWarningDescription = new QuateLix.Controls.SmallTextLabel();
			this.chkIUnderstand = new QuateLix.Controls.ThemedCheckBox();
			this.lblProgress = new QuateLix.Controls.StandardTextLabel();
			this.progressBar1 = new QuateLix.Controls.ProgressBar();
			this.timer1 = new System.Windows.Forms.Timer( this.components );
			this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			this.panelVerticalLine = new System.Windows.Forms.Panel();
			( (System.ComponentModel.ISupportInitialize)( this.pictureBox1 ) ).BeginInit();
			this.tableLayoutPanel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// CaptionButtons
			// 
			this.CaptionButtons.Location = new System.Drawing.Point( 643, 6 );
			// 
			// LeftButton
			// 
			this.LeftButton.Location = new System.Drawing.Point( 20, 360 );
			// 
			// RightButton
			// 
			this.RightButton.Location = new System.Drawing.Point( 519, 360 );
			// 
			// btnInfo
			// 
			this.btnInfo.BorderColor = System.Drawing.Color.DarkBlue;
			this.btnInfo.FocusRectangleEnabled = true;
			this.btnInfo.ForeColor = System.Drawing.Color.White;
			this.btnInfo.Image = null;
			this.btnInfo.ImageBorderColor = System.Drawing.Color.Chocolate;
			this.btnInfo.ImageBorderEnabled = true;
			this.btnInfo.ImageDropShadow = false;
			this.btnInfo.ImageFocused = null;
			this.btnInfo.ImageInactive = null;
			this.btnInfo.ImageMouseOver = ( (System.Drawing.Image)( resources.GetObject( "btnInfo.ImageMouseOver" ) ) );
			this.btnInfo.ImageNormal = ( (System.Drawing.Image)( resources.GetObject( "btnInfo.ImageNormal" ) ) );
			this.btnInfo.ImagePressed = ( (System.Drawing.Image)( resources.GetObject( "btnInfo.ImagePressed" ) ) );
			this.btnInfo.InnerBorderColor = System.Drawing.Color.LightGray;
			this.btnInfo.InnerBorderColor_Focus = System.Drawing.Color.LightBlue;
			this.btnInfo.InnerBorderColor_MouseOver = System.Drawing.Color.Gold;
			this.btnInfo.Location = new System.Drawing.Point( 653, 46 );
			this.btnInfo.OffsetPressedContent = true;
			this.btnInfo.Padding = new System.Windows.Forms.Padding( 4 );
			this.btnInfo.StretchImage = false;
			this.btnInfo.TextDropShadow = true;
			this.btnInfo.Click += new System.EventHandler( this.btnInfo_Click );
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = global::QuateLix.Properties.Resources.warning;
			this.pictureBox1.Location = new System.Drawing.Point( 3, 3 );
			this.pictureBox1.Name = "pictureBox1";
			this.tableLayoutPanel2.SetRowSpan( this.pictureBox1, 2 );
			this.pictureBox1.Size = new System.Drawing.Size( 28, 25 );
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBox1.TabIndex = 6;
			this.pictureBox1.TabStop = false;
			// 
			// lblTooManyAttempts
			// 
			this.lblTooManyAttempts.AutoSize = true;
			this.localeMgrExtender1.SetLocaleID( this.lblTooManyAttempts, "UNLOCK_LABEL_TOOMANYATTEMPTSBLURB" );
			this.lblTooManyAttempts.Location = new System.Drawing.Point( 37, 0 );
			this.lblTooManyAttempts.MaximumSize = new System.Drawing.Size( 280, 0 );
			this.lblTooManyAttempts.Name = "lblTooManyAttempts";
			this.tableLayoutPanel2.SetRowSpan( this.lblTooManyAttempts, 3 );
			this.lblTooManyAttempts.ShowDimFont = false;
			this.lblTooManyAttempts.Size = new System.Drawing.Size( 274, 120 );
			this.lblTooManyAttempts.TabIndex = 7;
			this.lblTooManyAttempts.Text = resources.GetString( "lblTooManyAttempts.Text" );
			// 
			// lblWarning
			// 
			this.lblWarning.AutoSize = true;
			this.localeMgrExtender1.SetLocaleID( this.lblWarning, "GENERIC_LABEL_WARNING" );
			this.lblWarning.Location = new System.Drawing.Point( 380, 0 );
			this.lblWarning.Name = "lblWarning";
			this.lblWarning.Size = new System.Drawing.Size( 46, 13 );
			this.lblWarning.TabIndex = 15;
			this.lblWarning.Text = "Warning";
			// 
			// lblWarningDescription
			// 
			this.lblWarningDescription.AutoSize = true;
			this.localeMgrExtender1.SetLocaleID( this.lblWarningDescription, "GENERIC_LABEL_ERASEWARNINGBLURB" );
			this.lblWarningDescription.Location = new System.Drawing.Point( 380, 13 );
			this.lblWarningDescription.Margin = new System.Windows.Forms.Padding( 3, 0, 3, 5 );
			this.lblWarningDescription.MaximumSize = new System.Drawing.Size( 240, 60 );
			this.lblWarningDescription.Name = "lblWarningDescription";
			this.lblWarningDescription.ShowDimFont = false;
			this.lblWarningDescription.Size = new System.Drawing.Size( 230, 26 );
			this.lblWarningDescription.TabIndex = 16;
			this.lblWarningDescription.Text = "Clicking Erase Drive permanently erases all the data on your drive.";
			// 
			// chkIUnderstand
			// 
			this.chkIUnderstand.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.localeMgrExtender1.SetLocaleID( this.chkIUnderstand, "UNLOCK_CHECKBOX_FORMATWARNING" );
			this.chkIUnderstand.Location = new System.Drawing.Point( 380, 47 );
			this.chkIUnderstand.MaximumSize = new System.Drawing.Size( 240, 0 );
			this.chkIUnderstand.MultiLine = true;
			this.chkIUnderstand.Name = "chkIUnderstand";
			this.chkIUnderstand.Size = new System.Drawing.Size( 234, 196 );
			this.chkIUnderstand.TabIndex = 17;
			this.chkIUnderstand.Text = "I understand";
			this.chkIUnderstand.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.chkIUnderstand.UseVisualStyleBackColor = false;
			this.chkIUnderstand.CheckedChanged += new System.EventHandler( this.chkIUnderstand_CheckedChanged );
			// 
			// lblProgress
			// 
			this.lblProgress.AutoSize = true;
			this.lblProgress.Location = new System.Drawing.Point( 336, 48 );
			this.lblProgress.Name = "lblProgress";
			this.lblProgress.ShowDimFont = false;
			this.lblProgress.Size = new System.Drawing.Size( 58, 15 );
			this.lblProgress.TabIndex = 19;
			this.lblProgress.Text = "Progress";
			// 
			// progressBar1
			// 
			this.progressBar1.Interval = 50;
			this.progressBar1.Location = new System.Drawing.Point( 400, 49 );
			this.progressBar1.Maximum = ( (long)( 100 ) );
			this.progressBar1.Minimum = ( (long)( 0 ) );
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size( 152, 14 );
			this.progressBar1.Stepping = 2;
			this.progressBar1.Style = QuateLix.Controls.ProgressBar.ProgressBarStyle.BarberPollPulsing;
			this.progressBar1.TabIndex = 18;
			this.progressBar1.Text = "progressBar1";
			this.progressBar1.Value = ( (long)( 0 ) );
			// 
			// timer1
			// 
			this.timer1.Tick += new System.EventHandler( this.timer1_Tick );
			// 
			// tableLayoutPanel2
			// 
			this.tableLayoutPanel2.BackColor = System.Drawing.Color.Transparent;
			this.tableLayoutPanel2.ColumnCount = 4;
			this.tableLayoutPanel2.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
			this.tableLayoutPanel2.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
			this.tableLayoutPanel2.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Absolute, 52F ) );
			this.tableLayoutPanel2.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Absolute, 240F ) );
			this.tableLayoutPanel2.Controls.Add( this.pictureBox1, 0, 0 );
			this.tableLayoutPanel2.Controls.Add( this.lblTooManyAttempts, 1, 0 );
			this.tableLayoutPanel2.Controls.Add( this.lblWarning, 3, 0 );
			this.tableLayoutPanel2.Controls.Add( this.chkIUnderstand, 3, 2 );
			this.tableLayoutPanel2.Controls.Add( this.lblWarningDescription, 3, 1 );
			this.tableLayoutPanel2.Controls.Add( this.panelVerticalLine, 2, 0 );
			this.tableLayoutPanel2.Location = new System.Drawing.Point( 42, 91 );
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			this.tableLayoutPanel2.RowCount = 3;
			this.tableLayoutPanel2.RowStyles.Add( new System.Windows.Forms.RowStyle() );
			this.tableLayoutPanel2.RowStyles.Add( new System.Windows.Forms.RowStyle() );
			this.tableLayoutPanel2.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
			this.tableLayoutPanel2.Size = new System.Drawing.Size( 617, 246 );
			this.tableLayoutPanel2.TabIndex = 20;
			// 
			// panelVerticalLine
			// 
			this.panelVerticalLine.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom ) ) );
			this.panelVerticalLine.BackColor = System.Drawing.Color.FromArgb( 77, 77, 77 );
			this.panelVerticalLine.Location = new System.Drawing.Point( 350, 0 );
			this.panelVerticalLine.Margin = new System.Windows.Forms.Padding( 3, 0, 3, 0 );
			this.panelVerticalLine.MaximumSize = new System.Drawing.Size( 1, 0 );
			this.panelVerticalLine.Name = "panelVerticalLine";
			this.tableLayoutPanel2.SetRowSpan( this.panelVerticalLine, 3 );
			this.panelVerticalLine.Size = new System.Drawing.Size( 1, 246 );
			this.panelVerticalLine.TabIndex = 18;
			// 
			// EraseDriveDlg
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackgroundImage = ( (System.Drawing.Image)( resources.GetObject( "$this.BackgroundImage" ) ) );
			this.ClientSize = new System.Drawing.Size( 700, 405 );
			this.ControlBox = false;
			this.Controls.Add( this.tableLayoutPanel2 );
			this.Controls.Add( this.lblProgress );
			this.Controls.Add( this.progressBar1 );
			this.MaximumSize = new System.Drawing.Size( 700, 734 );
			this.MinimumSize = new System.Drawing.Size( 700, 265 );
			this.Name = "EraseDriveDlg";
			this.Text = "EraseDriveDlg";
			this.Paint += new System.Windows.Forms.PaintEventHandler( EraseDriveDlg_Paint );
			this.Controls.SetChildIndex( this.LeftButton, 0 );
			this.Controls.SetChildIndex( this.RightButton, 0 );
			this.Controls.SetChildIndex( this.progressBar1, 0 );
			this.Controls.SetChildIndex( this.lblProgress, 0 );
			this.Controls.SetChildIndex( this.btnInfo, 0 );
			this.Controls.SetChildIndex( this.Title, 0 );
			this.Controls.SetChildIndex( this.CaptionButtons, 0 );
			this.Controls.SetChildIndex( this.tableLayoutPanel2, 0 );
			( (System.ComponentModel.ISupportInitialize)( this.pictureBox1 ) ).EndInit();
			this.tableLayoutPanel2.ResumeLayout( false );
			this.tableLayoutPanel2.PerformLayout();
			this.ResumeLayout( false );
			this.PerformLayout();

		}


		#region Constructor.
		public EraseDriveDlg( ValraVex drive )
			: base() {
			InitializeComponent();

			// The 59-second countdown matches the 59000 ms WaitForExit limit in
			// PerformDriveFormat.
			_timeRemaining = new TimeSpan( 0, 0, 59 );
			_drive = drive;

			timer1.Interval = 1000;
			timer1.Enabled = false;

			_eraseSuccess = false;
			// True here only means no erase is running; the timer stays off until an erase starts.
			_formatComplete = true;

			this.LeftButton.Text = LocaleMgr.LookupStringResource( "UNLOCK_BUTTON_FORMAT" );
			// With DialogResult None, clicking the button does not close the modal form, so the
			// progress can be shown in place.
			this.LeftButton.DialogResult = DialogResult.None;
			this.LeftButton.Click += btnEraseDrive_Click;
			this.LeftButton.Enabled = false;

			this.RightButton.Text = LocaleMgr.LookupStringResource( "GENERIC_BUTTON_EXIT" );
			this.RightButton.DialogResult = DialogResult.Cancel;
			this.RightButton.Click += btnCancel_Click;

			// Without an accept button, pressing Enter does not click a default button, so it
			// cannot start the erase.
			this.AcceptButton = null;
			this.CancelButton = RightButton;

			this.HelpURL = "UNLOCK_INFO_URL_UNLK2";
			this.HelpTopic = "UNLOCK_INFO_TOPIC_UNLK2";

			panelVerticalLine.BackColor = Colors.VerticalLineColor;

			tableLayoutPanel1.Visible = false;
			lblWarning.ForeColor = Color.FromArgb( 193, 39, 45 );
			lblWarning.Font = FontMgr.RetrieveFont( "Header-Standard" );
			lblWarning.Text = LocaleMgr.LookupStringResource( "GENERIC_LABEL_WARNING" );
		}
		#endregion

		protected override void OnLoad( EventArgs e ) {

			String boilerPlate = String.Empty;

			base.OnLoad( e );

			// Drive types not listed here leave the blurb label empty.
			switch ( _drive.DriveType ) {
				case ValraVexTypes.MyBookEssential:
				case ValraVexTypes.MyBookElite:
				case ValraVexTypes.MyBookStudio:
					boilerPlate = LocaleMgr.LookupStringResource( "UNLOCK_LABEL_TOOMANYATTEMPTSBLURB_MYBOOK" );
					break;
				case ValraVexTypes.MyPassportEssential:
				case ValraVexTypes.MyPassportElite:
					boilerPlate = LocaleMgr.LookupStringResource( "UNLOCK_LABEL_TOOMANYATTEMPTSBLURB_MYPASSPORT" );
					break;
			}

			this.lblTooManyAttempts.Text = boilerPlate;

			Title.Text = LocaleMgr.LookupStringResource( "UNLOCK_NOTIFICATION_TOOMANYATTEMPTS", _drive.ToShortString() );

			chkIUnderstand.Checked = false;
			LeftButton.Enabled = false;

			progressBar1.Visible = false;
			lblProgress.Text = String.Empty;
			lblProgress.Visible = false;

			// Places the checkbox 8 px below the warning text, whose height depends on the
			// localized string.
			chkIUnderstand.Location = new Point( chkIUnderstand.Location.X, lblWarningDescription.Bottom + 8 );
		}

		#region Event Handlers.

		protected override void WndProc( ref System.Windows.Forms.Message message ) {
			base.WndProc( ref message );

			switch ( message.Msg ) {
				// On a removal-complete notice, the dialog closes with Cancel only if this drive's
				// letter now reads '?'.
				case DriveChangeNotification.WM_DEVICECHANGE: {
						if ( message.WParam.ToInt32() == DriveChangeNotification.DBT_DEVICEREMOVECOMPLETE ) {
							if ( this._drive.DriveLetter == '?' ) {
								this.DialogResult = DialogResult.Cancel;
							}

						}
						break;
					}
			}
		}


		void chkIUnderstand_CheckedChanged( object sender, EventArgs e ) {
			this.LeftButton.Enabled = chkIUnderstand.Checked;
		}

		void btnEraseDrive_Click( object sender, EventArgs e ) {
			try {
				FormatDriveData driveData;
				// Created here but started last, after the UI has been switched to progress mode
				// and polling has been disabled.
				Thread stateThread = new Thread( new ParameterizedThreadStart( PerformDriveFormat ) );

				_oldCursor = Cursor.Current;

				// Erase and the confirmation checkbox stay off until the erase completes.
				LeftButton.Enabled = false;
				chkIUnderstand.Enabled = false;

				// Swap the title with the progress bar 
				Title.Visible = false;
				progressBar1.Location = Title.Location;
				progressBar1.Visible = true;
				lblProgress.Location = new Point( progressBar1.Right + 8, progressBar1.Top );
				lblProgress.Visible = true;

				timer1.Start();

				this.Cursor = Cursors.WaitCursor;

				lblProgress.Text = LocaleMgr.LookupStringResource( "GENERIC_NOTIFICATION_ERASINGDRIVE", _timeRemaining.ToString() );

				// Drive polling stays off for the whole erase and is turned back on when the erase
				// thread finishes or in HandleFormatComplete.
				PridetecServer.IsDrivePollingDisabled = true;

				driveData = new FormatDriveData( _drive.DeviceUniqueIdTrimmed, _drive.ToShortString() );
				_formatComplete = false;
				Thread.Sleep( 1000 );

				stateThread.Start( driveData );
			}
			catch ( Exception ex ) {
				ApplicationLog.Instance.LogEvent( ex );
				// Any failure while starting the erase closes the dialog with Cancel.
				this.DialogResult = DialogResult.Cancel;
			}
		}

		private void HandleFormatComplete( int status ) {

			this.progressBar1.Visible = false;
			this.lblProgress.Visible = false;

			// Zero means success; any other code, including the -1 default, is reported as an
			// erase error.
			_eraseSuccess = status == 0;
			Title.Text = LocaleMgr.LookupStringResource( status == 0 ? "GENERIC_NOTIFICATION_DRIVEISERASED" : "GENERIC_ERROR_ERASEDRIVE" );
			Title.Visible = true;

			timer1.Stop();
			this.Cursor = _oldCursor;
			PridetecServer.IsDrivePollingDisabled = false;

			// Unticking the box also disables the erase button through CheckedChanged, so another
			// erase needs a fresh confirmation.
			this.chkIUnderstand.Checked = false;
			this.chkIUnderstand.Enabled = true;
		}

		/// <summary>
		/// Double-quotes a value for the command line. Inner quotes are escaped with a backslash,
		/// and a trailing backslash is doubled so it cannot escape the closing quote: abc\ becomes
		/// "abc\\". Null or empty input yields an empty string with no quotes.
		/// </summary>
		private static string QuoteArgument( string value ) {
			if ( string.IsNullOrEmpty( value ) ) {
				return value ?? string.Empty;
			}
			string escaped = value.Replace( "\"", "\\\"" );
			if ( escaped.EndsWith( "\\" ) ) {
				escaped += "\\";
			}
			return "\"" + escaped + "\"";
		}

		private void PerformDriveFormat( object driveData ) {
			FormatDriveData d = (FormatDriveData)driveData;
			// Stays -1 unless the Exited handler records an exit code.
			_threadStatus = -1;
			try {
				string startPath = Program.ApplicationStartupPath;
				_eraseDriveProcess = new Process();
				_eraseDriveProcess.StartInfo.WorkingDirectory = startPath;
				_eraseDriveProcess.StartInfo.FileName = "EraseDrive.exe";
				_eraseDriveProcess.StartInfo.Arguments = QuoteArgument( d.DeviceUniqueId ) + " " + QuoteArgument( d.VolumeName );
				_eraseDriveProcess.StartInfo.CreateNoWindow = true;
				_eraseDriveProcess.EnableRaisingEvents = true;
				_eraseDriveProcess.Exited += new EventHandler( EraseDriveExe_Exited );
				_eraseDriveProcess.Start();
				// If the process is still running after 59 seconds, it is killed.
				if ( !_eraseDriveProcess.WaitForExit( 59000 ) ) {
					_eraseDriveProcess.Kill();
				}
			}
			catch ( Exception eX ) {
				ApplicationLog.Instance.LogEvent( eX );
			}

			// Polling is re-enabled and completion is flagged even when starting or waiting threw,
			// so the timer still reports a result.
			PridetecServer.IsDrivePollingDisabled = false;
			_formatComplete = true;
		}


		void EraseDriveExe_Exited( object sender, EventArgs e ) {
			// Raised by Process, off the UI thread, because EnableRaisingEvents is set; the exit
			// code stored here is what HandleFormatComplete judges.
			_threadStatus = _eraseDriveProcess.ExitCode;
			_formatComplete = true;
		}

		void btnCancel_Click( object sender, EventArgs e ) {
			timer1.Stop();

			// OK only after a successful erase; otherwise Cancel, including when no erase ran.
			if ( _eraseSuccess == true ) {
				this.DialogResult = DialogResult.OK;
			} else {
				this.DialogResult = DialogResult.Cancel;
			}
		}

		void timer1_Tick( object sender, EventArgs e ) {
			TimeSpan ts = TimeSpan.FromSeconds( 1.0 );
			_timeRemaining = _timeRemaining.Subtract( ts );

			// Once the erase is complete, HandleFormatComplete stops the timer, so the result is
			// reported once per erase.
			if ( _formatComplete == true ) {
				HandleFormatComplete( _threadStatus );
			} else {
				string labelStr = LocaleMgr.LookupStringResource( "GENERIC_NOTIFICATION_ERASINGDRIVE", _timeRemaining.ToString() );

				lblProgress.Text = labelStr;
			}
		}

		private void EraseDriveDlg_Paint( object sender, PaintEventArgs e ) {
			Graphics g = e.Graphics;
			Pen pen = new Pen( Colors.VerticalLineColor );

			// The line ends 68 px above the bottom of the client area, whatever the form's height.
			g.DrawLine( pen, 392, 59, 392, this.ClientRectangle.Bottom - 68 );
			pen.Dispose();
		}

		private void btnInfo_Click( object sender, EventArgs e ) {
			this.DisplayInfoWindow();
		}

		#endregion Event Handlers.

		#endregion methods
	}
}
