/*
 * Code-behind for a UserControl whose look lives wholly in its XAML; it only loads that markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace ObreNo.Common.Controls
{
	public partial class Ball : UserControl
	{
		public Ball()
		{
			InitializeComponent();
		}
	}
}
