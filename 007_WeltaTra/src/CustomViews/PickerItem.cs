/*
 * Holds one picker entry, made of display strings and a typed value, and raises PropertyChanged
 * with the property's name whenever any setter runs so bound views refresh.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace WeltaTra.CustomViews;


public class PickerItem<T> : INotifyPropertyChanged
{
    #region Public Events

    public event PropertyChangedEventHandler PropertyChanged;

    #endregion Public Events

    #region Private Fields

    private string profileTypeIcon = string.Empty;
    private string icon = string.Empty;
    private string text = string.Empty;
    private T value;

    #endregion Private Fields

    #region Public Properties

    public string ProfileTypeIcon
    {
        get => profileTypeIcon;
        // Setters notify every time, even when the new value equals the old one.
        set
        { profileTypeIcon = value; OnPropertyChanged(nameof(ProfileTypeIcon)); }
    }

    public string Icon
    {
        get => icon;
        set
        { icon = value; OnPropertyChanged(nameof(Icon)); }
    }

    public string Text
    {
        get => text;
        set
        { text = value; OnPropertyChanged(nameof(Text)); }
    }

    public T Value
    {
        get => value;
        // The field is written through this because the setter's implicit value parameter hides
        // it.
        set
        { this.value = value; OnPropertyChanged(nameof(Value)); }
    }

    #endregion Public Properties

    #region Protected Methods

    /// <summary>
    /// Each setter passes nameof explicitly, so the CallerMemberName default is not relied on;
    /// nothing is raised while no handler is subscribed.
    /// </summary>
    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = default)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
    #endregion Protected Methods
}
