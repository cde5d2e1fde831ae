/*
 * Holds one business-card contact for data binding and raises PropertyChanged through
 * OnPropertyChanged when a notifying property is set. Each text setter with a body skips null, so
 * the stored string keeps its previous value (empty by default), but it still raises the event.
 * Several fields appear under two public names, such as City and CityRaw. Only the wrapping
 * property raises the event, so a write through the backing name changes the value without notice.
 * Id, IsHeader, PathFront and PathBack raise no event.
 */
#region

using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;

#endregion

namespace WeltaTra.Models;

/// <summary>
///     Model class representing a Business Card contact with all relevant details.
///     Provides change notifications.
/// </summary>
public class BizCardContactModel : INotifyPropertyChanged
{
    #region Core Properties

    /// <summary>
    ///     Gets or sets the index of the contact.
    /// </summary>
    public int Index
    {
        get;
        set
        {
            // The `field` keyword stores into the compiler-made backing field, which starts at -1
            // from the initializer and stays there until assigned.
            field = value;
            // With no argument, CallerMemberName supplies "Index" as the property name.
            OnPropertyChanged();
        }
    } = -1;

    private bool _isSelected;

    public bool IsSelected
    {
        get => _isSelected;
        set
        {
            _isSelected = value;
            OnPropertyChanged(nameof(IsSelected));
        }
    }

    /// <summary>
    ///     Gets or sets a value indicating whether this contact is a header row.
    /// </summary>
    public bool IsHeader { get; set; }

    #endregion

    #region Contact Fields

    /// <summary>
    /// Unlike the text fields below, Id accepts null and raises no event, so bindings do not see
    /// later changes.
    /// </summary>
    public string? Id
    {
        get;
        set;
    } = string.Empty;

    public string FirstName
    {
        get;
        set
        {
            // A null assignment is dropped but still announced; for example, FirstName = null
            // after "Ann" keeps "Ann", fires "FirstName", and a re-reading binding shows "Ann"
            // again.
            if (value is not null)
                field = value;
            OnPropertyChanged();
        }
    } = string.Empty;

    /// <summary>
    /// This is a public field, so code that writes it directly changes LastName without raising
    /// PropertyChanged.
    /// </summary>
    public string _lastName = string.Empty;

    public string LastName
    {
        get => _lastName;
        set
        {
            if (value is not null)
                _lastName = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// This public auto-property is the real storage for Title; setting it skips both the null
    /// check and the change event.
    /// </summary>
    public string _title { get; set; } = string.Empty;

    public string Title
    {
        get => _title;
        set
        {
            if (value is not null)
                _title = value;
            OnPropertyChanged();
        }
    }

    public string _company { get; set; } = string.Empty;

    public string Company
    {
        get => _company;
        set
        {
            if (value is not null)
                _company = value;
            OnPropertyChanged();
        }
    }

    public string _address { get; set; } = string.Empty;

    public string Address
    {
        get => _address;
        set
        {
            if (value is not null)
                _address = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// City reads and writes this property, so a listener bound to City misses changes made through
    /// CityRaw.
    /// </summary>
    public string CityRaw { get; set; } = string.Empty;

    public string City
    {
        get => CityRaw;
        set
        {
            if (value is not null)
                CityRaw = value;
            OnPropertyChanged();
        }
    }

    public string _state { get; set; } = string.Empty;

    public string State
    {
        get => _state;
        set
        {
            if (value is not null)
                _state = value;
            OnPropertyChanged();
        }
    }

    public string ZipRaw { get; set; } = string.Empty;

    public string Zip
    {
        get => ZipRaw;
        set
        {
            if (value is not null)
                ZipRaw = value;
            OnPropertyChanged();
        }
    }

    public string _email { get; set; } = string.Empty;

    public string Email
    {
        get => _email;
        set
        {
            if (value is not null)
                _email = value;
            OnPropertyChanged();
        }
    }

    public string _officePhone { get; set; } = string.Empty;

    public string OfficePhone
    {
        get => _officePhone;
        set
        {
            if (value is not null)
                _officePhone = value;
            OnPropertyChanged();
        }
    }

    public string _mobilePhone { get; set; } = string.Empty;

    public string MobilePhone
    {
        get => _mobilePhone;
        set
        {
            if (value is not null)
                _mobilePhone = value;
            OnPropertyChanged();
        }
    }

    public string FaxRaw { get; set; } = string.Empty;

    public string Fax
    {
        get => FaxRaw;
        set
        {
            if (value is not null)
                FaxRaw = value;
            OnPropertyChanged();
        }
    }

    public string _website { get; set; } = string.Empty;

    public string Website
    {
        get => _website;
        set
        {
            if (value is not null)
                _website = value;
            OnPropertyChanged();
        }
    }

    public string _notes { get; set; } = string.Empty;

    public string Notes
    {
        get => _notes;
        set
        {
            if (value is not null)
                _notes = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// The timestamp is kept as text and is never parsed here, so any format passes through
    /// unchanged.
    /// </summary>
    public string _createdTimeStamp { get; set; } = string.Empty;

    public string CreatedTimeStamp
    {
        get => _createdTimeStamp;
        set
        {
            if (value is not null)
                _createdTimeStamp = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// The image paths are plain auto-properties, so a bound view does not refresh when they change
    /// after binding.
    /// </summary>
    public string PathFront { get; set; } = string.Empty;

    public string PathBack { get; set; } = string.Empty;

    #endregion

    #region Property Changed

    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// Because of CallerMemberName, setters can call this without arguments and the event carries
    /// the setter's property name.
    /// </summary>
    protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    #endregion
}
