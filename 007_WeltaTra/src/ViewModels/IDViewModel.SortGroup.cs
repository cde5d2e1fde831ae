/*
 * Handles three ID card actions in this part of IDViewModel: walking cards through a status-change
 * popup, opening a badge reprint popup when a system setting allows it, and sorting the card list
 * by a header. Sorting reads the header's current icon to pick the direction, then rebuilds
 * IDLists in place and renumbers the indexes. All three methods log exceptions rather than
 * rethrowing them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using LanreviaLogHandler;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Utilities;
using WeltaTra.Views.Popups;
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Extensions;

namespace WeltaTra.ViewModels;

public partial class IDViewModel : INotifyPropertyChanged {
    /// <summary>
    /// Each popup is awaited before the next opens, so cards are handled one at a time; the list
    /// reloads once after all popups close, and an exception skips the reload.
    /// </summary>
    async Task UpdateNextEvent(List<IDCardModel> cards) {
        try {
            foreach (var entity in cards) {
                var popup = new AddIDPopup(entity, CRUDType.Update);
                popup.OpenIDStatusChangePopup();
                await CommunityToolkit.Maui.Extensions.PopupExtensions.ShowPopupAsync(App.MainPage, popup, new PopupOptions { Shape = null });
            }
            LoadIdCards();
        }
        catch (Exception ex) {
            LogHandler.LogError(ex);
        }
    }

    async Task ReprintBadge() {
        if (selectedCard == null)
            return;
        try {
            var systemValue = QualaNor.DatabaseUtility.GetSystemSettings(StringResources.Lookup(87505));
            // A missing setting falls back to a default lookup value, which is then parsed with
            // false as the result for unparseable text.
            if (systemValue == null)
                systemValue = StringResources.Lookup(87527);
            if (!GlobalUtility.StringToBool(systemValue, false)) {
                await UIUtility.ShowMessage(LanguageResourceManager.MSG_PRINT_NOT_ENABLED, MessageType.Information);
                return;
            }
            ReprintBadgePopup popup = new(selectedCard);
            await CommunityToolkit.Maui.Extensions.PopupExtensions.ShowPopupAsync(App.MainPage, popup, new PopupOptions { Shape = null });
        }
        catch (Exception ex) {
            LogHandler.LogError(ex);
        }
    }

    async Task HandleSortGroup(string prop) {
        try {
            UIUtility.ShowLoader();
            await Task.Delay(100);
            if (idHeaderAccessors.TryGetValue(prop, out var accessor)) {
                if (accessor != null) {
                    var currentIcon = GetSortIcon(prop);
                    string nextIcon;
                    List<IDCardModel> sorted;
                    // The icon cycles through three states: the first icon gives ascending, the
                    // ascending icon gives descending, and any other icon, including the
                    // descending one, gives ascending again.
                    if (currentIcon == StringResources.Lookup(87086)) {
                        nextIcon = StringResources.Lookup(87090);
                        sorted = IDLists.OrderBy(accessor).ToList();
                    }
                    else if (currentIcon == StringResources.Lookup(87090)) {
                        nextIcon = StringResources.Lookup(87130);
                        sorted = IDLists.OrderByDescending(accessor).ToList();
                    }
                    else {
                        nextIcon = StringResources.Lookup(87090);
                        sorted = IDLists.OrderBy(accessor).ToList();
                    }
                    // The other headers' icons are reset so that only the clicked column shows a
                    // sort state.
                    ResetSortIconsExcept(prop);
                    SetSortIcon(prop, nextIcon);
                    // The existing collection is cleared and refilled instead of being replaced,
                    // so anything bound to IDLists keeps the same instance.
                    IDLists.Clear();
                    foreach (var d in sorted) IDLists.Add(d);
                    RefreshIDIndexes();
                }
            }
        }
        catch (Exception ex) {
            LogHandler.LogError(ex);
        }
        finally {
            // The loader is hidden even after an exception or when the header has no accessor.
            UIUtility.HideLoader();
        }
    }
}
