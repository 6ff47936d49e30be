/*
 * An empty type; FileManager uses its full name as the storage folder for each playlist's settings
 * files.
 */
using System.IO.IsolatedStorage;
using ObreNo.Common.Controls;
using System.Windows;

namespace ObreNo.Common.Data
{
    public class PlaylistSetting
    {
        public PlaylistSetting()
        {
        }

    }
}
