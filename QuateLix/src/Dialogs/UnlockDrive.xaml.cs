/*
 * Shows the password prompt for one locked drive, tries the typed password against that drive and
 * closes with a dialog result. Once the window has a handle, a message hook watches for device
 * removal and cancels the dialog through the Cancel button when the drive's letter reads '?'.
 * OnApplyTemplate fills in the localized title, prompt and password hint. OnUnlockClicked closes
 * with true on success. After a failed try it either closes with false and sets
 * IsDriveUnlocksExceeded, or shows an error and lets the user try again.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using WDDM;
using WDLocale;
using QuateLix;
using QuateLix.Utilities;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Automation.Peers;
using System.Windows.Interop;
using System.Threading;

namespace QuateLix.Dialogs
{
    /// <summary>
    /// The first step in the procedure to unlock the drive.
    /// </summary>
	public partial class UnlockDrive : DialogWindow
	{
        /// <summary>
        /// Win32 device-change message and its "device removal complete" event code, both checked
        /// in WndProc.
        /// </summary>
        private const int WM_DEVICECHANGE = 0x0219;
        private const int DBT_DEVICEREMOVECOMPLETE = 0x8004;

        private ValraVex _drive;

        public UnlockDrive(ValraVex drive)
        {
            _drive = drive;

            InitializeComponent();
            // Starts false; only OnUnlockClicked sets it to true, when the drive reports its
            // unlock limit reached.
            IsDriveUnlocksExceeded = false;
        }
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // The hook needs the window's HwndSource, which exists only from OnSourceInitialized
            // onward.
            HwndSource source = PresentationSource.FromVisual(this) as HwndSource;
            source.AddHook(new HwndSourceHook(WndProc));

            // When hidden, the checkbox is still read in OnUnlockClicked, so its checked state
            // alone decides storing.
            PART_CheckboxAutoUnlock.Visibility = _drive.SupportsDriveSettings ? Visibility.Visible : Visibility.Collapsed;
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case WM_DEVICECHANGE:
                    int deviceEvent = wParam.ToInt32();
                    switch (deviceEvent)
                    {
                        case DBT_DEVICEREMOVECOMPLETE:
                            // Cancel is invoked through its automation peer, so its Click handling
                            // runs as if the button were pressed.
                            if (_drive.DriveLetter == '?')
                            {
                            Button cancel = FindName("PART_Cancel") as Button;
                            ButtonAutomationPeer butPeer = new ButtonAutomationPeer(cancel);
                            IInvokeProvider invokeProv = butPeer.GetPattern(PatternInterface.Invoke) as IInvokeProvider;
                            invokeProv.Invoke();
                            }
                            break;
                    }
                    break;
            }
            // The message is never marked handled, so normal WPF processing of it continues.
            return IntPtr.Zero;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            Expander expander = FindName("PART_Expander") as Expander;
            expander.Header = LocaleMgr.Instance.LookupString("GENERIC_LABEL_PASSWORDHINT");

            TextBlock title = FindName("PART_Title") as TextBlock;
            title.Text = LocaleMgr.Instance.LookupString("UNLOCK_NOTIFICATION_UNLOCKYOURDRIVE");

            TextBlock but = FindName("PART_Prompt") as TextBlock;
            but.Text = String.Format(LocaleMgr.Instance.LookupString("UNLOCK_LABEL_UNLOCKDRIVE"), _drive.ToShortString());

            TextBlock hint = FindName("PART_Hint") as TextBlock;
            string hintStr = _drive.GetPasswordHint();
            StringBuilder passwordHint = new StringBuilder();
            foreach (char chr in hintStr)
            {
                // Keeps only the characters before the first '\0', so "abc\0\0" shows as "abc".
                if (chr == '\0') //... it is a null terminated string
                    break;

                passwordHint.Append(chr);
            }
            hint.Text = passwordHint.ToString();
            // An empty hint, or one equal to the raw format text, is replaced by the formatted "no
            // saved hint" text in italics.
            if (String.IsNullOrEmpty(hint.Text) || hint.Text.Equals(LocaleMgr.Instance.LookupString("GENERIC_LABEL_NOSAVEDHINT")))
            {
                hint.FontStyle = FontStyles.Italic;

                hint.Text = String.Format(LocaleMgr.Instance.LookupString("GENERIC_LABEL_NOSAVEDHINT"), _drive.ToShortString());
            }
        }

        public bool IsDriveUnlocksExceeded { get; private set; }

        private void OnUnlockClicked(object sender, RoutedEventArgs e)
        {
            TextBlock title = FindName("PART_Title") as TextBlock;
            TextBlock pwdErr = FindName("PART_PasswordError") as TextBlock;
            PasswordBox pwd = FindName("PART_Password") as PasswordBox;

            string password = pwd.Password;

            try
            {
                // Clears any error left from an earlier failed attempt.
                pwdErr.Visibility = Visibility.Hidden;

                SecurityState retState = _drive.UnlockDrive(password);

                if (retState != SecurityState.ON_Unlocked)
                {
                    // Pauses 200 ms before the drive's IsUnlocksExceeded is read.
                    Thread.Sleep(200);

                    if (true == _drive.IsUnlocksExceeded)
                    {
                        // Lets the caller tell "limit reached" apart from a plain cancel or an
                        // exception, which both also give false.
                        IsDriveUnlocksExceeded = true;
                        DialogResult = false;
                        return;
                    }

                    title.Text = LocaleMgr.Instance.LookupString("UNLOCK_NOTIFICATION_PASSWORDINVALID");
                    title.Foreground = FindResource("WarningColorBrush") as System.Windows.Media.SolidColorBrush;

                    pwdErr.Text = LocaleMgr.Instance.LookupString("GENERIC_ERROR_PASSWORDINVALID");
                    pwdErr.Visibility = Visibility.Visible;
                    // Empties the box so the next attempt starts fresh; the dialog stays open.
                    pwd.Password = string.Empty;
                    pwd.Focus();
                    return;
                }

                // A null (indeterminate) or false state skips storing; the password is stored only
                // after a successful unlock.
                if (PART_CheckboxAutoUnlock.IsChecked.HasValue)
                {
                    if (true == PART_CheckboxAutoUnlock.IsChecked.Value)
                    {
                        _drive.StoreEncryptedPassword(password, false);
                    }
                }

                DialogResult = true;
            }
            catch (Exception ex)
            {
                // Any exception is logged and the dialog closes with false, leaving
                // IsDriveUnlocksExceeded false.
                ApplicationLog.Instance.LogEvent(ex);
                DialogResult = false;
            }
        }

        private void OnPasswordTextChanged(object sender, RoutedEventArgs e)
        {
            Button unlock = FindName("PART_Unlock") as Button;
            PasswordBox pwd = e.Source as PasswordBox;

            // Unlock stays enabled only while the box holds at least one character.
            unlock.IsEnabled = (pwd.Password.Length > 0);
        }
	}
}
