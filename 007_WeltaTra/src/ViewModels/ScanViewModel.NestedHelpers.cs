/*
 * Nested helper classes of ScanViewModel that each hold captured values (a profile, a DPI, the
 * owning view model, a file name, a printer name or a profile ID) and expose small methods working
 * on them. Most methods call the owner's scannerService.ScanDocument with different mixes of fixed
 * values and profile settings. Others match file names or profile IDs, or show popups.
 * GlobalSettings.AppStateIsBusy is shared state: it is set while the ID verification popup is open
 * and cleared afterwards or by ResetBusyState. Fields must be assigned before any method runs,
 * because the methods read them directly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PrinoDex;
using WeltaTra.Core;
using WeltaTra.Utilities;
using WeltaTra.Views;
using WeltaTra.Views.Popups;
using QualaNor;
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Extensions;
using Microsoft.Maui.Controls;
using SkiaSharp;

namespace WeltaTra.ViewModels
{
    public partial class ScanViewModel : INotifyPropertyChanged
    {
        private sealed partial class ClosedEventCache
        {
            /// <summary>
            /// Being async void, callers cannot await this method or see its completion; when
            /// isEnabled is false it returns without showing anything.
            /// </summary>
            internal async void ShowIdVerificationAsync(bool isEnabled)
            {
                if (!isEnabled)
                {
                    return;
                }

                IDVerificationView verificationView = App.GetService<IDVerificationView>();
                // Onboarding mode and the busy flag are set before the popup is shown and cleared
                // after it closes, so both cover exactly the popup's lifetime.
                verificationView.IsOnboardingMode = true;
                GlobalSettings.AppStateIsBusy = true;

                await App.MainPage.ShowPopupAsync(verificationView, new PopupOptions { Shape = null }, CancellationToken.None);

                verificationView.IsOnboardingMode = false;
                GlobalSettings.AppStateIsBusy = false;
            }

            internal async Task<AutoPrintCountdownAction> ShowAutoPrintCountdownAsync()
            {
                var popup = new AutoPrintCountdownPopup();
                // Uses the first window that has a page; if there is none, no popup is shown and
                // Print is returned.
                Window? window = Application.Current?.Windows.FirstOrDefault(HasPage);

                if (window?.Page == null)
                {
                    return AutoPrintCountdownAction.Print;
                }

                var result = await window.Page.ShowPopupAsync<object>(popup, new PopupOptions { Shape = null }, CancellationToken.None);
                // Any other result, such as null, falls back to Print, so a countdown that yields
                // no action still prints.
                if (result.Result is AutoPrintCountdownAction action)
                {
                    return action;
                }

                return AutoPrintCountdownAction.Print;
            }

            /// <summary>
            /// Predicate for the FirstOrDefault search above.
            /// </summary>
            internal bool HasPage(Window window)
            {
                return window.Page != null;
            }

            /// <summary>
            /// Has the EventHandler signature so it can be attached to an event; it clears the busy
            /// flag whatever the sender or arguments.
            /// </summary>
            internal void ResetBusyState(object? sender, EventArgs e)
            {
                GlobalSettings.AppStateIsBusy = false;
            }
        }

        /// <summary>
        /// Owner supplies scannerService, and Profile and Dpi feed every scan call, so all three
        /// must be set first.
        /// </summary>
        private sealed class ProfileScanCapture
        {
            public Profile Profile;
            public ScanDPI Dpi;
            public bool IsScanBothSides;
            public ScanViewModel Owner;

            /// <summary>
            /// Uses only the profile's colour mode. Page size is the scanner's own (LAYOUT_NONE), auto-crop is on, all other
            /// processing is off, and duplex comes from IsScanBothSides instead of the profile.
            /// </summary>
            internal List<SKBitmap> DocumentScanProcese()
            {
                return Owner.scannerService.ScanDocument((ScanMode)Profile.Color, Dpi, CancellationToken.None, PageSize.LAYOUT_NONE, IsScanBothSides, true, false, false, false, false);
            }

            /// <summary>
            /// Passes every profile setting through unchanged, including page size and duplex taken
            /// from the profile rather than IsScanBothSides.
            /// </summary>
            internal List<SKBitmap> DoImageScanProcess()
            {
                return Owner.scannerService.ScanDocument((ScanMode)Profile.Color, Dpi, CancellationToken.None, (PageSize)Profile.PageSize, Profile.IsScanBothSides, Profile.IsAutoCrop, Profile.IsAutoDeskew, Profile.IsBlankPageRemoval, Profile.IsAutoRotate, Profile.IsShowTWAINInterface);
            }

            /// <summary>
            /// Passes the same arguments as DocumentScanProcese.
            /// </summary>
            internal List<SKBitmap> ScanWithProfileColorCopy()
            {
                return Owner.scannerService.ScanDocument((ScanMode)Profile.Color, Dpi, CancellationToken.None, PageSize.LAYOUT_NONE, IsScanBothSides, true, false, false, false, false);
            }
        }

        /// <summary>
        /// Colour mode, 300 DPI and the scanner's own page size are fixed. Duplex and the TWAIN
        /// interface come from this object's fields, and crop, deskew, blank-page removal and
        /// rotation come from the parent capture's profile.
        /// </summary>
        private sealed class FixedScanCapture
        {
            public bool IsBizCardDuplex;
            public bool IsShowTwainInterface;
            public ProfileScanCapture ParentCapture;

            internal List<SKBitmap> DoBizCardScanProcess()
            {
                Profile profile = ParentCapture.Profile;
                return ParentCapture.Owner.scannerService.ScanDocument(ScanMode.Color, ScanDPI.DPI_300, CancellationToken.None, PageSize.LAYOUT_NONE, IsBizCardDuplex, profile.IsAutoCrop, profile.IsAutoDeskew, profile.IsBlankPageRemoval, profile.IsAutoRotate, IsShowTwainInterface);
            }
        }

        private sealed class ScanContext
        {
            public Profile Profile;
            public ScanDPI Dpi;
            public ScanViewModel Owner;

            internal List<SKBitmap> ScanWithProfileSettings()
            {
                return Owner.scannerService.ScanDocument((ScanMode)Profile.Color, Dpi, CancellationToken.None, (PageSize)Profile.PageSize, Profile.IsScanBothSides, Profile.IsAutoCrop, Profile.IsAutoDeskew, Profile.IsBlankPageRemoval, Profile.IsAutoRotate, Profile.IsShowTWAINInterface);
            }

            /// <summary>
            /// Duplex is read from Owner.IsBizCardScanDuplex at call time, not from the profile;
            /// the page size is the scanner's own, auto-crop is on and all other processing is off.
            /// </summary>
            internal List<SKBitmap> ScanBizCardDuplex()
            {
                return Owner.scannerService.ScanDocument((ScanMode)Profile.Color, Dpi, CancellationToken.None, PageSize.LAYOUT_NONE, Owner.IsBizCardScanDuplex, true, false, false, false, false);
            }

            internal List<SKBitmap> ScanFixedColor()
            {
                // Fixes colour mode, 300 DPI and the scanner's page size, but takes duplex and all
                // processing flags from the profile.
                return Owner.scannerService.ScanDocument(ScanMode.Color, ScanDPI.DPI_300, CancellationToken.None, PageSize.LAYOUT_NONE, Profile.IsScanBothSides, Profile.IsAutoCrop, Profile.IsAutoDeskew, Profile.IsBlankPageRemoval, Profile.IsAutoRotate, Profile.IsShowTWAINInterface);
            }
        }

        private sealed class FileNameMatcher
        {
            public string FileName;

            /// <summary>
            /// Compares only the last path component of FileName, ordinally and ignoring case; for
            /// example, FileName "scans/Doc1.PDF" matches name "doc1.pdf". Because Equals is called
            /// on name, name must not be null.
            /// </summary>
            internal bool MatchesFileName(string name)
            {
                return name.Equals(Path.GetFileName(FileName), StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// ReprintAction and FallbackAction are only stored here. The two error methods differ only
        /// in the resource IDs they look up for the dialog text.
        /// </summary>
        private sealed class PrintContext
        {
            public string PrinterName;
            public string ErrorDetails;
            public Func<Task<PrinterErrorResult>> ReprintAction;
            public Func<Task<PrinterErrorResult>> FallbackAction;

            internal async Task<PrinterErrorResult> ShowPrinterErrorAsync()
            {
                return await UIUtility.ShowPrinterError(PrinterName, StringResources.Lookup(89536), StringResources.Lookup(90667), ErrorDetails, true, null);
            }

            internal async Task<PrinterErrorResult> ShowPrinterErrorWithRetryAsync()
            {
                return await UIUtility.ShowPrinterError(PrinterName, StringResources.Lookup(90706), StringResources.Lookup(90807), ErrorDetails, true, null);
            }
        }

        private sealed class ProfileIdMatcher
        {
            public int ProfileId;

            /// <summary>
            /// Plain ID equality, usable as a predicate for locating one profile in a collection.
            /// </summary>
            internal bool MatchesProfileId(Profile profile)
            {
                return profile.ProfileId == ProfileId;
            }
        }
    }
}
