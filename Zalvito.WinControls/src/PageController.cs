/*
 * Provides a WPF paging bar that keeps a current page and a page count as dependency properties
 * and drives buttons, a page-number text box and a count label from its control template.
 * OnApplyTemplate looks up the named template parts and wires their events. The click, key and
 * focus handlers all act by assigning CurrentPage, so page moves funnel through the CurrentPage
 * change callback. That callback validates the page against PageCount, refreshes the text box,
 * picks a visual state and raises PageChanged. A PageCount change updates the count label and
 * clamps CurrentPage into range, which re-enters that same callback.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Zalvito.WinControls
{
    /// <summary>
    /// The named parts and PageStates visual states are what a control template is expected to
    /// supply; each part lookup below is null-checked, so a template may omit any of them, and the
    /// refresh button is looked up under the name btnRefresh.
    /// </summary>
    [TemplateVisualState(Name = "NormalPage", GroupName = "PageStates")]
    [TemplatePart(Name = "btPreviewPage", Type = typeof(Button))]
    [TemplatePart(Name = "tbxPage", Type = typeof(TextBox))]
    [TemplatePart(Name = "btNextPage", Type = typeof(Button))]
    [TemplatePart(Name = "btFirstPage", Type = typeof(Button))]
    [TemplatePart(Name = "btLastPage", Type = typeof(Button))]
    [TemplateVisualState(Name = "FirstPage", GroupName = "PageStates")]
    [TemplateVisualState(Name = "LastPage", GroupName = "PageStates")]
    [TemplateVisualState(Name = "OnePage", GroupName = "PageStates")]
    [TemplatePart(Name = "tbkPageCount", Type = typeof(TextBlock))]
    [TemplateVisualState(Name = "NonoPage", GroupName = "PageStates")]
    /// <summary>
    /// 表格的分页控件
    /// </summary>
    public class PageController : Control
    {
        #region Field
        /// <summary>
        /// 页码编辑
        /// </summary>
        private TextBox tbx_PageNoEder;

        /// <summary>
        /// 总页码数
        /// </summary>
        private TextBlock tbk_RealPageCount;

        /// <summary>
        /// 刷新
        /// </summary>
        private Button bt_Refresh;
        #endregion

        #region DependencyProperty
        /// <summary>
        /// 刷新按纽的可视性
        /// </summary>
        public static readonly DependencyProperty RefreshButtonVisibilityProperty = DependencyProperty.Register("RefreshButtonVisibility", typeof(Visibility), typeof(PageController), new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// 获取或设置页数
        /// </summary>
        public static readonly DependencyProperty PageCountProperty = DependencyProperty.Register("PageCount", typeof(int), typeof(PageController), new PropertyMetadata(0, new PropertyChangedCallback(PageCountChanged)));

        /// <summary>
        /// 当前页
        /// </summary>
        public static readonly DependencyProperty CurrentPageProperty = DependencyProperty.Register("CurrentPage", typeof(int),
            typeof(PageController), new PropertyMetadata(0, new PropertyChangedCallback(CurrentPageChanged)));

        /// <summary>
        /// 只读,不能修改页面
        /// </summary>
        public static DependencyProperty IsPageReadOnlyProperty = DependencyProperty.Register("IsPageReadOnly", typeof(bool), typeof(PageController), new PropertyMetadata(false));

        /// <summary>
        /// 设置分页控件的默认样式
        /// </summary>
        static PageController()
        {
            // Makes WPF resolve the default style by this type, so the theme style keyed to
            // PageController supplies the template whose parts OnApplyTemplate looks up.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PageController), new FrameworkPropertyMetadata(typeof(PageController)));
        }
        #endregion

        /// <summary>
        /// 重写应用样式
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The handler is detached from the previous template's refresh button before the field
            // is overwritten, so that old button no longer raises PageChanged once a new template
            // is applied.
            if (bt_Refresh != null)
            {
                this.bt_Refresh.Click -= this.bt_Refresh_Click;
            }

            this.bt_Refresh = this.GetTemplateChild("btnRefresh") as Button;

            if (this.bt_Refresh != null)
            {
                this.bt_Refresh.Click += this.bt_Refresh_Click;
            }

            // The navigation buttons are kept only in locals because their handlers just change
            // CurrentPage and nothing later needs the button objects.
            var bt_PreviewPage = this.GetTemplateChild("btPreviewPage") as Button;
            if (bt_PreviewPage != null)
            {
                bt_PreviewPage.Click += bt_PreviewPage_Click;
            }

            var bt_LastPage = this.GetTemplateChild("btLastPage") as Button;
            if (bt_LastPage != null)
            {
                bt_LastPage.Click += bt_LastPage_Click;
            }

            var bt_NextPage = this.GetTemplateChild("btNextPage") as Button;
            if (bt_NextPage != null)
            {
                bt_NextPage.Click += bt_NextPage_Click;
            }

            var bt_FirstPage = this.GetTemplateChild("btFirstPage") as Button;
            if (bt_FirstPage != null)
            {
                bt_FirstPage.Click += bt_FirstPage_Click;
            }

            this.tbx_PageNoEder = this.GetTemplateChild("tbxPage") as TextBox;
            if (tbx_PageNoEder != null)
            {
                // The editor and count label are seeded from the current property values because
                // the change callbacks that keep them in sync may have run before these parts
                // existed.
                this.tbx_PageNoEder.Text = this.CurrentPage.ToString();
                this.tbx_PageNoEder.KeyUp += this.tbx_PageNoEder_KeyUp;
                this.tbx_PageNoEder.LostFocus += this.tbx_PageNoEder_LostFocus;
            }

            this.tbk_RealPageCount = this.GetTemplateChild("tbkPageCount") as TextBlock;
            if (this.tbk_RealPageCount != null)
            {
                this.tbk_RealPageCount.Text = this.PageCount.ToString();
            }

            // Transitions are off because this sets the starting state for a newly applied
            // template.
            this.GoToVisualState(false);
        }

        /// <summary>
        /// 内部方法，根据情况进入不同的状态的分页按钮
        /// </summary>
        /// <param name="useTransitions">状态更换是否使用动画</param>
        private void GoToVisualState(bool useTransitions)
        {
            // The checks run in priority order, so page count wins over position: with PageCount 1
            // and CurrentPage 1 the state is OnePage, not FirstPage. With PageCount 5 the state is
            // FirstPage at page 1, LastPage at page 5 and NormalPage at pages 2 to 4.
            if (this.PageCount == 0)
            {
                VisualStateManager.GoToState(this, "NonoPage", useTransitions);
            }
            else if (this.PageCount == 1)
            {
                VisualStateManager.GoToState(this, "OnePage", useTransitions);
            }
            else if (this.CurrentPage == 1)
            {
                VisualStateManager.GoToState(this, "FirstPage", useTransitions);
            }
            else if (this.PageCount == this.CurrentPage)
            {
                VisualStateManager.GoToState(this, "LastPage", useTransitions);
            }
            else
            {
                VisualStateManager.GoToState(this, "NormalPage", useTransitions);
            }
        }

        /// <summary>
        /// 刷新按纽的可视性
        /// </summary>
        public Visibility RefreshButtonVisibility
        {
            get { return (Visibility)GetValue(RefreshButtonVisibilityProperty); }
            set { SetValue(RefreshButtonVisibilityProperty, value); }
        }

        /// <summary>
        /// 处理获取或设置页数属性被改变的函数
        /// </summary>
        /// <param name="d">绑定属性的依赖对象</param>
        /// <param name="e">依赖属性参数</param>
        private static void PageCountChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var bar = d as PageController;
            if (bar == null)
            {
                return;
            }

            // A negative count throws, and the exception propagates to whoever set PageCount.
            if ((int)e.NewValue < 0)
            {
                throw new Exception("分页数量不能小于0");
            }

            if (bar.tbk_RealPageCount != null)
            {
                bar.tbk_RealPageCount.Text = e.NewValue.ToString();
            }

            // Brings CurrentPage into the valid range. Assigning it re-enters CurrentPageChanged,
            // which sets the visual state, so only the last branch calls GoToVisualState directly.
            // Example: PageCount going from 5 to 3 with CurrentPage 4 takes the second branch and
            // sets CurrentPage to 3, and subscribers get NewPage 3 and OldPage 4. Going from 0 to
            // 4 with CurrentPage 0 takes the first branch and sets page 1.
            if (((int)e.NewValue) > 0 && bar.CurrentPage < 1)
            {
                bar.CurrentPage = 1;
            }
            else if (bar.CurrentPage > bar.PageCount)
            {
                bar.CurrentPage = bar.PageCount;
            }
            else
            {
                bar.GoToVisualState(true);
            }
        }

        /// <summary>
        /// 获取或设置总页数
        /// </summary>
        /// <remarks>总页数最小为0</remarks>
        public int PageCount
        {
            get { return (int)GetValue(PageCountProperty); }
            set { SetValue(PageCountProperty, value); }
        }

        /// <summary>
        /// 处理当前页数改变的函数
        /// </summary>
        /// <param name="d">绑定属性的依赖对象</param>
        /// <param name="e">依赖属性参数</param>
        private static void CurrentPageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var bar = d as PageController;
            if (bar == null)
                return;
            var pageNo = (int)e.NewValue;
            // The accepted values are 0 when PageCount is 0, and 1 to PageCount otherwise. Any
            // other value throws before the text box, visual state and PageChanged are touched.
            if (pageNo != 0 && bar.PageCount == 0)
            {
                throw new Exception("有超过1页才能设置当前页");
            }
            else
            {
                if (bar.PageCount != 0)
                {
                    if (pageNo < 1 || pageNo > bar.PageCount)
                    {
                        throw new Exception("有超过1页才能设置当前页");
                    }
                }
            }

            if (bar.tbx_PageNoEder != null)
            {
                bar.tbx_PageNoEder.Text = pageNo.ToString();
            }

            // PageChanged is raised last, after the editor text and visual state already show the
            // new page. The callback runs only when the value actually changes, so assigning the
            // same page again raises nothing.
            bar.GoToVisualState(true);
            if (bar.PageChanged != null)
            {
                bar.PageChanged(bar, new PageChangedEventArgs((int)e.NewValue, (int)e.OldValue));
            }
        }

        /// <summary>
        /// 获取或设置当前页
        /// </summary>
        public int CurrentPage
        {
            get { return (int)GetValue(CurrentPageProperty); }
            set { SetValue(CurrentPageProperty, value); }
        }

        /// <summary>
        /// 获取或设置页面只读属性
        /// </summary>
        public bool IsPageReadOnly
        {
            get { return (bool)GetValue(IsPageReadOnlyProperty); }
            set { SetValue(IsPageReadOnlyProperty, value); }
        }

        /// <summary>
        /// 页面改变事件
        /// </summary>
        public event EventHandler<PageChangedEventArgs> PageChanged;

        /// <summary>
        /// 刷新按钮被单击事件
        /// </summary>
        /// <param name="d">事件源</param>
        /// <param name="e">事件参数</param>
        private void bt_Refresh_Click(object d, RoutedEventArgs e)
        {
            // Old and new page are both the current page, which lets subscribers reload the
            // current page without any page move.
            if (PageChanged != null)
            {
                PageChanged(this, new PageChangedEventArgs(this.CurrentPage, this.CurrentPage));
            }
        }

        /// <summary>
        /// 内部方法，第一页被单击
        /// </summary>
        /// <param name="d">事件源</param>
        /// <param name="e">事件参数</param>
        private void bt_FirstPage_Click(object d, RoutedEventArgs e)
        {
            // With no pages the only accepted current page is 0, so 0 is assigned instead of 1 to
            // stay inside the range CurrentPageChanged allows.
            if (PageCount == 0)
            {
                CurrentPage = 0;
            }
            else
            {
                CurrentPage = 1;
            }

            // This call is needed because assigning a CurrentPage equal to the old value does not
            // run the change callback, so the state would otherwise not be reapplied.
            this.GoToVisualState(true);
        }

        /// <summary>
        /// 内部方法，最后一页被单击
        /// </summary>
        /// <param name="d">事件源</param>
        /// <param name="e">事件参数</param>
        private void bt_LastPage_Click(object d, RoutedEventArgs e)
        {
            // With PageCount 0 this assigns 0, which CurrentPageChanged accepts.
            CurrentPage = PageCount;
            this.GoToVisualState(true);
        }

        /// <summary>
        /// 内部方法，下一页被单击
        /// </summary>
        /// <param name="d">事件源</param>
        /// <param name="e">事件参数</param>
        private void bt_NextPage_Click(object d, RoutedEventArgs e)
        {
            // On the last page nothing is incremented, so no callback runs and PageChanged is not
            // raised; the state is still reapplied below.
            if (CurrentPage < PageCount)
            {
                CurrentPage++;
            }
            this.GoToVisualState(true);
        }

        /// <summary>
        /// 内部方法，上一页被单击
        /// </summary>
        /// <param name="d">事件源</param>
        /// <param name="e">事件参数</param>
        private void bt_PreviewPage_Click(object d, RoutedEventArgs e)
        {
            // Handles an empty list the same way as the first-page handler. Already on page 1,
            // nothing changes and no event is raised.
            if (PageCount == 0)
            {
                CurrentPage = 0;
            }
            else if (CurrentPage > 1)
            {
                CurrentPage--;
            }

            this.GoToVisualState(true);
        }

        /// <summary>
        /// 页码编辑器失去焦点
        /// </summary>
        /// <param name="d">事件源</param>
        /// <param name="e">事件参数</param>
        private void tbx_PageNoEder_LostFocus(object d, RoutedEventArgs e)
        {
            // The box is taken from the event's original source rather than from the field.
            var tb_Pageider = e.OriginalSource as TextBox;
            if (tb_Pageider == null)
            {
                return;
            }

            var intPageNo = 0;

            // Text that does not parse, or lies outside 1 to PageCount, is discarded by writing
            // the current page back. With PageCount 0 every number fails the range test, since
            // none is both at least 1 and at most 0.
            if (!int.TryParse(tb_Pageider.Text, out intPageNo))
            {
                tb_Pageider.Text = CurrentPage.ToString();
                return;
            }

            if (intPageNo < 1 || intPageNo > this.PageCount)
            {
                tb_Pageider.Text = CurrentPage.ToString();
                return;
            }

            // Assigning the property leaves validation, state and PageChanged to
            // CurrentPageChanged. If the number equals the current page no callback runs, so text
            // such as "03" stays as typed.
            CurrentPage = intPageNo;
        }

        //编辑页码被按键
        private void tbx_PageNoEder_KeyUp(object d, KeyEventArgs e)
        {
            // Only Enter commits; any other key leaves the typed text in place until Enter or loss
            // of focus.
            if (e.Key != Key.Enter)
            {
                return;
            }

            var tb_Pageider = e.OriginalSource as TextBox;
            if (tb_Pageider == null)
            {
                return;
            }

            var intPageNo = 0;

            // Uses the same parse and range rules as the lost-focus handler, so Enter and leaving
            // the box commit the same way; with PageCount 8, typing 12 and pressing Enter restores
            // the current page's text.
            if (!int.TryParse(tb_Pageider.Text, out intPageNo))
            {
                tb_Pageider.Text = CurrentPage.ToString();
                return;
            }

            if (intPageNo < 1 || intPageNo > this.PageCount)
            {
                tb_Pageider.Text = CurrentPage.ToString();
                return;
            }

            CurrentPage = intPageNo;
        }
    }

    /// <summary>
    /// 页码扩展类，分页改变时发生
    /// </summary>
    public class PageChangedEventArgs : EventArgs
    {
        /// <summary>
        /// 前一个页码
        /// </summary>
        private int oldPage;

        /// <summary>
        /// 更改后的页码
        /// </summary>
        private int newPage;

        /// <summary>
        /// 页码扩展类，分页改变
        /// </summary>
        /// <param name="newValue">新的页面</param>
        /// <param name="oldValue">老的页面</param>
        public PageChangedEventArgs(int newValue, int oldValue)
        {
            // The new page comes first and the old page second. CurrentPageChanged passes
            // e.NewValue then e.OldValue, and the refresh button passes the current page for both.
            this.NewPage = newValue;
            this.OldPage = oldValue;
        }

        /// <summary>
        /// 获取更改后的页面号
        /// </summary>
        public int NewPage
        {
            // The setters are private, so a handler gets a fixed pair of pages it cannot change.
            get { return newPage; }
            private set { newPage = value; }
        }

        /// <summary>
        /// 获取更改前的页面号
        /// </summary>
        public int OldPage
        {
            get { return oldPage; }
            private set { oldPage = value; }
        }
    }
}
