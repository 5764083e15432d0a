/*
 * Attached properties that let a PasswordBox's password be bound. Password carries the value,
 * Attach turns on copying edits from the box back into Password, and IsUpdating marks a write that
 * came from the box. A change to Password is written into the box unless IsUpdating is set. A box
 * edit sets IsUpdating around its own write to Password, so that write is not pushed back into the
 * box.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zalvito.WinControls
{
    public static class PasswordBoxHelper
    {
        public static readonly DependencyProperty AttachProperty =
            DependencyProperty.RegisterAttached("Attach", typeof(bool), typeof(PasswordBoxHelper), new PropertyMetadata(false, OnAttachChanged));
        public static readonly DependencyProperty PasswordProperty =
            DependencyProperty.RegisterAttached("Password", typeof(string), typeof(PasswordBoxHelper), new FrameworkPropertyMetadata(string.Empty, OnPasswordPropertyChanged));
        public static readonly DependencyProperty IsUpdatingProperty =
            DependencyProperty.RegisterAttached("IsUpdating", typeof(bool), typeof(PasswordBoxHelper));
        public static readonly DependencyProperty IsHaveEyeProperty =
            DependencyProperty.RegisterAttached("IsHaveEye", typeof(bool), typeof(PasswordBoxHelper));

        public static bool GetAttach(DependencyObject dp)
        {
            return (bool)dp.GetValue(AttachProperty);
        }

        public static void SetAttach(DependencyObject dp, bool value)
        {
            dp.SetValue(AttachProperty, value);
        }

        public static string GetPassword(DependencyObject dp)
        {
            return (string)dp.GetValue(PasswordProperty);
        }

        public static void SetPassword(DependencyObject dp, string value)
        {
            dp.SetValue(PasswordProperty, value);
        }

        public static bool GetIsUpdating(DependencyObject dp)
        {
            return (bool)dp.GetValue(IsUpdatingProperty);
        }

        public static void SetIsUpdating(DependencyObject dp, bool value)
        {
            dp.SetValue(IsUpdatingProperty, value);
        }

        public static bool GetIsHaveEye(DependencyObject dp)
        {
            return (bool)dp.GetValue(IsHaveEyeProperty);
        }

        public static void SetIsHaveEye(DependencyObject dp, bool value)
        {
            dp.SetValue(IsHaveEyeProperty, value);
        }

        private static void OnPasswordPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PasswordBox passwordBox = d as PasswordBox;
            // Unhooked first so that assigning Password below does not raise an edit that writes
            // straight back into Password.
            passwordBox.PasswordChanged -= PasswordBox_PasswordChanged;
            // Skipped when the change came from the box itself, so the box is not overwritten with
            // its own value.
            if (!GetIsUpdating(passwordBox))
            {
                passwordBox.Password = (string)e.NewValue;
            }
            // Edits flow back only while Attach is on; OnAttachChanged adds the handler otherwise.
            if (GetAttach(passwordBox))
            {
                passwordBox.PasswordChanged += PasswordBox_PasswordChanged;
            }
        }

        private static void OnAttachChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PasswordBox passwordBox = d as PasswordBox;
            // Attaching to anything other than a PasswordBox does nothing.
            if (passwordBox == null)
            {
                return;
            }
            // Removing on the old value and adding on the new keeps a single handler while Attach
            // stays true.
            if ((bool)e.OldValue)
            {
                passwordBox.PasswordChanged -= PasswordBox_PasswordChanged;
            }
            if ((bool)e.NewValue)
            {
                passwordBox.PasswordChanged += PasswordBox_PasswordChanged;
            }
        }

        private static void PasswordBox_PasswordChanged(object d, RoutedEventArgs e)
        {
            PasswordBox passwordBox = d as PasswordBox;
            // IsUpdating is held true only for the write to Password, so OnPasswordPropertyChanged
            // leaves the box alone during that write.
            SetIsUpdating(passwordBox, true);
            SetPassword(passwordBox, passwordBox.Password);
            SetIsUpdating(passwordBox, false);
        }
    }
}
