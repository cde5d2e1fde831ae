/*
 * Tracks one queued business card for display. Only Progress and StatusMessage raise
 * PropertyChanged when set. CardNumber, Name, Title, Company and IsConfirmed are plain properties,
 * so later changes to them are not announced to bindings.
 */
#region

using System.ComponentModel;
using System.Runtime.CompilerServices;

#endregion

namespace WeltaTra.Models;

public class BusinessCardQueue : INotifyPropertyChanged
{
    private double _progress;
    private string? _statusMessage;

    public int CardNumber { get; set; }

    public string? Name { get; set; }

    public string? Title { get; set; }

    public string? Company { get; set; }

    /// <summary>
    /// Starts unconfirmed, and flipping it raises no change event.
    /// </summary>
    public bool IsConfirmed { get; set; } = false;


    public double Progress
    {
        get => _progress;
        set
        {
            _progress = value;
            // Setters raise the event on every assignment, even when the new value equals the old
            // one.
            OnPropertyChanged(nameof(Progress));
        }
    }

    public string? StatusMessage
    {
        get => _statusMessage;
        set
        {
            _statusMessage = value;
            OnPropertyChanged(nameof(StatusMessage));
        }
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
