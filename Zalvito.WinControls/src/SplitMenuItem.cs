/*
 * Makes a MenuItem whose template has a separate "BTN_Left" button that acts as the item's own
 * default click. OnApplyTemplate finds that button and moves its handler from any previous
 * template's button to the new one. A click on the button raises the MenuItem Click routed event
 * with this item as source, so Click handlers attached to the item run. Child items are generated
 * as SplitMenuItem too, so nested levels get the same template.
 */
namespace Zalvito.WinControls
{
    using System.Windows;
    using System.Windows.Controls;

    public class SplitMenuItem : MenuItem
    {
        private Button m_btnLeft;

        public static readonly DependencyProperty CanDefaultClickProperty;

        static SplitMenuItem()
        {
            CanDefaultClickProperty = DependencyProperty.Register("CanDefaultClick", typeof(bool), typeof(SplitMenuItem), new PropertyMetadata(false));

            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SplitMenuItem), new FrameworkPropertyMetadata(typeof(SplitMenuItem)));
        }

        public SplitMenuItem()
        {

        }

        public bool CanDefaultClick
        {
            get
            {
                return (bool)GetValue(CanDefaultClickProperty);
            }
            set
            {
                SetValue(CanDefaultClickProperty, value);
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Unhooks the previous template's button so a reapplied template does not keep raising
            // Click from a stale button.
            if (null != m_btnLeft)
            {
                m_btnLeft.Click -= M_btnLeft_Click;
            }

            m_btnLeft = Template.FindName("BTN_Left", this) as Button;

            if (null != m_btnLeft)
            {
                m_btnLeft.Click += M_btnLeft_Click;
            }
        }

        private void M_btnLeft_Click(object sender, RoutedEventArgs e)
        {
            // Raises only the Click routed event with this item as source; it does not go through
            // the normal menu click path.
            RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent, this));
        }

        /// <summary>
        /// Generates nested items as SplitMenuItem so submenus use this type's template as well.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new SplitMenuItem();
        }
    }
}
