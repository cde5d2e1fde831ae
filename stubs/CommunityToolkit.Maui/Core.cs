// Stands in for the NuGet package CommunityToolkit.Maui (not served): CommunityToolkit.Maui.Core types.
namespace CommunityToolkit.Maui.Core;

public interface IPopupResult
{
	bool WasDismissedByTappingOutsideOfPopup { get; }
}

public interface IPopupResult<out T> : IPopupResult
{
	T Result { get; }
}

public enum ToastDuration
{
	Short,
	Long
}

public interface IToast
{
	Task Show(CancellationToken token = default);
}

sealed record PopupResult(bool WasDismissedByTappingOutsideOfPopup) : IPopupResult;

sealed record PopupResult<T>(T Result, bool WasDismissedByTappingOutsideOfPopup) : IPopupResult<T>;
