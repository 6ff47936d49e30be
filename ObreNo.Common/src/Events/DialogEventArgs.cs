/*
 * Reports whether a dialog is being shown or hidden.
 */
using System;
using Microsoft.Phone.Controls;

namespace ObreNo.Common.Events
{
	public class DialogEventArgs : EventArgs
	{
		public bool IsShowing { get; set; }
	}
}
