/*
 * Windows Forms browser that hides script error dialogs and cancels pop-up windows, passing the
 * address to AppServices.OpenUri when StatusText parses as an absolute URI.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Zalvito.WinControls
{
    public class ExtWebBrowser : WebBrowser
    {
        public ExtWebBrowser()
        {
            ScriptErrorsSuppressed = true;
        }

        protected override void OnNewWindow(CancelEventArgs e)
        {
            e.Cancel = true;
            Uri uri;
            if (Uri.TryCreate(StatusText, UriKind.Absolute, out uri))
            {
                AppServices.OpenUri(uri);
            }
            base.OnNewWindow(e);
        }
    }

}
