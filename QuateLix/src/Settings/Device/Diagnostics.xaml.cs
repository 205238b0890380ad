/*
 * Drives a settings page that runs diagnostics on the selected ValraVex drive: an immediate SMART
 * status check, a quick drive test and a complete drive test. The click handlers start or cancel a
 * test and then feed a first progress update into UpdateProgress. After that, progress arrives
 * through the static DiagnosticOperationStatusEvent once Initialize has subscribed to it.
 * UpdateProgress, the IsCanceled setter and the SelectedDrive setter all write the same Enabled
 * and Cancel flags and the shared SettingsNotification. The Enabled getters also check whether the
 * drive is busy, so a button stays off while any test runs unless it is acting as that test's
 * Cancel button.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using WDDM;
using WDLocale;
using QuateLix.Controls;
using WDUtilities;

namespace QuateLix.Settings.Device
{
   /// <summary>
   /// Interaction logic for Diagnostics.xaml
   /// </summary>
   public partial class Diagnostics : UserControl, INotifyPropertyChanged, IDisposable
   {
      #region Properties
      /// <summary>
      /// The Enabled getters read DiagnosticsInProcess from this drive, so a button's state depends
      /// on the drive as well as on its stored flag.
      /// </summary>
      ValraVex _selectedDrive = null;
      protected bool _isCanceled;
      SettingsNotification _information = null;
      bool _isQuickSMARTStatusEnabled = false;
      bool _isQuickDriveTestEnabled = false;
      bool _isCompleteDriveTestEnabled = false;
      /// <summary>
      /// Chooses whether UpdateProgress shows the quick-test or the complete-test pass/fail text;
      /// the click handlers set it before starting or cancelling.
      /// </summary>
      bool _isPerformingQuickDriveTest = false;
      bool _isQuickDriveTestCancel = false;
      bool _isCompleteDriveTestCancel = false;
      /// <summary>
      /// Button captions, switched between the test name and Cancel by the IsQuickDriveTestCancel
      /// and IsCompleteDriveTestCancel setters.
      /// </summary>
      string _quickDriveTestText;
      string _completeDriveTestText;
      #endregion
      #region INotifyPropertyChanged

      public event PropertyChangedEventHandler PropertyChanged;
      #endregion
      #region public properties
      /// <summary>
      /// The SelectedDrive property allows the user to set the disk or selected drive
      /// for this setting page.
      /// </summary>
      /// 
      public ValraVex SelectedDrive
      {
         get { return this._selectedDrive; }
         // When a drive is assigned while a diagnostic is already running on it, restores the
         // matching button state so the page can show and cancel that test.
         set
         {
            this._selectedDrive = value;
            if (null != this._selectedDrive)
            {
               // Nothing is changed for an idle drive; the flags keep whatever values they had
               // before.
               if (this.SelectedDrive.DiagnosticsInProcess == true)
               {
                  switch (this.SelectedDrive.Op)
                  {
                     // For short_test only the cancel state is cleared: no button becomes Cancel
                     // and no progress is posted.
                     case SelfTestCodes.short_test:
                        {
                           IsCanceled = false;
                        }
                        break;
                     // Turns the complete-test button into Cancel, turns off the other two buttons
                     // and posts an initial progress update.
                     case SelfTestCodes.extended_test:
                        {
                           _isPerformingQuickDriveTest = false;
                           IsCanceled = false;
                           IsCompleteDriveTestCancel = true;
                           IsQuickSMARTStatusEnabled = false;
                           IsQuickDriveTestEnabled = false;

                           DiagnosticStatusEventArgs eventParams = new DiagnosticStatusEventArgs(this.SelectedDrive.DeviceUniqueId, DiagnosticOperations.ExtendedTest, "");
                           UpdateProgress(this, eventParams);
                        }
                        break;
                     // The captive short test is treated as a quick drive test: the quick button
                     // becomes Cancel and the other two are turned off.
                     case SelfTestCodes.shorttest_captive:
                        {
                           _isPerformingQuickDriveTest = true;
                           IsCanceled = false;
                           IsQuickDriveTestCancel = true;
                           IsQuickSMARTStatusEnabled = false;
                           IsCompleteDriveTestEnabled = false;

                           DiagnosticStatusEventArgs eventParams = new DiagnosticStatusEventArgs(this.SelectedDrive.DeviceUniqueId, DiagnosticOperations.ShortTestCaptive, "");
                           UpdateProgress(this, eventParams);
                        }
                        break;
                     default:
                        break;
                  }
               }
            }            
         }
      }
      #endregion
      /// <summary>
      /// Starts with all three buttons enabled and neither in Cancel mode, which also sets both
      /// captions through the Cancel setters.
      /// </summary>
      public Diagnostics()
      {
         this.InitializeComponent();
         IsQuickSMARTStatusEnabled = true;
         IsQuickDriveTestEnabled = true;
         IsCompleteDriveTestEnabled = true;
         IsQuickDriveTestCancel = false;
         IsCompleteDriveTestCancel = false;
      }
      /// <summary>
      /// Subscribes to the static status event. Each call adds one more subscription, so every call
      /// needs a matching Dispose or progress is handled twice.
      /// </summary>
      public void Initialize()
      {
         ValraVex.DiagnosticOperationStatusEvent += UpdateProgress;
         IsQuickSMARTStatusEnabled = true;
         IsQuickDriveTestEnabled = true;
         IsCompleteDriveTestEnabled = true;
         IsQuickDriveTestCancel = false;
         IsCompleteDriveTestCancel = false;
      }
      /// <summary>
      /// Removes the static event subscription. Without this, the static event keeps referring to
      /// this control and keeps calling it.
      /// </summary>
      public void Dispose()
      {
         ValraVex.DiagnosticOperationStatusEvent -= UpdateProgress;
      }
      
      public bool IsOnBoarding { get; set; }
      /// <summary>
      /// Builds the running-test text from a localized format with the percentage as argument.
      /// During a quick test the quick button is still enabled as Cancel, so the quick text is
      /// picked; during a complete test it is off, so the complete text is picked.
      /// </summary>
      string GetTimeRemaining(ValraVex drive, int percentComplete)
      {
         string msg = string.Empty;

         if (IsQuickDriveTestEnabled)
         {
            msg = string.Format(LocaleMgr.Instance.LookupString(@"SETTINGS_NOTIFICATION_RUNNINGQUICKDRIVETEST"), percentComplete);
         }
         else
         {
            msg = string.Format(LocaleMgr.Instance.LookupString(@"SETTINGS_NOTIFICATION_RUNNINGCOMPLETEDRIVETEST"), percentComplete);
         }

         // Turns a doubled percent sign in the formatted text into a single one.
         return msg.Replace("%%", @"%"); // be aware localization may mess up when it has lots of %%
      }

      /// <summary>
      /// IsCanceled, IsQuickDriveTestCanceled, IsCompleteDriveTestCanceled all managed by Start/Cancel button of each test Start
      /// </summary>
      protected bool IsCanceled // the other two sibling flags as well
      {
         get { return this._isCanceled; }
         // Setting true collapses both progress indicators, clears both Cancel modes and
         // re-enables all buttons. The getters still keep the buttons off until the drive stops
         // reporting DiagnosticsInProcess.
         set
         {
            _isCanceled = value;
            if (true == _isCanceled)
            {
               Information.ProgressBarVisiblity = Visibility.Collapsed;
               Information.BarberPoleVisiblity = Visibility.Collapsed;
               IsCompleteDriveTestCancel = false;
               IsQuickDriveTestCancel = false;
               IsQuickSMARTStatusEnabled = true;
               IsQuickDriveTestEnabled = true;
               IsCompleteDriveTestEnabled = true;
            }
         }
      }

      /// <summary>
      /// Handles both events raised by the drive and calls made directly by this page.
      /// </summary>
      void UpdateProgress(object sender, DiagnosticStatusEventArgs e)
      {
         // Ignores updates when no drive is selected, when this page is not visible, or when the
         // update comes from another device.
         if (null != SelectedDrive && (Visibility.Visible == Visibility) && e.DeviceUniqueId.Equals(SelectedDrive.DeviceUniqueId))
         {
            // While a test is not cancelled, every update shows the progress bar and percentage
            // before checking for an error or completion.
            if (!IsCanceled)
            {
               Information.ProgressBarVisiblity = Visibility.Visible;
               Information.BarberPoleVisiblity = Visibility.Visible;
               Information.Notification = GetTimeRemaining(SelectedDrive, e.PercentComplete);
               // ProgressBarMaximum is 100, so a PercentComplete of 40 fills 40% of the bar.
               Information.ProgressBarValue = (long)e.PercentComplete;
               Information.NotificationForground = NotificationInformation.TextBrush;
               if (e.HasErrors == true)
               {
                  // This flag is set by the click handlers and by SelectedDrive for a test that is
                  // already running.
                  string text = _isPerformingQuickDriveTest ? @"SETTINGS_NOTIFICATION_QUICKDRIVETESTFAILED" : @"SETTINGS_NOTIFICATION_COMPLETEDRIVETESTFAILED";
                  IsQuickSMARTStatusEnabled = true;
                  IsQuickDriveTestEnabled = true;
                  IsCompleteDriveTestEnabled = true;
                  IsCompleteDriveTestCancel = false;
                  IsQuickDriveTestCancel = false;
                  Information.ProgressBarVisiblity = Visibility.Collapsed;
                  Information.BarberPoleVisiblity = Visibility.Collapsed;
                  Information.NotificationForground = NotificationInformation.WarningBrush;
                  Information.Notification = LocaleMgr.Instance.LookupString(text);
                  Information.ProgressBarValue = 0;
                  // Zeroes the percentage on the event arguments themselves as well as on the bar.
                  e.PercentComplete = 0;
               }
               else if (e.PercentComplete >= 100)
               {
                  string text = _isPerformingQuickDriveTest ? @"SETTINGS_NOTIFICATION_QUICKDRIVETESTPASSED" : @"SETTINGS_NOTIFICATION_COMPLETEDRIVETESTPASSED";
                  IsQuickSMARTStatusEnabled = true;
                  IsQuickDriveTestEnabled = true;
                  IsCompleteDriveTestEnabled = true;
                  IsCompleteDriveTestCancel = false;
                  IsQuickDriveTestCancel = false;
                  Information.NotificationForground = NotificationInformation.TextBrush;
                  Information.ProgressBarVisiblity = Visibility.Collapsed;
                  Information.BarberPoleVisiblity = Visibility.Collapsed;
                  Information.Notification = LocaleMgr.Instance.LookupString(text);
               }
            }
            else if (e.HasErrors || e.PercentComplete >= 100)
            {
               IsQuickSMARTStatusEnabled = true;
               IsQuickDriveTestEnabled = true;
               IsCompleteDriveTestEnabled = true;
               IsCompleteDriveTestCancel = false;
               IsQuickDriveTestCancel = false;
               Information.ProgressBarVisiblity = Visibility.Collapsed;
               Information.BarberPoleVisiblity = Visibility.Collapsed;
               // CanceledKey is set by the cancel branches and cleared by the SMART check, which
               // falls back to the page's default text.
               Information.Notification = LocaleMgr.Instance.LookupString(string.IsNullOrEmpty(CanceledKey) ? "SETTINGS_NOTIFICATION_ADVANCEDDRIVESETTINGS_DIAGNOSTICS" : CanceledKey);
               Information.NotificationForground = NotificationInformation.TextBrush;
            }
         }
      }
      #region propertychanged event handling
      /// <summary>
      /// Copies the delegate into a local before testing it, so a handler removed between the check
      /// and the call cannot cause a null call.
      /// </summary>
      protected void OnPropertyChanged(string name)
      {
         PropertyChangedEventHandler handler = PropertyChanged;
         if (null != handler)
         {
            handler(this, new PropertyChangedEventArgs(name));
         }
      }
      #endregion
      #region IPageItem Members

      public SettingsNotification Information
      {
         get { return this._information; }
         // Assigning the notification resets it to this page's idle state: indicators hidden,
         // default text and help topic, and the bar at 100 of 100.
         set
         {
            this._information = value;
            Information.ProgressBarVisiblity = Visibility.Collapsed;
            Information.BarberPoleVisiblity = Visibility.Collapsed;
            Information.NotificationForground = NotificationInformation.TextBrush;
            Information.Notification = LocaleMgr.Instance.LookupString("SETTINGS_NOTIFICATION_ADVANCEDDRIVESETTINGS_DIAGNOSTICS");
            Information.HelpSource = "SETTINGS_INFO_URL_FP_SETS4D";
            Information.ProgressBarMaximum = 100;
            Information.ProgressBarValue = 100;
         }
      }
      public bool IsQuickSMARTStatusEnabled
      {
         // Turned off while any diagnostic runs on the drive, whatever the stored flag says.
         get { return this._isQuickSMARTStatusEnabled && !SelectedDrive.DiagnosticsInProcess; }
         set
         {
            this._isQuickSMARTStatusEnabled = value;
            OnPropertyChanged("IsQuickSMARTStatusEnabled");
         }
      }

      public bool IsQuickDriveTestEnabled
      {
         // Stays on during a running test only while it acts as that test's Cancel button; the
         // complete-test getter below follows the same rule.
         get { return this._isQuickDriveTestEnabled && (!SelectedDrive.DiagnosticsInProcess || IsQuickDriveTestCancel); }
         set
         {
            this._isQuickDriveTestEnabled = value;
            OnPropertyChanged("IsQuickDriveTestEnabled");
         }
      }

      public bool IsCompleteDriveTestEnabled
      {
         get { return this._isCompleteDriveTestEnabled && (!SelectedDrive.DiagnosticsInProcess || IsCompleteDriveTestCancel); }
         set
         {
            this._isCompleteDriveTestEnabled = value;
            OnPropertyChanged("IsCompleteDriveTestEnabled");
         }
      }

      public bool IsQuickDriveTestCancel
      {
         get { return this._isQuickDriveTestCancel; }
         // Also swaps the button caption between Cancel and the test name, so this flag and
         // QuickDriveTestText always change together.
         set
         {
            this._isQuickDriveTestCancel = value;
            OnPropertyChanged("IsQuickDriveTestCancel");
            if (IsQuickDriveTestCancel)
               QuickDriveTestText = LocaleMgr.Instance.LookupString("GENERIC_BUTTON_CANCEL");
            else QuickDriveTestText = LocaleMgr.Instance.LookupString("SETTINGS_BUTTON_QUICKDRIVETEST");
         }
      }

      public bool IsCompleteDriveTestCancel
      {
         get { return this._isCompleteDriveTestCancel; }
         set
         {
            this._isCompleteDriveTestCancel = value;
            OnPropertyChanged("IsCompleteDriveTestCancel");
            if (IsCompleteDriveTestCancel)
               CompleteDriveTestText = LocaleMgr.Instance.LookupString("GENERIC_BUTTON_CANCEL");
            else CompleteDriveTestText = LocaleMgr.Instance.LookupString("SETTINGS_BUTTON_COMPLETEDRIVETEST");
         }
      }

      public string QuickDriveTestText
      {
         get { return this._quickDriveTestText; }
         set
         {
            this._quickDriveTestText = value;
            OnPropertyChanged("QuickDriveTestText");
         }
      }
      public string CompleteDriveTestText
      {
         get { return this._completeDriveTestText; }
         set
         {
            this._completeDriveTestText = value;
            OnPropertyChanged("CompleteDriveTestText");
         }
      }
      #endregion

      #region UI EventHandlers
      /// <summary>
      /// Runs the SMART status check only when no test is in progress. It reads the result at once
      /// and shows pass or fail text with no progress bar.
      /// </summary>
      private void OnQuickSMARTStatusClick(object sender, RoutedEventArgs e)
      {
         if (!SelectedDrive.DiagnosticsInProcess)
         {
            // Clears any earlier cancel message and cancelled state so later updates are not read
            // as a cancelled test.
            CanceledKey = string.Empty;
            IsCanceled = false;
            if (SelectedDrive.QuickSMARTStatus)
            {
               Information.NotificationForground = NotificationInformation.TextBrush;
               Information.Notification = LocaleMgr.Instance.LookupString("SETTINGS_NOTIFICATION_QUICKSMARTSTATUSPASSED"); //"Quick SMART Status Test Passed";
            }
            else
            {
               Information.NotificationForground = NotificationInformation.WarningBrush;
               Information.Notification = LocaleMgr.Instance.LookupString("SETTINGS_NOTIFICATION_QUICKSMARTSTATUSFAILED"); //"Quick SMART Status Test Failed";
            }
         }
      }

      /// <summary>
      /// Localization key for the message shown when a cancelled test reports its final update;
      /// empty means use the default text.
      /// </summary>
      string CanceledKey { get; set; }

      /// <summary>
      /// The same button starts or cancels, depending on IsQuickDriveTestCancel.
      /// </summary>
      private void OnQuickDriveTestClick(object sender, RoutedEventArgs e)
      {
         _isPerformingQuickDriveTest = true;
         if (IsQuickDriveTestCancel)
         {
            // IsCanceled is set before the drive is told to cancel, so any update that arrives
            // meanwhile goes to the cancelled branch of UpdateProgress.
            IsCanceled = true;
            SelectedDrive.CancelDiagnostic();
            IsQuickDriveTestCancel = false;
            Information.Notification = LocaleMgr.Instance.LookupString("SETTINGS_NOTIFICATION_QUICKDRIVETESTCANCELING");
            CanceledKey = "SETTINGS_NOTIFICATION_QUICKDRIVETESTCANCELED";
            Information.NotificationForground = NotificationInformation.TextBrush;
         }
         else
         {
            // Sets ElapsedTestTime to 4 minutes for the quick test; the complete test uses 4
            // hours.
            SelectedDrive.ElapsedTestTime = new TimeSpan(0, 4, 0);
            // The UI changes only if the drive accepts the start request; if it refuses, the
            // buttons stay as they were.
            if (SelectedDrive.PerformQuickDriveTest())
            {
               IsCanceled = false;
               IsQuickDriveTestCancel = true;
               IsQuickSMARTStatusEnabled = false;
               IsCompleteDriveTestEnabled = false;
               DiagnosticStatusEventArgs eventParams = new DiagnosticStatusEventArgs(this.SelectedDrive.DeviceUniqueId, DiagnosticOperations.ShortTestCaptive, "start");
               Information.ProgressBarVisiblity = Visibility.Visible;
               Information.BarberPoleVisiblity = Visibility.Visible;
               // Posts a first update with the event arguments' own percentage so the bar appears
               // before the drive reports anything.
               UpdateProgress(this, eventParams);
            }
         }
      }

      /// <summary>
      /// Mirrors OnQuickDriveTestClick for the complete test, using the complete-test flags, keys
      /// and the extended test operation.
      /// </summary>
      private void OnCompleteDriveTestClick(object sender, RoutedEventArgs e)
      {
         _isPerformingQuickDriveTest = false;         
         if (IsCompleteDriveTestCancel)
         {
            IsCanceled = true;
            SelectedDrive.CancelDiagnostic();
            IsCompleteDriveTestCancel = false;
            Information.Notification = LocaleMgr.Instance.LookupString("SETTINGS_NOTIFICATION_COMPLETEDRIVETESTCANCELING");
            CanceledKey = "SETTINGS_NOTIFICATION_COMPLETEDRIVETESTCANCELED";
            Information.NotificationForground = NotificationInformation.TextBrush;
         }
         else
         {
            SelectedDrive.ElapsedTestTime = new TimeSpan(4, 0, 0);
            if (SelectedDrive.PerformCompleteDriveTest())
            {
               IsCanceled = false;
               IsCompleteDriveTestCancel = true;
               IsQuickSMARTStatusEnabled = false;
               IsQuickDriveTestEnabled = false;
               DiagnosticStatusEventArgs eventParams = new DiagnosticStatusEventArgs(this.SelectedDrive.DeviceUniqueId, DiagnosticOperations.ExtendedTest, "start");
               Information.ProgressBarVisiblity = Visibility.Visible;
               Information.BarberPoleVisiblity = Visibility.Visible;
               UpdateProgress(this, eventParams);
            }
         }
      }
      #endregion
   }
}
