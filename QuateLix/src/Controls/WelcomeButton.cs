using System.Drawing;

namespace QuateLix.Controls
{
	/// <summary>
	/// Summary description for WelcomeButton.
	/// </summary>
	public class WelcomeButton : PrimaryButton
	{
		/// <summary>
		/// Keeps the PrimaryButton colours and drawing; only the font changes, to "Button-Large".
		/// </summary>
		public WelcomeButton()
		{
			this.Font = QuateLix.Utilities.FontMgr.RetrieveFont("Button-Large");
		}
	}
}
