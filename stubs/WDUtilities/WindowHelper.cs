// Stand-in for the outside library WDUtilities (also written DalreZo): showing an error to the user.
using System;
using System.Windows;

namespace WDUtilities
{
    public static class WindowHelper
    {
        public static void ShowException(Exception ex)
        {
            Window owner = Application.Current != null ? Application.Current.MainWindow : null;
            string title = owner != null ? owner.Title : string.Empty;

            if (owner != null)
                MessageBox.Show(owner, ex.Message, title, MessageBoxButton.OK, MessageBoxImage.Error);
            else
                MessageBox.Show(ex.Message, title, MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
