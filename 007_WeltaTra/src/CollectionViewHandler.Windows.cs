#if WINDOWS

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Microsoft.Maui.Controls.Handlers.Items;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Windows.System;
using WinRT;

internal static partial class ListViewFocusHelper
{
    #region Private Fields

    private static readonly ConditionalWeakTable<ListViewBase, object> s_registeredPlatformViews = new();
    private static readonly object s_registeredMarker = new();
    private static readonly ConditionalWeakTable<ListViewBase, Microsoft.Maui.Controls.VisualElement> s_platformViewToElement = new();
    private static event Action<object, int> _keyActivated;
    public static event Action<object, int> ItemRequested
    {
        add => _keyActivated += value;
        remove => _keyActivated -= value;
    }

    private static readonly ConditionalWeakTable<ScrollViewer, ListViewBase> s_scrollViewerToListView = new();
    private static readonly List<WeakReference<ScrollViewer>> s_trackedScrollViewers = [];
    #endregion

    #region Registration
    public static void RegisterHandlers()
    {
        FocusManager.GettingFocus += OnGettingFocus;
        CollectionViewHandler.Mapper.AppendToMapping("CollectionViewKeyboardHandle", static (handler, view) =>
        {
            var platformView = (ListViewBase)handler.PlatformView;
            if (platformView is null)
            {
                return;
            }

            platformView.IsTabStop = true;
            platformView.UseSystemFocusVisuals = true;
            platformView.TabNavigation = KeyboardNavigationMode.Once;

            if (view is not null)
            {
                _ = s_platformViewToElement.Remove(platformView);
                s_platformViewToElement.Add(platformView, view);
            }

            // Detach before attaching so a handler that is mapped again does not subscribe twice.
            platformView.KeyDown -= OnKeyDown;
            platformView.KeyDown += OnKeyDown;
            platformView.ContainerContentChanging -= OnContainerContentChanging;
            platformView.ContainerContentChanging += OnContainerContentChanging;
            var isLoaded = platformView.IsLoaded;

            // Only install focus plumbing once per platform view.
            if (!s_registeredPlatformViews.TryGetValue(platformView, out _))
            {
                s_registeredPlatformViews.Add(platformView, s_registeredMarker);

                platformView.GotFocus += OnGotFocus;
                platformView.Loaded += OnLoaded;

                if (isLoaded)
                {
                    AttachA11yFocusPlumbing(platformView);
                }
            }
        });
    }

    private static void OnLoaded(object sender, RoutedEventArgs e)
    {
        if (sender is ListViewBase { } platformView)
        {
            AttachA11yFocusPlumbing(platformView);
        }
    }

    private static void OnGettingFocus(object sender, GettingFocusEventArgs e)
    {
        if (e.Direction is not (FocusNavigationDirection.Next or FocusNavigationDirection.Previous))
        {
            return;
        }

        if (IsInsideRegisteredListViewBase(e.OldFocusedElement))
        {
            return;
        }

        if (e.NewFocusedElement is not null)
        {
            return;
        }

        var destination = GetKeyboardDestinationForDirection();

        if (destination is null)
        {
            return;
        }

        if (e.TrySetNewFocusedElement(destination))
        {
            e.Handled = true;
        }
    }

    #endregion

    #region Focus phase 2 — declarative directional redirect

    public static void QueueScrollViewerFocus()
    {
        var scrollViewer = GetKeyboardDestinationForDirection();

        if (scrollViewer is null || s_scrollViewerToListView.TryGetValue(scrollViewer, out var listView) is false)
        {
            return;
        }

        var queue = scrollViewer.DispatcherQueue;
        if (queue is null)
        {
            return;
        }

        queue.TryEnqueue(() => TryFocusAvailableItem(listView));
    }

    private static bool IsInsideRegisteredListViewBase(object dependencyAncestor)
    {
        const int maxDepth = 60;

        var walker = dependencyAncestor as DependencyObject;
        for (int hops = 0; walker is not null && hops < maxDepth; hops++)
        {
            if (walker is ScrollViewer scrollViewer && s_scrollViewerToListView.TryGetValue(scrollViewer, out _))
            {
                return true;
            }

            walker = VisualTreeHelper.GetParent(walker);
        }

        return false;
    }

    private static ScrollViewer GetKeyboardDestinationForDirection()
    {
        // Prefer the most recently tracked ScrollViewer that is loaded, visible and has items.
        for (int index = s_trackedScrollViewers.Count - 1; index >= 0; index--)
        {
            if (s_trackedScrollViewers[index].TryGetTarget(out var candidate) is false)
            {
                // Compact out the stale weak reference.
                s_trackedScrollViewers.RemoveAt(index);
                continue;
            }

            if (candidate.IsLoaded is false)
            {
                continue;
            }

            if (candidate.Visibility is Visibility.Visible is false || candidate.ActualHeight <= 0)
            {
                continue;
            }

            if (s_scrollViewerToListView.TryGetValue(candidate, out var listView) is false)
            {
                continue;
            }

            if (listView.Items is null || listView.Items.Count is 0)
            {
                continue;
            }

            return candidate;
        }

        return null;
    }

