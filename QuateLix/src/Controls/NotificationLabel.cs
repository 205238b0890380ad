/*
 * A transparent label that, on construction, takes the shared "Text-Notification" font and the
 * shared text colour.
 */
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using QuateLix.Utilities;

namespace QuateLix.Controls
{
  [Designer(typeof(NotificationLabelDesigner))]
  public class NotificationLabel : System.Windows.Forms.Label
  {
    public NotificationLabel()
    {
      InitializeComponent();
    }

    private void InitializeComponent()
    {
      this.Font = QuateLix.Utilities.FontMgr.RetrieveFont("Text-Notification");
      this.BackColor = Color.Transparent;
	  this.ForeColor = Colors.TextColor;
    }
  }
}
