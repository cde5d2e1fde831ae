/*
 * Represents one selectable filter entry. Setting IsSelected raises PropertyChanged, but changing
 * Filter or writing the public _isSelected field directly raises nothing.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace WeltaTra.Models;

public class CustomFilterModel : INotifyPropertyChanged
{
    public string? Filter { get; set; }
    public bool _isSelected;

    public bool IsSelected
    {
        get => _isSelected;
        set
        {
            _isSelected = value;
            OnPropertyChanged();
        }
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
