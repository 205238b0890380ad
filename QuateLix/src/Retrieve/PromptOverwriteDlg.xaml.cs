/*
 * Asks what to do with a duplicate file and reports it as a Windows Forms DialogResult that
 * encodes both the choice and whether it holds for all remaining duplicates.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using QuateLix.Dialogs;

namespace QuateLix.Retrieve
{
    /// <summary>
    /// Interaction logic for PromptOverwriteDlg.xaml
    /// </summary>
    public partial class PromptOverwriteDlg : DialogWindow
    {
        public string Blurb { get; set; }
        
        public bool UseChoiceForAllOtherDuplicateFiles { get; set; }

        public DialogResult Result { get; set; }

        public PromptOverwriteDlg()
        {
            InitializeComponent();
        }

        private void OnSkipClicked(object sender, RoutedEventArgs e)
        {
            // Skip becomes Ignore when the choice holds for all remaining duplicates, and No for
            // this file only.
            Result = UseChoiceForAllOtherDuplicateFiles ? System.Windows.Forms.DialogResult.Ignore : System.Windows.Forms.DialogResult.No;
            DialogResult = true;
        }


        private void OnOverwriteClicked(object sender, RoutedEventArgs e)
        {
            // Overwrite becomes OK for all remaining duplicates and Yes for this file only, so a
            // caller has four non-cancel values to handle.
            Result = UseChoiceForAllOtherDuplicateFiles ? System.Windows.Forms.DialogResult.OK : System.Windows.Forms.DialogResult.Yes;
            DialogResult = true;
        }

        private void OnCancelClicked(object sender, RoutedEventArgs e)
        {
            Result = System.Windows.Forms.DialogResult.Cancel;
            // Cancel is the one button that closes with a false window result.
            DialogResult = false;
        }
    }
}
