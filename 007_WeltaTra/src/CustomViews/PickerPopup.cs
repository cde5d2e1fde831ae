/*
 * Renders a tappable picker field and, on tap, a dropdown list drawn in an overlay placed over the
 * page. The constructor builds the field: an icon, a second icon, a text label and a trailing
 * image, bound to this control's own properties. Loaded then builds the list, its border and the
 * overlay, and applies any pending selection and icon layout. Tapping the field finds the
 * outermost StackLayout, Grid or AbsoluteLayout ancestor, adds the overlay to it and positions the
 * list under or above the field. Tapping a row, or the overlay outside the list, removes the
 * overlay again; a row tap also sets SelectedItem and runs ItemTappedCommand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Platform;
using WeltaTra.Constants;
using System.Windows.Input;

namespace WeltaTra.CustomViews
{
    public class PickerPopup : Border
    {
        private ListView popupListView;
        private Label pickerLabel;
        private Border pickerButton;
        private ContentView placeholderContent;
        private Grid placeholderLayout;
        private Image imgPickerIcon;
        private Image imgLabelIcon;
        private Image imgLabelProfileTypeICon;
        /// <summary>
        /// Full-size transparent overlay that holds popupBorder; it is created on load, hidden, and
        /// only added to a parent container while the dropdown is open.
        /// </summary>
        private AbsoluteLayout popupCollectionView;
        /// <summary>
        /// Container the overlay was added to on the last open; the close handlers read it to know
        /// where to remove the overlay from, then set it back to null.
        /// </summary>
        private View parentContainer;
        /// <summary>
        /// Border around the list; its AbsoluteLayout bounds inside the overlay are recomputed on
        /// each open.
        /// </summary>
        private Border popupBorder;

        /// <summary>
        /// Width of the dropdown in device-independent units; it also sets how far IsCenter shifts
        /// the popup left (default 200 gives a shift of 100).
        /// </summary>
        public static readonly BindableProperty PopupWidthProperty =
            BindableProperty.Create(nameof(PopupWidth), typeof(double), typeof(PickerPopup), 200.0, BindingMode.OneWay);

        /// <summary>
        /// When true, a non-null SelectedItem makes the list select its first item instead of the
        /// matching item, and row highlighting is skipped.
        /// </summary>
        public static readonly BindableProperty IsResetSelectionProperty =
            BindableProperty.Create(nameof(IsResetSelection), typeof(bool), typeof(PickerPopup), false, BindingMode.TwoWay);

        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(PickerPopup), -1, BindingMode.TwoWay);

        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(System.Collections.IEnumerable), typeof(PickerPopup), null, BindingMode.OneWay);

        public static readonly BindableProperty LabelTextProperty =
            BindableProperty.Create(nameof(LabelText), typeof(string), typeof(PickerPopup), null, BindingMode.TwoWay);

        public static readonly BindableProperty LabelIconProperty =
            BindableProperty.Create(nameof(LabelIcon), typeof(ImageSource), typeof(PickerPopup), null, BindingMode.TwoWay);

        public static readonly BindableProperty LabelProfileTypeIconProperty =
            BindableProperty.Create(nameof(LabelProfileTypeIcon), typeof(ImageSource), typeof(PickerPopup), null, BindingMode.TwoWay);

        public static readonly BindableProperty PickerIconProperty =
            BindableProperty.Create(nameof(PickerIcon), typeof(string), typeof(PickerPopup), null, BindingMode.TwoWay);

        /// <summary>
        /// Changes go through OnSelectedItemChanged, which highlights the matching row once the
        /// list exists.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(PickerPopup), null, BindingMode.TwoWay, propertyChanged: OnSelectedItemChanged);

        /// <summary>
        /// Run with the tapped row's bound item, after SelectedItem is set, if CanExecute returns
        /// true for that item.
        /// </summary>
        public static readonly BindableProperty ItemTappedCommandProperty =
            BindableProperty.Create(nameof(ItemTappedCommand), typeof(ICommand), typeof(PickerPopup), null, BindingMode.TwoWay);


        /// <summary>
        /// Chooses between the two placeholder layouts built in UpdatePlaceholderIconsVisibility;
        /// default true shows both leading icons.
        /// </summary>
        public static readonly BindableProperty IsVisibleItemIconProperty =
            BindableProperty.Create(nameof(IsVisibleItemIcon), typeof(bool), typeof(PickerPopup), true, BindingMode.TwoWay, propertyChanged: OnIsVisibleItemIconChanged);


        /// <summary>
        /// When true the popup is drawn above the field, shifted up by the popup height computed in
        /// OnPickerTapped.
        /// </summary>
        public static readonly BindableProperty IsTopProperty =
            BindableProperty.Create(nameof(IsTop), typeof(bool), typeof(PickerPopup), false, BindingMode.TwoWay);

        /// <summary>
        /// When true the popup's left edge is moved left by half of PopupWidth from the field's
        /// left edge.
        /// </summary>
        public static readonly BindableProperty IsCenterProperty =
            BindableProperty.Create(nameof(IsCenter), typeof(bool), typeof(PickerPopup), false, BindingMode.TwoWay);

        /// <summary>
        /// Entry that is unfocused before the popup opens, so the on-screen keyboard does not stay
        /// over the list; null is allowed.
        /// </summary>
        public Entry EntryRef { get; set; }
        public double PopupWidth
        {
            get => (double)GetValue(PopupWidthProperty);
            set => SetValue(PopupWidthProperty, value);
        }

        public bool IsResetSelection
        {
            get => (bool)GetValue(IsResetSelectionProperty);
            set => SetValue(IsResetSelectionProperty, value);
        }

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        public System.Collections.IEnumerable ItemsSource
        {
            get => (System.Collections.IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public string LabelText
        {
            get => (string)GetValue(LabelTextProperty);
            set => SetValue(LabelTextProperty, value);
        }

        public ImageSource LabelIcon
        {
            get => (ImageSource)GetValue(LabelIconProperty);
            set => SetValue(LabelIconProperty, value);
        }

        public ImageSource LabelProfileTypeIcon
        {
            get => (ImageSource)GetValue(LabelProfileTypeIconProperty);
            set => SetValue(LabelProfileTypeIconProperty, value);
        }

        public string PickerIcon
        {
            get => (string)GetValue(PickerIconProperty);
            set => SetValue(PickerIconProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public ICommand ItemTappedCommand
        {
            get => (ICommand)GetValue(ItemTappedCommandProperty);
            set => SetValue(ItemTappedCommandProperty, value);
        }

        public bool IsVisibleItemIcon
        {
            get => (bool)GetValue(IsVisibleItemIconProperty);
            set => SetValue(IsVisibleItemIconProperty, value);
        }

        public bool IsTop
        {
            get => (bool)GetValue(IsTopProperty);
            set => SetValue(IsTopProperty, value);
        }

        public bool IsCenter
        {
            get => (bool)GetValue(IsCenterProperty);
            set => SetValue(IsCenterProperty, value);
        }

        /// <summary>
        /// Before Loaded the list does not exist yet and UpdateSelectedItem would return at once,
        /// so the update is deferred. The deferred handler is subscribed after the constructor's
        /// OnLoaded handler, so it runs after the list is built; it keeps the value captured here,
        /// not the latest one.
        /// </summary>
        private static void OnSelectedItemChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is PickerPopup pickerPopup)
            {
                if (pickerPopup.IsLoaded)
                {
                    pickerPopup.UpdateSelectedItem(newValue);
                }
                else
                {
                    pickerPopup.Loaded += (s, e) => pickerPopup.UpdateSelectedItem(newValue);
                }
            }
        }

        /// <summary>
        /// Deferred on the same pattern as selection changes, because before Loaded the placeholder
        /// grid has not yet been rearranged by OnLoaded.
        /// </summary>
        private static void OnIsVisibleItemIconChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is PickerPopup pickerPopup)
            {
                if (pickerPopup.IsLoaded)
                {
                    pickerPopup.UpdatePlaceholderIconsVisibility((bool)newValue);
                }
                else
                {
                    pickerPopup.Loaded += (s, e) => pickerPopup.UpdatePlaceholderIconsVisibility((bool)newValue);
                }
            }
        }

        /// <summary>
        /// Rebuilds the placeholder grid from scratch so it can be called repeatedly. Columns are
        /// 1.5 : 1 : 6.5 : 1 stars, 10 in all; for a 300-wide field, 40 of padding and 15 of
        /// spacing leave 245, giving about 36.75, 24.5, 159.25 and 24.5.
        /// </summary>
        void UpdatePlaceholderIconsVisibility(bool isVisible)
        {
            // All parts are created in the constructor; the guard keeps the method from touching a
            // half-built control.
            if (imgLabelIcon == null || pickerLabel == null || imgPickerIcon == null || placeholderLayout == null || imgLabelProfileTypeICon == null)
                return;

            placeholderLayout.ColumnDefinitions.Clear();
            placeholderLayout.Padding = new Thickness(20, 0, 20, 0);
            placeholderLayout.ColumnSpacing = 5;
            placeholderLayout.HorizontalOptions = LayoutOptions.Fill;

            placeholderLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.5, GridUnitType.Star) });
            placeholderLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            placeholderLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(6.5, GridUnitType.Star) });
            placeholderLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            // Children are cleared and re-added so every view is in the grid exactly once before
            // its row and column are set.
            placeholderLayout.Children.Clear();
            placeholderLayout.Children.Add(imgPickerIcon);
            placeholderLayout.Children.Add(imgLabelIcon);
            placeholderLayout.Children.Add(pickerLabel);
            placeholderLayout.Children.Add(imgLabelProfileTypeICon);

            Grid.SetRow(imgPickerIcon, 0);
            Grid.SetRow(imgLabelIcon, 0);
            Grid.SetRow(pickerLabel, 0);
            Grid.SetRow(imgLabelProfileTypeICon, 0);

            // Shown: each view has its own column. Hidden: the label spans columns 0 to 2, 9 of
            // the 10 stars, and the trailing image keeps column 3.
            if (isVisible)
            {
                imgLabelIcon.IsVisible = true;
                imgPickerIcon.IsVisible = true;

                Grid.SetColumn(imgPickerIcon, 0);
                Grid.SetColumn(imgLabelIcon, 1);
                Grid.SetColumn(pickerLabel, 2);
                Grid.SetColumnSpan(pickerLabel, 1);
                Grid.SetColumn(imgLabelProfileTypeICon, 3);
            }
            else
            {
                imgLabelIcon.IsVisible = false;
                imgPickerIcon.IsVisible = false;

                Grid.SetColumn(pickerLabel, 0);
                Grid.SetColumnSpan(pickerLabel, 3);

                Grid.SetColumn(imgLabelProfileTypeICon, 3);
            }
        }
        /// <summary>
        /// Builds only the always-visible field; the dropdown parts are made in OnLoaded. The
        /// column layout set here (1:1:7:1) is replaced by UpdatePlaceholderIconsVisibility on
        /// load.
        /// </summary>
        public PickerPopup()
        {
            // Main border
            pickerButton = new Border
            {
                StrokeThickness = 0,
                StrokeShape = new RoundRectangle
                {
                    CornerRadius = 4
                },
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill
            };
            // The outer Border's content is the inner pickerButton, which carries the rounded
            // corners and the tap gesture.
            Content = pickerButton;

            // Bindings use this control as source, so the label and icons follow LabelText,
            // LabelIcon and PickerIcon without a BindingContext.
            var labelTextBinding = new Binding(nameof(LabelText))
            {
                Source = this,
                Mode = BindingMode.TwoWay
            };

            var labelIconBinding = new Binding(nameof(LabelIcon))
            {
                Source = this,
                Mode = BindingMode.TwoWay
            };


            // Content inside border
            placeholderContent = new ContentView()
            {
                BackgroundColor = Colors.White,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
            };

            // The trailing image uses a fixed file name and is not bound to any property.
            imgLabelProfileTypeICon = new Image
            {
                Source = "inputfield.png",
                WidthRequest = 14,
                HeightRequest = 14
            };

            imgLabelIcon = new Image
            {
                WidthRequest = 30,
                HeightRequest = 30,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Colors.Transparent,
            };

            pickerLabel = new Label
            {

                TextColor = Colors.Black,
                FontSize = 16,
                MaxLines = 1,
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                BackgroundColor = Colors.Transparent,
                FontFamily = FontConstants.MagicTextfieldFont
            };

            var labelIconBinding1 = new Binding(nameof(PickerIcon))
            {
                Source = this,
                Mode = BindingMode.TwoWay
            };

            imgPickerIcon = new Image
            {
                WidthRequest = 40,
                HeightRequest = 40,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Colors.Transparent,

            };

            pickerLabel.SetBinding(Label.TextProperty, labelTextBinding);

            imgLabelIcon.SetBinding(Image.SourceProperty, labelIconBinding);

            imgPickerIcon.SetBinding(Image.SourceProperty, labelIconBinding1);

            placeholderLayout = new Grid
            {
                HorizontalOptions = LayoutOptions.Fill,
                Padding = new Thickness(20, 0, 20, 0),
                BackgroundColor = Colors.Transparent,
                ColumnSpacing = 5
            };

            placeholderLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            placeholderLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            placeholderLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(7, GridUnitType.Star) });
            placeholderLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            placeholderLayout.Add(imgPickerIcon, 0, 0);
            placeholderLayout.Add(imgLabelIcon, 1, 0);
            placeholderLayout.Add(pickerLabel, 2, 0);
            placeholderLayout.Add(imgLabelProfileTypeICon, 3, 0);


            placeholderContent.Content = placeholderLayout;
            pickerButton.Content = placeholderContent;

            // Tapping the field calls OnPickerTapped with pickerButton as sender; that view is the
            // one measured to place the popup.
            var gesture = new TapGestureRecognizer();
            gesture.Tapped += OnPickerTapped;
            pickerButton.GestureRecognizers.Add(gesture);

            Loaded += OnLoaded;
        }

        /// <summary>
        /// Runs when the control is added to the visual tree; it builds the list and overlay used
        /// by OnPickerTapped and the close handlers.
        /// </summary>
        private void OnLoaded(object? sender, EventArgs e)
        {

            UpdatePlaceholderIconsVisibility(IsVisibleItemIcon);
            popupListView = new ListView
            {
                ItemsSource = ItemsSource,
                ItemTemplate = new DataTemplate(() =>
                {

                    // Each call of the template makes a new cell and its views, so every row has
                    // its own gesture and BindingContextChanged handler.
                    var viewCell = new CustomViewCell();

                    RenderCell();


                    return viewCell;

                    void RenderCell()
                    {
                        var mainStack = new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Spacing = 10,
                            Padding = new Thickness(10, 5),
                            BackgroundColor = Colors.Transparent,
                            VerticalOptions = LayoutOptions.Center
                        };

                        var image = new Image
                        {
                            WidthRequest = 20,
                            HeightRequest = 20,
                            VerticalOptions = LayoutOptions.Center,
                            BackgroundColor = Colors.Transparent,
                            IsVisible = false
                        };

                        var label = new Label
                        {
                            FontSize = 18,
                            TextColor = Colors.Black,
                            VerticalTextAlignment = TextAlignment.Center,
                            HorizontalTextAlignment = TextAlignment.Start,
                            LineBreakMode = LineBreakMode.TailTruncation,
                            BackgroundColor = Colors.Transparent,
                            MaxLines = 1,
                        };

                        var contentView = new ContentView
                        {
                            Padding = new Thickness(5),
                            BackgroundColor = Colors.Transparent
                        };

                        var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };

                        var profileTypeIcon = new Image
                        {
                            WidthRequest = 30,
                            HeightRequest = 30,
                            BackgroundColor = Colors.Transparent,
                            VerticalOptions = LayoutOptions.Center,
                            IsVisible = false
                        };

                        mainStack.Children.Add(profileTypeIcon);
                        mainStack.Children.Add(image);
                        mainStack.Children.Add(label);
                        contentView.Content = mainStack;

                        // Bind content if needed
                        contentView.BindingContextChanged += (s, e) =>
                        {
                            var item = contentView.BindingContext;
                            image.IsVisible = false;
                            profileTypeIcon.IsVisible = false;
                            label.Text = string.Empty;
                            if (item == null)
                            {
                                return;
                            }

                            if (item is string str)
                            {
                                label.Text = str;
                                return;
                            }

                            // Properties are looked up by name through reflection, so any item
                            // type works as long as it has properties with these names; a missing
                            // property just skips that part.
                            var prop = item.GetType().GetProperty("ImageUrl");
                            var propImageFolder = item.GetType().GetProperty("ProfileTypeIcon");
                            var propSubImageFolder = item.GetType().GetProperty("ImageFolder");

                            if (prop != null)
                            {
                                string text;
                                var val = prop.GetValue(item);
                                if (val != null)
                                {
                                    text = val.ToString() ?? string.Empty;
                                }
                                else
                                {
                                    text = string.Empty;
                                }
                                label.Text = text;
                            }
                            else
                            {
                                label.Text = item.ToString();
                            }

                            // ProfileTypeIcon's value feeds the small 20-unit image; ImageFolder's
                            // value feeds the 30-unit image placed first in the row. Each shows
                            // only for a non-empty value.
                            if (propImageFolder != null)
                            {
                                var valImageFolder = propImageFolder.GetValue(item);
                                string imageFolder;
                                if (valImageFolder != null)
                                {
                                    imageFolder = valImageFolder.ToString()!;
                                }
                                else
                                {
                                    imageFolder = null;
                                }

                                if (!string.IsNullOrEmpty(imageFolder))
                                {
                                    image.Source = imageFolder;
                                    image.IsVisible = true;
                                }
                            }


                            if (propSubImageFolder != null)
                            {
                                var valImageFolder = propSubImageFolder.GetValue(item);
                                string imageFolder;
                                if (valImageFolder != null)
                                {
                                    imageFolder = valImageFolder.ToString()!;
                                }
                                else
                                {
                                    imageFolder = null;
                                }
                                if (!string.IsNullOrEmpty(imageFolder))
                                {
                                    profileTypeIcon.Source = imageFolder;
                                    profileTypeIcon.IsVisible = true;
                                }
                            }
                        };

                        // The gesture is on the row's ContentView, so OnListViewTapped gets that
                        // view as sender and reads the item from its BindingContext.
                        tap.Tapped += OnListViewTapped;
                        contentView.GestureRecognizers.Add(tap);

                        viewCell.View = contentView;
                    }
                }),
                BackgroundColor = Colors.White,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalScrollBarVisibility = ScrollBarVisibility.Always,
                RowHeight = 50,
            };

            // Binding to this control's ItemsSource replaces the value copied above and keeps the
            // list in step when ItemsSource changes later.
            popupListView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, new Binding("ItemsSource", source: this));

            // Wrap the list in a Border for styling
            popupBorder = new Border
            {
                Content = popupListView,
                BackgroundColor = Colors.Transparent,
                Stroke = Colors.LightGray,
                StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle
                {
                    CornerRadius = 5
                }
            };

            // The high ZIndex lets the overlay draw above the other children of whichever
            // container it is added to.
            popupCollectionView = new AbsoluteLayout
            {
                IsClippedToBounds = false,
                ZIndex = 99999,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = Colors.Transparent
            };

            // Applies a SelectedItem set before load; it needs popupListView, which was just
            // created.
            UpdateSelectedItem(SelectedItem);

            popupCollectionView.IsVisible = false;
            popupCollectionView.Add(popupBorder);


            // Taps on the overlay outside the list close the popup without selecting anything.
            var popupGesture = new TapGestureRecognizer { ClassId = "CloseGesture" };
            popupGesture.Tapped += OnPickerItemTapped;
            popupCollectionView.GestureRecognizers.Add(popupGesture);


            // Rows can be created after a selection is made, for example while scrolling, so the
            // selected row is highlighted again when it appears.
            popupListView.ItemAppearing += (e, s) =>
           {
               if (s.Item == popupListView.SelectedItem)
               {
                   var cell = popupListView.TemplatedItems.OfType<CustomViewCell>().FirstOrDefault(c => c.BindingContext == popupListView.SelectedItem);

                   if (cell == null) return;

                   cell.UpdateBackground(true);
               }
           };
        }
        /// <summary>
        /// Gives view's bounds in the coordinate space of child, the container the overlay is added
        /// to. A null argument or a view with no handler context gives Rect.Zero, which places the
        /// popup at the container's top-left corner. Example: view at (120, 300) from the root and
        /// container at (0, 100) give (120, 200, view.Width, view.Height).
        /// </summary>
        private Rect GetAbsoluteBounds(View? view, View? child)
        {
            if (view == null || child == null) return Rect.Zero;

            var parent = view.Handler?.MauiContext;
            if (parent == null)
                return Rect.Zero;

            // Summing X/Y up the MAUI parent chain maps the view's position into child's
            // coordinates, so the result is relative to the container that holds the overlay.
            var viewOrigin = GetPositionInRoot(view);
            var childOrigin = GetPositionInRoot(child);
            return new Rect(viewOrigin.X - childOrigin.X, viewOrigin.Y - childOrigin.Y, view.Width, view.Height);
        }

        /// <summary>
        /// Adds the X and Y of the element and of each VisualElement parent, stopping at the first
        /// non-visual parent. Example: a child at X 10 inside a parent at X 20 inside a root at X 0
        /// gives X 30.
        /// </summary>
        private static Point GetPositionInRoot(VisualElement element)
        {
            double x = 0, y = 0;
            for (Element? current = element; current is VisualElement visual; current = visual.Parent)
            {
                x += visual.X;
                y += visual.Y;
            }
            return new Point(x, y);
        }

        /// <summary>
        /// Returns a string item as is, else its string ImageUrl property, else ToString, matching
        /// the text rules the row template uses.
        /// </summary>
        private string GetDisplayText(object? item)
        {
            // If the item is already a string, use it directly
            if (item is string str)
                return str;

            // Try to find a "ImageUrl" property using reflection
            var prop = item!.GetType().GetProperty("ImageUrl");
            if (prop != null)
            {
                var value = prop.GetValue(item) as string;
                if (value != null)
                    return value;
            }

            // Fallback to ToString()
            return item.ToString() ?? string.Empty;
        }

        /// <summary>
        /// Opens the dropdown. The order matters: the overlay is attached to a container first so
        /// the field can be measured against that container. Any exception is logged instead of
        /// propagating out of the tap handler.
        /// </summary>
        private void OnPickerTapped(object? sender, EventArgs e)
        {
            try
            {
                if (popupCollectionView == null) return;
                // Despite its name, itemCount holds the popup height: rows of 50 capped at 200.
                // Three items give 150, ten give 200, and an ItemsSource that is not an
                // ICollection gives 60.
                int rowHeight = 50;
                int visibleHeight = 200;
                Entry? refentry = EntryRef;
                refentry?.Unfocus();
                popupCollectionView.IsVisible = true;

                int itemCount = (ItemsSource is System.Collections.ICollection collection)
        ? Math.Min(collection.Count * rowHeight, visibleHeight)
        : rowHeight + 10;

                // Walks up the parents, overwriting container at each StackLayout, Grid or
                // AbsoluteLayout, so the outermost such ancestor wins and the overlay can cover as
                // much of the page as possible. The walk stops at the root or at a parent that is
                // neither a Page nor a View.
                Element? current = this;
                View? container = null;

                while (current?.Parent != null)
                {
                    if (current.Parent is not Page && current.Parent is not View)
                    {
                        break;
                    }

                    if (current.Parent is View view)
                    {
                        // Check for common layout types
                        if (view is StackLayout sl)
                            container = sl;
                        else if (view is Grid g)
                            container = g;
                        else if (view is AbsoluteLayout abs)
                            container = abs;
                    }

                    current = current.Parent;
                }

                // If no such ancestor exists, the overlay is added nowhere and parentContainer
                // keeps its previous value.
                if (container is StackLayout stackLayout)
                {
                    parentContainer = stackLayout;
                    stackLayout.Add(popupCollectionView);

                }
                else if (container is Grid grid)
                {
                    parentContainer = grid;
                    // Spanning every row and column makes the overlay cover the whole grid rather
                    // than one cell.
                    grid.Add(popupCollectionView);

                    // Add spans dynamically
                    if (grid.RowDefinitions.Count > 0)
                    {
                        // Row span
                        grid.SetRowSpan(popupCollectionView, grid.RowDefinitions.Count);
                    }

                    if (grid.ColumnDefinitions.Count > 0)
                    {
                        // Column span
                        grid.SetColumnSpan(popupCollectionView, grid.ColumnDefinitions.Count);
                    }
                }
                else if (container is AbsoluteLayout abstaik)
                {
                    parentContainer = abstaik;
                    abstaik.Add(popupCollectionView);
                }

                // Get popup placement
                var targetRect = GetAbsoluteBounds((View)sender!, container);

                // IsTop moves the popup up by its own height so it ends where the field starts;
                // both coordinates are clamped at 0 so the popup does not start off the
                // container's top or left edge.
                double top = IsTop ? targetRect.Y - itemCount : targetRect.Y;
                double left = IsCenter ? targetRect.X - (PopupWidth / 2) : targetRect.X;
                if (top < 0) top = 0;
                if (left < 0) left = 0;

                if (popupListView != null)
                {
                    // When the current height already equals the target, one unit is added so the
                    // request differs from the current height before measure is invalidated.
                    popupListView.HeightRequest = popupListView.Height == itemCount ? itemCount + 1 : itemCount;
                    popupListView.InvalidateMeasure();
                }

                // With flags None the bounds are absolute units, not proportions of the overlay.
                AbsoluteLayout.SetLayoutBounds(popupBorder!, new Microsoft.Maui.Graphics.Rect(left, top, PopupWidth, itemCount));
                AbsoluteLayout.SetLayoutFlags(popupBorder!, Microsoft.Maui.Layouts.AbsoluteLayoutFlags.None);
            }
            catch (Exception ex)
            {
                LanreviaLogHandler.LogHandler.LogInfo("TapGestureRecognizer_Tapped ex:" + ex.ToString());
            }
        }

        /// <summary>
        /// Returns the item at index, or null when ItemsSource is not an IList or the index is out
        /// of range.
        /// </summary>
        private object? GetItem(int index)
        {
            if (ItemsSource is System.Collections.IList list)
            {
                if (index >= 0 && index < list.Count)
                    return list[index];
            }
            return null;
        }

        /// <summary>
        /// Does nothing until the list exists, when ItemsSource is not an IList, or for a null
        /// value.
        /// </summary>
        private void UpdateSelectedItem(object? value)
        {
            if (popupListView == null) return;
            if (ItemsSource is System.Collections.IList list)
            {
                if (value != null)
                {
                    if (IsResetSelection)
                    {

                        // The reset branch selects the first item, or null for an empty list, and
                        // returns before rows are highlighted.
                        popupListView.SelectedItem = list is not null
                            ? (list.Count > 0 ? list[0] : null)
                            : null;
                        return;
                    }

                    // IndexOf uses the items' Equals; if value is not in the list, the previous
                    // list selection stays and rows are highlighted against it.
                    int index = list.IndexOf(value);

                    if (index >= 0)
                        popupListView.SelectedItem = list[index];

                    if (popupListView.SelectedItem is not null)
                    {
                        // Each templated row gets true only when its bound item is the same
                        // reference as the selection, so the old row's highlight is turned off.
                        foreach (var cell in popupListView.TemplatedItems.OfType<CustomViewCell>())
                        {
                            cell.UpdateBackground(cell.BindingContext == popupListView.SelectedItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Closes the popup, then makes the tapped row's item the selection. Setting SelectedItem
        /// runs OnSelectedItemChanged and so UpdateSelectedItem before the command runs.
        /// </summary>
        private void OnListViewTapped(object? sender, EventArgs e)
        {
            if (popupListView == null || popupCollectionView == null) return;

            if (sender is ContentView viewCell && popupListView != null)
            {
                popupCollectionView.IsVisible = false;
                // parentContainer is set to null in the branch that matches, so the later type
                // checks fail and the overlay is removed only once.
                if (parentContainer is StackLayout stack)
                {
                    parentContainer = null;
                    stack.Remove(popupCollectionView);
                }
                if (parentContainer is Grid grid)
                {
                    parentContainer = null;
                    grid.Remove(popupCollectionView);
                }
                if (parentContainer is AbsoluteLayout absoluteLayout)
                {
                    parentContainer = null;
                    absoluteLayout.Remove(popupCollectionView);
                }


                SelectedItem = viewCell.BindingContext;

                // The command gets the tapped item, not the stored SelectedItem, and is skipped
                // when it is null or CanExecute returns false.
                if (ItemTappedCommand?.CanExecute(viewCell.BindingContext) == true)
                {
                    ItemTappedCommand.Execute(viewCell.BindingContext);
                }

                // Highlights rows by reference equality with the new selection.
                if (SelectedItem is not null)
                {
                    foreach (var cell in popupListView.TemplatedItems.OfType<CustomViewCell>())
                    {
                        cell.UpdateBackground(cell.BindingContext == SelectedItem);
                    }
                }
            }
        }

        /// <summary>
        /// Closes the popup without changing the selection; it follows the same removal steps as a
        /// row tap.
        /// </summary>
        private void OnPickerItemTapped(object? sender, TappedEventArgs e)
        {
            popupCollectionView.IsVisible = false;
            if (parentContainer is StackLayout stack)
            {
                parentContainer = null;
                stack.Remove(popupCollectionView);
            }
            if (parentContainer is Grid grid)
            {
                parentContainer = null;
                grid.Remove(popupCollectionView);
            }
            if (parentContainer is AbsoluteLayout absoluteLayout)
            {
                parentContainer = null;
                absoluteLayout.Remove(popupCollectionView);
            }
        }

    }
}
