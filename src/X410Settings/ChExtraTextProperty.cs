/*
 * Defines three attached properties that any WPF object can carry: a text string that defaults to
 * empty, a visibility for that text that defaults to Visible, and a pane visibility that defaults
 * to Collapsed. Each property has a static Get/Set pair that reads or writes the value stored on
 * the object passed in, which is how XAML attached-property syntax and bindings reach it.
 */
using System.Windows;
using Telerik.Windows.Controls;

namespace X410Settings
{
    public class ChExtraTextProperty : DependencyObject
    {
        /// <summary>
        /// Values live on the target object, not on this class, and the registered names must match
        /// the Get/Set method names for XAML to resolve them.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.RegisterAttached("Text", typeof(string), typeof(ChExtraTextProperty), new PropertyMetadata(string.Empty));
        public static readonly DependencyProperty TextVisibilityProperty = DependencyProperty.RegisterAttached("TextVisibility", typeof(Visibility), typeof(ChExtraTextProperty), new PropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty PaneVisibilityProperty = DependencyProperty.RegisterAttached("PaneVisibility", typeof(Visibility), typeof(ChExtraTextProperty), new PropertyMetadata(Visibility.Collapsed));

        public static string GetText(DependencyObject d)
        {
            return (string)d.GetValue(TextProperty);
        }

        public static void SetText(DependencyObject d, string value)
        {
            d.SetValue(TextProperty, value);
        }
        public static Visibility GetTextVisibility(DependencyObject d)
        {
            return ((Visibility)d.GetValue(TextVisibilityProperty));
        }

        public static void SetTextVisibility(DependencyObject d, Visibility value)
        {
            d.SetValue(TextVisibilityProperty, value);
        }


        public static Visibility GetPaneVisibility(DependencyObject d)
        {
            return ((Visibility)d.GetValue(PaneVisibilityProperty));
        }
        public static void SetPaneVisibility(DependencyObject d, Visibility value)
        {
            d.SetValue(PaneVisibilityProperty, value);
        }
    }
}
