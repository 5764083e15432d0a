/*
 * Shows debug text in a lazily created window that holds a single TextBox. AppendDebugInfo adds a
 * line, and WriteDebugInfo replaces all the text with one line. Both create the window when none
 * exists and show it again if it is hidden. Closing the window clears the stored reference, so the
 * next call builds a fresh, empty window.
 */
namespace Zalvito.WinControls
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// use a window to display debug information
    /// </summary>
    public static class DebugHelper
    {
        static DebugHelper() { }

        public static void AppendDebugInfo(string info)
        {
            if (debugWin == null) CreateDebugWin();
            if (!debugWin.IsVisible) debugWin.Show();
            debugText.Text += info + "\r\n";
        }
        public static void WriteDebugInfo(string info)
        {
            if (debugWin == null) CreateDebugWin();
            if (!debugWin.IsVisible) debugWin.Show();
            debugText.Text = info + "\r\n";
        }

        private static void CreateDebugWin()
        {
            debugWin = new ExtWindow
            {
                Title = "DebugInfo",
                Top = 10,
                Left = 10,
                MaxHeight = 500,
            };
            debugText = new TextBox
            {
                MinHeight = 100,
                MinWidth = 300,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
            };

            // Resetting the field on Closed lets the null checks above rebuild the window, since a
            // closed Window cannot be shown again.
            debugWin.Closed +=
                (s, e) => debugWin = null;
            debugWin.Content = debugText;
            debugText.Margin = new Thickness(8, 28, 8, 8);
            debugWin.Show();
        }


        private static Window debugWin;
        private static TextBox debugText;
    }

}
