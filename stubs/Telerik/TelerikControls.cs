// Stand-in for Telerik UI for WPF (Telerik.Windows.Controls): small WPF classes with only the
// members that AdditionalFontPathsWindow, SoftwareActivationWindow and ChExtraTextProperty use.
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Telerik.Windows;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

namespace Telerik.Windows
{
    public class RadRoutedEventArgs : RoutedEventArgs
    {
        public RadRoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source) { }
    }

    public delegate void RadRoutedEventHandler(object sender, RadRoutedEventArgs e);
}

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// A Window whose Header is its title; OnClosing() returning false cancels the close.
    /// </summary>
    public class RadWindow : Window
    {
        /// <summary>
        /// Here Header is a string that only mirrors Title; in Telerik, RadWindow.Header is an
        /// object.
        /// </summary>
        public string Header { get => Title; set => Title = value; }

        protected virtual bool OnClosing() => true;

        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = !OnClosing();
            base.OnClosing(e);
        }
    }

    public class WindowClosedEventArgs : System.EventArgs
    {
        public bool? DialogResult { get; set; }
    }

    public class RadListBox : ListBox
    {
        protected override DependencyObject GetContainerForItemOverride() => new RadListBoxItem();

        protected override bool IsItemItsOwnContainerOverride(object item) => item is RadListBoxItem;

        public void ScrollIntoView(int index) => ScrollIntoView(Items[index]);
    }

    public class RadListBoxItem : ListBoxItem { }

    /// <summary>
    /// A ContextMenu; the attached RadContextMenu.ContextMenu opens it on right-click of its element.
    /// </summary>
    public class RadContextMenu : ContextMenu
    {
        public static new readonly DependencyProperty ContextMenuProperty = DependencyProperty.RegisterAttached("ContextMenu",
            typeof(RadContextMenu), typeof(RadContextMenu),
            new PropertyMetadata(null, (d, e) => ((FrameworkElement)d).ContextMenu = (ContextMenu)e.NewValue));

        public static RadContextMenu GetContextMenu(DependencyObject d) => (RadContextMenu)d.GetValue(ContextMenuProperty);

        public static void SetContextMenu(DependencyObject d, RadContextMenu value) => d.SetValue(ContextMenuProperty, value);
    }

    /// <summary>
    /// A MenuItem whose Click is raised as a RadRoutedEventHandler.
    /// </summary>
    public class RadMenuItem : MenuItem
    {
        /// <summary>
        /// A plain event here, so it does not route up the tree; Telerik's RadMenuItem.Click is a
        /// routed event.
        /// </summary>
        public new event RadRoutedEventHandler Click;

        protected override void OnClick()
        {
            base.OnClick();
            Click?.Invoke(this, new RadRoutedEventArgs(MenuItem.ClickEvent, this));
        }
    }

    public class RadMenuSeparatorItem : Separator { }

    /// <summary>
    /// While IsBusy, an overlay in OverlayStyle with a progress bar covers the content (Themes/Generic.xaml).
    /// </summary>
    public class RadBusyIndicator : ContentControl
    {
        public static readonly DependencyProperty IsBusyProperty = DependencyProperty.Register("IsBusy", typeof(bool), typeof(RadBusyIndicator));
        public static readonly DependencyProperty IsIndeterminateProperty = DependencyProperty.Register("IsIndeterminate", typeof(bool), typeof(RadBusyIndicator));
        public static readonly DependencyProperty BusyContentProperty = DependencyProperty.Register("BusyContent", typeof(object), typeof(RadBusyIndicator));
        public static readonly DependencyProperty OverlayStyleProperty = DependencyProperty.Register("OverlayStyle", typeof(Style), typeof(RadBusyIndicator));

        static RadBusyIndicator()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RadBusyIndicator), new FrameworkPropertyMetadata(typeof(RadBusyIndicator)));
        }

        public bool IsBusy { get => (bool)GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }
        public bool IsIndeterminate { get => (bool)GetValue(IsIndeterminateProperty); set => SetValue(IsIndeterminateProperty, value); }
        public object BusyContent { get => GetValue(BusyContentProperty); set => SetValue(BusyContentProperty, value); }
        public Style OverlayStyle { get => (Style)GetValue(OverlayStyleProperty); set => SetValue(OverlayStyleProperty, value); }
    }
}
