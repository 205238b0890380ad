/*
 * Shows a settings landing page with a picture of this computer, a hidden destination-drive
 * picture and two buttons that open advanced software or drive settings in the enclosing
 * TabbedForm. The constructor localizes the texts and sets up the computer picture. The owner
 * later reports the destination device through OnDestinationDeviceChanged, which updates that
 * picture and then assigns SelectedDevice, which decides whether the drive button is enabled. Load
 * moves both buttons below the taller localized blurb.
 */
using System;
using System.Windows.Forms;
using QuateLix.Controls;
using QuateLix.Utilities;
using QuateLix.Pridetec;

namespace QuateLix.Panels
{
    public partial class DriveSettingsPanel2 : GradientPanel
    {
        private ValraVex _selectedDrive;

        public DriveSettingsPanel2()
        {
            InitializeComponent();

            lblSoftwareSettings.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_SOFTWARESETTINGS");
            lblSoftwareBlurb.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_SOFTWARESETTINGSBLURB");
            btnSetupSoftware.Text = LocaleMgr.LookupStringResource("SETTINGS_BUTTON_ADVANCEDSYSTEMSETTINGS");
            lblDriveSettings.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_DRIVESETTINGS");
            lblDriveBlurb.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_DRIVESETTINGSBLURB");
            btnSetupDrive.Text = LocaleMgr.LookupStringResource("SETTINGS_BUTTON_ADVANCEDDRIVESETTINGS");

            // The destination picture stays hidden until OnDestinationDeviceChanged reports a
            // non-null device.
            ApolloDrive.Visible = false;

            CreateEcosystem();
            UpdateLabelFields();
        }

        public ValraVex SelectedDevice
        {
            set
            {
                _selectedDrive = value;
                CreateEcosystem();
                UpdateLabelFields();
                // This runs after UpdateLabelFields so that its stricter test wins: a device whose
                // DriveLetter is '?' leaves the button disabled even though the device is not
                // null.
                btnSetupDrive.Enabled = _selectedDrive != null && !_selectedDrive.DriveLetter.Equals('?');
            }
        }

        internal void OnDestinationDeviceChanged(object sender, DestinationDeviceChangedEventArgs e)
        {
            // When the device is null the picture is only hidden, so its previous text and type
            // remain. It is always disabled, so it shows state rather than taking clicks.
            ApolloDrive.Visible = e.DestinationDevice != null;
            ApolloDrive.Enabled = false;
            if (e.DestinationDevice != null)
            {
                ApolloDrive.Text = e.DestinationDevice.DriveName;
                ApolloDrive.DriveType = e.DestinationDevice.DriveType;
                ApolloDrive.Checked = true;
            }
            // Assigning the property last reruns CreateEcosystem and the button checks for the new
            // device, including null.
            SelectedDevice = e.DestinationDevice;
        }

        private void CreateEcosystem()
        {
            SystemDrive.Picture = ComputerMgr.IsLaptop() ? EcosystemDrive.PictureType.Laptop : EcosystemDrive.PictureType.Desktop;
            SystemDrive.Text = ComputerMgr.ComputerName;
            SystemDrive.Enabled = false;
            SystemDrive.Checked = true;
        }

        private void UpdateLabelFields()
        {
            btnSetupDrive.Enabled = _selectedDrive != null;
        }

        private void btnInfo_Click(object sender, EventArgs e)
        {
            Form parentForm = WindowUtilities.GetParentForm(this);
            DisplayInfoWindow(parentForm, "SETTINGS_INFO_TOPIC_FP_SETS1A", "SETTINGS_INFO_URL_FP_SETS1A");
        }

        public override void DriveVolumeNameChanged(char driveLetter, string volumeName)
        {
        }

        private void DriveSettingsPanel2_Load(object sender, EventArgs e)
        {
            lblDriveBlurb.Invalidate();
            lblSoftwareBlurb.Invalidate();

            // With the designer sizes, the software blurb ends at 180+90=270 and the drive blurb
            // at 180+60=240, so both buttons move to 270+67=337. Longer localized text pushes them
            // lower.
            int buttonTop = Math.Max(lblSoftwareBlurb.Bottom, lblDriveBlurb.Bottom);
            buttonTop += 67;
            btnSetupDrive.Top = buttonTop;
            btnSetupSoftware.Top = buttonTop;
        }

        private void btnSetupSoftware_Click(object sender, EventArgs e)
        {
            Form parentForm = WindowUtilities.GetParentForm(this);
            // Outside a TabbedForm the click does nothing.
            if (parentForm != null && parentForm is TabbedForm)
            {
                ((TabbedForm)parentForm).DisplayPanel(TabbedFormPanel.AdvancedSoftwareSettings);
            }
        }

        private void btnSetupDrive_Click(object sender, EventArgs e)
        {
            Form parentForm = WindowUtilities.GetParentForm(this);
            if (parentForm != null && parentForm is TabbedForm)
            {
                ((TabbedForm)parentForm).DisplayPanel(TabbedFormPanel.AdvancedDriveSettings);
            }
        }

        private void OnScrollWorkArea(object sender, ScrollEventArgs e)
        {
            ScrollWorkArea(e.NewValue);
        }
    }
}
