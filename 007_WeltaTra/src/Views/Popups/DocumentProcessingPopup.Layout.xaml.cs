/*
 * Builds the popup's whole visual tree in code: a page list and button on the left, and a file
 * name row, zoomable preview, tool row and save button on the right. A bordered name panel spans
 * the grid, and everything sits inside a scroll view.
 */
using WeltaTra.CustomViews;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Layouts;

namespace WeltaTra.Views.Popups;

public partial class DocumentProcessingPopup : Popup<string>
{
    private ActivityIndicator busyIndicator;
    private Grid contentGrid;
    private Button primaryButton;
    private CollectionView pagesView;
    private Grid toolbarGrid;
    private Label fileNameLabel;
    private Button editButton;
    private Border previewBorder;
    private ZoomableSKCanvasView previewCanvas;
    private Grid zoomContainer;
    private PickerPopup zoomPicker;
    private Button saveButton;
    private Border footerBorder;
    private Label nameLabel;
    private Border entryBorder;
    private Entry nameEntry;
    private TextValidationBehavior nameValidation;
    private Button confirmButton;
    private Button cancelButton;

    /// <summary>
    /// FindResource checks the popup's own Resources before Application.Current.Resources. That
    /// way, keys added here are found locally and any other key falls back to the application.
    /// </summary>
    private void InitializeComponent()
    {
        CanBeDismissedByTappingOutsideOfPopup = false;
        WidthRequest = 600;
        HeightRequest = 650;
        SetValue(Popup.MarginProperty, new Thickness(0));
        BackgroundColor = Colors.Transparent;

        var invalidEntryStyle = new Style(typeof(Entry));
        invalidEntryStyle.Setters.Add(new Setter { Property = Entry.TextColorProperty, Value = Colors.Red });
        Resources.Add(StringResources.Lookup(59488), invalidEntryStyle);

        var validEntryStyle = new Style(typeof(Entry));
        validEntryStyle.Setters.Add(new Setter { Property = Entry.TextColorProperty, Value = Colors.Black });
        Resources.Add(StringResources.Lookup(59549), validEntryStyle);

        object FindResource(string key) =>
            Resources.TryGetValue(key, out var value) ? value : Application.Current.Resources[key];

        string accentKey = StringResources.Lookup(59585);
        string zoomCommandPath = StringResources.Lookup(62772);

        var layoutGrid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(new GridLength(2.5, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(7, GridUnitType.Star))),
            HeightRequest = 640
        };

        // Busy indicator over the whole popup
        busyIndicator = new ActivityIndicator { ZIndex = 99, IsRunning = false };
        busyIndicator.SetValue(ActivityIndicator.ColorProperty, FindResource(accentKey));
        Grid.SetColumn(busyIndicator, 0);
        Grid.SetColumnSpan(busyIndicator, 3);
        busyIndicator.SetBinding(VisualElement.IsVisibleProperty,
            new Binding(StringResources.Lookup(59630), source: RelativeBindingSource.Self));
        layoutGrid.Children.Add(busyIndicator);

