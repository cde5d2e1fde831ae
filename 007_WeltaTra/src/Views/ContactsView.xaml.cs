/*
 * Keeps a contacts list and a custom vertical slider thumb in step in both directions. Scroll
 * events record the first and last visible indexes and turn them into a thumb offset in the view
 * model, while dragging the thumb maps its offset back to an item index and scrolls the list
 * there. The shared isScrolling flag stops a drag from being overwritten by the scroll events it
 * causes. Global actions attach or detach the list and redraw the thumb, and two more flags stop
 * the select-all box and the item check boxes from echoing each other.
 */
using WeltaTra.Constants;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.ViewModels;
using CommunityToolkit.Maui.Views;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LanreviaLogHandler;

namespace WeltaTra.Views;

public partial class ContactsView : ContentView
{
    #region Fields

    /// <summary>
    /// Stored by every scroll event so SyncSliderPosition can place the thumb later without waiting
    /// for a new scroll event.
    /// </summary>
    private int firstVisibleIndex;
    private int lastVisibleIndex;
    private int visibleCount;

    private double sliderPosition;
    private bool isScrolling;
    /// <summary>
    /// Thumb height divided by collection height from the last sizing, reused on resize so the
    /// thumb keeps its proportion.
    /// </summary>
    private double thumbRatio;

    /// <summary>
    /// Thumb offset captured when a drag starts; each Running update adds its TotalY to this value.
    /// </summary>
    private double panStartTranslationY;

    private readonly ContactViewModel viewModel;

    private bool isSyncingSelection;
    private bool isSyncingHeader;

    #endregion

    #region Constructor

    public ContactsView()
    {
        InitializeComponent();

        ActionSingleton.Instance.UpdateCollectionViewDataAction += OnUpdateCollectionView;
        ActionSingleton.Instance.UpdateContactCollectionViewSliderThumbAction += RefreshSlider;

        viewModel = new ContactViewModel();
        BindingContext = viewModel;

        ListViewFocusHelper.ItemRequested += HandleContactDoubleClick;
        // ApplyLocalizedText reads viewModel.FilterOptions, so it must run after the view model is
        // created.
        ApplyLocalizedText();
    }

    #endregion

    #region Event handlers

    private void HandleContactDoubleClick(object? sender, int itemIndex)
    {
        // ItemRequested is a static event that other lists can raise too, so requests from any
        // other sender are ignored.
        if (sender != contactsCollectionView)
            return;

        if (itemIndex < 0 || itemIndex >= viewModel.ContactLists.Count)
            return;

        viewModel.DoubleClickContactCommand.Execute(viewModel.ContactLists[itemIndex]);
    }

    #endregion

    #region Method

    private void ApplyLocalizedText()
    {
        titleLabel.Text = LanguageResourceManager.LBL_CONTACTS;
        searchBar.Placeholder = LanguageResourceManager.LBL_SEARCH_CONTACT;
        filterPopup.ItemsSource = viewModel.FilterOptions;
        dateTimeLabel.Text = LanguageResourceManager.LBL_DATE_TIME;
    }

    private void UpdateSliderThumb(bool isReset = false)
    {
        // A height of zero hides the thumb when there are no contacts or the whole collection fits
        // inside the container.
        if (viewModel.ContactLists.Count == 0 || contactsCollectionView.Height <= listContainer.Height)
        {
            viewModel.SliderThumbHeight = 0;
            return;
        }

        // total scrollable area
        double totalDataHeight = contactsCollectionView.Height;

        // reset pos
        if (isReset && viewModel.SliderThumbHeight > 0)
        {
            // Example: a ratio of 0.08 with the collection grown to 2400 gives a thumb of 192,
            // then clamped and stored again.
            double newHeightSlider = ((totalDataHeight * thumbRatio));
            viewModel.SliderThumbHeight = Math.Clamp(newHeightSlider, 20d, contactScrollView.Height);
            thumbRatio = (double)(viewModel.SliderThumbHeight / totalDataHeight);
            return;
        }

        // ratio of total data height to visible list height
        double ratio = totalDataHeight / listContainer.Height;

        // Example: total 2000, container 500 and 50 contacts give ratio 4 and fraction 0.08, so
        // the thumb is 160 and thumbRatio becomes 0.08.
        double itemHeightFraction = ratio <= 0 ? 12d : ratio / viewModel.ContactLists.Count;

        // length of thumb
        double newThumbHeight = totalDataHeight * itemHeightFraction;

        // min height of thumb
        newThumbHeight = Math.Abs((totalDataHeight - newThumbHeight)) < listContainer.Height ? contactScrollView.Height : newThumbHeight;
        viewModel.SliderThumbHeight = Math.Clamp(newThumbHeight, 20, contactScrollView.Height);
        thumbRatio = (double)(viewModel.SliderThumbHeight / totalDataHeight);
    }

    private void OnUpdateCollectionView(NavigationMenu navigationMenu, bool isDisplay)
    {
        if (navigationMenu == NavigationMenu.Contacts)
        {
            if (isDisplay)
                contactsCollectionView.ItemsSource = viewModel.ContactLists;
            else
            {
                // Detaching the source empties the list and sends the thumb back to the top.
                contactsCollectionView.ItemsSource = null;
                viewModel.SliderValue = 0;
            }
        }
    }

