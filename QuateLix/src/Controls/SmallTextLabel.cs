/*
 * A transparent label with the shared "Text-Small" font whose text colour can switch between the
 * shared text colour and a dimmed grey.
 */
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using QuateLix.Utilities;

namespace QuateLix.Controls
{
  [Designer(typeof(SmallTextLabelDesigner))]
    public class SmallTextLabel : System.Windows.Forms.Label
    {
        private bool _showDimFont;

        public SmallTextLabel()
        {
            InitializeComponent();

            this.ShowDimFont = false;
        }

        /// <summary>
        /// True sets ForeColor to DimGray and false restores Colors.TextColor; either way the label
        /// is invalidated so it repaints with the new colour.
        /// </summary>
        public bool ShowDimFont
        {
            set
            {
                _showDimFont = value;
                if (value)
                {
                    this.ForeColor = Color.DimGray;
                }
                else
                {
                    this.ForeColor = Colors.TextColor;
                }
                this.Invalidate();
            }
            get
            {
                return _showDimFont;
            }
        }

        private void InitializeComponent()
        {
            this.Font = QuateLix.Utilities.FontMgr.RetrieveFont("Text-Small");
            this.BackColor = Color.Transparent;
            this.ForeColor = Colors.TextColor;
        }

    }
}
