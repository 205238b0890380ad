/*
 * A transparent label that, on construction, takes the shared "Header-Standard" font and the
 * shared text colour.
 */
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using QuateLix.Utilities;

namespace QuateLix.Controls
{
  [Designer(typeof(HeaderLabelDesigner))]
  public class HeaderLabel : System.Windows.Forms.Label
  {
    public HeaderLabel()
    {
      InitializeComponent();
    }

    private void InitializeComponent()
    {
      this.Font = QuateLix.Utilities.FontMgr.RetrieveFont("Header-Standard");
      this.BackColor = Color.Transparent;
	  this.ForeColor = Colors.TextColor;
    }
  }
}
