/*
 * Converts an integer beat value into a short display string, reading the compound-meter flag from
 * its own DataContext. It derives from FrameworkElement so it can carry a DataContext and a
 * dependency property when declared as a resource.
 */
using System;
using System.Windows;
using System.Windows.Data;

using ObreNo.MetronomeEngine;

namespace ObreNo.Controller
{
    public class MusicNotationMultiConverter:FrameworkElement,IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // With no AudioViewModel in the DataContext the simple-meter table is used.
            AudioViewModel avm = DataContext as AudioViewModel;
            bool isCompound = false;
            if (avm != null)
                isCompound = avm.IsCompoundTimeSignature;

            // Only boxed ints are mapped; any other type yields an empty string.
            if (value.GetType() == typeof(int))
            {
                string s = value.ToString();
                if (isCompound)
                {
                    // Compound meters group beats in threes, so the value is divided by three with
                    // integer division, e.g. 7 becomes 2, before matching the MusicNotation
                    // values.
                    int val = (int) value / 3;
                    switch (val)
                    {
                        case (int) MusicNotation.Whole:
                            s = "e";
                            break;
                        case (int) MusicNotation.Half:
                            s = "N";
                            break;
                        case (int) MusicNotation.Quarter:
                            s = "T";
                            break;
                        case (int) MusicNotation.Eighth:
                            s = "y";
                            break;
                        // Values outside the listed cases fall back to the same string as Whole.
                        default:
                            s = "e";
                            break;
                    }
                }
                else
                {
                    // Simple meters match the value directly against the MusicNotation values.
                    int val = (int) value;

                    switch (val)
                    {
                        case (int)MusicNotation.Whole:
                            s = "q";
                            break;
                        case (int)MusicNotation.Half:
                            s = "n";
                            break;
                        case (int)MusicNotation.Quarter:
                            s = "T";
                            break;
                        case (int)MusicNotation.Eighth:
                            s = "y";
                            break;
                        default:
                            s = "q";
                            break;
                    }
                }
                return s;
            }
            return string.Empty;
        }

        /// <summary>
        /// One-way only: converting back always returns an empty string.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return string.Empty;
        }



        /// <summary>
        /// Bindable slot backed by ViewModelProperty with a null default.
        /// </summary>
        public object ViewModel
        {
            get { return GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        // Using a DependencyProperty as the backing store for ViewModel.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel", 
                                        typeof(object), 
                                        typeof(MusicNotationMultiConverter), 
                                        new PropertyMetadata(null));

    }
}
