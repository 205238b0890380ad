/*
 * Asks the user to reconnect a drive after virtual CD-ROM changes, putting _selectedDrive into the
 * blurb's {0} each time the panel becomes visible.
 */
namespace QuateLix.Panels
{
    using System;

    public partial class VirtualCDChangePanel : BaseSubPanel
    {
        private string _blurb;

        public VirtualCDChangePanel()
        {
            this.InitializeComponent();
            // Keeping the unformatted text means every later visibility change formats from the
            // {0} template again.
            this._blurb = this.lblBlurb.Text;
        }

        private void VirtualCDChangePanel_VisibleChanged(object sender, EventArgs e)
        {
            if (base.Visible)
            {
                this.lblBlurb.Text = string.Format(this._blurb, this._selectedDrive.ToString());
            }
        }
    }
}
