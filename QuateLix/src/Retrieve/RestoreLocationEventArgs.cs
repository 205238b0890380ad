/*
 * Event data carrying one location string, fixed at construction and exposed read-only.
 */
using System;

namespace QuateLix.Retrieve
{
	public class RestoreLocationEventArgs : EventArgs
	{
		protected string _location = String.Empty;

		public RestoreLocationEventArgs( string location ) 
		{
			_location = location;
		}

		public string Location
		{
			get { return _location; }
		}
	}
}
