using System.ComponentModel;

namespace QuateLix.Controls
{
	/// <summary>
	/// The font extender the main window's designer adds to its components, the sibling of
	/// LocaleMgrExtender. No screen gives a control its font through it (each control takes its own
	/// from FontMgr), so it provides no property.
	/// </summary>
	public class FontMgrExtender : Component
	{
		public FontMgrExtender(IContainer container)
		{
			container.Add(this);
		}
	}
}
