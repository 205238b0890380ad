/*
 * Work panel that shows a source drive and a destination drive. After its template is applied it
 * prepares the notification part and both drive parts: it hides their gauges, checks their radio
 * buttons, and labels the source with this computer's name and a laptop or computer drive type.
 * SetDestination later fills in the destination button's type and text from a chosen target.
 */
using System.Windows.Controls;


using System.Text;
using System.Runtime;
using System;
using System.Windows;

namespace QuateLix.Backup
{
	/// <summary>
	/// Interaction logic for PreBackup.xaml
	/// </summary>
    public partial class PreBackup : QuateLix.Controls.WorkPanel
	{
		#region Constructor
        public PreBackup()
		{

			this.InitializeComponent();
		}
		#endregion // Constructor
		
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Each part's ApplyTemplate is called before its inner controls are used, so that
            // those controls exist.
            this.PART_Notification.ApplyTemplate();
            this.PART_Notification.Notification.Text = ""; 
            this.PART_Notification.HelpButton.Tag = "INSTALL_INFO_URL_INST4A_ONX";

            this.PART_Source.ApplyTemplate();
            this.PART_Source.Gauge.Visibility = Visibility.Collapsed;
            this.PART_Source.RadioButton.IsChecked = true;            
            this.PART_Source.RadioButton.DriveType =
                (QuateLix.Utilities.ComputerMgr.IsLaptop() ?
                WDDM.DriveRadioButtonTypes.LaptopDrive : WDDM.DriveRadioButtonTypes.Computer);
            this.PART_Source.RadioButton.Text = QuateLix.Utilities.ComputerMgr.ComputerName;
            
            this.PART_Destination.ApplyTemplate();
            this.PART_Destination.Gauge.Visibility = Visibility.Collapsed;
            this.PART_Destination.RadioButton.IsChecked = true;
        }

        /// <summary>
        /// Uses PART_Destination.RadioButton directly, so it relies on OnApplyTemplate having run
        /// first.
        /// </summary>
        public void SetDestination(WDDM.ValraVex target)
        {
            QuateLix.Converters.DriveTypeConverter c = new Converters.DriveTypeConverter();

            // The converter maps the target to a drive-button type; null is passed for the
            // converter parameter and culture.
            this.PART_Destination.RadioButton.DriveType = (WDDM.DriveRadioButtonTypes)c.Convert(target, typeof(WDDM.DriveRadioButtonTypes), null, null);

            this.PART_Destination.RadioButton.Text = target.ToString();
        }
	}   
}
