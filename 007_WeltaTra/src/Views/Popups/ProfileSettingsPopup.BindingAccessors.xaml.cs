/*
 * Static accessor helpers read and write properties of a ProfileSettingsViewModel that may be
 * null. They come in sets of three per property: a getter that returns the value paired with a
 * success flag, a setter, and a source method that hands back the view model itself. Every getter
 * and setter checks for null first, so a missing view model yields a failed read or a skipped
 * write instead of an exception. Command properties get only a getter and a source. A small nested
 * matcher class holds a template and a name and supplies equality predicates for picker options
 * and printers.
 */
namespace WeltaTra.Views.Popups;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using WeltaTra.Models;
using QualaNor;
using SelriNo;
using WeltaTra.ViewModels;
using System.Windows.Input;


public partial class ProfileSettingsPopup : ContentView
{

    /// <summary>
    /// The tuple's second item reports whether a value was actually read. With a live view model
    /// holding 240.0, this returns (240.0, true). With null it falls through to the default tuple.
    /// </summary>
    static (double, bool) GetShowTWAINHeight(ProfileSettingsViewModel? viewModel)
    {
        var current = viewModel;
        if (current is not null)
        {
            return (current.ShowTWAINHeight, true);
        }
        // default here is (0.0, false). The false flag lets a caller tell "no view model" apart
        // from a genuine height of zero, which would come back as (0.0, true).
        return default;
    }

    /// <summary>
    /// A null view model makes this a silent no-op. The value is dropped rather than stored
    /// anywhere, so a write made before a view model exists is lost.
    /// </summary>
    static void SetShowTWAINHeight(ProfileSettingsViewModel? viewModel, double value)
    {
        var current = viewModel;
        if (current is not null)
        {
            current.ShowTWAINHeight = value;
        }
    }

