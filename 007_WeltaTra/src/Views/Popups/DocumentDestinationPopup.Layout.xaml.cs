/*
 * Builds a destination-settings popup entirely in code, then restores three after-scan checkbox
 * flags from Preferences and writes them back when the view unloads. A separate confirmation
 * dialog with Back and Connect choices is shown through the parent BasePage, and its result is
 * awaited through a TaskCompletionSource that the tap handlers complete. Several small click
 * handlers forward clicks to public parameterless Action events that the hosting code subscribes
 * to. The constructor's order matters: the controls must exist before the saved flags are copied
 * into them.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Converters;
using Microsoft.Maui.Layouts;
using System.Diagnostics;
using System.Globalization;
using WeltaTra.Core;
using WeltaTra.Views.Popups;
using WeltaTra.Views;
using WeltaTra.Services;
using Newtonsoft.Json;

namespace WeltaTra.Views.Popups;

public partial class DocumentDestinationPopup : ContentView
{
    /// <summary>
    /// Values the confirmation dialog's task completes with; its two tap handlers complete it with
    /// Back or Connect.
    /// </summary>
    private enum ScanireFolderPopupResult
    {
        Back,
        Location,
        Connect
    }

    /// <summary>
    /// Hosts subscribe to these; every raise uses ?.Invoke, so with no subscriber a click does
    /// nothing.
    /// </summary>
    public event Action? OnDatabaseClicked;
    public event Action? OnBackClicked;
    public event Action? SaveClicked;
    public event Action? OnSelectSaveDirectoryClicked;
    public event Action? OnSelectDriveFolderClicked;
    public event Action? OnSetCredentialClicked;
    public event Action? OnConnectZapierClicked;

    /// <summary>
    /// Preference keys, one per after-scan checkbox; a missing key reads as false.
    /// </summary>
    private const string PREF_OPEN_AFTER_SCAN = "DestPopup_OpenFileAfterScan";
    private const string PREF_OPEN_DEST_FOLDER = "DestPopup_OpenDestFolder";
    private const string PREF_SAVE_LOCAL = "DestPopup_SaveLocalFile";

    /// <summary>
    /// Assigned only inside InitializeComponent; the null! initializers mean any member reading
    /// these before it runs would hit null.
    /// </summary>
    private Image destinationIcon = null!;
    private Label titleLabel = null!;
    private Label subtitleLabel = null!;
    private StackLayout headerStack = null!;
    private Label destinationNameLabel = null!;
    private Label destinationHintLabel = null!;
    private Label destinationDescriptionLabel = null!;
    private Button credentialsButton = null!;
    private Button cancelButton = null!;
    private Border optionsBorder = null!;
    private Label optionsTitleLabel = null!;
    private Label nameLabel = null!;
    private Button connectButton = null!;
    private CheckBox primaryCheckBox = null!;
    private Label defaultLabel = null!;
    private CheckBox secondaryCheckBox = null!;
    private Label rememberLabel = null!;
    private HorizontalStackLayout checkBoxRow = null!;
    private CheckBox tertiaryCheckBox = null!;
    private Label autoUploadLabel = null!;
    private Border footerBorder = null!;
    private StackLayout footerStack = null!;
    private Label folderLabel = null!;
    private Label folderValueLabel = null!;
    private Label folderHintLabel = null!;
    private Entry folderNameEntry = null!;
    private Button browseButton = null!;
    private Label accountLabel = null!;
    private StackLayout accountStack = null!;
    private Label accountNameLabel = null!;
    private Label accountEmailLabel = null!;
    private Label quotaLabel = null!;
    private Label quotaValueLabel = null!;
    private Entry pathEntry = null!;
    private Button signInButton = null!;
    private Button signOutButton = null!;
    private Label statusMessageLabel = null!;
    private Label errorLabel = null!;
    private Button retryButton = null!;
    private Grid busyOverlay = null!;
    private ActivityIndicator busyIndicator = null!;

    public DocumentDestinationPopup()
    {
        InitializeComponent();
        LoadSavedFlags();
        // Checkbox changes reach Preferences only on Unloaded, so the stored values lag behind the
        // UI while the popup is open.
        this.Unloaded += (s, e) => SaveFlagsToPreferences();
    }

    /// <summary>
    /// Looks only in Application.Current.Resources and yields null when there is no current
    /// application or the key is absent.
    /// </summary>
    private static object? FindStaticResource(string key) =>
        Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value) ? value : null;

    /// <summary>
    /// Builds the tree: a header grid in row 0 and a scrollable body in row 1 of rootGrid, with the
    /// busy overlay added after rootGrid in the same AbsoluteLayout so it draws on top, all wrapped
    /// in a black Border set as Content. Colors from FindStaticResource are copied once through
    /// SetValue rather than bound, so later resource changes are not picked up.
    /// </summary>
    private void InitializeComponent()
    {
        var regularFont = StringResources.Lookup(35725);
        var accentFont = StringResources.Lookup(35662);
        var textColorKey = StringResources.Lookup(35671);
        var accentColorKey = StringResources.Lookup(35811);
        var borderColorKey = StringResources.Lookup(35328);
        var isMac = DeviceInfo.Platform == DevicePlatform.MacCatalyst;
        var keyboard = (Keyboard)new KeyboardTypeConverter().ConvertFromInvariantString(StringResources.Lookup(35518))!;
        var successColor = Color.FromArgb("#4CAF50");
        var entryTextColor = Color.FromArgb("#333333");

        // Header
        var headerGrid = new Grid
        {
            BackgroundColor = Colors.White,
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(0.5, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(8, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(1, GridUnitType.Star))
            }
        };
        Grid.SetRow(headerGrid, 0);

        destinationIcon = new Image
        {
            Source = ImageSource.FromFile(StringResources.Lookup(35633)),
            Margin = new Thickness(10, 7, 0, 0),
            VerticalOptions = LayoutOptions.Center,
            WidthRequest = 25,
            HeightRequest = 25
        };
        Grid.SetColumn(destinationIcon, 0);
        headerGrid.Children.Add(destinationIcon);

        titleLabel = new Label
        {
            Margin = new Thickness(10, 7, 0, 0),
            VerticalOptions = LayoutOptions.Center,
            TextColor = Colors.Black,
            Background = Brush.White,
            FontSize = 21,
            VerticalTextAlignment = TextAlignment.Center,
            FontFamily = accentFont
        };
        Grid.SetColumn(titleLabel, 1);
        headerGrid.Children.Add(titleLabel);

        var closeButton = new ImageButton
        {
            Margin = new Thickness(10, 7, 0, 0),
            VerticalOptions = LayoutOptions.Center,
            CornerRadius = 25,
            WidthRequest = 40,
            HeightRequest = 40,
            Source = ImageSource.FromFile(StringResources.Lookup(35677))
        };
        Grid.SetColumn(closeButton, 3);
        SemanticProperties.SetDescription(closeButton, LanguageResourceManager.LBL_CLOSE);
        AutomationProperties.SetIsInAccessibleTree(closeButton, true);
        closeButton.Clicked += (s, e) => CloseDestinationSettingsPopup();
        headerGrid.Children.Add(closeButton);

        // Body
        var contentStack = new VerticalStackLayout { Spacing = 10 };

        subtitleLabel = new Label
        {
            FontSize = 21,
            VerticalTextAlignment = TextAlignment.Center,
            FontFamily = regularFont,
            Margin = new Thickness(0, 5, 0, 0)
        };
        subtitleLabel.SetValue(Label.TextColorProperty, FindStaticResource(textColorKey));
        contentStack.Children.Add(subtitleLabel);

        headerStack = new StackLayout
        {
            Orientation = StackOrientation.Vertical,
            Spacing = 2,
            BackgroundColor = Colors.White,
            Margin = new Thickness(0, 10, 20, 0)
        };

        destinationNameLabel = new Label
        {
            FontSize = 17,
            VerticalTextAlignment = TextAlignment.Center,
            FontFamily = regularFont
        };
        destinationNameLabel.SetValue(Label.TextColorProperty, FindStaticResource(textColorKey));
        headerStack.Children.Add(destinationNameLabel);

        destinationHintLabel = new Label
        {
            Margin = new Thickness(0, 15, 0, 0),
            FontSize = 15,
            VerticalTextAlignment = TextAlignment.Center,
            FontFamily = regularFont
        };
        destinationHintLabel.SetValue(Label.TextColorProperty, FindStaticResource(textColorKey));
        headerStack.Children.Add(destinationHintLabel);

        var descriptionGrid = new Grid
        {
            RowDefinitions = { new RowDefinition(new GridLength(50)) },
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(7, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(3, GridUnitType.Star))
            }
        };

        destinationDescriptionLabel = new Label
        {
            FontSize = 18,
            TextColor = Colors.Black,
            FontFamily = regularFont,
            IsEnabled = false,
            Margin = new Thickness(0, 10, 20, 0)
        };
        descriptionGrid.Children.Add(destinationDescriptionLabel);

        descriptionGrid.Children.Add(new BoxView
        {
            HeightRequest = 1,
            BackgroundColor = Colors.Black,
            HorizontalOptions = LayoutOptions.Fill,
            Margin = new Thickness(0, 30, 20, 0)
        });

        credentialsButton = new Button
        {
            MaximumHeightRequest = 40,
            HeightRequest = 40,
            TextColor = Colors.White,
            FontFamily = regularFont,
            LineBreakMode = LineBreakMode.TailTruncation,
            FontSize = 16
        };
        Grid.SetColumn(credentialsButton, 1);
        credentialsButton.SetValue(VisualElement.BackgroundColorProperty, FindStaticResource(accentColorKey));
        credentialsButton.Clicked += OnConfirmClicked;
        descriptionGrid.Children.Add(credentialsButton);

        headerStack.Children.Add(descriptionGrid);
        contentStack.Children.Add(headerStack);

        cancelButton = new Button
        {
            Margin = new Thickness(0, 20, 20, 0),
            TextColor = Colors.White,
            FontFamily = regularFont,
            FontSize = 17,
            IsEnabled = false,
            LineBreakMode = LineBreakMode.TailTruncation
        };
        cancelButton.SetValue(VisualElement.BackgroundColorProperty, FindStaticResource(accentColorKey));
        cancelButton.Clicked += (s, e) => ConnectSharePointSite();
        contentStack.Children.Add(cancelButton);

        var optionsStack = new StackLayout
        {
            Orientation = StackOrientation.Vertical,
            Spacing = 2,
            BackgroundColor = Colors.White
        };

        optionsBorder = new Border
        {
            BackgroundColor = Colors.Transparent,
            Margin = new Thickness(0, 7, 20, 10),
            StrokeThickness = 1
        };
        AbsoluteLayout.SetLayoutBounds(optionsBorder, new Rect(0, 0, 1, 1));
        optionsBorder.SetValue(Border.StrokeProperty, FindStaticResource(borderColorKey));
        optionsStack.Children.Add(optionsBorder);

        optionsTitleLabel = new Label
        {
            Margin = new Thickness(0, 15, 20, 0),
            FontSize = 15,
            VerticalTextAlignment = TextAlignment.Center,
            FontFamily = regularFont
        };
        optionsTitleLabel.SetValue(Label.TextColorProperty, FindStaticResource(textColorKey));
        optionsStack.Children.Add(optionsTitleLabel);

        var optionsGrid = new Grid
        {
            RowDefinitions = { new RowDefinition(GridLength.Auto) },
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(8, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(2, GridUnitType.Star))
            }
        };

        var nameStack = new VerticalStackLayout { Spacing = 10 };
        Grid.SetRow(nameStack, 0);

        nameLabel = new Label
        {
            FontSize = 18,
            MaxLines = 3,
            LineBreakMode = LineBreakMode.WordWrap,
            TextColor = Colors.Black,
            FontFamily = regularFont,
            IsEnabled = true,
            Margin = new Thickness(0, 10, 20, 0)
        };
        Grid.SetRow(nameLabel, 0);
        Grid.SetColumn(nameLabel, 0);
        nameStack.Children.Add(nameLabel);

        var nameSeparator = new BoxView
        {
            HeightRequest = 1,
            BackgroundColor = Colors.Black,
            HorizontalOptions = LayoutOptions.Fill
        };
        Grid.SetRow(nameSeparator, 1);
        Grid.SetColumn(nameSeparator, 0);
        nameStack.Children.Add(nameSeparator);
        optionsGrid.Children.Add(nameStack);

        connectButton = new Button
        {
            Margin = new Thickness(0, 0, 20, 0),
            MaximumHeightRequest = 40,
            HeightRequest = 40,
            TextColor = Colors.White,
            FontFamily = regularFont,
            LineBreakMode = LineBreakMode.TailTruncation,
            FontSize = 15
        };
        Grid.SetRow(connectButton, 0);
        Grid.SetColumn(connectButton, 1);
        connectButton.SetValue(VisualElement.BackgroundColorProperty, FindStaticResource(accentColorKey));
        connectButton.Clicked += WriteToAnyLocation_Clicked;
        optionsGrid.Children.Add(connectButton);

        optionsStack.Children.Add(optionsGrid);
        contentStack.Children.Add(optionsStack);

        // After-scan options
        var checkBoxStack = new StackLayout
        {
            Orientation = StackOrientation.Vertical,
            Margin = new Thickness(0, 0, 20, 20)
        };

        var primaryRow = new HorizontalStackLayout { Spacing = 10, HeightRequest = 35, BackgroundColor = Colors.Transparent };
        primaryCheckBox = new CheckBox { IsChecked = false, Color = Colors.Gray };
        primaryRow.Children.Add(primaryCheckBox);
        defaultLabel = new Label
        {
            TextColor = Colors.Black,
            FontSize = 16,
            VerticalTextAlignment = TextAlignment.Center,
            FontFamily = regularFont
        };
        primaryRow.Children.Add(defaultLabel);
        checkBoxStack.Children.Add(primaryRow);

        var secondaryRow = new HorizontalStackLayout { Spacing = 10, HeightRequest = 35, BackgroundColor = Colors.Transparent };
        secondaryCheckBox = new CheckBox { IsChecked = false, Color = Colors.Gray };
        secondaryRow.Children.Add(secondaryCheckBox);
        rememberLabel = new Label
        {
            TextColor = Colors.Black,
            FontSize = 16,
            VerticalTextAlignment = TextAlignment.Center,
            FontFamily = regularFont
        };
        secondaryRow.Children.Add(rememberLabel);
        checkBoxStack.Children.Add(secondaryRow);

        checkBoxRow = new HorizontalStackLayout { Spacing = 10, HeightRequest = 35, BackgroundColor = Colors.Transparent };
        tertiaryCheckBox = new CheckBox { IsChecked = false, Color = Colors.Gray };
        checkBoxRow.Children.Add(tertiaryCheckBox);
        autoUploadLabel = new Label
        {
            TextColor = Colors.Black,
            FontSize = 16,
            VerticalTextAlignment = TextAlignment.Center,
            FontFamily = regularFont
        };
        checkBoxRow.Children.Add(autoUploadLabel);
        checkBoxStack.Children.Add(checkBoxRow);

        contentStack.Children.Add(checkBoxStack);

        footerBorder = new Border
        {
            BackgroundColor = Colors.Transparent,
            Margin = new Thickness(0, 0, 20, 10),
            StrokeThickness = 1
        };
        AbsoluteLayout.SetLayoutBounds(footerBorder, new Rect(0, 0, 1, 1));
        footerBorder.SetValue(Border.StrokeProperty, FindStaticResource(borderColorKey));
        contentStack.Children.Add(footerBorder);

        // Integration, not connected
        footerStack = new StackLayout();

        var folderCard = new Border
        {
            BackgroundColor = Color.FromArgb("#F8F9FA"),
            StrokeThickness = 1,
            Padding = new Thickness(20),
            Margin = new Thickness(0, 0, 20, 10),
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(10) }
        };
        folderCard.SetValue(Border.StrokeProperty, FindStaticResource(borderColorKey));

        var folderContent = new StackLayout { Spacing = 15 };

        var folderTitleRow = new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            Spacing = 10,
            VerticalOptions = LayoutOptions.Center
        };
        folderTitleRow.Children.Add(new Image
        {
            Source = ImageSource.FromFile(StringResources.Lookup(35420)),
            WidthRequest = 30,
            HeightRequest = 30,
            VerticalOptions = LayoutOptions.Center
        });
        folderLabel = new Label
        {
            FontSize = 22,
            FontFamily = regularFont,
            TextColor = Colors.Black,
            VerticalOptions = LayoutOptions.Center
        };
        folderTitleRow.Children.Add(folderLabel);
        folderContent.Children.Add(folderTitleRow);

        folderValueLabel = new Label
        {
            FontSize = 17,
            VerticalTextAlignment = TextAlignment.Center,
            FontFamily = regularFont
        };
        folderValueLabel.SetValue(Label.TextColorProperty, FindStaticResource(textColorKey));
        folderContent.Children.Add(folderValueLabel);

        folderHintLabel = new Label
        {
            FontSize = 18,
            VerticalTextAlignment = TextAlignment.Center,
            FontFamily = accentFont
        };
        folderHintLabel.SetValue(Label.TextColorProperty, FindStaticResource(textColorKey));
        folderContent.Children.Add(folderHintLabel);

        var folderInputGrid = new Grid
        {
            ColumnSpacing = 20,
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(7, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(3, GridUnitType.Star))
            }
        };

        folderNameEntry = new Entry
        {
            BackgroundColor = Colors.White,
            TextColor = entryTextColor,
            FontSize = 18,
            FontFamily = regularFont,
            HeightRequest = 55,
            Keyboard = keyboard
        };
        var folderEntryBorder = new Border
        {
            BackgroundColor = Colors.White,
            StrokeThickness = 2,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(5) },
            Content = folderNameEntry
        };
        Grid.SetColumn(folderEntryBorder, 0);
        folderEntryBorder.SetValue(Border.StrokeProperty, FindStaticResource(borderColorKey));
        folderInputGrid.Children.Add(folderEntryBorder);

        browseButton = new Button
        {
            TextColor = Colors.White,
            FontSize = 17,
            FontFamily = accentFont,
            CornerRadius = 7,
            Padding = new Thickness(20),
            HeightRequest = 60
        };
        Grid.SetColumn(browseButton, 1);
        browseButton.SetValue(VisualElement.BackgroundColorProperty, FindStaticResource(accentColorKey));
        browseButton.Clicked += ConnectZapierClicked;
        folderInputGrid.Children.Add(browseButton);
        folderContent.Children.Add(folderInputGrid);

        var accountRow = new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            Spacing = 5,
            VerticalOptions = LayoutOptions.Center
        };
        accountLabel = new Label
        {
            FontSize = 17,
            TextDecorations = TextDecorations.Underline,
            FontFamily = regularFont,
            VerticalOptions = LayoutOptions.Center
        };
        accountLabel.SetValue(Label.TextColorProperty, FindStaticResource(accentColorKey));
        accountRow.Children.Add(accountLabel);
        folderContent.Children.Add(accountRow);

        folderCard.Content = folderContent;
        footerStack.Children.Add(folderCard);
        contentStack.Children.Add(footerStack);

        // Integration, connected
        accountStack = new StackLayout();

        var accountCard = new Border
        {
            Stroke = new SolidColorBrush(successColor),
            BackgroundColor = Color.FromArgb("#F3FAF3"),
            StrokeThickness = 1,
            Padding = new Thickness(20),
            Margin = new Thickness(0, 0, 20, 10),
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(10) }
        };

        var accountContent = new StackLayout { Spacing = 15 };

        var accountTitleRow = new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            Spacing = 10,
            VerticalOptions = LayoutOptions.Center
        };
        accountTitleRow.Children.Add(new Image
        {
            Source = ImageSource.FromFile(StringResources.Lookup(35420)),
            WidthRequest = 30,
            HeightRequest = 30,
            VerticalOptions = LayoutOptions.Center
        });
        accountNameLabel = new Label
        {
            FontSize = 22,
            FontFamily = regularFont,
            TextColor = Colors.Black,
            VerticalOptions = LayoutOptions.Center
        };
        accountTitleRow.Children.Add(accountNameLabel);

        accountEmailLabel = new Label
        {
            FontFamily = regularFont,
            TextColor = Colors.White,
            FontSize = 18
        };
        accountTitleRow.Children.Add(new Border
        {
            BackgroundColor = successColor,
            Padding = new Thickness(15, 3, 15, 3),
            Margin = new Thickness(20, 0, 0, 0),
            VerticalOptions = LayoutOptions.Center,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(20) },
            Content = accountEmailLabel
        });
        accountContent.Children.Add(accountTitleRow);

        quotaLabel = new Label
        {
            FontSize = 17,
            VerticalTextAlignment = TextAlignment.Center,
            FontFamily = regularFont
        };
        quotaLabel.SetValue(Label.TextColorProperty, FindStaticResource(textColorKey));
        accountContent.Children.Add(quotaLabel);

        quotaValueLabel = new Label
        {
            FontSize = 18,
            VerticalTextAlignment = TextAlignment.Center,
            FontFamily = accentFont
        };
        quotaValueLabel.SetValue(Label.TextColorProperty, FindStaticResource(textColorKey));
        accountContent.Children.Add(quotaValueLabel);

        var pathStack = new StackLayout { Spacing = 10 };
        pathEntry = new Entry
        {
            BackgroundColor = Colors.White,
            TextColor = entryTextColor,
            FontSize = 18,
            FontFamily = regularFont,
            HeightRequest = 55,
            IsEnabled = false,
            Keyboard = keyboard
        };
        pathStack.Children.Add(new Border
        {
            BackgroundColor = Colors.White,
            Stroke = new SolidColorBrush(successColor),
            StrokeThickness = 2,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(5) },
            Content = pathEntry
        });
        accountContent.Children.Add(pathStack);

        var actionRow = new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            Spacing = 10
        };
        signInButton = new Button
        {
            BackgroundColor = successColor,
            TextColor = Colors.White,
            FontSize = 17,
            FontFamily = accentFont,
            CornerRadius = 7,
            Padding = new Thickness(20),
            HeightRequest = 60
        };
        signInButton.Clicked += Validate_UserISharePointSite;
        actionRow.Children.Add(signInButton);

        signOutButton = new Button
        {
            BackgroundColor = Color.FromArgb("#E53935"),
            TextColor = Colors.White,
            FontSize = 17,
            FontFamily = accentFont,
            CornerRadius = 7,
            Padding = new Thickness(20),
            HeightRequest = 60
        };
        signOutButton.Clicked += OnResetClicked;
        actionRow.Children.Add(signOutButton);
        accountContent.Children.Add(actionRow);

        statusMessageLabel = new Label
        {
            TextColor = successColor,
            FontSize = 17,
            FontFamily = regularFont,
            VerticalOptions = LayoutOptions.Center
        };
        accountContent.Children.Add(statusMessageLabel);

        var errorRow = new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            Spacing = 5,
            VerticalOptions = LayoutOptions.Center
        };
        errorLabel = new Label
        {
            FontSize = 17,
            FontFamily = regularFont,
            TextColor = successColor,
            VerticalOptions = LayoutOptions.Center
        };
        errorRow.Children.Add(errorLabel);
        accountContent.Children.Add(errorRow);

        accountCard.Content = accountContent;
        accountStack.Children.Add(accountCard);
        contentStack.Children.Add(accountStack);

        var retryContainer = new AbsoluteLayout
        {
            HorizontalOptions = LayoutOptions.End,
            Margin = new Thickness(0, 0, 20, 0)
        };
        retryButton = new Button
        {
            TextColor = Colors.White,
            FontFamily = regularFont,
            FontSize = 17,
            MaximumHeightRequest = 40,
            HeightRequest = 45,
            WidthRequest = 150,
            LineBreakMode = LineBreakMode.TailTruncation
        };
        retryButton.SetValue(VisualElement.BackgroundColorProperty, FindStaticResource(accentColorKey));
        retryButton.Clicked += OnCloseClicked;
        retryContainer.Children.Add(retryButton);
        contentStack.Children.Add(retryContainer);

        var scrollView = new ScrollView
        {
            VerticalScrollBarVisibility = ScrollBarVisibility.Default,
            Content = contentStack
        };

        var bodyGrid = new Grid
        {
            Margin = new Thickness(20, 0, 0, 10),
            BackgroundColor = Colors.Transparent
        };
        Grid.SetRow(bodyGrid, 1);
        bodyGrid.Children.Add(scrollView);

        var rootGrid = new Grid
        {
            BackgroundColor = Colors.White,
            Margin = new Thickness(0),
            RowDefinitions =
            {
                new RowDefinition((GridLength)new Microsoft.Maui.Converters.GridLengthTypeConverter().ConvertFromInvariantString(StringResources.Lookup(isMac ? 35607 : 35646))!),
                new RowDefinition(GridLength.Star)
            }
        };
        AbsoluteLayout.SetLayoutBounds(rootGrid, new Rect(0, 0, 1, 1));
        AbsoluteLayout.SetLayoutFlags(rootGrid, AbsoluteLayoutFlags.All);
        rootGrid.Children.Add(headerGrid);
        rootGrid.Children.Add(bodyGrid);

        // Busy overlay
        busyOverlay = new Grid
        {
            BackgroundColor = Colors.Transparent,
            Margin = new Thickness(0, 80, 0, 0)
        };
        AbsoluteLayout.SetLayoutBounds(busyOverlay, new Rect(0, 0, 1, 1));
        AbsoluteLayout.SetLayoutFlags(busyOverlay, AbsoluteLayoutFlags.All);

        busyIndicator = new ActivityIndicator
        {
            IsRunning = false,
            IsVisible = (bool)new VisualElement.VisibilityConverter().ConvertFromInvariantString(StringResources.Lookup(35126))!,
            WidthRequest = 50,
            HeightRequest = 50,
            Scale = double.Parse(StringResources.Lookup(isMac ? 35167 : 35153), CultureInfo.InvariantCulture),
            VerticalOptions = LayoutOptions.Start,
            HorizontalOptions = LayoutOptions.Center
        };
        busyIndicator.SetValue(ActivityIndicator.ColorProperty, FindStaticResource(accentColorKey));
        busyOverlay.Children.Add(busyIndicator);

        var overlayLayout = new AbsoluteLayout();
        AbsoluteLayout.SetLayoutBounds(overlayLayout, new Rect(0, 0, 1, 1));
        AbsoluteLayout.SetLayoutFlags(overlayLayout, AbsoluteLayoutFlags.All);
        overlayLayout.Children.Add(rootGrid);
        overlayLayout.Children.Add(busyOverlay);

        Content = new Border
        {
            Stroke = Brush.Black,
            StrokeThickness = 1,
            Margin = new Thickness(0),
            Content = overlayLayout
        };
    }

    /// <summary>
    /// Runs after InitializeComponent because it writes straight into the checkboxes; each flag
    /// defaults to false when never saved.
    /// </summary>
    private void LoadSavedFlags()
    {
        primaryCheckBox.IsChecked = Preferences.Default.Get(PREF_OPEN_AFTER_SCAN, false);
        secondaryCheckBox.IsChecked = Preferences.Default.Get(PREF_OPEN_DEST_FOLDER, false);
        tertiaryCheckBox.IsChecked = Preferences.Default.Get(PREF_SAVE_LOCAL, false);
    }

    /// <summary>
    /// This is called on unload.
    /// </summary>
    private void SaveFlagsToPreferences()
    {
        Preferences.Default.Set(PREF_OPEN_AFTER_SCAN, primaryCheckBox.IsChecked);
        Preferences.Default.Set(PREF_OPEN_DEST_FOLDER, secondaryCheckBox.IsChecked);
        Preferences.Default.Set(PREF_SAVE_LOCAL, tertiaryCheckBox.IsChecked);
    }

    /// <summary>
    /// Awaits the dialog but ignores which choice was made: OnBackClicked is raised after the
    /// dialog completes and also when it throws. Being async void, any exception must be caught
    /// here or it escapes to the synchronization context.
    /// </summary>
    private async void OnPickFolderClicked(object? sender, EventArgs e)
    {
        try
        {
            await ShowScanireFolderPopupAsync();
            OnBackClicked?.Invoke();
        }
        catch (Exception ex)
        {
            System.Diagnostics.Debug.WriteLine($"Overlay Back Navigation Error: {ex.Message}");
            OnBackClicked?.Invoke();
        }
    }

    /// <summary>
    /// Assembles a centered 800-wide card with a message and two tappable frames, shows it through
    /// the parent BasePage with a darkened background, and returns a task that a tap completes. If
    /// Parent is not a BasePage, nothing is shown and no tap can complete the task.
    /// </summary>
    private async Task<ScanireFolderPopupResult> ShowScanireFolderPopupAsync()
    {
        var tcs = new TaskCompletionSource<ScanireFolderPopupResult>();

        var popup = new Frame
        {
            BackgroundColor = Colors.White,
            CornerRadius = 20,
            Padding = new Thickness(40),
            HasShadow = true,
            BorderColor = Colors.Transparent,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
            WidthRequest = 800
        };

        var stack = new VerticalStackLayout
        {
            Spacing = 30
        };

        var messageLabel = new Label
        {
            Text = LanguageResourceManager.RES_NO_LINKED_SCANIREFOLDER_CONFIRM_MESSAGE,
            FontSize = 20,
            TextColor = Colors.Black,
            HorizontalTextAlignment = TextAlignment.Center,
            FontFamily = "RobotoLato"
        };

        var buttonStack = new HorizontalStackLayout
        {
            Spacing = 15,
            HorizontalOptions = LayoutOptions.Center
        };

        var btnBackGrid = new Grid();
        var lblBack = new Label
        {
            Text = LanguageResourceManager.LBL_BACK_CAP,
            TextColor = Colors.White,
            FontSize = 18,
            FontAttributes = FontAttributes.Bold,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Center,
            FontFamily = "RobotoLato",
            InputTransparent = true
        };
        var btnBackFrame = new Frame
        {
            BackgroundColor = Color.FromArgb("#FF9999"),
            CornerRadius = 8,
            Padding = new Thickness(35, 12, 35, 12),
            HasShadow = false,
            BorderColor = Color.FromArgb("#FF9999"),
            Content = lblBack
        };
        var btnBackTap = new TapGestureRecognizer();
        var lblConnectScanire = new Label
        {
            Text = LanguageResourceManager.LBL_CONNECT_SCANIREFOLDER,
            TextColor = Colors.White,
            FontSize = 18,
            FontAttributes = FontAttributes.Bold,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Center,
            FontFamily = "RobotoLato",
            InputTransparent = true,
        };
        var btnConnectFrame = new Frame
        {
            BackgroundColor = Color.FromArgb("#34A853"),
            CornerRadius = 8,
            Padding = new Thickness(20, 12, 20, 12),
            HasShadow = false,
            BorderColor = Color.FromArgb("#34A853"),
            Content = lblConnectScanire
        };
        var btnConnectTap = new TapGestureRecognizer();

        // Hides the card before completing the task, so code awaiting the result resumes after the
        // popup is removed. TrySetResult keeps a second tap from throwing once a result is set.
        void SetResult(ScanireFolderPopupResult result)
        {
            var ov = Parent as BasePage;
            ov?.HidePopup(popup);
            tcs.TrySetResult(result);
        }

        btnBackTap.Tapped += (_, _) => SetResult(ScanireFolderPopupResult.Back);
        btnConnectTap.Tapped += (_, _) => SetResult(ScanireFolderPopupResult.Connect);
        btnBackFrame.GestureRecognizers.Add(btnBackTap);
        btnConnectFrame.GestureRecognizers.Add(btnConnectTap);

        btnBackGrid.Children.Add(btnBackFrame);
        // The same recognizer is attached to both the frame and a transparent box stacked over it
        // in one grid cell, so a tap on either completes the dialog. The labels are
        // InputTransparent, so taps pass through them to the frame.
        btnBackGrid.Children.Add(new InvisibleOverlay { GestureRecognizers = { btnBackTap }, HeightRequest = 40 });
        buttonStack.Children.Add(btnBackGrid);

        var btnConnectGrid = new Grid();
        btnConnectGrid.Children.Add(btnConnectFrame);
        btnConnectGrid.Children.Add(new InvisibleOverlay { GestureRecognizers = { btnConnectTap }, HeightRequest = 40 });
        buttonStack.Children.Add(btnConnectGrid);

        stack.Children.Add(messageLabel);
        stack.Children.Add(buttonStack);

        popup.Content = stack;

        var overlay = Parent as BasePage;
        overlay?.ShowPopup(popup, darkenBackground: true);

        return await tcs.Task;
    }

    /// <summary>
    /// A transparent 40-high BoxView used only as an extra tap target above a button frame.
    /// </summary>
    private sealed class InvisibleOverlay : BoxView
    {
        public InvisibleOverlay() : base()
        {
            Color = Colors.Transparent;
            HeightRequest = 40;
        }
    }
    /// <summary>
    /// These three only translate button clicks into the matching public events.
    /// </summary>
    private void OnConnectClicked(object sender, EventArgs e) => OnConnectZapierClicked?.Invoke();

    private void OnSaveClicked(object sender, EventArgs e) => OnSelectSaveDirectoryClicked?.Invoke();

    private void OnRefreshClicked(object sender, EventArgs e) => OnSelectDriveFolderClicked?.Invoke();
}
