/*
 * Binds the view to a new ScanViewModel, fills its label and button texts from
 * LanguageResourceManager, and checks entry text on every change against
 * RegexConstants.AllowedCharactersPattern.
 */
using System.Text.RegularExpressions;
using WeltaTra.ViewModels;
using WeltaTra.Constants;
using WeltaTra.Core;
using LanreviaLogHandler;


namespace WeltaTra.Views;

public partial class ScanView : ContentView
{
    public ScanView()
    {
        InitializeComponent();
        BindingContext = new ScanViewModel();
        // Runs after InitializeComponent, which creates the named controls this method writes to.
        ApplyResources();
    }

    /// <summary>
    /// Aktualisert die Sprache im UI
    /// </summary>
    void ApplyResources()
    {
        lblFileName.Text = LanguageResourceManager.LBL_FILE_NAME + ":";
        lblScanProfile.Text = LanguageResourceManager.LBL_SCAN_PROFILE + ":";

        btnScanStart.Text = LanguageResourceManager.LBL_SCAN;
        btnScan.Text = LanguageResourceManager.LBL_SCAN;
        btnDone.Text = LanguageResourceManager.LBL_DONE;
    }

    /// <summary>
    /// Text nur a-z,A-Z,0-9 sowie Unterstrich _ oder Minus -
    /// </summary>
    void TextChanged(object? sender, TextChangedEventArgs e)
    {
        try
        {
            if (sender is not Entry entry)
                return;


            if (entry.Text is not null)
            {
                // Spaces become underscores before the check, so "a b" is tested as "a_b".
                string cleanedText = entry.Text.Replace(" ", "_");
                string allowedCharacters = RegexConstants.AllowedCharactersPattern;
                bool valid = Regex.IsMatch(cleanedText, allowedCharacters);

                if (!valid)
                {
                    // Restoring the old text raises TextChanged again, which checks that value
                    // too.
                    entry.Text = e.OldTextValue;
                    return;
                }

                // Assigning only when the text differs stops the event it raises from repeating
                // endlessly.
                if (entry.Text != cleanedText)
                    entry.Text = cleanedText;

            }
        }
        catch (Exception ex)
        {
            // The error is logged and not rethrown, so the entry keeps whatever text it had.
            LogHandler.LogError(ex);
        }
    }
}
