// Stands in for the NuGet package CommunityToolkit.Maui (not served): one showing of a popup view on a page's modal stack.
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Views;

sealed class PopupSession
{
	readonly View view;
	readonly INavigation navigation;
	readonly ContentPage host;
	readonly TaskCompletionSource<(object? Result, bool Dismissed)> done =
		new(TaskCreationOptions.RunContinuationsAsynchronously);
	Task pushed = Task.CompletedTask;
	Application? application;
	bool closing;

	public PopupSession(Page page, View view)
	{
		this.view = view;
		navigation = page.Navigation;
		host = new ContentPage { BindingContext = view.BindingContext, Content = view };
	}

	public Task<(object? Result, bool Dismissed)> Completion => done.Task;

	public async Task ShowAsync()
	{
		if (view is Popup popup)
			popup.Session = this;
		application = Application.Current;
		if (application is not null)
			application.ModalPopped += OnModalPopped;
		pushed = navigation.PushModalAsync(host, false);
		try
		{
			await pushed;
		}
		catch
		{
			Detach();
			throw;
		}
		(view as Popup)?.RaiseOpened();
	}

	/// <summary>Pops the host page (if it is still on top) and ends the showing with this result.</summary>
	public async Task CloseAsync(object? result, bool dismissed)
	{
		if (closing)
			return;
		closing = true;
		await pushed;
		if (navigation.ModalStack.Count > 0 && navigation.ModalStack[^1] == host)
			await navigation.PopModalAsync(false);
		Finish(result, dismissed);
	}

	/// <summary>The host page was popped by something other than the popup's own CloseAsync.</summary>
	void OnModalPopped(object? sender, ModalPoppedEventArgs e)
	{
		if (e.Modal == host && !closing)
		{
			closing = true;
			Finish(null, true);
		}
	}

	void Finish(object? result, bool dismissed)
	{
		Detach();
		(view as Popup)?.RaiseClosed();
		done.TrySetResult((result, dismissed));
	}

	void Detach()
	{
		if (application is not null)
			application.ModalPopped -= OnModalPopped;
		if (view is Popup popup && popup.Session == this)
			popup.Session = null;
		if (host.Content == view)
			host.Content = null;
	}
}
