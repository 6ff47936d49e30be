/*
 * An empty type; FileManager uses its full name as the storage folder for the selected playlist.
 */
using System.IO.IsolatedStorage;
using ObreNo.Common.Controls;
using System.Windows;

namespace ObreNo.Common.Data
{
    public class PlaylistSelectedItem
    {
        public PlaylistSelectedItem()
        {
        }
    }
}
