/*
 * Turns a profile into saved output for the current scan: it builds popup models from the
 * profile's field map, searches for a contact, then saves `img` in the chosen format while, in
 * parallel, writing any search text and spinning the wheel. The `is_cancelled` flag is checked
 * after the search, inside the text branch and before closing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ZenmeRen;
using PrinoDex;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Utilities;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls;
using SkiaSharp;
using QualaNor;
using System.Threading.Tasks;

namespace WeltaTra.Views.Popups;

public partial class AddContactPopup : Popup
{
    async void ApplyProfileAsync(Profile profile)
    {
 
        lbl_GeneratingScan.Text = LanguageResourceManager.LBL_GENERATING_X_SCAN.Replace("@X", ((ProfileType)profile.ProfileType).ToScanTypeString());
        (string result, List<BizCardPopupModel> result1) = await Search.ConstructRTTSPopupModels(profile.FieldMap);
        await lbl_GeneratingScan.FadeTo(0);
        lbl_GeneratingScan.Text = LanguageResourceManager.LBL_GENERATING_X_SCAN.Replace("@X", ((ProfileType)profile.ProfileType).ToScanTypeString());
        await lbl_GeneratingScan.FadeTo(1);
        Console.WriteLine("BIZ CARD: " + result);
        

        var fileType = FileType.JPG;
        var selectedIndex = profile.ChosenOutputFormatIndex;
        // Any index outside 0–2 falls back to 0, so 5 gives JPG.
        if (selectedIndex != 0 && selectedIndex != 1 && selectedIndex != 2)
            selectedIndex = 0;

        switch (selectedIndex)
        {
            case 0:
                fileType = FileType.JPG;
                break;
            case 1:
                fileType = FileType.PNG;
                break;
            case 2:
                fileType = FileType.PDF;
                break;
        }

        // The text goes under the result folder's `SaveTo` subfolder, while the image save
        // receives only the timestamped name, e.g. ".png" for index 1.
        var path = AppConfig.ResultFolder.Path + "/" + profile.SaveTo + "/";
        var name = DateTime.Now.ToFileName() + "." + fileType.ToString().ToLower();

        string? search_result = await Search.SearchContact(result, result1, profile.FieldMap);
        if (is_cancelled)
            return;
            
        // Both tasks are awaited together; only the text branch checks cancellation, and it runs
        // only for a non-blank search result.
        await Task.WhenAll(FileUtility.SaveImage(img!, fileType, 100, name, profile.PageType == PageType.Front, null), Task.Run(async () =>
        {
            if (!string.IsNullOrWhiteSpace(search_result))
            {
                if (is_cancelled)
                    return;
                await Task.Delay(500);
                await FileUtility.SaveText(path, search_result);
                if (is_cancelled)
                    return;
                Wheel.Instance.Spin(ProfileType.BizCard);
            }
        }));
        if (is_cancelled)
            return;

        await Task.Delay(350);
        // Closing with true runs only if no cancellation was seen after both saves.
        await this.CloseAsync(true); 
    }
}
