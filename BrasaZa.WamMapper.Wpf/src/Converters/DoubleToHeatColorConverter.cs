/*
 * Turns a double into a brush for heat display. Anything that is not a double leaves the binding
 * target unchanged, and values within 0.001 of zero become light gray. Other values map to a hue
 * of 240 minus 240 times the value, so 0 gives blue and 1 gives red. FromHsb then turns that hue
 * into a fully saturated, full-brightness RGB colour.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace BrasaZa.WamMapper.Wpf.Converters
{
    public class DoubleToHeatColorConverter : IValueConverter
    {
        public const int HsbMax = 240;

        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            if (!(value is double))
            {
                return Binding.DoNothing;
            }

            // A magnitude below 1E-3 counts as no heat, so a square with zero reads stays neutral
            // gray instead of showing the blue end of the scale.
            if (Math.Abs((double)value) < 1E-3)
            {
                return new SolidColorBrush(Colors.LightGray);
            }

            // For example, 0.5 gives hue 120, which FromHsb turns into (0,255,0) green; 0.25 gives
            // hue 180, which becomes (0,255,255) cyan.
            return new SolidColorBrush(FromHsb(HsbMax - (double)value * HsbMax));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion is one way; DoNothing keeps the source untouched.
            return Binding.DoNothing;
        }

        private static Color FromHsb(double hue)
        {
            // Category is the 60-degree sextant of the hue wheel, 0 to 5, and it picks which RGB
            // channel is max, min or mid in the switch below.
            var category = (int)Math.Floor(hue / 60);

            // Hues from 300 up to 360 wrap to negative values, so the offset below still leaves
            // the mid channel between 0 and 1.
            if (300 <= hue)
            {
                hue = hue - 360;
            }

            hue = hue / 60;
            // Removes the even sextant base so hue becomes the position within the sextant pair.
            // For hue 180 (category 3) this gives 3 - 2*floor(4/2) = -1, and the odd branch then
            // sets c = 1.
            hue = hue - 2 * Math.Floor((category + 1) % 6 / 2D);

            double c;

            if (category % 2 == 0)
            {
                c = hue * 1 + 0;
            }
            else
            {
                c = 0 - hue * 1;
            }

            var max = System.Convert.ToByte(255);
            // Convert.ToByte rounds c*255 and expects c between 0 and 1.
            var mid = System.Convert.ToByte(c * 255);
            var min = System.Convert.ToByte(0);

            switch (category)
            {
                case 1:
                    return Color.FromRgb(mid, max, min);
                case 2:
                    return Color.FromRgb(min, max, mid);
                case 3:
                    return Color.FromRgb(min, mid, max);
                case 4:
                    return Color.FromRgb(mid, min, max);
                case 5:
                    return Color.FromRgb(max, min, mid);
                default:
                    return Color.FromRgb(max, mid, min);
            }
        }
    }
}
