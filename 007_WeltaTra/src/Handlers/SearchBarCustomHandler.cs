using Microsoft.Maui.Handlers;

namespace WeltaTra.Handlers;

/// <summary>
/// The search bar handler registered for every SearchBar.
/// </summary>
public class SearchBarCustomHandler : SearchBarHandler
{
}
