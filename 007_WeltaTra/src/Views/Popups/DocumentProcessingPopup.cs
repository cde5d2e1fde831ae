/*
 * Builds the view for a single document page thumbnail and hands every user interaction back to
 * the owning DocumentProcessingPopup held in b. The returned Grid carries the pointer, tap, drag
 * and drop gestures and a two-item context menu. Inside it, a rounded Border wraps an
 * AbsoluteLayout that stacks the page image, a caption label and a corner close button. Styling
 * and content come from bindings, which resolve against whatever BindingContext the returned grid
 * receives.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using CommunityToolkit.Maui.Views;

namespace WeltaTra.Views.Popups
{
    public partial class DocumentProcessingPopup : Popup<string>
    {
        private sealed partial class PopupViewBuilder
        {
            /// <summary>
            /// Owning popup whose handlers are wired to the gestures, menu items and close button;
            /// it must be assigned before BuildView runs, since the first handler subscription
            /// dereferences it.
            /// </summary>
            internal DocumentProcessingPopup b;

            /// <summary>
            /// Creates a new, unshared element tree on each call, so every page thumbnail gets its
            /// own gesture recognizers and menu.
            /// </summary>
            internal object BuildView()
            {
                var pointerGesture = new PointerGestureRecognizer();
                var tapGesture = new TapGestureRecognizer();
                var dragGesture = new DragGestureRecognizer();
                var dropGesture = new DropGestureRecognizer();
                var duplicateItem = new MenuFlyoutItem();
                var deleteItem = new MenuFlyoutItem();
                var contextMenu = new MenuFlyout();
                var pageImage = new Image();
                var pageLabel = new Label();
                var closeButton = new Button();
                var pageLayout = new AbsoluteLayout();
                var pageBorder = new Border();
                var pageGrid = new Grid();

                // All gestures sit on the outer grid, so hover, tap, drag and drop cover the whole
                // thumbnail, including the border margin.
                pointerGesture.PointerEntered += this.b.OnPagePointerEntered;
                pointerGesture.PointerExited += this.b.OnPagePointerExited;
                pageGrid.GestureRecognizers.Add(pointerGesture);
                tapGesture.Tapped += this.b.OnPageTapped;
                pageGrid.GestureRecognizers.Add(tapGesture);
                dragGesture.DragStarting += this.b.OnPageDragStarting;
                pageGrid.GestureRecognizers.Add(dragGesture);
                dropGesture.Drop += this.b.OnPageDrop;
                pageGrid.GestureRecognizers.Add(dropGesture);

                duplicateItem.Text = StringResources.Lookup(59478);
                duplicateItem.Clicked += this.b.OnDuplicatePageClicked;
                contextMenu.Add(duplicateItem);
                deleteItem.Text = StringResources.Lookup(59506);
                deleteItem.Clicked += this.b.OnDeletePageClicked;
                contextMenu.Add(deleteItem);
                // Attaches the menu to the grid itself, so invoking the context menu anywhere on
                // the thumbnail offers both page actions.
                FlyoutBase.SetContextFlyout(pageGrid, contextMenu);

                pageBorder.Margin = new Thickness(6.0, 0.0, 6.0, 0.0);
                pageBorder.HeightRequest = 200.0;
                string strokeKey = StringResources.Lookup(59535);
                // Looks in the popup's own resources first and falls back to the application
                // resources. If neither holds the key, the border keeps its default stroke.
                if (this.b.Resources.TryGetValue(strokeKey, out object stroke)
                    || (Application.Current != null && Application.Current.Resources.TryGetValue(strokeKey, out stroke)))
                {
                    pageBorder.SetValue(Border.StrokeProperty, stroke);
                }
                // Stroke thickness and background are bound rather than fixed, letting the item's
                // data change the border's look, for example to mark a selected page.
                pageBorder.SetBinding(Border.StrokeThicknessProperty, new Binding(StringResources.Lookup(59640)));
                pageBorder.StrokeShape = new RoundRectangle
                {
                    CornerRadius = new CornerRadius(5.0, 5.0, 5.0, 5.0)
                };
                pageBorder.SetBinding(VisualElement.BackgroundColorProperty, new Binding(StringResources.Lookup(60874)));

                pageImage.SetBinding(Image.SourceProperty, new Binding(StringResources.Lookup(62150)));
                AbsoluteLayout.SetLayoutFlags(pageImage, AbsoluteLayoutFlags.All);
                // Proportional bounds: the image spans the full width and the top 85% of the
                // layout height.
                AbsoluteLayout.SetLayoutBounds(pageImage, new Rect(0.0, 0.0, 1.0, 0.85));
                pageImage.Margin = new Thickness(3.0);
                pageImage.BackgroundColor = Colors.White;
                pageLayout.Children.Add(pageImage);

                pageLabel.SetBinding(Label.TextProperty, new Binding(StringResources.Lookup(59554)));
                pageLabel.TextColor = Colors.Black;
                pageLabel.HorizontalTextAlignment = TextAlignment.Center;
                pageLabel.VerticalTextAlignment = TextAlignment.Center;
                AbsoluteLayout.SetLayoutFlags(pageLabel, AbsoluteLayoutFlags.All);
                // With proportional position (1, 1), the label sits flush with the bottom edge and
                // fills the remaining 15%, so it does not overlap the image.
                AbsoluteLayout.SetLayoutBounds(pageLabel, new Rect(1.0, 1.0, 1.0, 0.15));
                pageLayout.Children.Add(pageLabel);

                closeButton.BackgroundColor = Colors.Transparent;
                closeButton.Padding = new Thickness(0.0);
                closeButton.MinimumHeightRequest = 30.0;
                closeButton.MinimumWidthRequest = 30.0;
                closeButton.WidthRequest = 30.0;
                closeButton.HeightRequest = 30.0;
                closeButton.Clicked += this.b.OnPageCloseClicked;
                closeButton.ImageSource = ImageSource.FromFile(StringResources.Lookup(59615));
                SemanticProperties.SetDescription(closeButton, StringResources.Lookup(62154));
                AutomationProperties.SetIsInAccessibleTree(closeButton, true);
                closeButton.HorizontalOptions = LayoutOptions.End;
                AbsoluteLayout.SetLayoutFlags(closeButton, AbsoluteLayoutFlags.All);
                // X of 1 and Y of 0 pin the button to the top-right corner, where it overlaps the
                // image.
                AbsoluteLayout.SetLayoutBounds(closeButton, new Rect(1.0, 0.0, 0.15, 0.15));
                // Visibility is bound, so the close button appears only when the bound item allows
                // it.
                closeButton.SetBinding(VisualElement.IsVisibleProperty, new Binding(StringResources.Lookup(60424)));
                pageLayout.Children.Add(closeButton);

                pageBorder.Content = pageLayout;
                pageGrid.Children.Add(pageBorder);
                return pageGrid;
            }
        }
    }
}
