using CommunityToolkit.Maui.Views;

namespace WeltaTra.Views.Popups;

/// <summary>
/// A busy indicator with a message, closed by whoever showed it (CloseAsync).
/// </summary>
public partial class LoadingPopup : Popup
{
    /// <param name="canBeDismissed">Whether a tap outside the popup closes it.</param>
    public LoadingPopup(string message, bool canBeDismissed = false)
    {
        InitializeComponent();
        lblMessage.Text = message;
        CanBeDismissedByTappingOutsideOfPopup = canBeDismissed;
    }

    public LoadingPopup(bool canBeDismissed) : this(string.Empty, canBeDismissed)
    {
    }
}
