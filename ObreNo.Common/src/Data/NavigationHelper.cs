/*
 * Navigates from inside a page's visual tree by finding the enclosing named phone page and using
 * its NavigationService, and opens the marketplace through MarketplaceNavigator.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ObreNo.Common.Controls;
using Microsoft.Phone.Controls;

namespace ObreNo.Common.Data
{
	public class NavigationHelper
	{
		public static void Navigate(string url, DependencyObject depObj, string name)
		{
			var targetPage = new Uri(url, UriKind.Relative);
			// Only a page ancestor whose Name equals name is used; if none matches, the call does
			// nothing.
			var page = TreeHelper.GetVisualAncestor<PhoneApplicationPage>(depObj, name);
			if (page != null)
			{
				page.NavigationService.Navigate(targetPage);
			}

		}

		public static void NavigateMarketplace()
		{
			MarketplaceNavigator navigator = new MarketplaceNavigator();
			Uri uri = new Uri("marketplace:///", UriKind.Absolute);
			navigator.Navigate(uri);
		}

	}
}
