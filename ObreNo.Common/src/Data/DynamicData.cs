/*
 * A plain pair of string key and value with settable properties and no behavior.
 */
using System.IO.IsolatedStorage;
using ObreNo.Common.Controls;
using System.Windows;

namespace ObreNo.Common.Data
{
    public class DynamicData
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
