/*
 * Provides a WPF window base that can remember its state, size and position between runs, exposes
 * chrome-related dependency properties for its template, and routes caption-button actions through
 * one command. When RememberWindowState is true, the first template application reads a per-type
 * settings file under ConfigRootFolder and restores the window's state and bounds, and closing
 * writes them back. Both of these paths share one lazily created SettingManager.
 * ActualContentMargin is kept as the per-side sum of WindowBorderThickness, BorderThickness and
 * Padding whenever one of those changes. WindowCommand maps string parameters such as "close" onto
 * window state changes.
 */
using System;
using System.Windows;
using System.Windows.Shell;
using System.Windows.Input;

namespace Zalvito.WinControls
{
    /// <summary>
    /// 可自动记录窗口大小和位置的扩展主窗口类型
    /// </summary>
    public class ExtWindow : Window
    {
        /// <summary>
        /// Read-only; its default is read from SystemParameters.IsGlassEnabled once, when the type
        /// is initialized, and nothing here sets it afterwards.
        /// </summary>
        internal static readonly DependencyPropertyKey IsGlassEnabledPropertyKey = DependencyProperty.RegisterReadOnly("IsGlassEnabled", typeof(bool), typeof(ExtWindow), new PropertyMetadata(SystemParameters.IsGlassEnabled));
        public static readonly DependencyProperty IsGlassEnabledProperty;
        /// <summary>
        /// Only OnPropertyChanged writes this, through the key; until one of the three summed
        /// thicknesses changes, readers get the registered default of 9,29,9,9.
        /// </summary>
        internal static readonly DependencyPropertyKey ActualContentMarginPropertyKey = DependencyProperty.RegisterReadOnly("ActualContentMargin", typeof(Thickness), typeof(ExtWindow), new PropertyMetadata(new Thickness(9, 29, 9, 9)));
        public static readonly DependencyProperty ActualContentMarginProperty;
        /// <summary>当前窗口的命令</summary>
        public ICommand WindowCommand { get; private set; }

        public static readonly DependencyProperty IsIconVisibleProperty = DependencyProperty.Register("IsIconVisible", typeof(bool), typeof(ExtWindow), new UIPropertyMetadata(false));
        public static readonly DependencyProperty IsTitleVisibleProperty = DependencyProperty.Register("IsTitleVisible", typeof(bool), typeof(ExtWindow), new UIPropertyMetadata(true)); 
        public static readonly DependencyProperty TitleBrushProperty = DependencyProperty.Register("TitleBrush", typeof(System.Windows.Media.Brush), typeof(ExtWindow), new PropertyMetadata(System.Windows.Media.Brushes.Black));
        public static readonly DependencyProperty StateButtonVisibilityProperty = DependencyProperty.Register("StateButtonVisibility", typeof(Visibility), typeof(ExtWindow), new PropertyMetadata(Visibility.Visible));
        /// <summary>
        /// The default brush is built once at registration from a colour resource resolved by
        /// StyleService, and every instance shares it as its default.
        /// </summary>
        public static readonly DependencyProperty WindowOutBorderBrushProperty = DependencyProperty.Register("WindowOutBorderBrush", typeof(System.Windows.Media.Brush), typeof(ExtWindow), new PropertyMetadata(new System.Windows.Media.SolidColorBrush(StyleService.GetColor(global::WinControls.Properties.Resources.Chrome_WindowOuterBorder_Color))));
        public static readonly DependencyProperty WindowBorderBrushProperty = DependencyProperty.Register("WindowBorderBrush", typeof(System.Windows.Media.Brush), typeof(ExtWindow), new PropertyMetadata(new System.Windows.Media.SolidColorBrush(StyleService.GetColor(global::WinControls.Properties.Resources.Chrome_WindowBorder_Color))));
        public static readonly DependencyProperty WindowBorderThicknessProperty = DependencyProperty.Register("WindowBorderThickness", typeof(Thickness), typeof(ExtWindow), new PropertyMetadata(new Thickness(8, 28, 8, 8)));

        public static readonly DependencyProperty RightTopContentProperty = DependencyProperty.Register("RightTopContent", typeof(object), typeof(ExtWindow), new PropertyMetadata(null));
        public static readonly DependencyProperty BottomContentProperty = DependencyProperty.Register("BottomContent", typeof(object), typeof(ExtWindow), new PropertyMetadata(null));

