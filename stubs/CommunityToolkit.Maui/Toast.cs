// Stands in for the NuGet package CommunityToolkit.Maui (not served): toasts, written to the console.
using CommunityToolkit.Maui.Core;

namespace CommunityToolkit.Maui.Alerts;

public class Toast : IToast
{
	public string Text { get; private init; } = string.Empty;

	public ToastDuration Duration { get; private init; }

	public double TextSize { get; private init; }

	public static IToast Make(string message, ToastDuration duration = ToastDuration.Short, double textSize = 14) =>
		new Toast { Text = message, Duration = duration, TextSize = textSize };

	public Task Show(CancellationToken token = default)
	{
		token.ThrowIfCancellationRequested();
		Console.WriteLine(Text);
		return Task.CompletedTask;
	}
}
