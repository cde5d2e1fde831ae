/*
 * Hosts a popup where the user reviews scanned page bitmaps before saving them. Pages are shown as
 * DocumentProcessModel items in a list, one page is previewed on a zoomable canvas, and pages can
 * be selected, reordered by drag and drop, duplicated or removed. The selected page is tracked in
 * _selectedDocument, and its border and background mark it; removing it moves the selection to the
 * first remaining page, and removing the last page closes the popup. The string result tells the
 * caller what happened: empty on cancel or when no pages are left, "Upload" from the save button,
 * or the shown file name on confirm. By the time confirm closes the popup, the caller's bitmap
 * list has been refilled with copies of the pages in their final order.
 */
using ZalteTor;
using PrinoDex;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.ViewModels;
using CommunityToolkit.Maui.Views;
using SkiaSharp;
using SkiaSharp.Views.Maui.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;


namespace WeltaTra.Views.Popups;

public partial class DocumentProcessingPopup : Popup<string>
{
    /// <summary>
    /// Page whose bitmap is on the preview canvas, or null until a page is selected. SelectPage
    /// gives it StrokeThickness 3 and a green background and clears those marks from the page
    /// selected before it.
    /// </summary>
    public DocumentProcessModel? _selectedDocument;
    /// <summary>
    /// The order of this collection is the order in which OnConfirmClicked writes pages back to the
    /// caller.
    /// </summary>
    public ObservableCollection<DocumentProcessModel> DocumentPages = [];
    private IImageEditingService imageEditingService;
    private IScannerService scannerService;
    /// <summary>
    /// This is the same list instance the caller passed in, so refilling it in OnConfirmClicked is
    /// how the final pages reach the caller.
    /// </summary>
    private List<SKBitmap> pageBitmaps;
    public PickerOption<string, int>? _zoomSelectedItem;
    public PickerOption<string, int>? ZoomSelectedItem
    {
        get => _zoomSelectedItem;
        set
        {
            if (_zoomSelectedItem != value)
            {
                _zoomSelectedItem = value;
                OnPropertyChanged(nameof(ZoomSelectedItem));
            }
        }
    }
    /// <summary>
    /// Builds a new collection on every read, and the constructor reads it once for the picker.
    /// Each Value is a percentage that goes straight to previewCanvas.Zoom.
    /// </summary>
    public ObservableCollection<PickerOption<string, int>> ZoomPickerOptions
    {
        get => [
            new PickerOption<string, int>(){ Text = "50%", Value = 50 },
            new PickerOption<string, int>(){ Text = "100%", Value = 100 },
            new PickerOption<string, int>(){ Text = "150%", Value = 150 },
            new PickerOption<string, int>(){ Text = "200%", Value = 200 }
        ];
    }

    /// <summary>
    /// Completed with true by a valid name change or with false when the entry loses focus,
    /// whichever happens first.
    /// </summary>
    TaskCompletionSource<bool> nameValidated = new TaskCompletionSource<bool>();
    string fileName = string.Empty;
    public DocumentProcessingPopup(List<SKBitmap> sKBitmaps, string fileName)
    {
        // This must run first because every later step uses named controls from the XAML.
        InitializeComponent();
        pageBitmaps = sKBitmaps;
        this.fileName = fileName;
        imageEditingService = App.GetService<IImageEditingService>();
        scannerService = App.GetService<IScannerService>();
        // Binding to the popup itself lets the XAML reach the commands and ZoomSelectedItem.
        BindingContext = this;
        // The list is attached before LoadPages fills the collection, so the pages it adds show up
        // through the collection's change notifications.
        pagesView.ItemsSource = DocumentPages;
        zoomPicker.ItemsSource = ZoomPickerOptions;
        LoadContent();
        LoadPages(pageBitmaps);
        // Records one enabled scan with the scan preview data service each time the popup is
        // built.
        GlobalSettings.ZohoService.UpdateScanPreviewData(scansEnabled: 1);
    }

    private void OnCancelClicked(object? sender, EventArgs e)
    {
        // The empty result means cancellation to the caller.
        CloseAsync(string.Empty);
    }