        /// <summary>
        /// Field initializers run before this body, so both read-only keys are registered by the
        /// time their public DependencyProperty fields are filled in. Overriding the default style
        /// key makes WPF look up the theme style keyed by ExtWindow. The settings folder starts as
        /// the user's Personal folder plus \AppSaveSettings.
        /// </summary>
        static ExtWindow()
        {
            IsGlassEnabledProperty = IsGlassEnabledPropertyKey.DependencyProperty;
            ActualContentMarginProperty = ActualContentMarginPropertyKey.DependencyProperty;
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ExtWindow), new FrameworkPropertyMetadata(typeof(ExtWindow)));
            m_SettingsFileDir = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\AppSaveSettings";
        }

        public ExtWindow()
            : base()
        {
            // The command's parameter handling is in InternalWindowCommand.
            WindowCommand = new ActionCommand(new Action<object>(InternalWindowCommand), null);
        }

        /// <summary>
        /// 获取一个值来指示玻璃效果是否可用。
        /// </summary>
        public bool IsGlassEnabled { get { return (bool)GetValue(IsGlassEnabledProperty); } }

        public Thickness ActualContentMargin { get { return (Thickness)GetValue(ActualContentMarginProperty); } }

        public bool IsIconVisible { get { return (bool)GetValue(IsIconVisibleProperty); } set { SetValue(IsIconVisibleProperty, value); } }

        public bool IsTitleVisible { get { return (bool)GetValue(IsTitleVisibleProperty); } set { SetValue(IsTitleVisibleProperty, value); } }

        public System.Windows.Media.Brush TitleBrush { get { return (System.Windows.Media.Brush)GetValue(TitleBrushProperty); } set { SetValue(TitleBrushProperty, value); } }

        public Visibility StateButtonVisibility { get { return (Visibility)GetValue(StateButtonVisibilityProperty); } set { SetValue(StateButtonVisibilityProperty, value); } }

        public Thickness WindowBorderThickness { get { return (Thickness)GetValue(WindowBorderThicknessProperty); } set { SetValue(WindowBorderThicknessProperty, value); } }

        public System.Windows.Media.Brush WindowBorderBrush { get { return (System.Windows.Media.Brush)GetValue(WindowBorderBrushProperty); } set { SetValue(WindowBorderBrushProperty, value); } }

        public System.Windows.Media.Brush WindowOutBorderBrush { get { return (System.Windows.Media.Brush)GetValue(WindowOutBorderBrushProperty); } set { SetValue(WindowOutBorderBrushProperty, value); } }

        /// <summary>
        /// 获取或设置要显示在窗口右上角的内容
        /// </summary>
        public object RightTopContent { get { return GetValue(RightTopContentProperty); } set { SetValue(RightTopContentProperty, value); } }

        /// <summary>
        /// 获取或设置要显示在窗口 底部面板中的内容。
        /// </summary>
        /// <returns>
        /// 属性底部内容的值。默认为 null。
        /// </returns>
        public object BottomContent { get { return GetValue(BottomContentProperty); } set { SetValue(BottomContentProperty, value); } }

        /// <summary>
        /// Recomputes ActualContentMargin per side as WindowBorderThickness + BorderThickness +
        /// Padding. For example, WindowBorderThickness 8,28,8,8 with BorderThickness 1 and Padding
        /// 0 gives 9,29,9,9. A change to any other property leaves it untouched.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == WindowBorderThicknessProperty || e.Property == BorderThicknessProperty || e.Property == PaddingProperty)
            {
                var thickness = new Thickness(WindowBorderThickness.Left + BorderThickness.Left + Padding.Left, WindowBorderThickness.Top + BorderThickness.Top + Padding.Top, WindowBorderThickness.Right + BorderThickness.Right + Padding.Right, WindowBorderThickness.Bottom + BorderThickness.Bottom + Padding.Bottom);
                SetValue(ActualContentMarginPropertyKey, thickness);
            }
        }

        /// <summary>
        /// Restores the saved state before the base template logic runs; the needLoadState flag
        /// keeps a repeated template application from restoring again.
        /// </summary>
        public override void OnApplyTemplate()
        {
            AutoCheckRestore();
            base.OnApplyTemplate();
        }

        /// <summary>
        /// Marks input-capable content as hit-testable inside WindowChrome, so clicks on it, for
        /// example in the caption strip, reach the element instead of being handled as chrome.
        /// Content that is not an IInputElement is left as it is.
        /// </summary>
        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            var newElement = newContent as IInputElement;

            if (newElement != null)
            {
                WindowChrome.SetIsHitTestVisibleInChrome(newElement, true);
            }
        }

        /// <summary>
        /// State is saved before the base close handling runs; AutoSaveState skips the write while
        /// the window is minimized.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            AutoSaveState();
            base.OnClosed(e);
        }

        /// <summary>
        /// A null parameter is ignored. Otherwise the parameter's ToString is lowercased, so
        /// "Close" and "CLOSE" both close the window. Only minimize, restore, maxmize and close are
        /// recognised, matched exactly as spelled here, and any other string does nothing.
        /// </summary>
        private void InternalWindowCommand(object paramter)
        {
            if (paramter == null) return;
            string cmd = paramter.ToString().ToLower();
            switch (cmd)
            {
                case "minimize":
                    this.WindowState = System.Windows.WindowState.Minimized;
                    break;
                case "restore":
                    this.WindowState = System.Windows.WindowState.Normal;
                    break;
                case "maxmize":
                    this.WindowState = System.Windows.WindowState.Maximized;
                    break;
                case "close":
                    this.Close();
                    break;
            }
        }

        /// <summary>
        /// Holds the full path of the settings folder, already including the AppSaveSettings
        /// suffix.
        /// </summary>
        static string m_SettingsFileDir;
        public static string ConfigRootFolder
        {
            get { return m_SettingsFileDir; }
            // Trailing backslashes are trimmed before the suffix is added, so D:\Data\ becomes
            // D:\Data\AppSaveSettings. Because the getter returns the suffixed path, assigning the
            // read value back appends the suffix a second time. Null or whitespace is stored
            // unchanged and turns off both saving and restoring.
            set { if (!String.IsNullOrWhiteSpace(value)) m_SettingsFileDir = value.TrimEnd('\\') + @"\AppSaveSettings"; else m_SettingsFileDir = value; }
        }

        /// <summary>
        /// False by default, so nothing is read or written unless a caller opts in.
        /// </summary>
        bool m_Remember = false;
        /// <summary>是否记录窗体状态</summary>
        public bool RememberWindowState { get { return m_Remember; } set { m_Remember = value; } }

        /// <summary>
        /// Created lazily by whichever of restore or save runs first. Its file name is
        /// ConfigRootFolder plus the runtime type's full name, so each subclass keeps its own
        /// settings.
        /// </summary>
        SettingManager settingManager;

        /// <summary>
        /// Set once a restore has been attempted with RememberWindowState true. If that property
        /// was false at the first template application, a later application can still restore.
        /// </summary>
        private Boolean needLoadState = false;
        private void AutoCheckRestore()
        {
            if (needLoadState) return;

            if (RememberWindowState)
            {
                needLoadState = true;
                //加载上次保存的窗口状态
                if (settingManager == null && !String.IsNullOrWhiteSpace(ConfigRootFolder)) settingManager = new SettingManager(ConfigRootFolder + "\\" + this.GetType().ToString());
                if (null == settingManager) return;
                // An empty or missing value means nothing was saved yet, so the window keeps the
                // state set in its XAML.
                string state = settingManager.GetValue("WindowState");
                if (String.IsNullOrWhiteSpace(state)) return;

                // Enum.Parse throws on a name that is not a WindowState member; the values written
                // by AutoSaveState are WindowState.ToString output, so they parse.
                System.Windows.WindowState s = (System.Windows.WindowState)Enum.Parse(typeof(System.Windows.WindowState), state);
                // A window is never reopened minimized.
                if (s == System.Windows.WindowState.Minimized) s = System.Windows.WindowState.Normal;
                this.WindowState = s;

                // Bounds are applied only to a window that is not maximized. Each value defaults
                // to 0 when missing, and 0 is treated as missing, so a saved Top or Left of
                // exactly 0 is not reapplied.
                if (this.WindowState != System.Windows.WindowState.Maximized)
                {
                    double top = settingManager.GetFloatValue("Top", 0f);
                    if (top != 0d) this.Top = top;

                    double left = settingManager.GetFloatValue("Left", 0f);
                    if (left != 0d) this.Left = left;

                    double w = settingManager.GetFloatValue("Width", 0f);
                    if (w != 0d) this.Width = w;

                    double h = settingManager.GetFloatValue("Height", 0f);
                    if (h != 0d) this.Height = h;
                }
            }
        }

        /// <summary>自动保存窗体记录</summary>
        private void AutoSaveState()
        {
            if (RememberWindowState)
            {
                // Nothing is written while the window is minimized, so the last saved
                // non-minimized state stays in the file.
                if (WindowState == System.Windows.WindowState.Minimized) return;
                if (settingManager == null && !String.IsNullOrWhiteSpace(ConfigRootFolder)) settingManager = new SettingManager(ConfigRootFolder + "\\" + this.GetType().ToString());
                if (null == settingManager) return;
                
                settingManager.SetValue("WindowState", this.WindowState.ToString());
                // Coordinates and size are stored as float, so they are narrowed from double.
                settingManager.SetValue("Top", (float)this.Top);
                settingManager.SetValue("Left", (float)this.Left);
                settingManager.SetValue("Width", (float)this.Width);
                settingManager.SetValue("Height", (float)this.Height);
                // The values reach storage only when Save is called.
                settingManager.Save();
            }
        }
    }
}
