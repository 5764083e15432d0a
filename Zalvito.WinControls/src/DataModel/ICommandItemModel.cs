using System.Windows.Input;

namespace Zalvito.WinControls.DataModel
{
    /// <summary>
    /// 带命令的控件的Model
    /// </summary>
    public interface ICommandItemModel
    {
        /// <summary>
        /// 执行的命令
        /// </summary>
        ICommand Command { get; set; }
        /// <summary>
        /// 命令是否可执行
        /// </summary>
        bool CanExecuteCommand { get; set; }
    }
}
