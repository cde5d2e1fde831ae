/*
 * Shell subclass whose constructor builds its content from the paired XAML markup.
 */
namespace WeltaTra;

public partial class AppShell : Shell
{
    public AppShell()
    {
        InitializeComponent();
    }

}