    /// <summary>
    /// The view model is returned boxed as object and may be null. Nothing is read from it here;
    /// callers get the same instance the getter and setter work on.
    /// </summary>
    static object ShowTWAINHeightSource(ProfileSettingsViewModel? viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// For bool properties, the flag matters more than the value. A null view model gives (false,
    /// false), but a real false gives (false, true), so the two must not be confused.
    /// </summary>
    static (bool, bool) GetStatusShowTWAIN(ProfileSettingsViewModel? viewModel)
    {
        var current = viewModel;
        if (current is not null)
        {
            return (current.StatusShowTWAIN, true);
        }
        return default;
    }

    static void SetStatusShowTWAIN(ProfileSettingsViewModel? viewModel, bool value)
    {
        var current = viewModel;
        if (current is not null)
        {
            current.StatusShowTWAIN = value;
        }
    }

    static object StatusShowTWAINSource(ProfileSettingsViewModel? viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// Same null-guarded read as the other bool getters. The property is read once per call and not
    /// cached.
    /// </summary>
    static (bool, bool) GetStatusScanBothSide(ProfileSettingsViewModel? viewModel)
    {
        var current = viewModel;
        if (current is not null)
        {
            return (current.StatusScanBothSide, true);
        }
        return default;
    }

    static void SetStatusScanBothSide(ProfileSettingsViewModel? viewModel, bool value)
    {
        var current = viewModel;
        if (current is not null)
        {
            current.StatusScanBothSide = value;
        }
    }

    static object StatusScanBothSideSource(ProfileSettingsViewModel? viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// This accessor set and the next one target two separate properties, IsVisibleNotification and
    /// IsVisibleNotificationSettings. Writing one does not touch the other here.
    /// </summary>
    static (bool, bool) GetIsVisibleNotification(ProfileSettingsViewModel? viewModel)
    {
        var current = viewModel;
        if (current is not null)
        {
            return (current.IsVisibleNotification, true);
        }
        return default;
    }

    static void SetIsVisibleNotification(ProfileSettingsViewModel? viewModel, bool value)
    {
        var current = viewModel;
        if (current is not null)
        {
            current.IsVisibleNotification = value;
        }
    }

    static object IsVisibleNotificationSource(ProfileSettingsViewModel? viewModel)
    {
        return viewModel;
    }

    static (bool, bool) GetIsVisibleNotificationSettings(ProfileSettingsViewModel? viewModel)
    {
        var current = viewModel;
        if (current is not null)
        {
            return (current.IsVisibleNotificationSettings, true);
        }
        return default;
    }

    static void SetIsVisibleNotificationSettings(ProfileSettingsViewModel? viewModel, bool value)
    {
        var current = viewModel;
        if (current is not null)
        {
            current.IsVisibleNotificationSettings = value;
        }
    }

    static object IsVisibleNotificationSettingsSource(ProfileSettingsViewModel? viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// IsEnableNotificationSettings has its own accessor set, independent of the visibility flags
    /// above. It follows the same null rules.
    /// </summary>
    static (bool, bool) GetIsEnableNotificationSettings(ProfileSettingsViewModel? viewModel)
    {
        var current = viewModel;
        if (current is not null)
        {
            return (current.IsEnableNotificationSettings, true);
        }
        return default;
    }

    static void SetIsEnableNotificationSettings(ProfileSettingsViewModel? viewModel, bool value)
    {
        var current = viewModel;
        if (current is not null)
        {
            current.IsEnableNotificationSettings = value;
        }
    }

    static object IsEnableNotificationSettingsSource(ProfileSettingsViewModel? viewModel)
    {
        return viewModel;
    }

    static (bool, bool) GetIsVisiblePrintSettings(ProfileSettingsViewModel? viewModel)
    {
        var current = viewModel;
        if (current is not null)
        {
            return (current.IsVisiblePrintSettings, true);
        }
        return default;
    }

    static void SetIsVisiblePrintSettings(ProfileSettingsViewModel? viewModel, bool value)
    {
        var current = viewModel;
        if (current is not null)
        {
            current.IsVisiblePrintSettings = value;
        }
    }

    static object IsVisiblePrintSettingsSource(ProfileSettingsViewModel? viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// IsPrintEnabled is read and written directly, with no check against IsVisiblePrintSettings or
    /// any other flag in this class.
    /// </summary>
    static (bool, bool) GetIsPrintEnabled(ProfileSettingsViewModel? viewModel)
    {
        var current = viewModel;
        if (current is not null)
        {
            return (current.IsPrintEnabled, true);
        }
        return default;
    }

    static void SetIsPrintEnabled(ProfileSettingsViewModel? viewModel, bool value)
    {
        var current = viewModel;
        if (current is not null)
        {
            current.IsPrintEnabled = value;
        }
    }

    static object IsPrintEnabledSource(ProfileSettingsViewModel? viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// On null the default tuple is (null, false). Otherwise the string comes back exactly as the
    /// view model holds it, with no trimming or substitution.
    /// </summary>
    static (string, bool) GetPrintPrinterName(ProfileSettingsViewModel? viewModel)
    {
        var current = viewModel;
        if (current is not null)
        {
            return (current.PrintPrinterName, true);
        }
        return default;
    }

    static void SetPrintPrinterName(ProfileSettingsViewModel? viewModel, string value)
    {
        var current = viewModel;
        if (current is not null)
        {
            current.PrintPrinterName = value;
        }
    }

    static object PrintPrinterNameSource(ProfileSettingsViewModel? viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// No setter exists for this command, so it can only be read; replacing the command has to
    /// happen inside the view model. On null the result is (null, false).
    /// </summary>
    static (ICommand, bool) GetPrinterItemSelectCommand(ProfileSettingsViewModel? viewModel)
    {
        var current = viewModel;
        if (current is not null)
        {
            return (current.PrinterItemSelectCommand, true);
        }
        return default;
    }

    static object PrinterItemSelectCommandSource(ProfileSettingsViewModel? viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// The whole PickerOption object is read as the view model holds it. This class makes no check
    /// that it belongs to any option list.
    /// </summary>
    static (PickerOption<string, string>, bool) GetPrinterSelectedItem(ProfileSettingsViewModel? viewModel)
    {
        var current = viewModel;
        if (current is not null)
        {
            return (current.PrinterSelectedItem, true);
        }
        return default;
    }

    /// <summary>
    /// The setter assigns the option as given, so a null value is passed through to the view model
    /// unchanged.
    /// </summary>
    static void SetPrinterSelectedItem(ProfileSettingsViewModel? viewModel, PickerOption<string, string> value)
    {
        var current = viewModel;
        if (current is not null)
        {
            current.PrinterSelectedItem = value;
        }
    }

    static object PrinterSelectedItemSource(ProfileSettingsViewModel? viewModel)
    {
        return viewModel;
    }

    static (string, bool) GetPrintTemplateName(ProfileSettingsViewModel? viewModel)
    {
        var current = viewModel;
        if (current is not null)
        {
            return (current.PrintTemplateName, true);
        }
        return default;
    }

    static void SetPrintTemplateName(ProfileSettingsViewModel? viewModel, string value)
    {
        var current = viewModel;
        if (current is not null)
        {
            current.PrintTemplateName = value;
        }
    }

    static object PrintTemplateNameSource(ProfileSettingsViewModel? viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// Like the other command getters, this one is read-only and returns (null, false) when there
    /// is no view model.
    /// </summary>
    static (ICommand, bool) GetPrintTemplateItemSelectCommand(ProfileSettingsViewModel? viewModel)
    {
        var current = viewModel;
        if (current is not null)
        {
            return (current.PrintTemplateItemSelectCommand, true);
        }
        return default;
    }

    static object PrintTemplateItemSelectCommandSource(ProfileSettingsViewModel? viewModel)
    {
        return viewModel;
    }

    static (PickerOption<string, string>, bool) GetPrintTemplateSelectedItem(ProfileSettingsViewModel? viewModel)
    {
        var current = viewModel;
        if (current is not null)
        {
            return (current.PrintTemplateSelectedItem, true);
        }
        return default;
    }

    static void SetPrintTemplateSelectedItem(ProfileSettingsViewModel? viewModel, PickerOption<string, string> value)
    {
        var current = viewModel;
        if (current is not null)
        {
            current.PrintTemplateSelectedItem = value;
        }
    }

    static object PrintTemplateSelectedItemSource(ProfileSettingsViewModel? viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// Here PrintAfterScanBehavior is a string property of the view model. The same name is also
    /// used as a type, as the second type argument in the selected-item accessors further down.
    /// </summary>
    static (string, bool) GetPrintAfterScanBehavior(ProfileSettingsViewModel? viewModel)
    {
        var current = viewModel;
        if (current is not null)
        {
            return (current.PrintAfterScanBehavior, true);
        }
        return default;
    }

    static void SetPrintAfterScanBehavior(ProfileSettingsViewModel? viewModel, string value)
    {
        var current = viewModel;
        if (current is not null)
        {
            current.PrintAfterScanBehavior = value;
        }
    }

    static object PrintAfterScanBehaviorSource(ProfileSettingsViewModel? viewModel)
    {
        return viewModel;
    }

    static (ICommand, bool) GetPrintAfterScanItemSelectCommand(ProfileSettingsViewModel? viewModel)
    {
        var current = viewModel;
        if (current is not null)
        {
            return (current.PrintAfterScanItemSelectCommand, true);
        }
        return default;
    }

    static object PrintAfterScanItemSelectCommandSource(ProfileSettingsViewModel? viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// The option's second type argument is the PrintAfterScanBehavior type, not string. So these
    /// accessors are not interchangeable with the printer and template picker accessors.
    /// </summary>
    static (PickerOption<string, PrintAfterScanBehavior>, bool) GetPrintAfterScanSelectedItem(ProfileSettingsViewModel? viewModel)
    {
        var current = viewModel;
        if (current is not null)
        {
            return (current.PrintAfterScanSelectedItem, true);
        }
        return default;
    }

    static void SetPrintAfterScanSelectedItem(ProfileSettingsViewModel? viewModel, PickerOption<string, PrintAfterScanBehavior> value)
    {
        var current = viewModel;
        if (current is not null)
        {
            current.PrintAfterScanSelectedItem = value;
        }
    }

    static object PrintAfterScanSelectedItemSource(ProfileSettingsViewModel? viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// The status text and its colour have separate accessor sets and are written independently.
    /// Nothing here keeps the two in step.
    /// </summary>
    static (string, bool) GetPrintPrinterStatus(ProfileSettingsViewModel? viewModel)
    {
        var current = viewModel;
        if (current is not null)
        {
            return (current.PrintPrinterStatus, true);
        }
        return default;
    }

    static void SetPrintPrinterStatus(ProfileSettingsViewModel? viewModel, string value)
    {
        var current = viewModel;
        if (current is not null)
        {
            current.PrintPrinterStatus = value;
        }
    }

    static object PrintPrinterStatusSource(ProfileSettingsViewModel? viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// Color is a reference type, so the null case yields (null, false) rather than a default
    /// colour.
    /// </summary>
    static (Color, bool) GetPrintPrinterStatusColor(ProfileSettingsViewModel? viewModel)
    {
        var current = viewModel;
        if (current is not null)
        {
            return (current.PrintPrinterStatusColor, true);
        }
        return default;
    }

    static void SetPrintPrinterStatusColor(ProfileSettingsViewModel? viewModel, Color value)
    {
        var current = viewModel;
        if (current is not null)
        {
            current.PrintPrinterStatusColor = value;
        }
    }

    static object PrintPrinterStatusColorSource(ProfileSettingsViewModel? viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// IsLoading is read and written straight through, with the same null rules as the other bool
    /// accessors.
    /// </summary>
    static (bool, bool) GetIsLoading(ProfileSettingsViewModel? viewModel)
    {
        var current = viewModel;
        if (current is not null)
        {
            return (current.IsLoading, true);
        }
        return default;
    }

    static void SetIsLoading(ProfileSettingsViewModel? viewModel, bool value)
    {
        var current = viewModel;
        if (current is not null)
        {
            current.IsLoading = value;
        }
    }

    static object IsLoadingSource(ProfileSettingsViewModel? viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// Despite its separate name, this set reads and writes the same IsLoading property as the set
    /// above. A write through either one is seen by both getters.
    /// </summary>
    static (bool, bool) GetIsLoadingSecondary(ProfileSettingsViewModel? viewModel)
    {
        var current = viewModel;
        if (current is not null)
        {
            return (current.IsLoading, true);
        }
        return default;
    }

    static void SetIsLoadingSecondary(ProfileSettingsViewModel? viewModel, bool value)
    {
        var current = viewModel;
        if (current is not null)
        {
            current.IsLoading = value;
        }
    }

    static object IsLoadingSecondarySource(ProfileSettingsViewModel? viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// Each popup visibility flag from here on has its own accessor set. They follow the same
    /// pattern as before, and no flag is coordinated with another.
    /// </summary>
    static (bool, bool) GetIsVisibleDestinationPoupUp(ProfileSettingsViewModel? viewModel)
    {
        var current = viewModel;
        if (current is not null)
        {
            return (current.IsVisibleDestinationPoupUp, true);
        }
        return default;
    }

    static void SetIsVisibleDestinationPoupUp(ProfileSettingsViewModel? viewModel, bool value)
    {
        var current = viewModel;
        if (current is not null)
        {
            current.IsVisibleDestinationPoupUp = value;
        }
    }

    static object IsVisibleDestinationPoupUpSource(ProfileSettingsViewModel? viewModel)
    {
        return viewModel;
    }

    static (bool, bool) GetIsVisibleAllDestinationPoupUp(ProfileSettingsViewModel? viewModel)
    {
        var current = viewModel;
        if (current is not null)
        {
            return (current.IsVisibleAllDestinationPoupUp, true);
        }
        return default;
    }

    static void SetIsVisibleAllDestinationPoupUp(ProfileSettingsViewModel? viewModel, bool value)
    {
        var current = viewModel;
        if (current is not null)
        {
            current.IsVisibleAllDestinationPoupUp = value;
        }
    }

    static object IsVisibleAllDestinationPoupUpSource(ProfileSettingsViewModel? viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// Same null-guarded pattern for the notification popup flag.
    /// </summary>
    static (bool, bool) GetIsVisibleNotificationPoupUp(ProfileSettingsViewModel? viewModel)
    {
        var current = viewModel;
        if (current is not null)
        {
            return (current.IsVisibleNotificationPoupUp, true);
        }
        return default;
    }

    static void SetIsVisibleNotificationPoupUp(ProfileSettingsViewModel? viewModel, bool value)
    {
        var current = viewModel;
        if (current is not null)
        {
            current.IsVisibleNotificationPoupUp = value;
        }
    }

    static object IsVisibleNotificationPoupUpSource(ProfileSettingsViewModel? viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// Read and written directly, with no link to IsVisiblePrintSettings.
    /// </summary>
    static (bool, bool) GetIsVisiblePrintSettingsPopup(ProfileSettingsViewModel? viewModel)
    {
        var current = viewModel;
        if (current is not null)
        {
            return (current.IsVisiblePrintSettingsPopup, true);
        }
        return default;
    }

    static void SetIsVisiblePrintSettingsPopup(ProfileSettingsViewModel? viewModel, bool value)
    {
        var current = viewModel;
        if (current is not null)
        {
            current.IsVisiblePrintSettingsPopup = value;
        }
    }

    static object IsVisiblePrintSettingsPopupSource(ProfileSettingsViewModel? viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// This set also targets IsVisiblePrintSettingsPopup, so it shares state with the set above
    /// rather than holding a second flag.
    /// </summary>
    static (bool, bool) GetIsVisiblePrintSettingsPopupSecondary(ProfileSettingsViewModel? viewModel)
    {
        var current = viewModel;
        if (current is not null)
        {
            return (current.IsVisiblePrintSettingsPopup, true);
        }
        return default;
    }

    static void SetIsVisiblePrintSettingsPopupSecondary(ProfileSettingsViewModel? viewModel, bool value)
    {
        var current = viewModel;
        if (current is not null)
        {
            current.IsVisiblePrintSettingsPopup = value;
        }
    }

    static object IsVisiblePrintSettingsPopupSecondarySource(ProfileSettingsViewModel? viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// Holds comparison state so that its instance methods can be passed as predicates. Template
    /// and Name are plain mutable fields and must be filled in before the matching methods are
    /// used.
    /// </summary>
    private sealed class PrintItemMatcher
    {
        /// <summary>
        /// MatchesTemplate dereferences this field. It has to be non-null before that method is
        /// called, or a NullReferenceException follows.
        /// </summary>
        public PrintTemplate Template;
        /// <summary>
        /// One name is shared by MatchesName and MatchesPrinterName. The same value therefore
        /// matches both picker option text and printer names.
        /// </summary>
        public string Name;

        /// <summary>
        /// String == is an ordinal, case-sensitive comparison. An option text "Badge" does not
        /// match a template name "badge".
        /// </summary>
        internal bool MatchesTemplate(PickerOption<string, string> option)
        {
            return option.Text == Template.Name;
        }

        /// <summary>
        /// The comparison is against the option's Text only. The option's second value is ignored.
        /// </summary>
        internal bool MatchesName(PickerOption<string, string> option)
        {
            return option.Text == Name;
        }

        /// <summary>
        /// This compares printer.Name to Name with the same case-sensitive equality, so it expects
        /// the exact spelling used in the picker.
        /// </summary>
        internal bool MatchesPrinterName(BadgePrinterInfo printer)
        {
            return printer.Name == Name;
        }
    }

}
