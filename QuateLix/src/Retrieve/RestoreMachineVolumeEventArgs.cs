/*
 * Event data holding a copy of the given instance names; each Instances read returns a fresh
 * array.
 */
using System;
using System.Collections.Generic;

namespace QuateLix.Retrieve
{
	public class RestoreMachineVolumeEventArgs : EventArgs
	{
		protected List<string> _instances;

		public RestoreMachineVolumeEventArgs( List<string> instances ) 
		{
			_instances = new List<string>(instances);
		}

		public string[] Instances
		{
			get { return _instances.ToArray(); }
		}
	}
}
