/*
 * Checks whether the path labels in the destination popup still show the paths saved for the
 * current profile and destination type. Each stored setting is read by key, and a blank value is
 * replaced with the root folder path before it is compared with the label text.
 */
using WeltaTra.Models;
using WeltaTra.Utilities;
using QualaNor;
using Microsoft.Maui.Controls;
using SkiaSharp;
using System;

namespace WeltaTra.Views.Popups;

public partial class IDCardDestinationPopup : ContentView
{
    /// <summary>
    /// Returns true only when every label the selected type uses equals its saved path. Any other
    /// destination type skips the switch and returns false.
    /// </summary>
    private bool MatchesSavedDestination()
    {
        switch (destinationType)
        {
            case IDDestinationType.LocalFile:
                {
                    string strFileOutputPath = DatabaseUtility.GetProfileSettings("idcardscansettings.local_file_location", profileId);
                    // A whitespace-only setting counts as unset, so a label showing the root
                    // folder still matches. The string Equals comparison is ordinal and
                    // case-sensitive.
                    string fileOutputPath = string.IsNullOrWhiteSpace(strFileOutputPath) ? GlobalUtility.GetRootFolderPath("") : strFileOutputPath;

                    if (pathLabel.Text.Equals(fileOutputPath))
                        return true;
                }
                break;

            case IDDestinationType.CSVExcel:
                {
                    // File settings
                    string strFileOutputPath = DatabaseUtility.GetProfileSettings("idcardscansettings.csv_file_location", profileId);
                    string fileOutputPath = string.IsNullOrWhiteSpace(strFileOutputPath) ? GlobalUtility.GetRootFolderPath("") : strFileOutputPath;

                    // Excel file settings
                    string strExcelOutputPath = DatabaseUtility.GetProfileSettings("idcardscansettings.excel_file_location", profileId);
                    string excelOutputPath = string.IsNullOrWhiteSpace(strExcelOutputPath) ? GlobalUtility.GetRootFolderPath("") : strExcelOutputPath;

                    // Both the CSV label and the Excel label must match, so a change to either one
                    // gives false.
                    if (pathLabel.Text.Equals(fileOutputPath) && excelPathLabel.Text.Equals(excelOutputPath))
                        return true;
                }
                break;
            case IDDestinationType.Zapier:
                {
                    // Zapier reads its own setting key and compares it with the same label used by
                    // the other types.
                    string strFileOutputPath = DatabaseUtility.GetProfileSettings("idcardscansettings.zapier_file_location", profileId);
                    string fileOutputPath = string.IsNullOrWhiteSpace(strFileOutputPath) ? GlobalUtility.GetRootFolderPath("") : strFileOutputPath;

                    if (pathLabel.Text.Equals(fileOutputPath))
                        return true;

                    break;
                }
        }

        return false;
    }
}
