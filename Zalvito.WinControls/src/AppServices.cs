/*
 * Opens a link through the shell with Process.Start, taking either a Uri or a string; the two
 * overloads differ only in that argument type. A null argument is ignored. Any exception from the
 * launch is caught and reported to the user in a warning message box that shows the link text.
 */
namespace Zalvito.WinControls
{
    using System;
    using System.Diagnostics;

    /// <summary>
    /// application-wide services 
    /// </summary>
    public static class AppServices
    {
        /// <summary>
        /// launches a web page
        /// </summary>
        /// <param name="uri"></param>
        public static void OpenUri(Uri uri)
        {
            if (null != uri)
            {
                try { Process.Start(uri.ToString()); }
                catch
                {
                    ExtMessageBox.Show("不能访问链接: " + uri.ToString(),"错误",ExtMesType.Warn, ExtMesButtons.Ok);
                }
            }
        }

        public static void OpenUri(string uri)
        {
            if (null != uri)
            {
                try { Process.Start(uri); }
                catch
                {
                    ExtMessageBox.Show("不能访问链接: " + uri.ToString(), "错误", ExtMesType.Warn, ExtMesButtons.Ok);
                }
            }
        }
    }
}
