using System.Windows.Forms;

namespace QuateLix.Controls
{
    /// <summary>
    /// Has no members beyond an empty constructor.
    /// </summary>
    internal class DiskGaugeRollOver
    {
        public DiskGaugeRollOver()
        { }


    }

}
