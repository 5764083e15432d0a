/*
 * Lets elements take their Style, Background, Foreground or BorderBrush from the application's
 * resources by naming a key in an attached string property, and lets every such binding
 * re-evaluate at once. Setting one of the four attached properties runs its change callback, which
 * binds the matching target property to the Value of one shared GlobalResource. The binding goes
 * through TypeToTypeConverter with the key as converter parameter; setting the property back to
 * null clears the target instead. The converter indexes the dictionary with the key each time the
 * binding updates. RefreshGlobalResource reassigns Application.Current.Resources to the container,
 * which raises PropertyChanged so all bindings re-run the converter, and then raises
 * GlobalResourceChanged.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Zalvito.WinControls
{
    /// <summary>
    /// 全局资源服务
    /// 提供统一的全局资源绑定和动态更新功能
    /// </summary>
    public static class GlobalResourceService
    {
        #region 静态成员声明

        /// <summary>
        /// 全局资源容器，支持动态更新
        /// </summary>
        static GlobalResource _globalResource = new GlobalResource();
        
        /// <summary>
        /// 资源转换器，用于按键名从资源字典中取出资源
        /// </summary>
        static TypeToTypeConverter _typeToTypeConverter = new TypeToTypeConverter();
        
        /// <summary>
        /// 全局资源变化事件
        /// 当资源更新时触发
        /// </summary>
        public static event EventHandler GlobalResourceChanged;
        
        /// <summary>
        /// 样式键依赖属性
        /// 绑定全局资源样式到控件的Style属性
        /// </summary>
        public static readonly DependencyProperty StyleKeyProperty;
        
        /// <summary>
        /// 背景色键依赖属性
        /// 绑定全局资源背景色到控件的Background属性
        /// </summary>
        public static readonly DependencyProperty BackgroundKeyProperty;

        /// <summary>
        /// 前景色键依赖属性
        /// 绑定全局资源前景色到控件的Foreground属性
        /// </summary>
        public static readonly DependencyProperty ForegroundKeyProperty;

        /// <summary>
        /// 边框色键依赖属性
        /// 绑定全局资源边框色到控件的BorderBrush属性
        /// </summary>
        public static readonly DependencyProperty BorderBrushKeyProperty;

        #endregion

        #region Static Constructor

        /// <summary>
        /// 静态构造函数
        /// 注册附加属性并加载当前应用程序资源
        /// </summary>
        static GlobalResourceService()
        {
            // Each key property defaults to null and calls its callback only when its value
            // changes, so setting the same key again does not rebind. Switching to a different key
            // makes a new binding that replaces the previous one.
            StyleKeyProperty = DependencyProperty.RegisterAttached("StyleKey", typeof(string), typeof(GlobalResourceService), new PropertyMetadata(null, new PropertyChangedCallback(OnStyleKeyChanged)));
            BackgroundKeyProperty = DependencyProperty.RegisterAttached("BackgroundKey", typeof(string), typeof(GlobalResourceService), new PropertyMetadata(null, new PropertyChangedCallback(OnBackgroundKeyChanged)));
            ForegroundKeyProperty = DependencyProperty.RegisterAttached("ForegroundKey", typeof(string), typeof(GlobalResourceService), new PropertyMetadata(null, new PropertyChangedCallback(OnForegroundKeyChanged)));
            BorderBrushKeyProperty = DependencyProperty.RegisterAttached("BorderBrushKey", typeof(string), typeof(GlobalResourceService), new PropertyMetadata(null, new PropertyChangedCallback(OnBorderBrushKeyChanged)));
            // Loads the dictionary before any binding exists, so the first conversion already has
            // Application.Current.Resources to index. This requires a running Application when the
            // class is first used.
            RefreshGlobalResource();
        }

        #endregion

        #region StyleKey

        /// <summary>
        /// These are the accessors the XAML parser uses for the StyleKey attached property.
        /// StyleKey accepts any FrameworkElement, while the three brush keys below are typed to
        /// Control.
        /// </summary>
        public static void SetStyleKey(FrameworkElement felement, string value)
        {
            felement.SetValue(StyleKeyProperty, value);
        }

        public static string GetStyleKey(FrameworkElement felement)
        {
            return (string)felement.GetValue(StyleKeyProperty);
        }

        private static void OnStyleKeyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement element = d as FrameworkElement;
            if (element == null)
            {
                return;
            }
            // A null key removes the binding, so the target property returns to its default or
            // style value.
            if (e.NewValue == null)
            {
                element.ClearValue(FrameworkElement.StyleProperty);
                return;
            }
            // For example, with StyleKey set to "RoundButton" the Style becomes
            // Application.Current.Resources["RoundButton"]. The lookup uses the string itself, so
            // it finds resources stored under that string and not those stored under a
            // ComponentResourceKey. If no entry matches, the indexer yields null and the element
            // gets no explicit style.
            BindGlobalResource(element, FrameworkElement.StyleProperty, e.NewValue.ToString());
        }

        #endregion

        #region BackgroundKey

        public static void SetBackgroundKey(Control felement, string value)
        {
            felement.SetValue(BackgroundKeyProperty, value);
        }

        public static string GetBackgroundKey(Control felement)
        {
            return (string)felement.GetValue(BackgroundKeyProperty);
        }

        private static void OnBackgroundKeyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Elements that are not a Control are ignored, so the key has no effect on them even
            // though the attached property still holds the value.
            Control control = d as Control;
            if (control == null)
            {
                return;
            }
            if (e.NewValue == null)
            {
                control.ClearValue(Control.BackgroundProperty);
                return;
            }
            // This takes the same path as the style key, binding Background to the resource stored
            // under the key string.
            BindGlobalResource(control, Control.BackgroundProperty, e.NewValue.ToString());
        }

        #endregion

        #region ForegroundKey

        public static void SetForegroundKey(Control felement, string value)
        {
            felement.SetValue(ForegroundKeyProperty, value);
        }

        public static string GetForegroundKey(Control felement)
        {
            return (string)felement.GetValue(ForegroundKeyProperty);
        }

        private static void OnForegroundKeyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Control control = d as Control;
            if (control == null)
            {
                return;
            }
            if (e.NewValue == null)
            {
                control.ClearValue(Control.ForegroundProperty);
                return;
            }
            BindGlobalResource(control, Control.ForegroundProperty, e.NewValue.ToString());
        }

        #endregion

        #region BorderBrushKey

        public static void SetBorderBrushKey(Control felement, string value)
        {
            felement.SetValue(BorderBrushKeyProperty, value);
        }

        public static string GetBorderBrushKey(Control felement)
        {
            return (string)felement.GetValue(BorderBrushKeyProperty);
        }

        private static void OnBorderBrushKeyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Control control = d as Control;
            if (control == null)
            {
                return;
            }
            if (e.NewValue == null)
            {
                control.ClearValue(Control.BorderBrushProperty);
                return;
            }
            BindGlobalResource(control, Control.BorderBrushProperty, e.NewValue.ToString());
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// 将元素的指定属性绑定到全局资源中的指定键
        /// </summary>
        /// <param name="host">目标元素</param>
        /// <param name="property">目标属性</param>
        /// <param name="resourceKey">资源键名</param>
        public static void BindGlobalResource(this FrameworkElement host, DependencyProperty property, object resourceKey)
        {
            // Binding to Value of the shared container means every bound element reads again
            // through the converter whenever the container raises PropertyChanged. That is how
            // RefreshGlobalResource reaches all of them at once.
            Binding binding = new Binding("Value");
            binding.Source = _globalResource;
            // The binding is one-way only, since the converter cannot convert back.
            binding.Mode = BindingMode.OneWay;
            binding.Converter = _typeToTypeConverter;
            // The key is fixed into this binding, so a different key needs a new binding.
            // SetBinding puts that new binding in place of any earlier binding or local value on
            // the property.
            binding.ConverterParameter = resourceKey;
            host.SetBinding(property, binding);
        }

        /// <summary>
        /// 重新加载应用程序资源并通知绑定更新
        /// </summary>
        public static void RefreshGlobalResource()
        {
            // The setter raises PropertyChanged even when the same dictionary instance is assigned
            // again. Calling this after adding or replacing entries therefore makes every binding
            // look up its key anew.
            _globalResource.Value = Application.Current.Resources;
            if (GlobalResourceChanged != null)
            {
                // The event is raised after the bindings have been notified, with
                // Application.Current as sender.
                GlobalResourceChanged(Application.Current, new EventArgs());
            }
        }

        #endregion
    }

    /// <summary>
    /// 全局资源容器类
    /// 用于存储和更新全局资源字典
    /// </summary>
    public class GlobalResource : INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// 资源字典
        /// 存储所有全局资源
        /// </summary>
        private ResourceDictionary _value;
        
        /// <summary>
        /// 属性变化事件处理器
        /// </summary>
        private PropertyChangedEventHandler _propertyChangedHandler;

        #endregion

        #region Constructor

        /// <summary>
        /// 内部构造函数
        /// 防止外部直接创建实例
        /// </summary>
        internal GlobalResource() { }

        #endregion

        #region Property

        /// <summary>
        /// 获取或设置资源字典
        /// 设置时会触发属性变化通知
        /// </summary>
        public ResourceDictionary Value
        {
            get { return _value; }
            // The setter is internal, so only this assembly can replace the dictionary and trigger
            // the notification that bound elements react to.
            internal set 
            { 
                _value = value; 
                // 触发属性变化通知
                _propertyChangedHandler?.Invoke(this, new PropertyChangedEventArgs("Value")); 
            }
        }

        #endregion

        #region Public Event

        /// <summary>
        /// 属性变化事件
        /// 用于通知WPF绑定系统资源已更新
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            // The event stores its handlers in a private delegate so the Value setter can invoke
            // them directly. The WPF binding engine subscribes here to learn of changes.
            add { _propertyChangedHandler += value; }
            remove { _propertyChangedHandler -= value; }
        }

        #endregion
    }
}

namespace Zalvito.WinControls
{
    /// <summary>
    /// 资源转换器
    /// 按键名从资源字典中取出对应的资源
    /// </summary>
    class TypeToTypeConverter : IValueConverter
    {
        /// <summary>
        /// 将资源键名转换为资源字典中的资源
        /// </summary>
        /// <param name="value">资源字典</param>
        /// <param name="targetType">目标类型</param>
        /// <param name="parameter">资源键名</param>
        /// <param name="culture">文化信息</param>
        /// <returns>对应的WPF资源实例</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null key yields null, which leaves the target without a resource instead of
            // indexing the dictionary with null.
            if (parameter == null) return null;
            // 直接从资源字典中获取资源
            return (value as ResourceDictionary)[parameter];
        }
        
        /// <summary>
        /// 反向转换（不支持）
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // This is never reached through the bindings made here, because they are all one-way.
            throw new NotImplementedException();
        }
    }
}
