/*
 * Carries one text value for a playlist edit, with a constructor that copies it from another
 * instance.
 */
using System;

namespace ObreNo.Common.Events
{
	public class PlaylistEditEventArgs : EventArgs
	{
		#region .ctor
		public PlaylistEditEventArgs() : base() { }
		public PlaylistEditEventArgs(PlaylistEditEventArgs args) : this()
		{
			this.Text = args.Text;
		}
		#endregion
		#region Properties


		public string Text { get; set; }
		#endregion

	}

}
