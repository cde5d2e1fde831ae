/*
 * Six one-way value converters for MAUI bindings turn an int, a bool or an IDStatus into a row
 * color, a status color, an image file name, an on/off label or an inverted bool. Each Convert
 * tests the boxed value with `is` before casting, so null or a value of another type falls to a
 * fixed fallback instead of throwing InvalidCastException. Each ConvertBack throws
 * NotImplementedException, so none of these converters can serve a binding that writes back to its
 * source.
 */
using System;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls;

namespace WeltaTra.BindingConverters
{
    /// <summary>
    /// Alternates two near-white shades by the parity of an index to stripe rows; only a boxed
    /// Int32 matches, so a long, a string or a null index gets Transparent.
    /// </summary>
    public class IndexToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is Int32)
            {
                var index = (int)value;
                // The C# remainder keeps the sign of the dividend: index 4 gives 0 and the lighter
                // #fdfdfd, index 3 gives 1 and #f4f4f4, and -3 gives -1, which is not 0 and so
                // also takes the #f4f4f4 branch.
                if ((index % 2) == 0)
                {
                    return Color.FromArgb("#fdfdfd");

                }
                else
                {
                    return Color.FromArgb("#f4f4f4");
                }
            }
            else
            {
                return Colors.Transparent;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Green only for true; false, null and any non-bool input all give red.
    /// </summary>
    public class AutoScanTextColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is Boolean)
            {
                if ((bool)value)
                {
                    return Colors.Green;
                }
                else
                {
                    return Colors.Red;
                }
            }
            else
            {
                return Colors.Red;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Returns a file name string rather than an ImageSource; false and non-bool input both map to
    /// the red image.
    /// </summary>
    public class AutoScanImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is Boolean)
            {
                if ((bool)value)
                {
                    return "green_circle_centered.png";
                }
                else
                {
                    return "red_circle_centered.png";
                }
            }
            else
            {
                return "red_circle_centered.png";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class AutoScanTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is Boolean)
            {
                if ((bool)value)
                {
                    // The label text is read from LanguageResourceManager on each conversion;
                    // non-bool input shows the off label.
                    return WeltaTra.Core.LanguageResourceManager.LBL_ON;
                }
                else
                {
                    return WeltaTra.Core.LanguageResourceManager.LBL_OFF;
                }
            }
            else
            {
                return WeltaTra.Core.LanguageResourceManager.LBL_OFF;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class BoolReverseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is Boolean)
            {
                bool boolValue = (bool)value;

                return !boolValue;
            }
            else
            {
                // Null or non-bool input yields false, so an unset source does not come out as
                // true.
                return false;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class StatusToTextColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is WeltaTra.Models.IDStatus)
            {
                WeltaTra.Models.IDStatus status = (WeltaTra.Models.IDStatus)value;

                if (status == WeltaTra.Models.IDStatus.Banned)
                {
                    return Colors.Black;
                }
                else
                {
                    return Colors.Black;
                }
            }
            else
            {
                return Colors.Black;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
