/*
 * An empty type; FileManager uses its full name as the storage folder for the selected oscillator.
 */
using System.IO.IsolatedStorage;
using ObreNo.Common.Controls;
using System.Windows;

namespace ObreNo.Common.Data
{
    public class OscillatorSelectedItem
    {
        public OscillatorSelectedItem()
        {
        }

    }
}