        // Page list
        contentGrid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(new GridLength(3))),
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(new GridLength(80)),
                new RowDefinition(GridLength.Star)),
            BackgroundColor = Colors.White
        };
        Grid.SetColumn(contentGrid, 0);

        primaryButton = new Button { WidthRequest = 120, HeightRequest = 40, TextColor = Colors.White };
        primaryButton.SetValue(VisualElement.BackgroundColorProperty, FindResource(accentKey));
        primaryButton.Clicked += OnSaveClicked;
        contentGrid.Children.Add(primaryButton);

        pagesView = new CollectionView
        {
            Margin = new Thickness(2),
            SelectionMode = SelectionMode.Single,
            BackgroundColor = Colors.White,
            ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = 5 }
        };
        Grid.SetRow(pagesView, 1);
        pagesView.SetBinding(ItemsView.ItemsSourceProperty, new Binding(StringResources.Lookup(60793)));
        pagesView.SelectionChanged += OnPageSelectionChanged;

        var pageTemplate = new DataTemplate();
        pageTemplate.LoadTemplate = new PopupViewBuilder { b = this }.BuildView;
        pagesView.ItemTemplate = pageTemplate;
        contentGrid.Children.Add(pagesView);

        var separator = new Border
        {
            StrokeThickness = 2,
            Stroke = Brush.Gray,
            StrokeShape = new Line(0, 650, 0, 0)
        };
        Grid.SetColumn(separator, 1);
        Grid.SetRowSpan(separator, 2);
        contentGrid.Children.Add(separator);

        layoutGrid.Children.Add(contentGrid);

        // Preview area
        toolbarGrid = new Grid
        {
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(new GridLength(30)),
                new RowDefinition(new GridLength(50)),
                new RowDefinition(new GridLength(7, GridUnitType.Star)),
                new RowDefinition(new GridLength(1.8, GridUnitType.Star)),
                new RowDefinition(new GridLength(1.8, GridUnitType.Star))),
            BackgroundColor = Colors.White
        };
        Grid.SetColumn(toolbarGrid, 1);

        var closeButton = new Button
        {
            Padding = new Thickness(0),
            MinimumHeightRequest = 30,
            MinimumWidthRequest = 30,
            WidthRequest = 30,
            HeightRequest = 30,
            ImageSource = ImageSource.FromFile(StringResources.Lookup(60783)),
            HorizontalOptions = LayoutOptions.End,
            BackgroundColor = Colors.Transparent
        };
        Grid.SetRow(closeButton, 0);
        closeButton.Clicked += OnCancelClicked;
        SemanticProperties.SetDescription(closeButton, StringResources.Lookup(60717));
        AutomationProperties.SetIsInAccessibleTree(closeButton, true);
        toolbarGrid.Children.Add(closeButton);

        var fileNameLayout = new AbsoluteLayout { Margin = new Thickness(60, 0, 60, 0) };
        Grid.SetRow(fileNameLayout, 1);

        fileNameLabel = new Label
        {
            Text = StringResources.Lookup(60909),
            VerticalTextAlignment = TextAlignment.Center,
            TextColor = Colors.Black
        };
        AbsoluteLayout.SetLayoutBounds(fileNameLabel, new Rect(0, 1, 0.7, 1));
        AbsoluteLayout.SetLayoutFlags(fileNameLabel, AbsoluteLayoutFlags.All);
        fileNameLayout.Children.Add(fileNameLabel);

        editButton = new Button
        {
            Text = StringResources.Lookup(60853),
            ImageSource = ImageSource.FromFile(StringResources.Lookup(60890)),
            HeightRequest = 32,
            BackgroundColor = Colors.Transparent
        };
        editButton.SetValue(Button.ContentLayoutProperty,
            new Button.ButtonContentTypeConverter().ConvertFromInvariantString(StringResources.Lookup(60707)));
        editButton.SetValue(Button.TextColorProperty, FindResource(accentKey));
        AbsoluteLayout.SetLayoutBounds(editButton, new Rect(1, 1, 0.3, 1));
        AbsoluteLayout.SetLayoutFlags(editButton, AbsoluteLayoutFlags.All);
        editButton.Clicked += OnAutoScanClicked;
        fileNameLayout.Children.Add(editButton);
        toolbarGrid.Children.Add(fileNameLayout);

        previewBorder = new Border
        {
            BackgroundColor = Colors.White,
            Margin = new Thickness(60, 0, 60, 0)
        };
        Grid.SetRow(previewBorder, 2);
        SemanticProperties.SetDescription(previewBorder, StringResources.Lookup(60525));
        AutomationProperties.SetIsInAccessibleTree(previewBorder, true);

        previewCanvas = new ZoomableSKCanvasView();
        previewCanvas.SetValue(ZoomableSKCanvasView.ZoomProperty, 100f);
        previewBorder.Content = previewCanvas;
        toolbarGrid.Children.Add(previewBorder);

        // Zoom and rotate tools
        zoomContainer = new Grid
        {
            Margin = new Thickness(60, 0, 60, 0),
            Padding = new Thickness(35),
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(new GridLength(2, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(2, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(2, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(2, GridUnitType.Star))),
            ColumnSpacing = 10,
            BackgroundColor = Colors.White
        };
        Grid.SetRow(zoomContainer, 3);

        Grid CreateTool(int column, string imageFile, string description, string parameter)
        {
            var toolGrid = new Grid();
            Grid.SetColumn(toolGrid, column);

            var toolImage = new Image { Source = ImageSource.FromFile(imageFile) };
            SemanticProperties.SetDescription(toolImage, description);
            AutomationProperties.SetIsInAccessibleTree(toolImage, false);
            var tap = new TapGestureRecognizer { CommandParameter = parameter };
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(zoomCommandPath));
            toolImage.GestureRecognizers.Add(tap);
            toolGrid.Children.Add(toolImage);

            var toolButton = new Button
            {
                BackgroundColor = Colors.Transparent,
                BorderWidth = 0,
                Padding = new Thickness(0),
                CommandParameter = parameter
            };
            toolButton.SetBinding(Button.CommandProperty, new Binding(zoomCommandPath));
            SemanticProperties.SetDescription(toolButton, description);
            AutomationProperties.SetIsInAccessibleTree(toolButton, true);
            toolGrid.Children.Add(toolButton);

            return toolGrid;
        }

        zoomContainer.Children.Add(CreateTool(0, StringResources.Lookup(62734), StringResources.Lookup(62777), StringResources.Lookup(62833)));

        var zoomImage = new Image { Source = ImageSource.FromFile(StringResources.Lookup(62557)) };
        Grid.SetColumn(zoomImage, 1);
        SemanticProperties.SetDescription(zoomImage, StringResources.Lookup(62620));
        zoomContainer.Children.Add(zoomImage);

        zoomPicker = new PickerPopup
        {
            Opacity = 0.0123,
            BackgroundColor = Colors.Transparent,
            MaximumHeightRequest = 35
        };
        Grid.SetColumn(zoomPicker, 1);
        zoomPicker.SetValue(PickerPopup.IsVisibleItemIconProperty, false);
        zoomPicker.SetValue(VisualElement.IsVisibleProperty,
            new VisualElement.VisibilityConverter().ConvertFromInvariantString(StringResources.Lookup(62674)));
        zoomPicker.SetValue(PickerPopup.PopupWidthProperty, 120d);
        zoomPicker.SetValue(PickerPopup.IsTopProperty, true);
        zoomPicker.SetBinding(PickerPopup.ItemTappedCommandProperty, new Binding(StringResources.Lookup(62711)));
        zoomPicker.SetBinding(PickerPopup.SelectedItemProperty, new Binding(StringResources.Lookup(64050)));
        zoomPicker.SetValue(Border.StrokeProperty, Brush.Transparent);
        zoomContainer.Children.Add(zoomPicker);

        zoomContainer.Children.Add(CreateTool(2, StringResources.Lookup(63791), StringResources.Lookup(63854), StringResources.Lookup(63580)));
        zoomContainer.Children.Add(CreateTool(3, StringResources.Lookup(65395), StringResources.Lookup(65471), StringResources.Lookup(65112)));
        toolbarGrid.Children.Add(zoomContainer);

        saveButton = new Button
        {
            Text = StringResources.Lookup(65266),
            TextColor = Colors.White,
            ImageSource = ImageSource.FromFile(StringResources.Lookup(64785)),
            WidthRequest = 120,
            HeightRequest = 40,
            Margin = new Thickness(60, 0, 60, 0)
        };
        Grid.SetRow(saveButton, 4);
        saveButton.Clicked += OnConfirmClicked;
        saveButton.SetValue(VisualElement.BackgroundColorProperty, FindResource(accentKey));
        toolbarGrid.Children.Add(saveButton);

        layoutGrid.Children.Add(toolbarGrid);

        // File name panel
        footerBorder = new Border
        {
            Stroke = Brush.Black,
            StrokeThickness = 1,
            Margin = new Thickness(0),
            Padding = new Thickness(10),
            BackgroundColor = Colors.White,
            WidthRequest = 300,
            HeightRequest = 220
        };
        footerBorder.SetValue(VisualElement.IsVisibleProperty,
            new VisualElement.VisibilityConverter().ConvertFromInvariantString(StringResources.Lookup(64857)));
        Grid.SetColumnSpan(footerBorder, 3);

        var footerStack = new VerticalStackLayout { Spacing = 15 };

        var iconRow = new HorizontalStackLayout { VerticalOptions = LayoutOptions.Center };
        iconRow.Children.Add(new Image
        {
            Source = ImageSource.FromFile(StringResources.Lookup(60890)),
            WidthRequest = 20,
            HeightRequest = 20
        });
        footerStack.Children.Add(iconRow);

        nameLabel = new Label { FontSize = 14, TextColor = Colors.Black };
        footerStack.Children.Add(nameLabel);

        entryBorder = new Border
        {
            Stroke = Brush.Gray,
            StrokeThickness = 1,
            Margin = new Thickness(0)
        };

        nameEntry = new Entry
        {
            Placeholder = StringResources.Lookup(64853),
            PlaceholderColor = Colors.Gray,
            BackgroundColor = Colors.White,
            HeightRequest = 40
        };
        nameEntry.Focused += OnBorderFocused;

        nameValidation = new TextValidationBehavior
        {
            InvalidStyle = invalidEntryStyle,
            ValidStyle = validEntryStyle,
            Flags = ValidationFlags.ValidateOnValueChanged,
            MinimumLength = 1,
            RegexPattern = StringResources.Lookup(65001)
        };
        nameEntry.Behaviors.Add(nameValidation);
        entryBorder.Content = nameEntry;
        footerStack.Children.Add(entryBorder);

        var buttonRow = new HorizontalStackLayout { HorizontalOptions = LayoutOptions.Center, Spacing = 20 };

        confirmButton = new Button
        {
            WidthRequest = 100,
            TextColor = Colors.Black,
            FontFamily = StringResources.Lookup(64539),
            FontSize = 17,
            HeightRequest = 40,
            MinimumHeightRequest = 40,
            BorderWidth = 1,
            CornerRadius = 5,
            BackgroundColor = Colors.Transparent
        };
        confirmButton.SetValue(Button.BorderColorProperty, FindResource(accentKey));
        confirmButton.Clicked += OnNameValidationChanged;
        buttonRow.Children.Add(confirmButton);

        cancelButton = new Button
        {
            WidthRequest = 100,
            TextColor = Colors.Black,
            FontFamily = StringResources.Lookup(64539),
            FontSize = 17,
            HeightRequest = 40,
            MinimumHeightRequest = 40,
            BorderWidth = 1,
            CornerRadius = 5,
            BackgroundColor = Colors.Transparent
        };
        cancelButton.SetValue(Button.BorderColorProperty, FindResource(accentKey));
        cancelButton.Clicked += OnNameUnfocused;
        buttonRow.Children.Add(cancelButton);

        footerStack.Children.Add(buttonRow);
        footerBorder.Content = footerStack;
        layoutGrid.Children.Add(footerBorder);

        var scrollView = new ScrollView { BackgroundColor = Colors.White, Content = layoutGrid };

        Content = new Border
        {
            StrokeThickness = 1,
            Stroke = Brush.Black,
            BackgroundColor = Colors.White,
            Content = scrollView
        };
    }
}
