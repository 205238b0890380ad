using System.Drawing;

namespace QuateLix.Controls
{
    /// <summary>
    /// The name of the partition shown under a drive of the eco system.
    /// </summary>
    public class EcosystemVolumeNameLabel : System.Windows.Forms.Label
    {
        public EcosystemVolumeNameLabel()
        {
            this.Font = QuateLix.Utilities.FontMgr.RetrieveFont("Text-EcosystemVolumeName");
            this.BackColor = Color.Transparent;
            this.ForeColor = Colors.TextColor;
        }
    }
}
