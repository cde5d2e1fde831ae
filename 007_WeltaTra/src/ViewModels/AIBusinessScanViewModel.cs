/*
 * Turns scanned business card images into contacts, one card at a time, and keeps the lists and
 * counters that the scan screen binds to. Images arrive from OnScanMore or from
 * AddAIContactsAction. Each card is numbered, listed as processing and queued, and a single loop
 * in BeginProcessingCardAsync passes each queued card to the AI reader. The reader's progress
 * callbacks find the card through cardList and update its status. Each contact that is read goes
 * into a second queue, which shows one AddContactPopup at a time on the main thread, and confirm
 * and discard actions raised through ActionSingleton then remove the oldest processing card.
 * ResetAllCardStatus(false) creates the cancellation source that a later ResetAllCardStatus(true)
 * cancels; before that first call the token is default and never signals.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using ZalteTor;
using LanreviaLogHandler;
using PrinoDex;
using WeltaTra.Constants;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Utilities;
using WeltaTra.Views.Popups;
using QualaNor;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Extensions;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using SkiaSharp;

namespace WeltaTra.ViewModels;

/// <summary>
/// PropertyChanged is raised only by the counter and flag setters. The two card collections notify
/// through ObservableCollection itself, and replacing either collection raises no event.
/// </summary>
public class AIBusinessScanViewModel : INotifyPropertyChanged
{
    #region Props
    public ObservableCollection<BusinessCardQueue> ProcessingCards
    {
        get => _processingCards;
        set => _processingCards = value;
    }

    public ObservableCollection<BusinessCardQueue> ConfirmedCards
    {
        get => _confirmedCards;
        set => _confirmedCards = value;
    }

    public int ScannedCount
    {
        get => _scannedCount;
        set
        {
            _scannedCount = value;
            OnPropertyChanged(nameof(ScannedCount));
        }
    }

    public bool IsEnableScanMore
    {
        get => isEnableScan;
        set
        {
            isEnableScan = value;
            OnPropertyChanged(nameof(IsEnableScanMore));
        }
    }

    public int ProcessingCount
    {
        get => _processingCount;
        set
        {
            _processingCount = value;
            OnPropertyChanged(nameof(ProcessingCount));
        }
    }

    public int ConfirmedCount
    {
        get => _confirmedCount;
        set
        {
            _confirmedCount = value;
            OnPropertyChanged(nameof(ConfirmedCount));
        }
    }

    public bool ScanMoreCardVisible
    {
        get => isScanMoreCardVisible;
        set
        {
            isScanMoreCardVisible = value;
            OnPropertyChanged(nameof(ScanMoreCardVisible));
        }
    }

    public bool IsCloseEnable
    {
        get => isCloseEnable;
        set
        {
            isCloseEnable = value;
            OnPropertyChanged(nameof(IsCloseEnable));
        }
    }

    private readonly IScannerService scannerService;
    /// <summary>
    /// Contacts read by the AI wait here until MoveContactToSingleQueueAsync shows them. The
    /// semaphore and isContactQueueRunning keep that drain to one loop at a time.
    /// </summary>
    private readonly ConcurrentQueue<BizCardPopupModel> contactQueue = [];
    private readonly SemaphoreSlim contactQueueSemaphore = new(1, 1);
    private bool isContactQueueRunning;
    private bool isScanQueueRunning;

    public event PropertyChangedEventHandler? PropertyChanged;

    private readonly IImageEditingService _imageEditingService;
    /// <summary>
    /// Each entry is a list holding one card's image list, as AddAIContacts wraps it.
    /// scanCardNumbers is filled in the same order, so the nth document dequeued matches the nth
    /// number.
    /// </summary>
    private readonly ConcurrentQueue<List<List<SKBitmap>>> scanQueue = [];
    /// <summary>
    /// Maps a card's number, as it was when processing started, to its queue item, so progress
    /// reports that carry only a number can find the card to update.
    /// </summary>
    private readonly Dictionary<int, BusinessCardQueue> cardList = [];
    private readonly ConcurrentQueue<int> scanCardNumbers = [];

    private int _scannedCount;
    private bool isEnableScan = true;
    private int _processingCount;
    private int _confirmedCount;
    private bool isScanMoreCardVisible;
    private bool isCloseEnable = true;
    private ObservableCollection<BusinessCardQueue> _processingCards;
    private ObservableCollection<BusinessCardQueue> _confirmedCards;
    /// <summary>
    /// cardNumber numbers cards as they start processing, while scanCounter counts confirm and
    /// discard outcomes and renumbers confirmed cards, so the two values can differ.
    /// </summary>
    private int cardNumber;
    private int scanCounter;
    private CancellationTokenSource? _cancellationTokenSource;
    /// <summary>
    /// Default until ResetAllCardStatus(false) assigns the token of a new source; a default token
    /// never reports cancellation.
    /// </summary>
    private CancellationToken cancellationToken;
    #endregion

    #region Constructors
    public AIBusinessScanViewModel()
    {
        ProcessingCards = new ObservableCollection<BusinessCardQueue>();
        ConfirmedCards = new ObservableCollection<BusinessCardQueue>();
        scannerService = App.GetService<IScannerService>();
        ActionSingleton.Instance.StartBusinessCardProcessAction += StartBusinessCardProcess;
        ActionSingleton.Instance.UpdateProgressAction += OnUpdateProgress;
        ProcessingCount = 0;
        ActionSingleton.Instance.MoveCardToConfirmedListAction += MoveCardToConfirmedList;
        ScannedCount = 0;
        ActionSingleton.Instance.AddAIContactsAction += AddAIContacts;
        _imageEditingService = App.GetService<IImageEditingService>();
        ActionSingleton.Instance.ResetAllCardStatusAction += ResetAllCardStatus;
        ActionSingleton.Instance.DiscardContactAction += DiscardContact;
        ConfirmedCount = 0;
    }
    #endregion

    #region Public Methods
    protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Also bound to StartBusinessCardProcessAction. Registering in cardList overwrites any earlier
    /// card with the same number, and GlobalSettings.AIProcessCardCount mirrors the processing
    /// count for code outside this class.
    /// </summary>
    private void StartBusinessCardProcess(BusinessCardQueue card)
    {
        ScannedCount++;
        ProcessingCards.Add(card);
        ProcessingCount = ProcessingCards.Count;
        GlobalSettings.AIProcessCardCount = ProcessingCards.Count;
        cardList[card.CardNumber] = card;
    }

    /// <summary>
    /// Reached through UpdateProgressAction from the AI reader's callback, which may run off the UI
    /// thread, so the bound card and flag are changed on the main thread. Unknown card numbers are
    /// ignored, and Close stays disabled while any card is still processing.
    /// </summary>
    private void OnUpdateProgress(int index, double progressvalue)
    {
        if (cardList.TryGetValue(index, out var card))
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                card.Progress = progressvalue;
                if (ProcessingCards.Count == 0)
                    IsCloseEnable = true;
                else
                    IsCloseEnable = false;
                card.StatusMessage = GetProcessingStatusMessage(progressvalue);
            });
        }
    }

    /// <summary>
    /// Ranges are checked from the top down. For example, 0.5 passes 0.45 and lands in
    /// LBL_RECOG_COMPANY, 0.9 gives LBL_FINALIZING_CONTACT, and 1 or more gives
    /// LBL_PROCESSING_COMPLETE.
    /// </summary>
    private string GetProcessingStatusMessage(double progress) => progress switch
    {
        < 0.1 => LanguageResourceManager.LBL_EXTRACTING_CONTACT,
        < 0.45 => LanguageResourceManager.LBL_ANALYZING_TEXT,
        < 0.55 => LanguageResourceManager.LBL_RECOG_COMPANY,
        < 0.85 => LanguageResourceManager.LBL_VALIDATING_INFORMATION,
        < 1 => LanguageResourceManager.LBL_FINALIZING_CONTACT,
        _ => LanguageResourceManager.LBL_PROCESSING_COMPLETE
    };

    /// <summary>
    /// With isReset true, the running loops are signalled to stop and the confirmation counter
    /// restarts. With false, a fresh cancellation source is created for the next batch and
    /// scanCounter keeps its value. Both paths empty the queues, lists and counters and reset card
    /// numbering to 0.
    /// </summary>
    private void ResetAllCardStatus(bool isReset)
    {
        if (isReset)
        {
            scanCounter = 0;
            _cancellationTokenSource?.Cancel();
        }
        else
        {
            _cancellationTokenSource = new CancellationTokenSource();
            cancellationToken = _cancellationTokenSource.Token;
        }
        ScannedCount = 0;
        ProcessingCount = 0;
        ConfirmedCount = 0;
        scanQueue.Clear();
        scanCardNumbers.Clear();
        ProcessingCards.Clear();
        ConfirmedCards.Clear();
        cardNumber = 0;
        contactQueue.Clear();
        // Cleared so that the next MoveContactToSingleQueueAsync call starts a new drain loop
        // instead of returning at once.
        isContactQueueRunning = false;
        if (isReset)
            return;
        // Only on the start path: when the biz card setting reads as true the scan-more card is
        // hidden, and otherwise it is shown.
        if (GlobalUtility.StringToBool(DatabaseUtility.GetSystemSettings(SettingsConstants.SETTING_KEY_BIZ_CARD), true))
            ScanMoreCardVisible = false;
        else
            ScanMoreCardVisible = true;
    }

    /// <summary>
    /// Bound to MoveCardToConfirmedListAction. It removes the oldest processing card, which is not
    /// necessarily the card passed in.
    /// </summary>
    private void MoveCardToConfirmedList(BusinessCardQueue card)
    {
        try
        {
            if (ProcessingCards.Count > 0)
                ProcessingCards.Remove(ProcessingCards.First());
            scanCounter++;
            ProcessingCount = ProcessingCards.Count;
            card.IsConfirmed = true;
            // The card is renumbered by outcome order. Discards also advance scanCounter, so
            // confirm, discard, confirm gives confirmed numbers 1 and 3.
            card.CardNumber = scanCounter;
            // The newest confirmation goes to the top of the list.
            ConfirmedCards.Insert(0, card);
            ConfirmedCount = ConfirmedCards.Count;
            GlobalSettings.AIProcessCardCount = ProcessingCards.Count;
            IsEnableScanMore = true;
            if (ProcessingCards.Count > 0)
            {
                IsCloseEnable = false;
                return;
            }
            IsCloseEnable = true;
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }

    /// <summary>
    /// The pre-increment makes the first card after a reset number 1.
    /// </summary>
    private BusinessCardQueue StartNewCardProcess()
    {
        var card = new BusinessCardQueue
        {
            CardNumber = ++cardNumber,
            Progress = 0,
            StatusMessage = LanguageResourceManager.LBL_EXTRACTING_CONTACT,
            IsConfirmed = false
        };
        return card;
    }

    /// <summary>
    /// Each inner list is one card's images: the front, plus the back if there is one. Every card
    /// gets a processing entry and a queue slot before BeginProcessingCardAsync is called. That
    /// call is not awaited, so this method returns while reading continues.
    /// </summary>
    private void AddAIContacts(List<List<SKBitmap>> documentList)
    {
        foreach (var document in documentList)
        {
            var card = StartNewCardProcess();
            StartBusinessCardProcess(card);
            scanCardNumbers.Enqueue(card.CardNumber);
            scanQueue.Enqueue([document]);
            _ = BeginProcessingCardAsync(card);
        }
    }

    /// <summary>
    /// Drains scanQueue with a single runner: a call made while the loop is running returns at
    /// once, and that loop picks up the newly queued documents. Every document it dequeues is
    /// passed with the CardNumber of the card it was queued for.
    /// </summary>
    private async Task BeginProcessingCardAsync(BusinessCardQueue card)
    {
        if (isScanQueueRunning)
            return;
        isScanQueueRunning = true;
        while (scanQueue.TryDequeue(out var document) && !cancellationToken.IsCancellationRequested)
        {
            try
            {
                // The number queue normally holds one entry per document, in the same order. The
                // passed card's number is used only when that queue is empty.
                var number = scanCardNumbers.TryDequeue(out var queuedNumber) ? queuedNumber : card.CardNumber;
                await ReadViaDocumentAsync(number, document);
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }
        isScanQueueRunning = false;
    }

    /// <summary>
    /// The flag makes a second call return while a drain is active, and the semaphore also keeps
    /// two drains from overlapping. Each popup is awaited before the next contact is dequeued, so
    /// contacts appear one after another. Dequeuing stops once cancellation is requested, and any
    /// contacts left wait until ResetAllCardStatus clears them.
    /// </summary>
    private async Task MoveContactToSingleQueueAsync()
    {
        if (isContactQueueRunning)
            return;
        isContactQueueRunning = true;
        await contactQueueSemaphore.WaitAsync();
        try
        {
            while (contactQueue.TryDequeue(out var contact) && !cancellationToken.IsCancellationRequested)
            {
                await MainThread.InvokeOnMainThreadAsync(() => AddContactPopup(contact));
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
        finally
        {
            contactQueueSemaphore.Release();
            isContactQueueRunning = false;
        }
    }
    #endregion

    #region Internal Methods & Commands
    private async Task AddContactPopup(BizCardPopupModel contact)
    {
        var view = new AddContactPopup([contact], CRUDType.Create, BizCardOperationType.Scan);
        await App.MainPage.ShowPopupAsync(view);
    }

    /// <summary>
    /// Runs from ScanMoreCommand as async void, so every exception is caught here and the loading
    /// indicator is cleared. Nothing happens unless the selected scanner reconnects and a profile
    /// is active.
    /// </summary>
    private async void OnScanMore(object obj)
    {
        try
        {
            var activeProfile = GlobalSettings.ActiveProfile;
            if (GlobalUtility.ReConnectScanner(GlobalSettings.SelectedScanner) is false ||
                activeProfile is null)
                return;
            await Task.Delay(100);
            MainPageViewModel.CurrentInstance.IsLoading = true;
            // Scanning runs on a worker thread with fixed colour, 600 DPI and A4 settings. The
            // side, crop, deskew, blank page and rotate options come from the active profile.
            var scannedDocuments = await Task.Run(() => scannerService.ScanDocument(
                ScanMode.Color,
                ScanDPI.DPI_600,
                default,
                PageSize.LAYOUT_A4,
                activeProfile.IsScanBothSides,
                activeProfile.IsAutoCrop,
                activeProfile.IsAutoDeskew,
                activeProfile.IsBlankPageRemoval,
                activeProfile.IsAutoRotate,
                false));
            MainPageViewModel.CurrentInstance.IsLoading = false;
            if (scannedDocuments.Any())
            {
                var hasDuplexMode = scannerService.IsDuplexSupported();
                var documentPair = new List<List<SKBitmap>>();
                var documents = new List<SKBitmap>();
                foreach (var doc in scannedDocuments)
                {
                    // With both-sides scanning on a duplex scanner, consecutive images are paired
                    // as front and back. For example, five images give pairs (1,2) and (3,4), and
                    // the fifth becomes a single-sided card after the loop. Otherwise
                    // each image becomes its own single-sided card.
                    if (activeProfile.IsScanBothSides && hasDuplexMode)
                    {
                        if (documents.Any())
                        {
                            documents.Add(doc);
                            documentPair.Add(documents);
                            documents = [];
                        }
                        else
                            documents.Add(doc);
                    }
                    else
                        documentPair.Add([doc]);
                }
                if (documents.Any())
                    documentPair.Add(documents);
                // Called once per scan run, whatever the number of cards.
                GlobalSettings.ZohoService.UpdateBizCardTotal(1);
                GlobalSettings.ZohoService.UpdateBizCardAIEnabled(1);
                AddAIContacts(documentPair);
            }
        }
        catch (Exception ex)
        {
            MainPageViewModel.CurrentInstance.IsLoading = false;
            LogHandler.LogError(ex);
        }
    }

    /// <summary>
    /// documents is one scanQueue entry, which AddAIContacts builds with a single card, so
    /// contactList holds one model and only documents[0] goes to the AI reader. Nothing is read
    /// unless the active profile's ScanType is 1.
    /// </summary>
    private async Task ReadViaDocumentAsync(int cardIndex, List<List<SKBitmap>> documents)
    {
        var index = 0;
        try
        {
            if (documents.Any() && GlobalSettings.ActiveProfile is not null)
            {
                if (GlobalSettings.ActiveProfile.ScanType == 1)
                {
                    List<BizCardPopupModel>? contactList = [];

                    foreach (var docItem in documents)
                    {
                        var frontImage = docItem[0];
                        SKBitmap? backImage = null;
                        var firstViewModel = new BizCardPopupModel();
                        if (docItem.Count > 1)
                            backImage = docItem[1];
                        firstViewModel.FrontImage = frontImage;
                        if (backImage is not null)
                            firstViewModel.BackImage = backImage;
                        contactList.Add(firstViewModel);
                    }

                    if (cancellationToken.IsCancellationRequested)
                        return;

                    // Progress is raised again through UpdateProgressAction with this card's
                    // number, which lands in OnUpdateProgress. A null result queues no popup, and
                    // the card stays in ProcessingCards until a confirm or discard action removes
                    // one.
                    var bizCardContactModel = await GlobalUtility.ReadAIBizCardData(documents[0], progressvalue =>
                    {
                        ActionSingleton.Instance.UpdateProgressAction?.Invoke(cardIndex, progressvalue);
                    });
                    if (bizCardContactModel is not null)
                    {
                        contactList[0].BizCardContactModel = bizCardContactModel;
                        contactQueue.Enqueue(contactList[0]);
                        _ = MoveContactToSingleQueueAsync();
                    }
                    contactList = null;
                    // For entries built by AddAIContacts this reports 1 scan.
                    index = documents.Count;
                    GlobalSettings.ZohoService.UpdateScanOperationsCount(ZohoAnalyticsScanOperation.TotalScans, index);
                }
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }

    /// <summary>
    /// Bound to DiscardContactAction. It works like MoveCardToConfirmedList but adds nothing to
    /// ConfirmedCards: the oldest processing card is dropped and scanCounter still advances, so the
    /// next confirmed card's number skips this one.
    /// </summary>
    private void DiscardContact()
    {
        try
        {
            if (ScannedCount < 0)
                ScannedCount = 0;
            if (ProcessingCards.Count > 0)
                ProcessingCards.Remove(ProcessingCards.First());
            scanCounter++;
            ProcessingCount = ProcessingCards.Count;
            GlobalSettings.AIProcessCardCount = ProcessingCards.Count;
            IsEnableScanMore = true;
            if (ProcessingCards.Count > 0)
            {
                IsCloseEnable = false;
                return;
            }
            IsCloseEnable = true;
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }

    /// <summary>
    /// A new Command is created each time this property is read.
    /// </summary>
    public ICommand ScanMoreCommand => new Command(OnScanMore);
    #endregion
}
