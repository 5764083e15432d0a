/*
 * Maps a file path or name to a pack URI for an icon in this assembly's Image folder, chosen by
 * the file extension.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Zalvito.WinControls.Primitives
{
    public class FileToIconPathConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The extension stays empty for null input or a name without a dot, so the switch
            // falls through to the text icon.
            var ext = "";
            if (value != null)
            {
                var path = value.ToString();
                // Everything from the last dot on is kept, dot included, so "report.final.PDF"
                // gives ".PDF", which matches ".pdf" after lower-casing.
                var index = path.LastIndexOf('.');
                if (index != -1)
                {
                    ext = path.Substring(index);
                }
            }

            var url = @"/Zalvito.WinControls;component/Image/";
            switch (ext.ToLower())
            {
                case ".jpg":
                case ".png":
                case ".gif":
                case ".bmp":
                    return url + @"picture.png";
                case ".doc":
                case ".docx":
                    return url + @"doc.png";
                case ".ppt":
                case ".pptx":
                    return url + @"ppt.png";
                case ".xls":
                case ".xlsx":
                    return url + @"xls.png";
                case ".txt":
                    return url + @"txt.png";
                case ".pdf":
                    return url + @"pdf.png";
                case ".ofd":
                    return url + @"ofd.png";
            }

            // Unknown or missing extensions share the text-file icon.
            return url + @"txt.png";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value passes through unchanged, because an icon path cannot be turned back into
            // a file name.
            return value;
        }
    }
}
