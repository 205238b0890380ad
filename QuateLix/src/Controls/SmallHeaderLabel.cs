/*
 * A transparent label that, on construction, takes the shared "Header-Small" font and the shared
 * text colour.
 */
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using QuateLix.Utilities;

namespace QuateLix.Controls
{
  [Designer(typeof(SmallHeaderLabelDesigner))]
  public class SmallHeaderLabel : System.Windows.Forms.Label
  {
    public SmallHeaderLabel()
    {
      InitializeComponent();
    }

    private void InitializeComponent()
    {
      this.Font = QuateLix.Utilities.FontMgr.RetrieveFont("Header-Small");
      this.BackColor = Color.Transparent;
	  this.ForeColor = Colors.TextColor;
    }
  }
}
