/*
 * Builds the popup's whole visual tree in code. A black-outlined root holds a two-row grid: a
 * fixed 55-unit header with an icon, a title label and a close button, and a scrolling body below
 * it. The body stacks a heading, a hint section, two folder rows, and an integration area. Each
 * folder row pairs a wrapped, disabled path label with an accent button. The integration area has
 * two cards: one with an editable URL entry and a connect button, and a green one with a disabled
 * URL entry plus test and disconnect buttons. BuildLayout keeps the controls needed later in
 * fields and hooks their Clicked events to handlers of this class. It sets no Text and no
 * IsVisible, so both cards show and every label, button and entry starts blank until other methods
 * fill them.
 */
using WeltaTra.Core;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Converters;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;

namespace WeltaTra.Views.Popups;

public partial class IDCardDestinationPopup
{
    /// <summary>
    /// Fields hold controls that BuildLayout creates and then reads or updates later. Each stays
    /// null until BuildLayout has run, so any handler or setup step touching them must come after
    /// it.
    /// </summary>
    private Image previewImage;
    private Label settingsLabel;
    private Label scanTargetLabel;
    private StackLayout localPathSection;
    private Label pathHintLabel;
    private Border savePathBorder;
    private Label savePathLabel;
    private Label pathLabel;
    private Button foldersButton;
    private StackLayout csvSection;
    private Border imagePathBorder;
    private Label imagePathLabel;
    private Label excelPathLabel;
    private Button changeFolderButton;
    private Border zapierBorder;
    private StackLayout zapierDetailsSection;
    private Label zapierIntegrationTitle;
    private Label zapierIdTitle;
    private Label webhookUrlTitle;
    /// <summary>
    /// Editable URL entry of the not-connected card. Its counterpart in the connected card,
    /// webhookUrlEntry, is created disabled.
    /// </summary>
    private Entry zapierUrlEntry;
    private Button connectZapierButton;
    private Label howToZapierLabel;
    /// <summary>
    /// Both this container and zapierDetailsSection are added to the same integration stack with
    /// default visibility. Showing just one state requires toggling their IsVisible elsewhere.
    /// </summary>
    private StackLayout zapierConnectedSection;
    private Label zapierIntegrationLabel;
    private Label zapierConnectedStatusLabel;
    private Label zapierIdValueLabel;
    private Label webhookUrlLabel;
    private Entry webhookUrlEntry;
    private Button testConnectionButton;
    private Button disconnectButton;
    private Label testSuccessLabel;
    private Label zapierReceiveIdLabel;
    private Button saveButton;

