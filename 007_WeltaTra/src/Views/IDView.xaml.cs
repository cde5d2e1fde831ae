using WeltaTra.ViewModels;

namespace WeltaTra.Views;

public partial class IDView : ContentView
{
    public IDView()
    {
        InitializeComponent();
        BindingContext = new IDViewModel();
    }
}
