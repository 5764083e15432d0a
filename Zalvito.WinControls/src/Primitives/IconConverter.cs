/*
 * Converts a window icon binding for display. A null source is replaced by the main window's icon,
 * fetched through Win32. A BitmapFrame is narrowed to a 16-pixel frame's thumbnail when its
 * decoder has one, and anything else passes through unchanged. Conversion back is not supported.
 */
using System;
using System.Linq;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Zalvito.WinControls.Primitives
{
    public sealed class IconConverter : IValueConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var image = value as BitmapFrame;
            // When there is no main window, a null value falls through and null is returned.
            if (value == null && Application.Current.MainWindow != null)
            {
                return GetFileIcon(new WindowInteropHelper(Application.Current.MainWindow).Handle) as BitmapFrame;
            }

            if (image != null)
            {
                // Keeps decoder frames whose thumbnail is 16 pixels wide, whose own pixel height
                // is 16, and whose format is Bgra32 or Bgr24. The first match's thumbnail is
                // returned; if none matches, the original value is returned.
                var icon = image.Decoder.Frames.Where(x => x.Thumbnail != null && x.Thumbnail.PixelWidth == 16 && x.PixelHeight == 16 && (x.Format == PixelFormats.Bgra32 || x.Format == PixelFormats.Bgr24));
                if (icon.Count() > 0)
                {
                    return icon.First().Thumbnail;
                }
            }
            return value;
        }

        /// <summary>
        /// Gets the icon of the given window (or the default application icon) as an ImageSource.
        /// </summary>
        /// <param name="windowHwnd">Handle of the window whose icon is read</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ImageSource GetFileIcon(IntPtr windowHwnd)
        {
            // A zero handle, as for a window whose Win32 window is not yet created, yields null.
            if (windowHwnd != IntPtr.Zero)
            {
                try
                {
                    // Tries three sources in order: the icon the window reports, then its class
                    // small icon, then the shared default application icon loaded at the system
                    // small-icon size.
                    IntPtr hIcon = AeroApi.SendMessage(windowHwnd, AeroApi.WM_GETICON, new IntPtr(2), IntPtr.Zero);
                    if (hIcon == IntPtr.Zero)
                    {
                        hIcon = AeroApi.GetClassLong(windowHwnd, AeroApi.GCL_HICONSM);
                    }
                    if (hIcon == IntPtr.Zero)
                    {
                        hIcon = AeroApi.LoadImage(IntPtr.Zero, new IntPtr(AeroApi.DefaultAppIconID), 1u, (int)SystemParameters.SmallIconWidth, (int)SystemParameters.SmallIconHeight, 32768u);
                    }
                    if (hIcon != IntPtr.Zero)
                    {
                        // The handle is converted at the system icon size, and any exception along
                        // the way yields null.
                        BitmapSource bmp = Imaging.CreateBitmapSourceFromHIcon(hIcon, Int32Rect.Empty, BitmapSizeOptions.FromWidthAndHeight((int)SystemParameters.IconWidth, (int)SystemParameters.IconHeight));
                        return BitmapFrame.Create(bmp);
                    }
                    else return null;
                }
                catch
                {
                    return null;
                }
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