    private void OnSliderPanUpdated(object? sender, PanUpdatedEventArgs e)
    {
        try
        {
            switch (e.StatusType)
            {
                case GestureStatus.Started:
                    isScrolling = true;
                    panStartTranslationY = sliderThumb.TranslationY;
                    break;
                case GestureStatus.Running:
                    isScrolling = true;
                    double newY = panStartTranslationY + e.TotalY;

                    // The thumb may travel from 0 down to the grid height minus its own height.
                    double sliderMoveRange = contentGrid.Height - sliderThumb.Height;

                    newY = Math.Clamp(
                        newY,
                        0,
                        sliderMoveRange);

                    viewModel.SliderValue = newY;

                    double positionRatio = (newY / (contactScrollView.Height - sliderThumb.Height));

                    if (contactsCollectionView.ItemsSource is IList list && list.Count > 0)
                    {
                        // Example: offset 150 on a 500 track with a 100 thumb gives 0.375, and
                        // with 81 items scrolls to index 30.
                        int index = (int)(positionRatio * (list.Count - 1));
                        contactsCollectionView.ScrollTo(index, position: ScrollToPosition.Start, animate: false);
                    }
                    break;

                case GestureStatus.Completed:
                case GestureStatus.Canceled:
                    _ = Task.Delay(50);
                    // Clearing the flag lets later scroll events move the thumb again.
                    isScrolling = false;
                    break;
            }
        }
        catch (Exception ex)
        {
            // Reset here too, or every later scroll event would skip updating the thumb.
            isScrolling = false;
            LogHandler.LogError(ex);
        }
    }

    private void OnCollectionSizeChanged(object sender, EventArgs e)
    {
        // Skips layouts that run before the collection has a real height.
        if (contactsCollectionView.Height <= 0)
            return;

        UpdateSliderThumb(true);
        SyncSliderPosition();
    }

    private void RefreshSlider(bool isReset = false, bool isCanDraggable = false)
    {
        UpdateSliderThumb(isReset);
        // When isCanDraggable is true, only the thumb height changes and its current position is
        // kept.
        if (!isCanDraggable)
            SyncSliderPosition();
    }

    private void SyncSliderPosition()
    {
        if (firstVisibleIndex == 0)
        {
            sliderPosition = 0;
            viewModel.SliderValue = 0;
            return;
        }

        // Once the last item is visible, the thumb is pinned to the bottom of the track.
        if (lastVisibleIndex + 1 >= viewModel.TotalContactList)
        {
            sliderPosition = contactScrollView.Height - viewModel.SliderThumbHeight;
            viewModel.SliderValue = sliderPosition;
            return;
        }

        // Example: last visible index 39 of 99 contacts gives 40/100 = 0.4, so a 400 track puts
        // the thumb at 160.
        float ratio = Math.Clamp(((float)lastVisibleIndex + 1) / ((float)viewModel.TotalContactList + 1), 0f, 1f);
        sliderPosition = (double)(ratio * (this.contactScrollView.Height - this.sliderThumb.Height));
        viewModel.SliderValue = sliderPosition;
    }

    private void OnItemsScrolled(object? sender, ItemsViewScrolledEventArgs e)
    {
        try
        {
            firstVisibleIndex = e.FirstVisibleItemIndex;
            lastVisibleIndex = e.LastVisibleItemIndex;
            visibleCount = lastVisibleIndex - firstVisibleIndex + 1;

            if (firstVisibleIndex == 0)
                sliderPosition = 0;
            else if ((lastVisibleIndex + 1) >= viewModel.TotalContactList)
            {
                sliderPosition = contactScrollView.Height - sliderThumb.Height;
            }
            else
            {
                float ratio = Math.Clamp(((float)lastVisibleIndex + 1) / ((float)viewModel.TotalContactList + 1), 0f, 1f);
                sliderPosition = (double)(ratio * (this.contactScrollView.Height - this.sliderThumb.Height));
            }

            // While the user drags the thumb, the drag sets SliderValue and scroll events only
            // record positions.
            if (isScrolling) return;

            // The flag stays set during the write, so a scroll event raised by it returns before
            // writing again.
            isScrolling = true;
            viewModel.SliderValue = sliderPosition;
            isScrolling = false;
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }

    private void OnSelectAllChanged(object sender, CheckedChangedEventArgs e)
    {
        // Ignored when the header was set from the items, so an unchecked item does not clear
        // every other item.
        if (isSyncingHeader) return;
        isSyncingSelection = true;

        foreach (var model in viewModel.ContactLists)
            model.IsSelected = e.Value;

        isSyncingSelection = false;
    }

    private void OnHeaderCheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        if (isSyncingSelection) return;
        isSyncingHeader = true;

        if (viewModel != null && viewModel.ContactLists != null)
            viewModel.IsCheckedHeader = viewModel.ContactLists.All(x => x.IsSelected);

        isSyncingHeader = false;
    }

    #endregion
}
