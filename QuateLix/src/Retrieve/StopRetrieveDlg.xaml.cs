/*
 * Confirmation dialog whose "don't show again" checkbox is bound straight to an application
 * setting, which is written to disk when the dialog closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using WDLocale;
using QuateLix.Dialogs;
using QuateLix.Properties;

namespace QuateLix.Retrieve
{
	/// <summary>
	/// Interaction logic for StopRetrieveDlg.xaml
	/// </summary>
	public partial class StopRetrieveDlg : DialogWindow
	{
		public StopRetrieveDlg()
		{
			InitializeComponent();
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			CheckBox cb = FindName("PART_DontShow") as CheckBox;

			// IsChecked binds two-way by default, so ticking the box writes
			// DontShowStopRetrieveDialog on the shared settings object with no further code.
			Binding bind = new Binding();
			bind.Source = QuateLix.Properties.Settings.Default;
			bind.Path = new PropertyPath("DontShowStopRetrieveDialog");
			cb.SetBinding(CheckBox.IsCheckedProperty, bind);
		}

		/// <summary>
		/// save settings to the properties file upon exiting dialog
		/// </summary>
		/// <param name="e"></param>
		protected override void OnClosed(EventArgs e)
		{
			// Saving here keeps whatever the checkbox wrote, whether the dialog was applied or
			// closed another way.
			QuateLix.Properties.Settings.Default.Save();
			base.OnClosed(e);
		}

		private void OnApply(object sender, RoutedEventArgs e)
		{
			DialogResult = true;
		}
	}
}
