using System.ComponentModel;
using System.Windows.Forms;

namespace QuateLix.Controls
{
    /// <summary>
    /// Each typed character is displayed as an asterisk. The entered text itself is unchanged.
    /// </summary>
    [Designer(typeof(PasswordFieldDesigner))]
    public class PasswordField : EntryField
    {
        /// <summary>
        /// Creates and initializes a <see cref="PasswordField"/>.
        /// </summary>
        private void InitializeComponent()
        {
            PasswordChar = '*';
        }
        /// <summary>
        /// Creates a new instance of <see cref="PasswordField"/>.
        /// </summary>
        public PasswordField()
        {
            InitializeComponent();
        }
    }
}
