namespace WeltaTra.Views;

/// <summary>
/// A page that shows a view over its content and hides it again (the Scanire folder prompt of
/// DocumentDestinationPopup asks its parent page for this).
/// </summary>
public class BasePage : ContentPage
{
    public void ShowPopup(View view, bool darkenBackground)
    {
        _ = Navigation.PushModalAsync(new ContentPage { Content = view, BackgroundColor = darkenBackground ? Color.FromRgba(0, 0, 0, 128) : Colors.Transparent });
    }

    public void HidePopup(View view)
    {
        if (Navigation.ModalStack.LastOrDefault() is ContentPage page && page.Content == view)
            _ = Navigation.PopModalAsync();
    }
}
