/*
 * A transparent label that, on construction, takes the shared "Text-Body" font and the shared text
 * colour.
 */
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using QuateLix.Utilities;

namespace QuateLix.Controls
{
  [Designer(typeof(BodyTextLabelDesigner))]
  public class BodyTextLabel : System.Windows.Forms.Label
  {
    public BodyTextLabel()
    {
      InitializeComponent();
    }

    private void InitializeComponent()
    {
      this.Font = QuateLix.Utilities.FontMgr.RetrieveFont("Text-Body");
      this.BackColor = Color.Transparent;
	  this.ForeColor = Colors.TextColor;
    }
  }
}
