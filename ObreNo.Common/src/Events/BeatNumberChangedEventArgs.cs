/*
 * Carries the beat number and its display symbol when the current beat changes, along with the
 * handler signature that receives them.
 */
using System.Windows;

namespace ObreNo.Common.Events
{
	#region EventHandler Delegate
	/// <summary>
	/// Handler signature for events that pass a BeatNumberChangedEventArgs.
	/// </summary>
	public delegate void BeatNumberChangedEventHandler(object sender, BeatNumberChangedEventArgs e);
	#endregion EventHandler Delegate

	public class BeatNumberChangedEventArgs : RoutedEventArgs
	{

		#region EventArgs Data Members
		public int BeatNumber { get; set; }
		public string BeatSymbol { get; set; }
		#endregion EventArgs Data Members

		#region Constructors
		public BeatNumberChangedEventArgs()
		{
		}

		/// <summary>
		/// Sets both properties; the empty constructor leaves BeatNumber at 0 and BeatSymbol null.
		/// </summary>
		public BeatNumberChangedEventArgs(int beatNumber, string beatSymbol)
		{

			// Set Event Handler properties
			BeatNumber = beatNumber;
			BeatSymbol = beatSymbol;
		}
		#endregion Constructors

	}


}