    private void OnPageCloseClicked(object? sender, EventArgs e)
    {
        try
        {
            if (sender is View view && view.BindingContext is DocumentProcessModel documentProcessModel)
            {
                DocumentPages.Remove(documentProcessModel);
                GlobalSettings.ZohoService.UpdateScanPreviewData(deletePage: 1);
                if (DocumentPages.Any())
                {
                    // Removing the selected page moves the selection to the first remaining page
                    // and resets the preview to 100% zoom. Removing any other page leaves the
                    // selection as it is.
                    if (_selectedDocument == documentProcessModel)
                    {
                        _selectedDocument = DocumentPages[0];
                        previewCanvas.ImageBitmap = _selectedDocument.SKBitmapImageSource.Bitmap;
                        previewCanvas.Zoom = 100;
                        _selectedDocument.StrokeThickness = 3;
                        _selectedDocument.BackGroundColor = Color.FromArgb("#0E6B00");
                    }
                    UpdatePageLabels();
                }
                else
                {
                    // With no pages left there is nothing to save, so the popup closes with the
                    // same empty result as cancel.
                    CloseAsync(string.Empty);
                }
            }
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }

    private void OnPagePointerEntered(object? sender, PointerEventArgs e)
    {
        try
        {
            if (sender is View view && view.BindingContext is DocumentProcessModel mode)
            {
                // Shows the page's close button while the pointer is over it.
                mode.IsCloseVisible = true;
            }
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }

    private void OnPagePointerExited(object? sender, PointerEventArgs e)
    {
        try
        {
            if (sender is View view && view.BindingContext is DocumentProcessModel documentProcess)
            {
                // The selected page keeps its close button after the pointer leaves. SelectPage
                // hides it once another page is chosen.
                if (_selectedDocument == documentProcess)
                {
                    return;
                }
                documentProcess.IsCloseVisible = false;
            }
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }

    }

    private void OnPageTapped(object? sender, TappedEventArgs e)
    {
        try
        {
            if (sender is View view && view.BindingContext is DocumentProcessModel documentProcessModel)
            {
                // Tapping a page and selecting it in the list both go through SelectPage.
                SelectPage(documentProcessModel);
            }
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }

    private void OnPageSelectionChanged(object? sender, SelectionChangedEventArgs e)
    {
        try
        {
            if (e.CurrentSelection.FirstOrDefault() is DocumentProcessModel documentProcessModel)
            {
                SelectPage(documentProcessModel);
            }
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }
    private void SelectPage(DocumentProcessModel documentModel)
    {
        // The check skips unmarking when the same page is selected again. Without it,
        // IsCloseVisible would be cleared on the current page and never set back.
        if (_selectedDocument != null && _selectedDocument != documentModel)
        {
            _selectedDocument.StrokeThickness = 0;
            _selectedDocument.BackGroundColor = Colors.Transparent;
            _selectedDocument.IsCloseVisible = false;
        }
        _selectedDocument = documentModel;
        // Every selection resets the zoom to 100 before the new bitmap is shown.
        previewCanvas.Zoom = 100;
        previewCanvas.ImageBitmap = documentModel.SKBitmapImageSource.Bitmap;
        documentModel.StrokeThickness = 3;
        documentModel.BackGroundColor = Color.FromArgb("#0E6B00");
    }

    private void OnNameUnfocused(object? sender, EventArgs e)
    {
        entryBorder.Stroke = Colors.Gray;
        // TrySetResult is used because a valid name may already have completed the source, and
        // only the first result counts.
        nameValidated.TrySetResult(false);
    }

    private void OnNameValidationChanged(object? sender, EventArgs e)
    {
        try
        {
            // Blank text or a failing nameValidation turns the border red and leaves nameValidated
            // uncompleted.
            if (string.IsNullOrWhiteSpace(nameEntry.Text) || !nameValidation.IsValid)
            {
                entryBorder.Stroke = Colors.Red;
                return;
            }
            entryBorder.Stroke = Colors.Gray;
            nameValidated.SetResult(true);
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }

    private async void OnAutoScanClicked(object? sender, EventArgs e)
    {
        // Offers the current label text for editing. An empty or null result leaves the label
        // unchanged.
        string selectedFileName = await WeltaTra.Core.GlobalSettings.PageNavigationService.ShowPopupAsync<string>(new EditFileNamePopup(fileNameLabel.Text));
        if (!string.IsNullOrEmpty(selectedFileName))
        {
            // A non-empty name is passed through the template formatter before it is shown, and
            // the formatted text is what confirm returns.
            string finalName = await ScanViewModel.GetFRomTemplateInstance().FormatWithTemplateAsync(selectedFileName);
            fileNameLabel.Text = finalName;
        }
    }

    private void OnSaveClicked(object? sender, EventArgs e)
    {
        try
        {
            // The fixed "Upload" result lets the caller tell this button apart from confirm, which
            // returns the file name.
            CloseAsync("Upload");
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
        busyIndicator.IsRunning = false;
    }

    private void OnConfirmClicked(object? sender, EventArgs e)
    {
        try
        {
            // Ignores a second click while a confirm is still running.
            if (busyIndicator.IsRunning)
            {
                return;
            }
            busyIndicator.IsRunning = true;
            // The caller's list is cleared and refilled rather than replaced, so the caller sees
            // the deletions, duplicates and new order. Each page goes in through SKBitmap.Copy, so
            // the list holds bitmaps separate from the ones the page models display.
            pageBitmaps.Clear();
            foreach (DocumentProcessModel? model in DocumentPages)
            {
                pageBitmaps.Add(model.SKBitmapImageSource.Bitmap.Copy());
            }
            // The result is the name currently shown in fileNameLabel.
            CloseAsync(fileNameLabel.Text);
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
        busyIndicator.IsRunning = false;
    }

    private void OnDuplicatePageClicked(object? sender, EventArgs e)
    {
        try
        {
            if (sender is not MenuFlyoutItem btn || btn.BindingContext is not DocumentProcessModel documentProcessModel)
            {
                return;
            }
            // Example: with three pages, duplicating the page at index 1 inserts the copy at index
            // 2 with the provisional text "4 / 4", and then UpdatePageLabels is called over the
            // new order.
            int totalDocumentNumber = DocumentPages.Count;
            int textIndex = DocumentPages.IndexOf(documentProcessModel);

            DocumentPages.Insert(textIndex + 1, new DocumentProcessModel()
            {
                SKBitmapImageSource = (SKBitmapImageSource)documentProcessModel.SKBitmapImageSource.Bitmap.Copy(),
                PageIndexText = $"{totalDocumentNumber + 1} / {totalDocumentNumber + 1}"
            });
            UpdatePageLabels();
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }

    private void OnDeletePageClicked(object? sender, EventArgs e)
    {
        try
        {
            if (sender is not MenuFlyoutItem btn || btn.BindingContext is not DocumentProcessModel documentProcessModel)
            {
                return;
            }
            // Follows the same removal and reselection rules as the page close button.
            DocumentPages.Remove(documentProcessModel);
            GlobalSettings.ZohoService.UpdateScanPreviewData(deletePage: 1);
            if (DocumentPages.Any())
            {
                if (_selectedDocument == documentProcessModel)
                {
                    _selectedDocument = DocumentPages[0];
                    previewCanvas.ImageBitmap = _selectedDocument.SKBitmapImageSource.Bitmap;
                    previewCanvas.Zoom = 100;
                    _selectedDocument.StrokeThickness = 3;
                    _selectedDocument.BackGroundColor = Color.FromArgb("#0E6B00");
                }
                UpdatePageLabels();
            }
            else
            {
                // Removing the last page closes the popup with the empty cancel result.
                CloseAsync(string.Empty);
            }
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }

    private void OnPageDragStarting(object? sender, DragStartingEventArgs e)
    {
        try
        {
            if (sender is not View view || view.BindingContext is not DocumentProcessModel documentProc)
            {
                return;
            }
            // The dragged model travels under this key, and OnPageDrop looks it up by the same
            // key.
            e.Data.Properties.Add("DocumentProcessModel", documentProc);
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }

    private void OnPageDrop(object? sender, DropEventArgs e)
    {
        try
        {
            DocumentProcessModel dropDocumentProc;

            if (sender is not View view || view.BindingContext is not DocumentProcessModel documentProc)
            {
                return;
            }

            var payload = e.Data.Properties
            .Where(p => p.Key == "DocumentProcessModel");
            // A drop whose data has no such key is ignored.
            if (payload.Any())
            {
                dropDocumentProc = (DocumentProcessModel)payload.FirstOrDefault().Value;
                // Dropping a page on itself changes nothing.
                if (dropDocumentProc == documentProc)
                {
                    return;
                }

                // The target index is read before the removal, so a page dragged forward lands
                // after the target and a page dragged backward lands before it. Example: in [A, B,
                // C, D], dropping A on C gives index 2, the removal leaves [B, C, D], and the
                // insert gives [B, C, A, D]. Dropping D on B gives index 1 and yields [A, D, B,
                // C].
                int toViewIndex = DocumentPages.IndexOf(documentProc);
                DocumentPages.Remove(dropDocumentProc);
                if (toViewIndex == 0)
                {
                    DocumentPages.Insert(0, dropDocumentProc);
                }
                else
                {
                    DocumentPages.Insert(toViewIndex, dropDocumentProc);
                }
                UpdatePageLabels();
            }
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }

    /// <summary>
    /// Each read of either command property creates a new command.
    /// </summary>
    public ICommand CanvasToolCommand => new Command(CanvasMovingTool);

    public ICommand ZoomPickerItemSelectCommand => new Command<object>(ZoomPickerItemSelectedChangedCommand);

    /// <summary>
    /// The tool buttons pass hidden parameters, so which tool does what is not known here.
    /// </summary>
    private void CanvasMovingTool(object parameter)
    {
    }

    private void ZoomPickerItemSelectedChangedCommand(object item)
    {
        // Stores the chosen option for the binding and applies its percentage to the preview.
        // Items of any other type are ignored.
        if (item is PickerOption<string, int> option)
        {
            ZoomSelectedItem = option;
            previewCanvas.Zoom = option.Value;
        }
    }

    public void LoadContent()
    {
        try
        {
            cancelButton.Text = LanguageResourceManager.LBL_CANCEL;
            confirmButton.Text = LanguageResourceManager.LBL_SAVE;
            nameLabel.Text = "Upload to Lanrevia";
            primaryButton.Text = "Export Image";
            // The file name fills both the label and the entry, and confirm returns the label's
            // text.
            fileNameLabel.Text = nameEntry.Text = fileName;
            editButton.Text = LanguageResourceManager.LBL_EDIT;
            saveButton.Text = LanguageResourceManager.LBL_SAVE;
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }
}
