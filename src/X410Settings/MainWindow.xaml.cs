namespace X410Settings;

/// <summary>
/// The settings window: one button for each pane.
/// </summary>
public partial class MainWindow : Window
{
    /// <summary>
    /// The buttons wired to these handlers come from the XAML that InitializeComponent loads.
    /// </summary>
    public MainWindow()
    {
        InitializeComponent();
    }

    private void AdditionalFontPathsButton_Click(object sender, RoutedEventArgs e)
    {
        AdditionalFontPathsPane.ShowInWindow(this);
    }

    private void LicenseActivationButton_Click(object sender, RoutedEventArgs e)
    {
        LicenseActivationPane.ShowInWindow(this);
    }

    private void SubscriptionButton_Click(object sender, RoutedEventArgs e)
    {
        BuySubscriptionPane.ShowInWindow(this);
    }

    private void AboutButton_Click(object sender, RoutedEventArgs e)
    {
        AboutPane.ShowInWindow(this);
    }
}
