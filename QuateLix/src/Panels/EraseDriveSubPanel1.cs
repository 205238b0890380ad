/*
 * Runs a drive erase by starting EraseDrive.exe on a worker thread while a one-second UI timer
 * counts down and reports progress through RaiseEraseDriveUpdateEvent. Ticking the checkbox
 * enables the button. Clicking it locks and dismounts the volume, releases the handle, clears
 * _formatComplete and starts PerformDriveFormat. The worker and the process Exited handler write
 * _threadStatus and set _formatComplete. Each timer tick polls that flag and then reports success
 * or failure, restores the cursor and turns drive polling back on.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Timers;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using QuateLix.Utilities;
using QuateLix.Utilities.IO;
using QuateLix.Pridetec;
using QuateLix.Model;
using QuateLix.Gartelix;
using System.Threading;

namespace QuateLix.Panels
{
 /// <summary>
 /// Summary description for EraseDriveTabPanel.
 /// </summary>
 public class EraseDriveSubPanel1 : BaseSubPanel
 {
  private Control _activeForm;
  private System.Diagnostics.Process _eraseDriveProcess;
  private Cursor _oldCursor;
  private TimeSpan _ts;
  /// <summary>
  /// Static, so every instance shares it; the worker thread writes it and the timer reads it. It
  /// stays -1 unless the Exited handler stores an exit code, and any non-zero value is reported as
  /// a failure.
  /// </summary>
  private static int _threadStatus = 0;
  /// <summary>
  /// True means no erase is running. The click handler accepts a new erase only while this is true,
  /// and the timer stops as soon as it becomes true.
  /// </summary>
  private static bool _formatComplete = true;
  /// <summary>
  /// A public delegate field rather than an event, so outside code can also assign or invoke it
  /// directly.
  /// </summary>
  public EventHandler<EraseDriveUpdateEventArgs> RaiseEraseDriveUpdateEvent;

  private Controls.HeaderLabel lblEraseDrive;
  private Controls.BodyTextLabel lblYouWillLoseData;
  private Controls.ThemedCheckBox chkIUnderstand;
  private Controls.SecondaryButton btnEraseDriveData;
  private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
  private System.Windows.Forms.Timer timer1;
  private FlowLayoutPanel flowLayoutPanel2;
  private PictureBox pictureBox1;
  private Label lblWarning;
  private System.ComponentModel.IContainer components;

  public EraseDriveSubPanel1() :
   base("SETTINGS_INFO_URL_FP_SETS4F", "SETTINGS_INFO_TOPIC_FP_SETS4F")
  {
   //
   // Required for Windows Form Designer support
   //
   InitializeComponent();
   lblEraseDrive.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_ERASEDRIVE");
   lblWarning.Text = LocaleMgr.LookupStringResource("GENERIC_LABEL_WARNING");
   lblYouWillLoseData.Text = LocaleMgr.LookupStringResource("GENERIC_LABEL_ERASEWARNINGBLURB");   
   chkIUnderstand.Text = LocaleMgr.LookupStringResource("SETTINGS_CHECKBOX_IUNDERSTAND");
   btnEraseDriveData.Text = LocaleMgr.LookupStringResource("SETTINGS_BUTTON_ERASEDRIVECOMPLETELY");
   timer1.Enabled = false;
   // Resets the shared static flag, so creating a new panel also clears the state left by any
   // earlier instance.
   _formatComplete = true;

   this.lblWarning.Font = FontMgr.RetrieveFont("Header-Standard");
  }

  private void ElapsedTimeEvent(object sender, ElapsedEventArgs e)
  {
   TimeSpan ts = new TimeSpan(0, 0, 1);
   _ts = _ts.Subtract(ts);
   SendEraseStatus(LocaleMgr.LookupStringResource("GENERIC_NOTIFICATION_ERASINGDRIVE",_ts.ToString()),
    0, false);
  }

  protected override void OnLoad(EventArgs e)
  {
   base.OnLoad(e);

   // The button starts disabled and is enabled only through the checkbox handler below.
   this.btnEraseDriveData.Enabled = false;
  }

  private void chkIUnderstand_CheckedChanged(object sender, EventArgs e)
  {
   btnEraseDriveData.Enabled = this.chkIUnderstand.Checked;
  }

  private void btnEraseDriveData_Click(object sender, EventArgs e)
  {
   try
   {
    // With no drive selected, or with an erase still running, the click does nothing.
    if (_selectedDrive != null && _formatComplete)
    {
     // Search up parent list to main form
     Control parent = this.Parent;
     // Walks up the Parent chain until the type is exactly TabbedPanel; a subclass does not match.
     // If no ancestor matches, parent becomes null and the resulting exception is handled by the
     // catch below.
     while (true)
     {
      if (parent.GetType() == typeof(Controls.TabbedPanel))
      {
       _activeForm = parent;
       break;
      }

      parent = parent.Parent;
     }

     // The cursor is saved here so the timer handler or the failure paths can restore it.
     _oldCursor = _activeForm.Cursor;
     _activeForm.Cursor = Cursors.WaitCursor;

     // Counts down from 00:00:59, the same 59 seconds that PerformDriveFormat waits before killing
     // the process. After the first tick the status shows 00:00:58.
     _ts = new TimeSpan(0, 0, 59);
     timer1.Interval = 1 * 1000;
     timer1.Start();
     SendEraseStatus(LocaleMgr.LookupStringResource("GENERIC_NOTIFICATION_ERASINGDRIVE", _ts.ToString()), 0, false);

     // Drive polling is switched off and the main window is told an erase is starting, both before
     // the volume is locked. Every exit path reverses both.
     PridetecServer.IsDrivePollingDisabled = true;
     SendEraseDriveStatusMessage(true);

     SafeHandle volumeHandle;
     char exclusiveDriveId = _selectedDrive.DriveLetter;
     volumeHandle = IOWrapper.LockAndDismountVolume(exclusiveDriveId);
     // A null or invalid handle means the lock or dismount failed, so the else branch undoes the
     // setup instead of formatting.
     if (volumeHandle != null && !volumeHandle.IsInvalid)
     {
      FormatDriveData driveData;
      Thread formatThread = new Thread(new ParameterizedThreadStart(this.PerformDriveFormat));
      driveData = new FormatDriveData(_selectedDrive.DeviceUniqueIdTrimmed, _selectedDrive.ToShortString());

      //Free the exclusive drive resources, and give the 
      //volume a chance to completely dismount.
      volumeHandle.Close();
      // Cleared before the one-second sleep and the thread start, so no timer tick can see the
      // earlier true value and end the countdown early.
      _formatComplete = false;
      Thread.Sleep(1000);

      formatThread.Start(driveData);
     }
     else
     {

      // Undoes the setup done above: stops the timer, restores the cursor, notifies the main
      // window and re-enables polling.
      ApplicationLog.Instance.LogEvent("Unable to unmount drive: " + _selectedDrive.DeviceUniqueIdTrimmed);

      // Notify pump that erase failed.
      SendEraseStatus(LocaleMgr.LookupStringResource("GENERIC_ERROR_ERASEDRIVE"),
       0, true);
      timer1.Stop();
      _activeForm.Cursor = _oldCursor;
      SendEraseDriveStatusMessage(false);
      PridetecServer.IsDrivePollingDisabled = false;
      //Disable the buttons to force a new "I understand"
      chkIUnderstand.Checked = false;
     }
    }
   }
   catch (Exception err)
   {
    // Form.ActiveForm is used because _activeForm may not have been set when the exception was
    // thrown.
    Form activeForm = Form.ActiveForm; //save this locally in case _activeForm changes
    ApplicationLog.Instance.LogEvent(err);

    // Notify pump that erase failed.
    SendEraseStatus(LocaleMgr.LookupStringResource("GENERIC_ERROR_ERASEDRIVE"),
     0, true);
    timer1.Stop();
    if (activeForm != null)
    {
     activeForm.Cursor = _oldCursor;
    }
    SendEraseDriveStatusMessage(false);
    PridetecServer.IsDrivePollingDisabled = false;
    //Disable the buttons to force a new "I understand"
    chkIUnderstand.Checked = false;
   }
  }

  /// <summary>
  /// Runs on the worker thread. It blocks for up to 59 seconds and sets _formatComplete on every
  /// path, so the timer always stops eventually.
  /// </summary>
  private void PerformDriveFormat(object driveData)
  {
   FormatDriveData fDriveData = (FormatDriveData)driveData;
   // Marks the erase as failed until EraseDriveExe_Exited replaces this with the real exit code.
   _threadStatus = -1;

   try
   {
    string startupPath = Program.ApplicationStartupPath;
    _eraseDriveProcess = new System.Diagnostics.Process();
    _eraseDriveProcess.StartInfo.WorkingDirectory = startupPath;
    _eraseDriveProcess.StartInfo.FileName = "EraseDrive.exe";
    // The process receives the device id and the volume name, separated by one space.
    _eraseDriveProcess.StartInfo.Arguments = fDriveData.DeviceUniqueId + " " +
             fDriveData.VolumeName;
    _eraseDriveProcess.StartInfo.CreateNoWindow = true;
    // Without EnableRaisingEvents the Exited handler would never run, and _threadStatus would stay
    // -1.
    _eraseDriveProcess.EnableRaisingEvents = true;
    _eraseDriveProcess.Exited += new EventHandler(this.EraseDriveExe_Exited);
    _eraseDriveProcess.Start();

    // The process is killed only when it is still running after 59 seconds and nothing has marked
    // the erase complete.
    if (!_eraseDriveProcess.WaitForExit(59000) && !_formatComplete)
    {
     ApplicationLog.Instance.LogEvent("Erase drive process timed out.");
     _eraseDriveProcess.Kill();
    }
   }
   catch (Exception e)
   {
    string progPath = string.Format("Erase drive path: {0}\\{1}",
     _eraseDriveProcess.StartInfo.WorkingDirectory,
     _eraseDriveProcess.StartInfo.FileName);
    ApplicationLog.Instance.LogEvent(progPath);
    ApplicationLog.Instance.LogEvent(e);
   }
   // Set even after an exception, so the timer ends the countdown and reports the -1 status as a
   // failure.
   _formatComplete = true;
  }

  private void EraseDriveExe_Exited(object sender, EventArgs e)
  {
   ApplicationLog.Instance.LogEvent("Erase drive complete. Exit code: " + _eraseDriveProcess.ExitCode.ToString());
   // An exit code of 0 is the only value the timer reports as success.
   _threadStatus = _eraseDriveProcess.ExitCode;
   _formatComplete = true;
  }

  private void EraseDriveSubPanel1_VisibleChanged(object sender, EventArgs e)
  {
   if (this.Visible)
   {
    SendPanelStatus(LocaleMgr.LookupStringResource("SETTINGS_NOTIFICATION_ADVANCEDDRIVESETTINGS_ERASE"),
       false);
    // Unchecking the box each time the panel is shown disables the button again through the
    // CheckedChanged handler.
    chkIUnderstand.Checked = false;
   }

  }

  private void timer1_Tick(object sender, System.EventArgs e)
  {
   TimeSpan ts = new TimeSpan(0, 0, 1);
   _ts = _ts.Subtract(ts);
   // Both branches decrement _ts first, so the displayed time drops by one second per tick, for
   // example 00:00:57 to 00:00:56.
   if (_formatComplete)
   {
    timer1.Stop();
    chkIUnderstand.Checked = false;
    if (_threadStatus == 0)
    {
     // 100 is sent as the progress value on success; every other call in this class sends 0.
     SendEraseStatus(LocaleMgr.LookupStringResource("GENERIC_NOTIFICATION_DRIVEISERASED"), 100, false);
    }
    else
    {
     ApplicationLog.Instance.LogEvent("Erase drive failed: " + _threadStatus.ToString());
     SendEraseStatus(LocaleMgr.LookupStringResource("GENERIC_ERROR_ERASEDRIVE"), 0, true);
    }
    if (_activeForm != null)
    {
     _activeForm.Cursor = _oldCursor;
    }
    SendEraseDriveStatusMessage(false);
    PridetecServer.IsDrivePollingDisabled = false;
   }
   else
   {
    SendEraseStatus(LocaleMgr.LookupStringResource("GENERIC_NOTIFICATION_ERASINGDRIVE", _ts.ToString()), 0, false);
   }
  }

  private void SendEraseStatus(string message, int updateInterval, bool isError)
  {
   EraseDriveUpdateEventArgs eraseStatus = new EraseDriveUpdateEventArgs(message, updateInterval, isError);

   OnRaiseEraseDriveUpdateEvent(eraseStatus);
  }

  protected virtual void OnRaiseEraseDriveUpdateEvent(EraseDriveUpdateEventArgs e)
  {
   // The delegate is copied to a local first, so a subscriber removed between the null check and
   // the call cannot cause a null invocation.
   EventHandler<EraseDriveUpdateEventArgs> handler = this.RaiseEraseDriveUpdateEvent;

   // Event will be null if there are no subscribers
   if (handler != null)
   {
    handler(this, e);
   }
  }

  private void SendEraseDriveStatusMessage(bool erasing)
  {
   // The message goes only to a top-level window titled "QuateLix"; if there is none, nothing is
   // sent. The wParam carries 1 when an erase starts and 0 when it ends.
   IntPtr hwnd = WinApi.FindWindow(null, "QuateLix");
   if (hwnd != IntPtr.Zero)
   {
    IntPtr sendData = new IntPtr(erasing ? 1 : 0);
    WinApi.SendMessage(hwnd, 32779, sendData, IntPtr.Zero);
   }
  }


  /// <summary>
  /// Clean up any resources being used.
  /// </summary>
  protected override void Dispose(bool disposing)
  {
   if (disposing)
   {
    if (components != null)
    {
     components.Dispose();
    }
   }
   base.Dispose(disposing);
  }

  #region Component Designer generated code
  /// <summary>
  /// Required method for Designer support - do not modify
  /// the contents of this method with the code editor.
  /// </summary>
  private void InitializeComponent()
  {
            this.components = new System.ComponentModel.Container();
            this.lblEraseDrive = new QuateLix.Controls.HeaderLabel();
            this.lblYouWillLoseData = new QuateLix.Controls.BodyTextLabel();
            this.chkIUnderstand = new QuateLix.Controls.ThemedCheckBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lblWarning = new System.Windows.Forms.Label();
            this.btnEraseDriveData = new QuateLix.Controls.SecondaryButton();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.flowLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // lblEraseDrive
            // 
            this.lblEraseDrive.AutoSize = true;
            this.lblEraseDrive.Location = new System.Drawing.Point(0, 0);
            this.lblEraseDrive.Margin = new System.Windows.Forms.Padding(0, 0, 3, 15);
            this.lblEraseDrive.Name = "lblEraseDrive";
            this.lblEraseDrive.Size = new System.Drawing.Size(90, 16);
            this.lblEraseDrive.TabIndex = 0;
            this.lblEraseDrive.Text = "Erase Drive";
            // 
            // lblYouWillLoseData
            // 
            this.lblYouWillLoseData.AutoSize = true;
            this.lblYouWillLoseData.Location = new System.Drawing.Point(0, 63);
            this.lblYouWillLoseData.Margin = new System.Windows.Forms.Padding(0, 0, 3, 13);
            this.lblYouWillLoseData.MaximumSize = new System.Drawing.Size(206, 0);
            this.lblYouWillLoseData.Name = "lblYouWillLoseData";
            this.lblYouWillLoseData.Size = new System.Drawing.Size(192, 30);
            this.lblYouWillLoseData.TabIndex = 1;
            this.lblYouWillLoseData.Text = "Clicking Erase Drive permanently erases all the data on your drive.";            
            //             
            // chkIUnderstand
            // 
            this.chkIUnderstand.AutoSize = true;
            this.chkIUnderstand.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.chkIUnderstand.Location = new System.Drawing.Point(0, 109);
            this.chkIUnderstand.Margin = new System.Windows.Forms.Padding(0, 3, 3, 16);
            this.chkIUnderstand.MaximumSize = new System.Drawing.Size(216,0);
            this.chkIUnderstand.MultiLine = true;
            this.chkIUnderstand.Name = "chkIUnderstand";
            this.chkIUnderstand.Size = new System.Drawing.Size(93, 14);
            this.chkIUnderstand.TabIndex = 2;
            this.chkIUnderstand.Text = "I understand.";
            this.chkIUnderstand.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.chkIUnderstand.UseVisualStyleBackColor = false;
            this.chkIUnderstand.CheckedChanged += new System.EventHandler(this.chkIUnderstand_CheckedChanged);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel1.Controls.Add(this.lblEraseDrive);
            this.flowLayoutPanel1.Controls.Add(this.flowLayoutPanel2);
            this.flowLayoutPanel1.Controls.Add(this.lblYouWillLoseData);
            this.flowLayoutPanel1.Controls.Add(this.chkIUnderstand);
            this.flowLayoutPanel1.Controls.Add(this.btnEraseDriveData);
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;            
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0,0,3,3);            
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(218, 289);
            this.flowLayoutPanel1.TabIndex = 5;
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.Controls.Add(this.pictureBox1);
            this.flowLayoutPanel2.Controls.Add(this.lblWarning);
            this.flowLayoutPanel2.Location = new System.Drawing.Point(0, 34);
            this.flowLayoutPanel2.Margin = new System.Windows.Forms.Padding(0, 3, 4, 4);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(200, 25);
            this.flowLayoutPanel2.TabIndex = 5;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::QuateLix.Properties.Resources.warning;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(28, 25);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // lblWarning
            // 
            this.lblWarning.AutoSize = true;
            this.lblWarning.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblWarning.ForeColor = System.Drawing.Color.FromArgb(193, 39, 45);
            this.lblWarning.Location = new System.Drawing.Point(34, 4);
            this.lblWarning.Margin = new System.Windows.Forms.Padding(6, 4, 3, 0);
            this.lblWarning.Name = "lblWarning";
            this.lblWarning.Size = new System.Drawing.Size(66, 18);
            this.lblWarning.TabIndex = 1;
            this.lblWarning.Text = "Warning";            
            // 
            // btnEraseDriveData
            // 
            this.btnEraseDriveData.Location = new System.Drawing.Point(0, 142);
            this.btnEraseDriveData.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.btnEraseDriveData.Name = "btnEraseDriveData";
            this.btnEraseDriveData.Size = new System.Drawing.Size(170, 32);
            this.btnEraseDriveData.TabIndex = 3;
            this.btnEraseDriveData.Text = "Erase Drive Data";
            this.btnEraseDriveData.Click += new System.EventHandler(this.btnEraseDriveData_Click);
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // EraseDriveSubPanel1
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "EraseDriveSubPanel1";
            this.Size = new System.Drawing.Size(450, 500);
            this.VisibleChanged += new System.EventHandler(this.EraseDriveSubPanel1_VisibleChanged);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }

  #endregion
 }
}
