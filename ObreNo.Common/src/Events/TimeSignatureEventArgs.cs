/*
 * Carries a time signature's beats per measure, beat note and subdivisions, plus running and
 * time-signature flags, as plain settable properties.
 */
using System;

namespace ObreNo.Common.Events
{
	public class TimeSignatureEventArgs : EventArgs
	{
		#region .ctor
		public TimeSignatureEventArgs() : base() { }
		/// <summary>
		/// Copies all five properties, so a handler can keep or change its own instance without
		/// touching the source.
		/// </summary>
		public TimeSignatureEventArgs(TimeSignatureEventArgs args) : this()
		{

			this.BeatsPerMeasure = args.BeatsPerMeasure;
			this.BeatNote = args.BeatNote;
			this.Subdivisions = args.Subdivisions;
			this.IsRunning = args.IsRunning;
			this.IsTimeSignature = args.IsTimeSignature;
		}
		#endregion
		#region Properties

		public int BeatsPerMeasure { get; set; }
		public int BeatNote { get; set; }
		public int Subdivisions { get; set; }
		public bool IsRunning { get; set; }
		public bool IsTimeSignature { get; set; }
		#endregion

	}
}
