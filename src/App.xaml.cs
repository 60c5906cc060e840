/*
 * Builds the application from its XAML and makes an AppShell its main page.
 */
namespace Juice_Pro_Evolve;

public partial class App : Application
{
    public App()
    {
        InitializeComponent();

        MainPage = new AppShell();
    }
}
