/*
 * Hooks a MAUI element's WinUI control and republishes its key events as KeyDown and KeyUp events
 * carrying a KeyPressedEventArgs. Presses come from PreviewKeyDown, so subscribers see them before
 * the control's own KeyDown handling. Releases come from KeyUp, and their Handled value is
 * ignored.
 */
using Microsoft.Maui.Controls;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Input;
using System;
using Windows.System;

namespace WeltaTra.Platforms.Windows
{
    public class KeyboardBehavior : PlatformBehavior<VisualElement>
    {
        protected override void OnAttachedTo(VisualElement bindable, FrameworkElement platformView)
        {
            try
            {
                base.OnAttachedTo(bindable, platformView);
                FrameworkElement element = bindable.Handler.PlatformView as FrameworkElement;
                if (element != null)
                {
                    element.PreviewKeyDown += Element_PreviewKeyDown;
                    element.KeyUp += Element_KeyUp;
                }
            }
            catch { }
        }

        protected override void OnDetachedFrom(VisualElement bindable, FrameworkElement platformView)
        {
            try
            {
                base.OnDetachedFrom(bindable, platformView);
                if (platformView != null)
                {
                    platformView.PreviewKeyDown -= Element_PreviewKeyDown;
                    platformView.KeyUp -= Element_KeyUp;
                }
            }
            catch { }
        }

        private void Element_PreviewKeyDown(object sender, Microsoft.UI.Xaml.Input.KeyRoutedEventArgs e)
        {
            // The cast turns the VirtualKey's numeric value into a character, so VirtualKey.A (65)
            // gives 'A', while keys outside letters and digits give control codes or other values.
            var key = (char)e.Key;
            KeyPressedEventArgs args = new KeyPressedEventArgs() { Keys = e.Key, KeyChar = key };
            RaiseKeyDown(args);
            // Copying Handled back lets a KeyDown subscriber mark the routed event handled before
            // the control processes the key.
            e.Handled = args.Handled;
        }

        private void Element_KeyUp(object sender, Microsoft.UI.Xaml.Input.KeyRoutedEventArgs e)
        {
            var key = (char)e.Key;
            KeyPressedEventArgs args = new KeyPressedEventArgs() { Keys = e.Key, KeyChar = key };
            RaiseKeyUp(args);
        }

        public event EventHandler<KeyPressedEventArgs> KeyDown, KeyUp;

        internal void RaiseKeyDown(KeyPressedEventArgs args)
        {
            KeyDown?.Invoke(this, args);
        }
        internal void RaiseKeyUp(KeyPressedEventArgs args)
        {
            KeyUp?.Invoke(this, args);
        }
    }

    /// <summary>
    /// Only this assembly can set Keys and KeyChar. Any subscriber can set Handled, and it is read
    /// back after KeyDown is raised.
    /// </summary>
    public sealed class KeyPressedEventArgs : EventArgs
    {
        VirtualKey keys;
        public VirtualKey Keys
        {
            get => keys;
            internal set
            {
                keys = value;
            }
        }

        char keyChar;
        public char KeyChar
        {
            get => keyChar;
            internal set
            {
                keyChar = value;
            }
        }

        bool handled;
        public bool Handled
        {
            get => handled;
            set
            {
                handled = value;
            }
        }
    }
}
