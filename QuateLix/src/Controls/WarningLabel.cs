/*
 * A transparent label that, on construction, takes the shared "Text-Warning" font and the shared
 * warning colour.
 */
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using QuateLix.Utilities;

namespace QuateLix.Controls
{
  [Designer(typeof(WarningLabelDesigner))]
  public class WarningLabel : System.Windows.Forms.Label
  {
    public WarningLabel()
    {
      InitializeComponent();
    }

    private void InitializeComponent()
    {
      this.Font = QuateLix.Utilities.FontMgr.RetrieveFont("Text-Warning");
      this.BackColor = Color.Transparent;
	  this.ForeColor = Colors.WarningColor;
    }
  }
}
