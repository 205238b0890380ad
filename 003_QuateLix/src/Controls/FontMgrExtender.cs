using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using QuateLix.Utilities;

namespace QuateLix.Controls
{
	/// <summary>
	/// Extender that sets a control's font from a FontMgr alias, the sibling of LocaleMgrExtender.
	/// </summary>
	[ProvideProperty("FontID", typeof(Control))]
	public class FontMgrExtender : Component, IExtenderProvider
	{
		/// <summary>
		/// Shared by every extender, as LocaleMgrExtender's table is.
		/// </summary>
		static private Hashtable fontIDs = new Hashtable();

		public FontMgrExtender()
		{
		}

		public FontMgrExtender(IContainer container)
		{
			container.Add(this);
		}

		bool IExtenderProvider.CanExtend(object target)
		{
			return target is Control;
		}

		/// <summary>
		/// Sets the font once, when the control's handle is created.
		/// </summary>
		private void OnHandleCreated(object sender, EventArgs e)
		{
			Control control = sender as Control;
			if (control != null)
			{
				control.Font = FontMgr.RetrieveFont(GetFontID(control));
				control.HandleCreated -= new EventHandler(this.OnHandleCreated);
			}
		}

		[DefaultValue("")]
		public string GetFontID(Control control)
		{
			string fontID = (string)fontIDs[control];
			return fontID ?? "";
		}

		/// <summary>
		/// A non-empty alias registers the control; null or empty unregisters it.
		/// </summary>
		public void SetFontID(Control control, string value)
		{
			if (!string.IsNullOrEmpty(value))
			{
				fontIDs[control] = value;
				control.HandleCreated += new EventHandler(this.OnHandleCreated);
			}
			else
			{
				fontIDs.Remove(control);
				control.HandleCreated -= new EventHandler(this.OnHandleCreated);
			}
		}
	}
}
