/*
 * Gives list cells a selection tint: UpdateBackground sets the cell view's background to a fixed
 * colour when selected and to transparent otherwise.
 */
namespace WeltaTra.CustomViews;

public class CustomViewCell : ViewCell
{
    protected override void OnAppearing()
    {
        base.OnAppearing();
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
    }

    public void UpdateBackground(bool isSelected)
    {
        View.BackgroundColor = isSelected ? Color.FromRgb(240, 227, 216) : Colors.Transparent;
    }
}
