/*
 * Holds attached properties that templates can read to show alternate button visuals and an error
 * flag. It also has helpers that turn color strings into Color values and read the machine's
 * rendering tier. Each Get and Set pair just wraps GetValue and SetValue on its attached property.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Runtime.CompilerServices;

namespace Zalvito.WinControls
{
    public static class StyleService
    {
        /// <summary>
        /// Registered without metadata, so the default value is null; the same holds for
        /// ButtonCheckedUI.
        /// </summary>
        public static readonly DependencyProperty ButtonUIProperty =
            DependencyProperty.RegisterAttached("ButtonUI", typeof(object), typeof(StyleService), null);
        public static readonly DependencyProperty ButtonCheckedUIProperty =
            DependencyProperty.RegisterAttached("ButtonCheckedUI", typeof(object), typeof(StyleService), null);

        /// <summary>
        /// Defaults to false, which lets GetHasError unbox the value straight to bool.
        /// </summary>
        public static readonly DependencyProperty HasErrorProperty =
            DependencyProperty.RegisterAttached("HasError", typeof(bool), typeof(StyleService), new PropertyMetadata(false));

        /// <summary>
        /// Tier holds the rendering tier in its upper 16 bits, so shifting right by 16 and masking
        /// extracts it; for example, 0x00020000 gives 2.
        /// </summary>
        public static int MachineRenderCapability =>
            (System.Windows.Media.RenderCapability.Tier >> 16) & 0xffff;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object GetButtonUI(DependencyObject obj)
        {
            return obj.GetValue(ButtonUIProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetButtonUI(DependencyObject obj, object value)
        {
            obj.SetValue(ButtonUIProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object GetButtonCheckedUI(DependencyObject obj)
        {
            return obj.GetValue(ButtonCheckedUIProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetButtonCheckedUI(DependencyObject obj, object value)
        {
            obj.SetValue(ButtonCheckedUIProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetHasError(DependencyObject obj)
        {
            return (bool)obj.GetValue(HasErrorProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetHasError(DependencyObject obj, bool value)
        {
            obj.SetValue(HasErrorProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Color GetColor(string rgbString)
        {
            // Starts as the default Color with every channel zero, and that value is returned when
            // the stripped string is neither 6 nor 8 characters long.
            Color color = new Color();
            // Removes every '#', not only a leading one. A null string throws here.
            rgbString = rgbString.Replace("#", "");
            // Eight digits are read as AARRGGBB; for example, "#80FF0000" gives A=128, R=255, G=0,
            // B=0. Any non-hex pair makes Convert.ToByte throw FormatException.
            if (rgbString.Length == 8)
            {
                color.A = Convert.ToByte(rgbString.Substring(0, 2), 16);
                color.R = Convert.ToByte(rgbString.Substring(2, 2), 16);
                color.G = Convert.ToByte(rgbString.Substring(4, 2), 16);
                color.B = Convert.ToByte(rgbString.Substring(6, 2), 16);
            }
            else if (rgbString.Length == 6)
            {
                // Six digits are read as RRGGBB with full opacity; for example, "00FF00" gives
                // opaque green.
                color.A = 255;
                color.R = Convert.ToByte(rgbString.Substring(0, 2), 16);
                color.G = Convert.ToByte(rgbString.Substring(2, 2), 16);
                color.B = Convert.ToByte(rgbString.Substring(4, 2), 16);
            }
            return color;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Color GetColorFromRGB(string rgbString)
        {
            Color color = new Color();
            // Empty parts are dropped, so "10,,20,30" still yields three numbers. Each part must
            // be a decimal from 0 to 255, or Convert.ToByte throws. Fewer than three parts throws
            // IndexOutOfRangeException, and any parts after the third are ignored.
            var rgb = rgbString.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            // Alpha is always fully opaque, because the string carries only red, green and blue.
            color.A = 255;
            color.R = Convert.ToByte(rgb[0]);
            color.G = Convert.ToByte(rgb[1]);
            color.B = Convert.ToByte(rgb[2]);
            return color;
        }
    }
}
