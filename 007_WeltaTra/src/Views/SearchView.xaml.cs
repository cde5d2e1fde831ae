using WeltaTra.ViewModels;

namespace WeltaTra.Views;

public partial class SearchView : ContentView
{
    public SearchView()
    {
        InitializeComponent();
        BindingContext = new SearchViewModel();
    }
}
