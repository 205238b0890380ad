/*
 * Lets the designer give any control a string key, and at runtime replaces the control's text with
 * the localized string found under that key. SetLocaleID stores the key in a static table shared
 * by every extender instance and subscribes OnHandleCreated. When the control's handle is created,
 * the handler reads the key back through GetLocaleID, sets the text, detaches itself and repaints.
 * DesignMode skips this lookup while running inside a process named "devenv".
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Collections;
using System.Windows.Forms;

using QuateLix.Utilities;

namespace QuateLix.Controls
{
	/// <summary>
	/// Extender that sets a control's text from a localized string resource.
	/// </summary>
	[ProvideProperty("LocaleID", typeof(Control))]
	public class LocaleMgrExtender : System.ComponentModel.Component, IExtenderProvider
	{
		/// <summary>
		/// Keyed by control; an entry stays until SetLocaleID receives null or an empty string.
		/// </summary>
		static private Hashtable localIDs = new System.Collections.Hashtable();

		#region Designer generated code
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion

		public LocaleMgrExtender()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Adding itself to the form's container makes the extender disposed along with the form's
		/// components.
		/// </summary>
		public LocaleMgrExtender(IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);

			InitializeComponent();
		}
	#region IExtenderProvider Members
		/// <summary>
		/// Only objects that are a Control get the LocaleID property.
		/// </summary>
		bool IExtenderProvider.CanExtend(object target)
		{
			if (target is Control)
				return true;
			else
				return false;
		}
		#endregion


		public bool DesignMode
		{
			get
			{
				Process currentProcess = Process.GetCurrentProcess();
				return currentProcess.ProcessName == "devenv";
			}
		}

		private void OnVisibleChanged(object sender, EventArgs e)
		{
			if( !DesignMode )
			{
				Control control = (sender as Control);
				if( control != null )
				{
					control.Text = LocaleMgr.LookupStringResource( GetLocaleID( control ) );
					control.VisibleChanged -= new System.EventHandler( this.OnVisibleChanged );
					control.Refresh();
				}
			}
		}

		/// <summary>
		/// Detaching after the first run keeps a later handle re-creation from repeating the
		/// lookup.
		/// </summary>
		private void OnHandleCreated(object sender, EventArgs e)
		{
			if( !DesignMode )
			{
				Control control = (sender as Control);
				if( control != null )
				{
					control.Text = LocaleMgr.LookupStringResource( GetLocaleID( control ) );
					control.HandleCreated -= new System.EventHandler( this.OnHandleCreated );
					control.Refresh();
				}
			}
		}

		#region IExtenderProvider implementation
		[DefaultValue("")]
		public string GetLocaleID(Control control)
		{
			// The Hashtable indexer yields null for a control with no entry, which becomes "",
			// matching DefaultValue so the designer treats it as unset.
			string localeID = (string)localIDs[control];
			return localeID ?? "";
		}

		public void SetLocaleID(Control control, string value)
		{
			// For "MENU_OK" the key is stored and the handler attached; for null or "" the entry
			// and handler are removed.
			if( value != null && value.Length > 0 )
			{
				localIDs[control] = value;
				control.HandleCreated += new EventHandler( this.OnHandleCreated );
			}
			else
			{
				localIDs.Remove(control);
				control.HandleCreated -= new EventHandler( this.OnHandleCreated );
			}
		}
		#endregion
	}
}
