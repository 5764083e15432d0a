/*
 * Shows a message bar control whose look is driven by a message type, a button set and an open
 * state. A caller passes text and options to ShowMessage, which stores them in read-only
 * properties and then opens the bar either plainly or in mode. Template buttons send string
 * parameters through ResponseCommand, which either toggles the detail pane or parses a result,
 * closes the bar and raises CommandExecuted. For Ok and None messages shown without mode, one
 * reused DispatcherTimer closes the bar after AutoCloseDuration, and it pauses while the mouse is
 * over the bar. Every state change ends in UpdateStates, which makes four VisualStateManager
 * calls.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Zalvito.WinControls
{
    public partial class MesTipBar : System.Windows.Controls.Control
    {
        static MesTipBar()
        {
            // Makes WPF look up the default style keyed by this type, so the control needs a
            // matching theme style to get a template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MesTipBar), new FrameworkPropertyMetadata(typeof(MesTipBar)));
        }
        public MesTipBar()
        {
            _openState = OpenState.Closed;
            // The field already holds Closed, so this setter returns early and UpdateStates is not
            // run before a template exists.
            OpenState = OpenState.Closed;

            // The bar itself is never a focus target; keyboard focus can only go to elements
            // inside its template.
            this.IsTabStop = false;
            this.Focusable = false;
        }
        /// <summary>
        /// Created on the first non-modal Ok or None message and reused afterwards; it stays null
        /// until then, so every use checks for null.
        /// </summary>
        private DispatcherTimer m_timer;
        /// <summary>
        /// 显示消息条时触发
        /// </summary>
        public event EventHandler Opened;

        /// <summary>
        /// 关闭消息条时触发
        /// </summary>
        public event EventHandler Closed;

        /// <summary>
        /// 命令执行之后发生
        /// </summary>
        public event EventHandler<CommandExecutedEventArgs> CommandExecuted;

        #region Public_Properties
        private ExtMesType _mesType;
        /// <summary>
        /// 获取消息类型
        /// </summary>
        public ExtMesType MesType
        {
            get { return _mesType; }
            private set
            {
                _mesType = value;
                // UpdateStates runs on every set, even when the value is unchanged, because this
                // setter has no equality check.
                UpdateStates(true);
            }
        }
        private ExtMesButtons _mesButtons;
        /// <summary>
        /// 指定消息条需要显示的按钮
        /// </summary>
        public ExtMesButtons MesButtons
        {
            get { return _mesButtons; }
            private set
            {
                _mesButtons = value;
                UpdateStates(true);
            }
        }
        private OpenState _openState;
        /// <summary>
        /// 消息条打开状态 
        /// </summary>
        public OpenState OpenState
        {
            get { return _openState; }
            private set
            {
                // Setting the same state again skips UpdateStates, so showing a second message
                // while already Open does not re-run the open transition here.
                if (_openState == value)
                    return;

                _openState = value;
                UpdateStates(true);
            }
        }
        private ICommand _responseCommand;
        /// <summary>
        /// 动态按钮点击时执行
        /// </summary>
        public ICommand ResponseCommand
        {
            get
            {
                // The command is built on the first read and cached, so every binding shares one
                // instance that routes into ResponseCommandHandler.
                return _responseCommand ?? (_responseCommand = new ActionCommand(new Action<object>(ResponseCommandHandler), null));
            }
        }

        /// <value>
        /// 控制关闭按钮的可见性
        /// </value>
        /// <remarks>
        /// Dependency property that controls the visibility of a close button.
        /// </remarks>
        public static readonly DependencyProperty CloseButtonVisibilityProperty = DependencyProperty.Register(
            "CloseButtonVisibility", typeof(Visibility), typeof(MesTipBar), new PropertyMetadata(Visibility.Visible));
        /// <summary>
        /// 获取或设置 关闭按钮的可见性
        /// </summary>
        public Visibility CloseButtonVisibility
        {
            get { return (Visibility)GetValue(CloseButtonVisibilityProperty); }
            set { SetValue(CloseButtonVisibilityProperty, value); }
        }

        private static readonly DependencyPropertyKey DetailButtonVisibilityPropertyKey
            = DependencyProperty.RegisterReadOnly(
            "DetailButtonVisibility", typeof(Visibility), typeof(MesTipBar), new PropertyMetadata(Visibility.Collapsed));
        /// <value>
        /// 控制详细按钮的可见性
        /// </value>
        /// <remarks>
        /// Dependency property that controls the visibility of a detail button.
        /// </remarks>
        public static readonly DependencyProperty DetailButtonVisibilityProperty = DetailButtonVisibilityPropertyKey.DependencyProperty;
        /// <summary>
        /// 获取详细按钮的可见性
        /// </summary>
        public Visibility DetailButtonVisibility
        {
            get { return (Visibility)GetValue(DetailButtonVisibilityProperty); }
            private set { SetValue(DetailButtonVisibilityPropertyKey, value); }
        }

        /// <value>
        /// 设定自动关闭消息条的等待时间
        /// </value>
        /// <remarks>
        /// Dependency property that sets the wait time before the message bar closes automatically.
        /// </remarks>
        public static readonly DependencyProperty AutoCloseDurationProperty = DependencyProperty.Register(
            "AutoCloseDuration", typeof(TimeSpan), typeof(MesTipBar), new PropertyMetadata(TimeSpan.FromSeconds(1)));
        /// <summary>
        /// 获取或设定自动关闭消息条的等待时间
        /// </summary>
        public TimeSpan AutoCloseDuration
        {
            get { return (TimeSpan)GetValue(AutoCloseDurationProperty); }
            set { SetValue(AutoCloseDurationProperty, value); }
        }

        private static readonly DependencyPropertyKey MessagePropertyKey = DependencyProperty.RegisterReadOnly(
            "Message", typeof(string), typeof(MesTipBar), new PropertyMetadata(""));
        /// <value>
        /// 提示消息
        /// </value>
        /// <remarks>
        /// Dependency property that indicates a message.
        /// </remarks>
        public static readonly DependencyProperty MessageProperty = MessagePropertyKey.DependencyProperty;
        /// <summary>
        /// 获取提示消息字符串
        /// </summary>
        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            private set { SetValue(MessagePropertyKey, value); }
        }

        private static readonly DependencyPropertyKey DetailMessagePropertyKey = DependencyProperty.RegisterReadOnly(
            "DetailMessage", typeof(string), typeof(MesTipBar), new PropertyMetadata(""));
        /// <value>
        /// 提示详细消息
        /// </value>
        /// <remarks>
        /// Dependency property that indicates a system detail message.
        /// </remarks>
        public static readonly DependencyProperty DetailMessageProperty = DetailMessagePropertyKey.DependencyProperty;
        /// <summary>
        /// 获取详细提示消息字符串
        /// </summary>
        public string DetailMessage
        {
            get { return (string)GetValue(DetailMessageProperty); }
            private set { SetValue(DetailMessagePropertyKey, value); }
        }
        #endregion

        /// <summary>
        /// 控制外观样式见更新
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            UpdateStates(false);
        }

        /// <summary>
        /// 鼠标进入关闭计时器
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            // Hovering pauses the pending auto-close so the user can read the message.
            if (m_timer != null)
                m_timer.Stop();
        }

        /// <summary>
        /// 鼠标移出开启计时器
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);

            // Only Ok and None messages resume the countdown, and only in the plain Open state, so
            // a bar in mode or with its detail pane open is not closed on mouse leave.
            if (MesType == ExtMesType.Ok || MesType == ExtMesType.None)
            {
                if (OpenState == OpenState.Open)
                {
                    if (m_timer != null)
                        m_timer.Start();
                }
            }
        }

        /// <summary>
        /// 显示消息条
        /// </summary>
        /// <param name="mes">需要显示的消息</param>
        /// <param name="detailMes">消息的详细消息</param>
        /// <param name="mesType">消息类型</param>
        /// <param name="mesButtonOptions">显示选项</param>
        /// <param name="isMode">是否模式</param>
        public virtual void ShowMessage(
            string mes, string detailMes = "", ExtMesType mesType = ExtMesType.None, ExtMesButtons mesButtonOptions = ExtMesButtons.Ok, bool isMode = false)
        {
            Message = mes;
            DetailMessage = detailMes;
            // A null, empty or whitespace-only detail, for example "  ", hides the detail button.
            DetailButtonVisibility = string.IsNullOrWhiteSpace(DetailMessage) ? Visibility.Collapsed : Visibility.Visible;
            // MesType and MesButtons each call UpdateStates while OpenState still holds its
            // earlier value, so the type and button visuals change before the bar opens.
            MesType = mesType;
            MesButtons = mesButtonOptions;
            // Runs last so that the timer decision reads the MesType that was just set.
            showMessageTool(isMode);
        }

        /// <summary>
        /// 关闭消息条
        /// </summary>
        public void CloseMessage()
        {
            closeMessageTool();
        }

        #region Privates

        /// <summary>
        /// 动态按钮点击执行
        /// </summary>
        /// <param name="obj"></param>
        private void ResponseCommandHandler(object obj)
        {
            // A button with no command parameter does nothing.
            if (obj == null)
                return;
            // 定义显示消息类型
            if (obj.ToString() == "ShowDetailMsg")
            {
                // Detail is shown by moving to the matching detail state: Open becomes DetailOpen,
                // and any other state, such as OpenMode, becomes DetailOpenMode.
                OpenState = OpenState == OpenState.Open ? OpenState.DetailOpen : OpenState.DetailOpenMode;
                return;
            }
            if (obj.ToString() == "HideDetailMsg")
            {
                // The reverse step: DetailOpen returns to Open, and any other state returns to
                // OpenMode.
                OpenState = OpenState == OpenState.DetailOpen ? OpenState.Open : OpenState.OpenMode;
                return;
            }
            // 关闭消息条
            ExtMesResult r;
            // Any other parameter text that Enum.TryParse accepts as an ExtMesResult, a member
            // name or a number, closes the bar and reports that result; text it rejects is ignored
            // and the bar stays open.
            if (obj != null && Enum.TryParse(obj.ToString(), out r))
            {
                // The bar is closed before CommandExecuted is raised, so handlers already see
                // OpenState as Closed.
                closeMessageTool();

                // The parsed ExtMesResult is passed boxed as the event's Parameters.
                if (CommandExecuted != null)
                    CommandExecuted(this, new CommandExecutedEventArgs(r));
            }
        }

        /// <summary>
        /// 打开消息条功能 源于Message方法
        /// </summary>
        /// <param name="d"></param>
        private void showMessageTool(bool d)
        {
            // Restores mouse input that closeMessageTool turned off.
            IsHitTestVisible = true;
            // The flag picks the state: true gives OpenMode, which never starts the timer, and
            // false gives Open.
            OpenState = d ? OpenState.OpenMode : OpenState.Open;
            if (Opened != null)
                Opened(this, new EventArgs());
            // Stopping first drops a countdown left over from an earlier message, so a new message
            // always gets a full interval.
            if (m_timer != null)
                m_timer.Stop();
            if (MesType == ExtMesType.Ok || MesType == ExtMesType.None)
            {
                if (!d)
                {
                    if (m_timer == null)
                    {
                        // The Tick handler is attached only once, when the timer is first created,
                        // so reuse does not add duplicate handlers.
                        m_timer = new DispatcherTimer();
                        m_timer.Tick += new EventHandler(m_timer_Tick);
                    }
                    // The interval is read for every message, so a changed AutoCloseDuration
                    // applies to the next one.
                    m_timer.Interval = AutoCloseDuration;
                    // A negative AutoCloseDuration makes the Interval assignment above throw, so
                    // this line is not reached.
                    m_timer.Start();
                }
            }
        }
        /// <summary>
        /// 消息条自动关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_timer_Tick(object sender, EventArgs e)
        {
            // closeMessageTool stops the timer, so it does not fire again on the next interval.
            closeMessageTool();
        }

        /// <summary>
        /// 关闭消息条功能
        /// </summary>
        private void closeMessageTool()
        {
            // A pending auto-close is dropped, so a bar closed otherwise is not closed again.
            if (m_timer != null)
                m_timer.Stop();
            // A closed bar stops taking mouse input, so it does not block clicks on what lies
            // under it.
            IsHitTestVisible = false;
            OpenState = OpenState.Closed;
            if (Closed != null)
                Closed(this, new EventArgs());
        }

        /// <summary>
        /// 切换消息条主题
        /// </summary>
        /// <param name="useTransAction"></param>
        protected void UpdateStates(bool useTransAction = true)
        {

            // The first group follows whether the bar is open: Open and DetailOpen share one
            // state, and OpenMode and DetailOpenMode fall to the last branch.
            if (OpenState == OpenState.Closed)
                VisualStateManager.GoToState(this, ctVisualStateClosed, useTransAction);
            else if (OpenState == OpenState.Open || OpenState == OpenState.DetailOpen)
                VisualStateManager.GoToState(this, ctVisualStateOpen, useTransAction);
            else
                VisualStateManager.GoToState(this, ctVisualStateOpenMode, useTransAction);

            // The second group follows only whether the detail pane is shown, independent of mode.
            if (OpenState == OpenState.DetailOpen || OpenState == OpenState.DetailOpenMode)
                VisualStateManager.GoToState(this, ctSilptPaneStatesForMessage, useTransAction);
            else
                VisualStateManager.GoToState(this, ctSilptPaneStatesForNoMessage, useTransAction);

            // State names are built by appending the enum member name to a prefix, for example the
            // prefix plus "Ok" for an Ok message, so the template must define a state for each
            // member name it should react to.
            VisualStateManager.GoToState(this, ctComMesTypeStates + MesType.ToString(), useTransAction);
            VisualStateManager.GoToState(this, ctComMesButtonStates + MesButtons.ToString(), useTransAction);
        }
        #endregion
    }

    public class CommandExecutedEventArgs : EventArgs
    {
        /// <summary>
        /// ResponseCommandHandler passes the parsed ExtMesResult here as a boxed object.
        /// </summary>
        public CommandExecutedEventArgs(object para)
        {
            this.Parameters = para;
        }

        /// <summary>
        /// 待查看动态按钮需要接受的参数
        /// </summary>
        public Object Parameters { get; set; }
    }
}
