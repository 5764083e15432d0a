using System;
using System.Windows;
using System.Windows.Input;

namespace Zalvito.WinControls
{
    /// <summary>
    /// AskTextWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AskTextWindow : ExtWindow
    {
        /// <summary>
        /// 检查文本函数，返回true允许返回，返回false不允许返回
        /// </summary>
        Func<string, bool> CheckFunc;


        /// <summary>
        /// 文本询问对话框
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="remark">提示信息，将在文本框上放的一个文本块信息内容，如果为空或空字符串，则不显示</param>
        /// <param name="text">文本内容，默认为空</param>        
        /// <param name="checkFunc">检查函数，返回true允许返回，返回false不允许返回</param>
        /// <param name="owner">拥有者</param>
        /// <returns>如果点击确定则返回文本内容，否则返回null</returns>
        public static string Show(string title, string remark = "", string text = "", Func<string, bool> checkFunc = null, Window owner = null)
        {
            AskTextWindow window = new AskTextWindow(title, remark, text, checkFunc);
            if (owner != null)
            {
                window.Owner = owner;
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            bool? result = window.ShowDialog();
            if (result == true)
            {
                // Text is read after the dialog closes. This works because the window object and
                // its controls are still alive after ShowDialog returns.
                return window.Text;
            }
            return null;
        }

        /// <summary>
        /// 构造文本询问对话框
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="remark">提示信息，将在文本框上放的一个文本块信息内容，如果为空或空字符串，则不显示</param>
        /// <param name="text">文本内容，默认为空</param>        
        /// <param name="checkFunc">检查函数，返回true允许返回，返回false不允许返回</param>
        public AskTextWindow(string title, string remark = "", string text="", Func<string,bool> checkFunc=null)
        {
            InitializeComponent();
            this.Remark = remark;
            this.Title = title;
            this.Text = text;
            this.CheckFunc = checkFunc;

            // Focus and SelectAll are deferred until Loaded, because the text box cannot take
            // keyboard focus before the window is shown.
            this.Loaded += new RoutedEventHandler(AskTextWindow_Loaded);
        }

        /// <summary>
        /// 当加载完成后选中文本
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AskTextWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.AskTextBox.Focus();
            // With the whole text selected, the user can replace the starting value just by
            // typing.
            this.AskTextBox.SelectAll();
        }


        /// <summary>
        /// 获取或设置文本内容
        /// </summary>
        public string Text
        {
            get { return AskTextBox.Text; }
            set { AskTextBox.Text = value; }
        }

        /// <summary>
        /// 获取或设置提示信息，将在文本框上放的一个文本块信息内容
        /// </summary>
        public string Remark
        {
            get { return this.RemarkTextBlock.Text; }
            set
            {
                RemarkTextBlock.Text = value;
                // An empty or null remark hides the block, so its margin does not leave a blank
                // row above the text box.
                RemarkTextBlock.Visibility = string.IsNullOrEmpty(value) ? Visibility.Collapsed : Visibility.Visible;

            }
        }

        /// <summary>
        /// 当按下确定按钮后
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            //如果检查有效性函数不为空
            if (CheckFunc != null && !CheckFunc(Text))
            {
                return;
            }
            // Setting DialogResult on a modal window closes it and makes ShowDialog return true.
            this.DialogResult = true;
        }

        /// <summary>
        /// 当按下取消按钮后
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// 当文本框按键按下后
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AskTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            //如果按下了确定按键，相当于点击确定按钮
            if (e.Key == Key.Return)
            {
                // The Enter key rejects blank or whitespace-only text, which the OK button does
                // not; otherwise it goes through OK_Click, so CheckFunc applies to both.
                if (string.IsNullOrWhiteSpace(Text))
                {
                    ExtMessageBox.Show("输入的内容不能为空", "错误", ExtMesType.Error, ExtMesButtons.Ok);
                    return;
                }
                OK_Click(sender, e);
            }
            //如果按下了Esc按键，相当于点击取消按键
            else if (e.Key == Key.Escape)
            {
                // Escape closes the dialog with false, so Show returns null, the same as Cancel.
                this.DialogResult = false;
            }
        }
    }
}
