// Stands in for the NuGet package CommunityToolkit.Maui (not served): ShowPopupAsync on a page.
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Extensions;

public static class PopupExtensions
{
	/// <summary>Shows the view as modal content of the page; completes when the popup closes or its page is popped.</summary>
	public static async Task<IPopupResult> ShowPopupAsync(this Page page, View view, IPopupOptions? options = null, CancellationToken token = default)
	{
		var (_, dismissed) = await ShowCoreAsync(page, view, token);
		return new PopupResult(dismissed);
	}

	/// <summary>As ShowPopupAsync; the result is the value the popup closed with, default(T) when it closed without one.</summary>
	public static async Task<IPopupResult<T>> ShowPopupAsync<T>(this Page page, View view, IPopupOptions? options = null, CancellationToken token = default)
	{
		var (result, dismissed) = await ShowCoreAsync(page, view, token);
		return new PopupResult<T>(result is T value ? value : default!, dismissed);
	}

	static async Task<(object? Result, bool Dismissed)> ShowCoreAsync(Page page, View view, CancellationToken token)
	{
		ArgumentNullException.ThrowIfNull(page);
		ArgumentNullException.ThrowIfNull(view);
		token.ThrowIfCancellationRequested();
		var session = new PopupSession(page, view);
		await session.ShowAsync();
		return await session.Completion.WaitAsync(token);
	}
}
