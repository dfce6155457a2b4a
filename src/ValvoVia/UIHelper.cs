using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace ValvoVia
{
    /// <summary>
    /// Helpers for WPF elements.
    /// </summary>
    public static class UIHelper
    {
        // -----------------------------------------------------------------------------
        //  Find the nearest element of the type, the element itself included, walking up the
        //    visual tree (the logical parent where there is no visual one)
        // -----------------------------------------------------------------------------
        public static T FindParent<T>(this DependencyObject Child) where T : DependencyObject
        {
            DependencyObject current = Child;
            while (current != null)
            {
                if (current is T found) return found;

                current = ((current is Visual) ? VisualTreeHelper.GetParent(current) : null) ?? LogicalTreeHelper.GetParent(current);
            }

            return null;
        }

        // -----------------------------------------------------------------------------
        //  Queue an action on the element's dispatcher
        // -----------------------------------------------------------------------------
        public static void DispatchToUI(DispatcherObject Element, Action Callback)
        {
            Element.Dispatcher.InvokeAsync(Callback);
        }

        // -----------------------------------------------------------------------------
        //  Run an action at the element's next Loaded event, once
        // -----------------------------------------------------------------------------
        public static void OneTimeEvent_Loaded(this FrameworkElement Element, Action Callback)
        {
            RoutedEventHandler OnLoaded = null;
            OnLoaded = (sender, e) =>
            {
                Element.Loaded -= OnLoaded;
                Callback();
            };
            Element.Loaded += OnLoaded;
        }
    }
}
