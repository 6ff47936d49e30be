/*
 * Carries a single untyped item to a view, with a constructor that copies the item reference from
 * another instance.
 */
using System;

namespace ObreNo.Common.Events
{
	public class NotifyViewEventArgs : EventArgs
	{
		#region .ctor
		public NotifyViewEventArgs() : base() { }
		public NotifyViewEventArgs(NotifyViewEventArgs args) : this()
		{
			this.Item = args.Item;
		}
		#endregion
		#region Properties
		public object Item { get; set; }
		#endregion
	}
}
