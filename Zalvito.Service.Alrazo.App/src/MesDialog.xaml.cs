/*
 * Shows a modal message dialog whose title, text, icon and OK action depend on an integer message
 * type up to 5. ShowMes(mes, mesType) sets the private fields before ShowDialog so the Loaded
 * handler can lay out the window from them. When the topmost window is a login, loading or
 * register window and a session exists, the message is parked in static fields instead, and the
 * parameterless ShowMes later shows and clears it. OK closes the dialog with true and then starts
 * the follow-up action chosen by the type.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Media.Imaging;
using Zalvito.WinControls;

namespace Zalvito.Service.Alrazo.App
{
    /// <summary>
    /// MesDialog.xaml 的交互逻辑
    /// </summary>
    public partial class MesDialog : ExtWindow
    {
        public MesDialog()
        {
            InitializeComponent();

            this.Loaded += MesDialog_Loaded;
        }

        /// <summary>
        /// One pending message shared by the whole app; a later deferral replaces an earlier one.
        /// </summary>
        private static string delayMes;
        private static int delayMesType;

        private string _mes;
        private int _mesType;

        void MesDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Types 1 and below are plain notices with only the OK button; types 2 to 5 keep
            // Cancel.
            if (_mesType <= 1)
            {
                TextBlock_Mes.Text = _mes;
                Button_Cancel.Visibility = Visibility.Collapsed;
            }
            else if (_mesType == 2)
            {
                // The title and OK wording for type 2 depend on whether the session has an auth
                // type.
                if (ClientApp.Current.AppSession.AuthType == null)
                {
                    this.Title = "云用户·注册新账号";
                    TextBlock_Mes.Text = _mes;
                    Button_OK.Content = "立即充值";
                }
                else
                {
                    this.Title = "配置过期";
                    TextBlock_Mes.Text = _mes;
                    Button_OK.Content = "立即续费";
                }
                // The pack URI is built from the executing assembly's name so the icon resolves
                // inside this assembly.
                this.Icon = new BitmapImage(new Uri("pack://application:,,,/" + Assembly.GetExecutingAssembly().GetName().Name + ";component/Images/pie5_16.ico"));
            }
            else if(_mesType == 3)
            {
                TextBlock_Mes.Text = _mes;
                Button_OK.Content = "联系客户";
            }
            else if (_mesType == 4)
            {
                // Type 4 carries text and a link in one string as "A|||B": A is shown here and B
                // is opened by OK.
                TextBlock_Mes.Text = _mes.Split(new string[]{"|||"}, StringSplitOptions.RemoveEmptyEntries)[0];
                Button_OK.Content = "联系客户";
            }
            else if(_mesType == 5)
            {
                this.Title = "软件更新";
                TextBlock_Mes.Text = _mes;
                Button_OK.Content = "立即更新";
                this.Icon = new BitmapImage(new Uri("Images/pie5_16.ico", UriKind.RelativeOrAbsolute));
            }
        }

        public static void ShowMes(string mes, int mesType)
        {
            try
            {
                // Types above 5 are dropped without showing anything.
                if (mesType > 5)
                    return;

                // The last entry in Application.Current.Windows is taken as the current window.
                Window thisWindow = Application.Current.Windows[Application.Current.Windows.Count - 1];
                if(thisWindow is LoginWindow || thisWindow is LoadingWindow || thisWindow is RegisterWindow)
                {
                    // Without a session the message is shown at once, even over these windows.
                    if (ClientApp.Current.AppSession != null)
                    {
                        delayMes = mes;
                        delayMesType = mesType;
                        return;
                    }
                }

                MesDialog md = new MesDialog();
                md._mes = mes;
                md._mesType = mesType;
                if (!md.SetOwnerWithCurrentWindow())
                    md.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                md.ShowDialog();
            }
            catch
            {
                // Any exception, including one raised while the dialog is open, is written to a
                // note with type and message and not rethrown.
                DevTools.WriteNote(mesType.ToString() + "||" + mes.ToString(), "MesDialogError");
            }
        }

        public static void ShowMes()
        {
            if (string.IsNullOrWhiteSpace(delayMes))
                return;

            // The pending fields are cleared before the call, so if ShowMes defers the message
            // again the new deferral is kept instead of being wiped afterwards.
            string mes = delayMes;
            int mesType = delayMesType;

            delayMes = null;
            delayMesType = 0;
            ShowMes(mes, mesType);
        }

        private void Button_OK_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the modal window; the follow-up action below runs while
            // it closes.
            this.DialogResult = true;

            if (_mesType == 2)
            {
                ServiceBuyWindow.ShowBuyDialog();
            }
            else if (_mesType == 3)
            {
                AppServices.OpenUri(new Uri(ClientApp.Current.AppInfo.CSUrl));
            }
            else if (_mesType == 4)
            {
                AppServices.OpenUri(new Uri(_mes.Split(new string[] { "|||" }, StringSplitOptions.RemoveEmptyEntries)[1]));
            }
            else if (_mesType == 5)
            {
                ServiceBuyWindow.ShowUpdateDialog();
            }
        }

        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void Button_jifen_Click(object sender, RoutedEventArgs e)
        {
            // Closes with true like OK but starts no follow-up action.
            this.DialogResult = true;
        }
    }
}
