/*
 * Handles navigation requests whose URI scheme is marketplace, in any letter case, by opening the
 * phone's marketplace detail page. It returns false for every other scheme, leaving those to other
 * navigation.
 */
using System;
using System.Windows.Controls;
using Microsoft.Phone.Tasks;

namespace ObreNo.Common.Controls
{
    public class MarketplaceNavigator : ContentControl, INavigate
    {
        public bool Navigate(Uri source)
        {
            if (source.Scheme.ToLower().Equals("marketplace"))
            {
                var marketplaceTask = new MarketplaceDetailTask();

                // The URI's host part serves as the content identifier; with no host, the task is
                // shown without one.
                if (!string.IsNullOrEmpty(source.Host))
                {
                    marketplaceTask.ContentIdentifier = source.Host;
                }
                
                marketplaceTask.Show();

                return true;
            }
            return false;
        }
    }
}