    /// <summary>
    /// Builds bottom-up: each leaf control is configured and added to its parent stack or grid.
    /// Containers are then nested outward until rootBorder is assigned to Content as the last step.
    /// Styling values are fetched once at the top, so every control shares the same fonts and
    /// colour keys.
    /// </summary>
    private void BuildLayout()
    {
        // Font families are used as returned, while the three colour keys are passed to
        // FindStaticResource. That means those keys must exist in the application resource
        // dictionary before this runs.
        var titleFontFamily = StringResources.Lookup(36269);
        var bodyFontFamily = StringResources.Lookup(36315);
        var textColorKey = StringResources.Lookup(36291);
        var strokeColorKey = StringResources.Lookup(36329);
        var accentColorKey = StringResources.Lookup(36321);
        var zapierIconFile = StringResources.Lookup(36340);
        var keyboardName = StringResources.Lookup(35855);
        // The same green is reused for the connected card stroke, its badge, the disabled URL
        // border, the test button and two status labels. Changing it here recolours all of them
        // together.
        var successGreen = Color.FromRgb(76, 175, 80);
        var entryTextColor = Color.FromRgb(51, 51, 51);

        // Outermost frame: a 1-unit black outline with no margin around the entire popup.
        var rootBorder = new Border
        {
            Stroke = Brush.Black,
            StrokeThickness = 1,
            Margin = new Thickness(0)
        };

        // The absolute layout is the single child of rootBorder and hosts mainGrid.
        var rootLayout = new AbsoluteLayout();
        AbsoluteLayout.SetLayoutBounds(rootLayout, new Rect(0, 0, 1, 1));
        AbsoluteLayout.SetLayoutFlags(rootLayout, AbsoluteLayoutFlags.All);

        var mainGrid = new Grid
        {
            BackgroundColor = Colors.White,
            Margin = new Thickness(0, 0, 0, 0)
        };
        // With AbsoluteLayoutFlags.All, the rect (0,0,1,1) is read as proportions. mainGrid
        // therefore starts at the top-left and takes 100% of the absolute layout's width and
        // height.
        AbsoluteLayout.SetLayoutBounds(mainGrid, new Rect(0, 0, 1, 1));
        AbsoluteLayout.SetLayoutFlags(mainGrid, AbsoluteLayoutFlags.All);
        // The header row is a fixed 55 units tall; the star row gives the body all remaining
        // height. In a 700-unit-tall popup the body gets 645.
        mainGrid.RowDefinitions.Add(new RowDefinition(new GridLength(55)));
        mainGrid.RowDefinitions.Add(new RowDefinition(GridLength.Star));

        // Header
        var headerGrid = new Grid { BackgroundColor = Colors.White };
        Grid.SetRow(headerGrid, 0);
        // Header columns split by 0.5 : 8 : 1 stars. For a 950-unit width, the 9.5 total stars
        // give 50 units for the icon, 800 for the title and 100 for the third column.
        headerGrid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(0.5, GridUnitType.Star)));
        headerGrid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(8, GridUnitType.Star)));
        headerGrid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(1, GridUnitType.Star)));

        // 25×25 icon, indented 10 units from the left edge and vertically centred in the 55-unit
        // row.
        previewImage = new Image
        {
            Source = ImageSource.FromFile(StringResources.Lookup(36284)),
            Margin = new Thickness(10, 0, 0, 0),
            VerticalOptions = LayoutOptions.Center,
            WidthRequest = 25,
            HeightRequest = 25
        };
        Grid.SetColumn(previewImage, 0);
        headerGrid.Children.Add(previewImage);

        settingsLabel = new Label
        {
            VerticalOptions = LayoutOptions.Center,
            TextColor = Colors.Black,
            Background = Brush.White,
            FontSize = 21,
            VerticalTextAlignment = TextAlignment.Center,
            FontFamily = titleFontFamily
        };
        Grid.SetColumn(settingsLabel, 1);
        headerGrid.Children.Add(settingsLabel);

        // The close control is an ImageButton, so its look comes entirely from the image file
        // resolved via StringResources.
        var closeButton = new ImageButton
        {
            VerticalOptions = LayoutOptions.Center,
            CornerRadius = 25,
            WidthRequest = 40,
            HeightRequest = 40,
            Source = ImageSource.FromFile(StringResources.Lookup(36297))
        };
        Grid.SetColumn(closeButton, 3);
        // Gives screen readers a spoken name, since the button shows an image and no text.
        // Exposing it to the accessible tree keeps it reachable by assistive navigation.
        SemanticProperties.SetDescription(closeButton, LanguageResourceManager.LBL_CLOSE);
        AutomationProperties.SetIsInAccessibleTree(closeButton, true);
        closeButton.Clicked += OnBackButtonClicked;
        headerGrid.Children.Add(closeButton);
        mainGrid.Children.Add(headerGrid);

        // Body
        var contentGrid = new Grid
        {
            Margin = new Thickness(20, 0, 0, 10),
            BackgroundColor = Colors.Transparent
        };
        Grid.SetRow(contentGrid, 1);

        // The body scrolls vertically, so the stacked sections can be taller than the 645-style
        // remainder row without being clipped.
        var scrollView = new ScrollView { VerticalScrollBarVisibility = ScrollBarVisibility.Default };
        var contentStack = new VerticalStackLayout { Spacing = 10 };

        scanTargetLabel = new Label();
        // Text colour comes from an application resource read at build time. Changing that
        // resource later does not update this label, because SetValue stores the resolved object
        // rather than a dynamic reference.
        scanTargetLabel.SetValue(Label.TextColorProperty, FindStaticResource(textColorKey));
        scanTargetLabel.FontSize = 21;
        scanTargetLabel.VerticalTextAlignment = TextAlignment.Center;
        scanTargetLabel.FontFamily = bodyFontFamily;
        scanTargetLabel.Margin = new Thickness(0, 5, 20, 0);
        contentStack.Children.Add(scanTargetLabel);

        // Right margin of 20 matches the other sections. With contentGrid's left margin of 20,
        // content is inset 20 units on both sides.
        localPathSection = new StackLayout
        {
            Orientation = StackOrientation.Vertical,
            Spacing = 15,
            BackgroundColor = Colors.White,
            Margin = new Thickness(0, 0, 20, 0)
        };

        pathHintLabel = new Label();
        pathHintLabel.SetValue(Label.TextColorProperty, FindStaticResource(textColorKey));
        pathHintLabel.FontSize = 18;
        pathHintLabel.VerticalTextAlignment = TextAlignment.Center;
        pathHintLabel.FontFamily = bodyFontFamily;
        localPathSection.Children.Add(pathHintLabel);
        contentStack.Children.Add(localPathSection);

        // Save path
        var savePathSection = new StackLayout
        {
            Orientation = StackOrientation.Vertical,
            Spacing = 2,
            BackgroundColor = Colors.White
        };

        // The border carries no Content, so it draws only its stroke within the given margins. It
        // sits first in the section, above savePathLabel.
        savePathBorder = new Border
        {
            BackgroundColor = Colors.Transparent,
            Margin = new Thickness(0, 7, 20, 10),
            StrokeThickness = 1
        };
        AbsoluteLayout.SetLayoutBounds(savePathBorder, new Rect(0, 0, 1, 1));
        savePathBorder.SetValue(Border.StrokeProperty, FindStaticResource(strokeColorKey));
        savePathSection.Children.Add(savePathBorder);

        savePathLabel = new Label { Margin = new Thickness(0, 15, 20, 0) };
        savePathLabel.SetValue(Label.TextColorProperty, FindStaticResource(textColorKey));
        savePathLabel.FontSize = 15;
        savePathLabel.VerticalTextAlignment = TextAlignment.Center;
        savePathLabel.FontFamily = bodyFontFamily;
        savePathSection.Children.Add(savePathLabel);

        // Splits the row 8 : 2 between the path text and its button. On a 500-unit row the path
        // column gets 400 units and the button column 100.
        var savePathGrid = new Grid { BackgroundColor = Colors.White };
        savePathGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        savePathGrid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(8, GridUnitType.Star)));
        savePathGrid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(2, GridUnitType.Star)));

        var savePathStack = new VerticalStackLayout { Spacing = 10 };
        Grid.SetRow(savePathStack, 0);

        // Long paths wrap at word boundaries and stop at three lines. IsEnabled false keeps the
        // label out of interaction; it is still displayed.
        pathLabel = new Label
        {
            FontSize = 18,
            TextColor = Colors.Black,
            MaxLines = 3,
            LineBreakMode = LineBreakMode.WordWrap,
            FontFamily = bodyFontFamily,
            IsEnabled = false,
            Margin = new Thickness(0, 10, 20, 0)
        };
        savePathStack.Children.Add(pathLabel);
        // A 1-unit black BoxView stretched to full width acts as an underline beneath the path
        // text.
        savePathStack.Children.Add(new BoxView
        {
            HeightRequest = 1,
            BackgroundColor = Colors.Black,
            HorizontalOptions = LayoutOptions.Fill
        });
        savePathGrid.Children.Add(savePathStack);

        // Height is pinned at 40 via both HeightRequest and MaximumHeightRequest, so the button
        // cannot grow taller even when the path label beside it wraps.
        foldersButton = new Button
        {
            Margin = new Thickness(0, 0, 20, 0),
            MaximumHeightRequest = 40,
            HeightRequest = 40
        };
        Grid.SetRow(foldersButton, 0);
        Grid.SetColumn(foldersButton, 1);
        foldersButton.SetValue(VisualElement.BackgroundColorProperty, FindStaticResource(accentColorKey));
        foldersButton.TextColor = Colors.White;
        foldersButton.FontFamily = bodyFontFamily;
        foldersButton.Clicked += OnSelectFolderClicked;
        // Button text is cut with an ellipsis rather than wrapped, since the button column is a
        // fifth of the row's width.
        foldersButton.LineBreakMode = LineBreakMode.TailTruncation;
        foldersButton.FontSize = 15;
        savePathGrid.Children.Add(foldersButton);
        savePathSection.Children.Add(savePathGrid);
        contentStack.Children.Add(savePathSection);

        // Image path
        csvSection = new StackLayout
        {
            Orientation = StackOrientation.Vertical,
            Spacing = 2,
            BackgroundColor = Colors.White
        };

        imagePathBorder = new Border
        {
            BackgroundColor = Colors.Transparent,
            Margin = new Thickness(0, 7, 20, 10),
            StrokeThickness = 1
        };
        AbsoluteLayout.SetLayoutBounds(imagePathBorder, new Rect(0, 0, 1, 1));
        imagePathBorder.SetValue(Border.StrokeProperty, FindStaticResource(strokeColorKey));
        csvSection.Children.Add(imagePathBorder);

        imagePathLabel = new Label { Margin = new Thickness(0, 15, 20, 0) };
        imagePathLabel.SetValue(Label.TextColorProperty, FindStaticResource(textColorKey));
        imagePathLabel.FontSize = 15;
        imagePathLabel.VerticalTextAlignment = TextAlignment.Center;
        imagePathLabel.FontFamily = bodyFontFamily;
        csvSection.Children.Add(imagePathLabel);

        var imagePathGrid = new Grid { BackgroundColor = Colors.White };
        imagePathGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        imagePathGrid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(8, GridUnitType.Star)));
        imagePathGrid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(2, GridUnitType.Star)));

        var imagePathStack = new VerticalStackLayout { Spacing = 10 };
        Grid.SetRow(imagePathStack, 0);

        // Unlike pathLabel, no LineBreakMode is set, so the platform default applies together with
        // the three-line cap.
        excelPathLabel = new Label
        {
            FontSize = 18,
            MaxLines = 3,
            TextColor = Colors.Black,
            FontFamily = bodyFontFamily,
            IsEnabled = false,
            Margin = new Thickness(0, 10, 20, 0)
        };
        imagePathStack.Children.Add(excelPathLabel);
        imagePathStack.Children.Add(new BoxView
        {
            HeightRequest = 1,
            BackgroundColor = Colors.Black,
            HorizontalOptions = LayoutOptions.Fill
        });
        imagePathGrid.Children.Add(imagePathStack);

        changeFolderButton = new Button
        {
            Margin = new Thickness(0, 0, 20, 0),
            MaximumHeightRequest = 40,
            HeightRequest = 40
        };
        // No row is set, so the button uses the grid's default row 0, the same single Auto row as
        // the path stack.
        Grid.SetColumn(changeFolderButton, 1);
        changeFolderButton.SetValue(VisualElement.BackgroundColorProperty, FindStaticResource(accentColorKey));
        changeFolderButton.TextColor = Colors.White;
        changeFolderButton.FontFamily = bodyFontFamily;
        changeFolderButton.Clicked += OnSelectExcelFolderClicked;
        changeFolderButton.LineBreakMode = LineBreakMode.TailTruncation;
        changeFolderButton.FontSize = 15;
        imagePathGrid.Children.Add(changeFolderButton);
        csvSection.Children.Add(imagePathGrid);
        contentStack.Children.Add(csvSection);

        // Integration
        var integrationSection = new StackLayout
        {
            Orientation = StackOrientation.Vertical,
            Margin = new Thickness(0, 0, 20, 20),
            BackgroundColor = Colors.White
        };

        // Like the two folder-row borders, this one has no Content and renders as a stroked strip
        // above the cards.
        zapierBorder = new Border
        {
            BackgroundColor = Colors.Transparent,
            Margin = new Thickness(0, 20, 20, 20),
            StrokeThickness = 1
        };
        AbsoluteLayout.SetLayoutBounds(zapierBorder, new Rect(0, 0, 1, 1));
        zapierBorder.SetValue(Border.StrokeProperty, FindStaticResource(strokeColorKey));
        integrationSection.Children.Add(zapierBorder);

        // Not connected
        zapierDetailsSection = new StackLayout();

        // Light grey fill, 20-unit padding and corners rounded to 10 set this card apart from the
        // white page. The stroke colour comes from the shared stroke resource.
        var zapierCard = new Border();
        zapierCard.SetValue(Border.StrokeProperty, FindStaticResource(strokeColorKey));
        zapierCard.BackgroundColor = Color.FromRgb(248, 249, 250);
        zapierCard.StrokeThickness = 1;
        zapierCard.Padding = new Thickness(20);
        zapierCard.Margin = new Thickness(0, 0, 20, 10);
        zapierCard.StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(10) };

        var zapierCardStack = new StackLayout { Spacing = 15 };

        var zapierHeaderStack = new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            Spacing = 10,
            VerticalOptions = LayoutOptions.Center
        };
        // The same icon file is used again in the connected card's header, so both states show an
        // identical logo.
        zapierHeaderStack.Children.Add(new Image
        {
            Source = ImageSource.FromFile(zapierIconFile),
            WidthRequest = 30,
            HeightRequest = 30,
            VerticalOptions = LayoutOptions.Center
        });

        zapierIntegrationTitle = new Label
        {
            FontSize = 22,
            FontFamily = bodyFontFamily,
            TextColor = Colors.Black,
            VerticalOptions = LayoutOptions.Center
        };
        zapierHeaderStack.Children.Add(zapierIntegrationTitle);
        zapierCardStack.Children.Add(zapierHeaderStack);

        zapierIdTitle = new Label();
        zapierIdTitle.SetValue(Label.TextColorProperty, FindStaticResource(textColorKey));
        zapierIdTitle.FontSize = 17;
        zapierIdTitle.VerticalTextAlignment = TextAlignment.Center;
        zapierIdTitle.FontFamily = bodyFontFamily;
        zapierCardStack.Children.Add(zapierIdTitle);

        webhookUrlTitle = new Label();
        webhookUrlTitle.SetValue(Label.TextColorProperty, FindStaticResource(textColorKey));
        webhookUrlTitle.FontSize = 18;
        webhookUrlTitle.VerticalTextAlignment = TextAlignment.Center;
        webhookUrlTitle.FontFamily = titleFontFamily;
        zapierCardStack.Children.Add(webhookUrlTitle);

        // URL entry and button split 7 : 3 after 20 units of column spacing. A 520-unit row leaves
        // 500, giving 350 to the entry border and 150 to the button.
        var webhookGrid = new Grid { ColumnSpacing = 20 };
        webhookGrid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(7, GridUnitType.Star)));
        webhookGrid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(3, GridUnitType.Star)));

        var webhookEntryBorder = new Border { BackgroundColor = Colors.White };
        Grid.SetColumn(webhookEntryBorder, 0);
        webhookEntryBorder.SetValue(Border.StrokeProperty, FindStaticResource(strokeColorKey));
        webhookEntryBorder.StrokeThickness = 2;
        webhookEntryBorder.StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(5) };

        // The entry sits inside a white, 2-unit, 5-radius border so the field outline matches the
        // card styling.
        zapierUrlEntry = new Entry
        {
            BackgroundColor = Colors.White,
            TextColor = entryTextColor,
            FontSize = 18,
            FontFamily = bodyFontFamily,
            HeightRequest = 55
        };
        // The keyboard name is turned into a Keyboard through the same converter XAML uses for the
        // Keyboard attribute, so the name must be one that converter recognises.
        zapierUrlEntry.SetValue(Entry.KeyboardProperty, new KeyboardTypeConverter().ConvertFromInvariantString(keyboardName));
        webhookEntryBorder.Content = zapierUrlEntry;
        webhookGrid.Children.Add(webhookEntryBorder);

        connectZapierButton = new Button();
        Grid.SetColumn(connectZapierButton, 1);
        connectZapierButton.SetValue(VisualElement.BackgroundColorProperty, FindStaticResource(accentColorKey));
        connectZapierButton.TextColor = Colors.White;
        connectZapierButton.FontSize = 17;
        connectZapierButton.FontFamily = titleFontFamily;
        connectZapierButton.CornerRadius = 7;
        connectZapierButton.Padding = new Thickness(20);
        connectZapierButton.HeightRequest = 60;
        // The same handler serves this button in the not-connected card. The connected card's
        // disconnect button uses a separate handler.
        connectZapierButton.Clicked += OnZapierToggleButtonClicked;
        webhookGrid.Children.Add(connectZapierButton);
        zapierCardStack.Children.Add(webhookGrid);

        var howToStack = new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            Spacing = 5,
            VerticalOptions = LayoutOptions.Center
        };

        // Styled like a link (accent colour, underline), but no gesture recognizer is attached to
        // it in this method.
        howToZapierLabel = new Label
        {
            FontSize = 17,
            FontFamily = bodyFontFamily,
            TextDecorations = TextDecorations.Underline
        };
        howToZapierLabel.SetValue(Label.TextColorProperty, FindStaticResource(accentColorKey));
        howToZapierLabel.VerticalOptions = LayoutOptions.Center;
        howToStack.Children.Add(howToZapierLabel);
        zapierCardStack.Children.Add(howToStack);

        zapierCard.Content = zapierCardStack;
        zapierDetailsSection.Children.Add(zapierCard);
        integrationSection.Children.Add(zapierDetailsSection);

        // Connected
        zapierConnectedSection = new StackLayout();

        // Pale green fill with a green stroke marks the connected state. Padding, margin and
        // corner radius match zapierCard so switching between them keeps the same footprint.
        var connectedCard = new Border
        {
            Stroke = new SolidColorBrush(successGreen),
            BackgroundColor = Color.FromRgb(243, 250, 243),
            StrokeThickness = 1,
            Padding = new Thickness(20),
            Margin = new Thickness(0, 0, 20, 10),
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(10) }
        };

        var connectedStack = new StackLayout { Spacing = 15 };

        var connectedHeaderStack = new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            Spacing = 10,
            VerticalOptions = LayoutOptions.Center
        };
        connectedHeaderStack.Children.Add(new Image
        {
            Source = ImageSource.FromFile(zapierIconFile),
            WidthRequest = 30,
            HeightRequest = 30,
            VerticalOptions = LayoutOptions.Center
        });

        zapierIntegrationLabel = new Label
        {
            FontSize = 22,
            FontFamily = bodyFontFamily,
            TextColor = Colors.Black,
            VerticalOptions = LayoutOptions.Center
        };
        connectedHeaderStack.Children.Add(zapierIntegrationLabel);

        // Pill-shaped green badge: a corner radius of 20 on a short, padded label rounds its ends,
        // and a 20-unit left margin separates it from the title.
        var connectedBadge = new Border
        {
            BackgroundColor = successGreen,
            Padding = new Thickness(15, 3, 15, 3),
            Margin = new Thickness(20, 0, 0, 0),
            VerticalOptions = LayoutOptions.Center,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(20) }
        };

        zapierConnectedStatusLabel = new Label
        {
            FontFamily = bodyFontFamily,
            TextColor = Colors.White,
            FontSize = 18
        };
        connectedBadge.Content = zapierConnectedStatusLabel;
        connectedHeaderStack.Children.Add(connectedBadge);
        connectedStack.Children.Add(connectedHeaderStack);

        zapierIdValueLabel = new Label();
        zapierIdValueLabel.SetValue(Label.TextColorProperty, FindStaticResource(textColorKey));
        zapierIdValueLabel.FontSize = 17;
        zapierIdValueLabel.VerticalTextAlignment = TextAlignment.Center;
        zapierIdValueLabel.FontFamily = bodyFontFamily;
        connectedStack.Children.Add(zapierIdValueLabel);

        webhookUrlLabel = new Label();
        webhookUrlLabel.SetValue(Label.TextColorProperty, FindStaticResource(textColorKey));
        webhookUrlLabel.FontSize = 18;
        webhookUrlLabel.VerticalTextAlignment = TextAlignment.Center;
        webhookUrlLabel.FontFamily = titleFontFamily;
        connectedStack.Children.Add(webhookUrlLabel);

        var webhookUrlStack = new StackLayout { Spacing = 10 };

        var webhookUrlBorder = new Border
        {
            BackgroundColor = Colors.White,
            Stroke = new SolidColorBrush(successGreen),
            StrokeThickness = 2,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(5) }
        };

        // The connected card shows the URL in a disabled entry, so it can be read but not edited
        // while connected.
        webhookUrlEntry = new Entry
        {
            BackgroundColor = Colors.White,
            TextColor = entryTextColor,
            FontSize = 18,
            FontFamily = bodyFontFamily,
            HeightRequest = 55,
            IsEnabled = false
        };
        webhookUrlEntry.SetValue(Entry.KeyboardProperty, new KeyboardTypeConverter().ConvertFromInvariantString(keyboardName));
        webhookUrlBorder.Content = webhookUrlEntry;
        webhookUrlStack.Children.Add(webhookUrlBorder);
        connectedStack.Children.Add(webhookUrlStack);

        // Test and disconnect buttons sit side by side with 10 units between them; their width
        // follows their text and 20-unit padding.
        var connectionButtonStack = new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            Spacing = 10
        };

        testConnectionButton = new Button
        {
            BackgroundColor = successGreen,
            TextColor = Colors.White,
            FontSize = 17,
            FontFamily = titleFontFamily,
            CornerRadius = 7,
            Padding = new Thickness(20),
            HeightRequest = 60
        };
        testConnectionButton.Clicked += OnTestConnectionButtonClicked;
        connectionButtonStack.Children.Add(testConnectionButton);

        // A red background distinguishes the disconnect action from the green test button next to
        // it.
        disconnectButton = new Button
        {
            BackgroundColor = Color.FromRgb(229, 57, 53),
            TextColor = Colors.White,
            FontSize = 17,
            FontFamily = titleFontFamily,
            CornerRadius = 7,
            Padding = new Thickness(20),
            HeightRequest = 60
        };
        disconnectButton.Clicked += OnZapierDisconnectClicked;
        connectionButtonStack.Children.Add(disconnectButton);
        connectedStack.Children.Add(connectionButtonStack);

        // Green text under the buttons, placed directly in connectedStack so it appears whenever
        // the connected card does.
        testSuccessLabel = new Label
        {
            TextColor = successGreen,
            FontSize = 17,
            FontFamily = bodyFontFamily,
            VerticalOptions = LayoutOptions.Center
        };
        connectedStack.Children.Add(testSuccessLabel);

        var receiveIdStack = new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            Spacing = 5,
            VerticalOptions = LayoutOptions.Center
        };

        zapierReceiveIdLabel = new Label
        {
            FontSize = 17,
            FontFamily = bodyFontFamily,
            TextColor = successGreen,
            VerticalOptions = LayoutOptions.Center
        };
        receiveIdStack.Children.Add(zapierReceiveIdLabel);
        connectedStack.Children.Add(receiveIdStack);

        connectedCard.Content = connectedStack;
        zapierConnectedSection.Children.Add(connectedCard);
        integrationSection.Children.Add(zapierConnectedSection);

        // Save
        var saveButtonLayout = new AbsoluteLayout { HorizontalOptions = LayoutOptions.End };

        // A 50-unit top margin separates the save button from the cards. HeightRequest 45 is
        // capped by MaximumHeightRequest 40, and the width is fixed at 150.
        saveButton = new Button { Margin = new Thickness(0, 50, 0, 0) };
        saveButton.SetValue(VisualElement.BackgroundColorProperty, FindStaticResource(accentColorKey));
        saveButton.TextColor = Colors.White;
        saveButton.FontFamily = bodyFontFamily;
        saveButton.FontSize = 17;
        saveButton.MaximumHeightRequest = 40;
        saveButton.HeightRequest = 45;
        saveButton.WidthRequest = 150;
        saveButton.LineBreakMode = LineBreakMode.TailTruncation;
        // Clicking save runs OnCloseClicked, a different handler from the header close control,
        // which uses OnBackButtonClicked.
        saveButton.Clicked += OnCloseClicked;
        saveButtonLayout.Children.Add(saveButton);
        integrationSection.Children.Add(saveButtonLayout);

        // Final nesting, from the inside out: sections into contentStack, contentStack into the
        // scroll view, the scroll view into row 1 of mainGrid, mainGrid into the absolute layout,
        // and that into rootBorder.
        contentStack.Children.Add(integrationSection);
        scrollView.Content = contentStack;
        contentGrid.Children.Add(scrollView);
        mainGrid.Children.Add(contentGrid);
        rootLayout.Children.Add(mainGrid);
        rootBorder.Content = rootLayout;
        // Assigning Content last attaches the finished tree in one step, after every field has
        // been set.
        Content = rootBorder;
    }

    /// <summary>
    /// Reads a value from the application-wide resource dictionary by key. It needs
    /// Application.Current to be set, and the dictionary indexer throws if the key is absent. The
    /// returned object is applied once, so later changes to that resource are not reflected.
    /// </summary>
    private static object FindStaticResource(string key) => Application.Current.Resources[key];
}