    #endregion

    #region Private methods

    private static void AttachA11yFocusPlumbing(ListViewBase platformView)
    {
        platformView.IsTabStop = true;
        platformView.TabNavigation = KeyboardNavigationMode.Once;

        var ancestor = VisualTreeHelper.GetParent(platformView);
        for (int depth = 0; ancestor is not null && depth < 40; depth++)
        {
            if (ancestor is ScrollViewer scrollViewer)
            {
                scrollViewer.IsTabStop = true;
                scrollViewer.UseSystemFocusVisuals = true;
                scrollViewer.TabNavigation = KeyboardNavigationMode.Once;

                if (s_scrollViewerToListView.TryGetValue(scrollViewer, out _) is false)
                {
                    s_scrollViewerToListView.Add(scrollViewer, platformView);
                    s_trackedScrollViewers.Add(new WeakReference<ScrollViewer>(scrollViewer));
                    scrollViewer.GotFocus += OnScrollViewerGotFocus;
                }

                return;
            }

            ancestor = VisualTreeHelper.GetParent(ancestor);
        }
    }

    private static void OnGotFocus(object sender, RoutedEventArgs e)
    {
        // Defer the refocus; skip it when an item already owns focus.
        var listView = sender as ListViewBase;
        if (listView is null)
        {
            return;
        }
        if (e.OriginalSource is Microsoft.UI.Xaml.Controls.Primitives.SelectorItem)
        {
            return;
        }

        var queue = listView.DispatcherQueue;
        if (queue is null)
        {
            return;
        }

        queue.TryEnqueue(() => TryFocusAvailableItem(listView));
    }

    private static void OnScrollViewerGotFocus(object sender, RoutedEventArgs e)
    {
        if (sender is not ScrollViewer { } scrollViewer)
        {
            return;
        }
        if (e.OriginalSource is not ScrollViewer)
        {
            return;
        }
        if (s_scrollViewerToListView.TryGetValue(scrollViewer, out var listView) is false)
        {
            return;
        }

        var queue = scrollViewer.DispatcherQueue;
        if (queue is null)
        {
            return;
        }

        queue.TryEnqueue(() => TryFocusAvailableItem(listView));
    }

    private static void OnKeyDown(object sender, KeyRoutedEventArgs e)
    {
        if (e.Handled || e.Key != VirtualKey.Enter)
        {
            return;
        }

        if (sender is not ListViewBase { } listView)
        {
            return;
        }

        if (s_platformViewToElement.TryGetValue(listView, out var element) is false)
        {
            return;
        }

        var container = FindAncestor<SelectorItem>(e.OriginalSource as DependencyObject);
        if (container is null)
        {
            return;
        }

        var itemIndex = listView.IndexFromContainer(container);
        if (itemIndex < 0)
        {
            return;
        }

        e.Handled = true;

        var queue = listView.DispatcherQueue;
        if (queue is null)
        {
            return;
        }

        queue.TryEnqueue(() => _keyActivated?.Invoke(element, itemIndex));
    }

    private static void OnContainerContentChanging(ListViewBase sender, ContainerContentChangingEventArgs args)
    {
        Control container = args.ItemContainer;
        if (container is null)
        {
            return;
        }

        var queue = container.DispatcherQueue;
        if (queue is null)
        {
            return;
        }

        queue.TryEnqueue(() =>
        {
            container.IsTabStop = true;
            container.UseSystemFocusVisuals = true;
        });
    }

    private static bool TryFocusAvailableItem(ListViewBase platformView)
    {
        if (platformView.Items is null || platformView.Items.Count is 0)
        {
            return false;
        }

        var selectedIndex = platformView.SelectedIndex >= 0 ? platformView.SelectedIndex : 0;

        if (platformView.ContainerFromIndex(selectedIndex) is Control { } selectedContainer)
        {
            selectedContainer.IsTabStop = true;
            if (selectedContainer.Focus(FocusState.Keyboard))
            {
                return true;
            }
        }

        // Fall back to the first row container found in the list.
        if (FindFocusableDescendant<SelectorItem>(platformView) is { } firstRow)
        {
            firstRow.IsTabStop = true;
            if (firstRow.Focus(FocusState.Keyboard))
            {
                return true;
            }
        }

        return false;
    }

    #endregion
}
#else

// Off Windows there are no WinUI list views to hook: registration does nothing and no item is requested.
internal static partial class ListViewFocusHelper
{
    public static event Action<object, int> ItemRequested;

    public static void RegisterHandlers()
    {
    }
}
#endif
