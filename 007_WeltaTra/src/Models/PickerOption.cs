namespace WeltaTra.Models;

/// <summary>
/// Pairs display text of type T1 with a value of type T2; both may be default or null.
/// </summary>
public class PickerOption<T1, T2>
{
    public T1? Text { get; set; }
    public T2? Value { get; set; }

    // PickerPopup's list shows an item without an ImageUrl by its ToString().
    public override string ToString() => Text?.ToString() ?? string.Empty;
}
