// Stands in for the NuGet package CommunityToolkit.Maui (not served): Popup and Popup<T>, shown as modal pages.
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Views;

public class Popup : ContentView
{
	public static readonly BindableProperty CanBeDismissedByTappingOutsideOfPopupProperty =
		BindableProperty.Create(nameof(CanBeDismissedByTappingOutsideOfPopup), typeof(bool), typeof(Popup), true);

	/// <summary>The showing this popup is in, set by PopupExtensions while it is on screen.</summary>
	internal PopupSession? Session { get; set; }

	public event EventHandler? Opened;

	public event EventHandler? Closed;

	public bool CanBeDismissedByTappingOutsideOfPopup
	{
		get => (bool)GetValue(CanBeDismissedByTappingOutsideOfPopupProperty);
		set => SetValue(CanBeDismissedByTappingOutsideOfPopupProperty, value);
	}

	/// <summary>Closes the popup without a result; a popup that is not on screen has nothing to close.</summary>
	public virtual Task CloseAsync(CancellationToken token = default) => CloseCoreAsync(null, token);

	private protected async Task CloseCoreAsync(object? result, CancellationToken token)
	{
		token.ThrowIfCancellationRequested();
		var session = Session;
		if (session is null)
			return;
		await session.CloseAsync(result, false).WaitAsync(token);
	}

	internal void RaiseOpened() => Opened?.Invoke(this, EventArgs.Empty);

	internal void RaiseClosed() => Closed?.Invoke(this, EventArgs.Empty);
}

public class Popup<T> : Popup
{
	/// <summary>Closes the popup; the ShowPopupAsync&lt;T&gt; that showed it answers with this result.</summary>
	public virtual Task CloseAsync(T result, CancellationToken token = default) => CloseCoreAsync(result, token);
}
