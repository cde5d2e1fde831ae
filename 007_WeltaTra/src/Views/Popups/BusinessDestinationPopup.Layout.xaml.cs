/*
 * Builds the popup's whole visual tree in code: a white header row with an icon, a title and a
 * round image button, above a scrolling body. The body stacks the scan-to title, the
 * linked-account area, the save-path and image-path rows, three checkbox option rows, two
 * integration cards and a save button. Font names, image files and resource keys come from
 * StringResources.Lookup. Themed colors and strokes are then copied from the application resources
 * by SetStaticResource. No label or button text is set here, and click handlers are attached as
 * each control is built.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Converters;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using WeltaTra.Core;

namespace WeltaTra.Views.Popups
{
    public partial class BusinessDestinationPopup : ContentView
    {
        /// <summary>
        /// Every field is assigned in InitializeComponent; null! only silences nullable warnings
        /// until that call runs.
        /// </summary>
        private Image headerImage = null!;
        private Label settingsTitleLabel = null!;
        private Label scanToLabel = null!;
        private StackLayout exportOptionsStack = null!;
        private Label manageLinkedLabel = null!;
        private VerticalStackLayout outlookStack = null!;
        private Label emailLabel = null!;
        private Label accountLabel = null!;
        private Grid linkGrid = null!;
        private Button credentialsButton = null!;
        private Button configureButton = null!;
        private Border folderBorder = null!;
        private Label savePathLabel = null!;
        private Label folderPathLabel = null!;
        private Button browseFoldersButton = null!;
        private StackLayout accountStack = null!;
        private Border footerBorder = null!;
        private Label imagePathLabel = null!;
        private Label secondaryPathLabel = null!;
        private Button folderListButton = null!;
        private CheckBox firstOptionCheckBox = null!;
        private Label openAfterScanLabel = null!;
        private CheckBox secondOptionCheckBox = null!;
        private Label openDestinationLabel = null!;
        private HorizontalStackLayout actionStack = null!;
        private CheckBox optionThreeCheckBox = null!;
        private Label extraLabel = null!;
        private Border linkBorder = null!;
        private StackLayout connectedPanel = null!;
        private Label descriptionLabel = null!;
        private Label bizLabel = null!;
        private Label statusLabel = null!;
        private Entry destinationEntry = null!;
        private Button actionButton = null!;
        private Label howToUrlLabel = null!;
        private StackLayout secondaryStack = null!;
        private Label infoLabel = null!;
        private Label connectedStatusLabel = null!;
        private Label connectedBizLabel = null!;
        private Label footerLabel = null!;
        private Entry inputEntry = null!;
        private Button cancelButton = null!;
        private Button StringLookup = null!;
        private Label captionLabel = null!;
        private Label noteLabel = null!;
        private Button saveButton = null!;

        /// <summary>
        /// Leaf controls are built first and nested upward, so Content is assigned last, once the
        /// tree is complete.
        /// </summary>
        private void InitializeComponent()
        {
            string fontFamily = StringResources.Lookup(57566);
            string accentFontFamily = StringResources.Lookup(58216);
            string labelColorKey = StringResources.Lookup(58215);
            string buttonColorKey = StringResources.Lookup(59298);
            string strokeKey = StringResources.Lookup(58912);
            Color successColor = Color.FromArgb("#4CAF50");
            Color entryTextColor = Color.FromArgb("#333333");

            // Header
            headerImage = new Image
            {
                Source = ImageSource.FromFile(StringResources.Lookup(58257)),
                Margin = new Thickness(10, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 25,
                HeightRequest = 25
            };
            Grid.SetColumn(headerImage, 0);

            settingsTitleLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                TextColor = Colors.Black,
                Background = Brush.White,
                FontSize = 21,
                VerticalTextAlignment = TextAlignment.Center,
                FontFamily = accentFontFamily
            };
            Grid.SetColumn(settingsTitleLabel, 1);

            var closeButton = new ImageButton
            {
                VerticalOptions = LayoutOptions.Center,
                CornerRadius = 25,
                WidthRequest = 40,
                HeightRequest = 40,
                Source = ImageSource.FromFile(StringResources.Lookup(58239))
            };
            Grid.SetColumn(closeButton, 3);
            SemanticProperties.SetDescription(closeButton, LanguageResourceManager.LBL_CLOSE);
            AutomationProperties.SetIsInAccessibleTree(closeButton, true);
            closeButton.Clicked += OnConnectClickedAsync;

            var headerGrid = new Grid
            {
                BackgroundColor = Colors.White,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(8, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                }
            };
            Grid.SetRow(headerGrid, 0);
            headerGrid.Children.Add(headerImage);
            headerGrid.Children.Add(settingsTitleLabel);
            headerGrid.Children.Add(closeButton);

            // Scan-to title
            scanToLabel = new Label
            {
                FontSize = 21,
                VerticalTextAlignment = TextAlignment.Center,
                FontFamily = fontFamily,
                Margin = new Thickness(0, 5, 20, 0)
            };
            SetStaticResource(scanToLabel, Label.TextColorProperty, labelColorKey);

            // Linked account region
            manageLinkedLabel = new Label
            {
                FontSize = 18,
                VerticalTextAlignment = TextAlignment.Center,
                FontFamily = fontFamily
            };
            SetStaticResource(manageLinkedLabel, Label.TextColorProperty, labelColorKey);

            emailLabel = new Label
            {
                FontSize = 16,
                VerticalTextAlignment = TextAlignment.Center,
                FontFamily = fontFamily
            };
            SetStaticResource(emailLabel, Label.TextColorProperty, labelColorKey);

            accountLabel = new Label
            {
                FontSize = 18,
                TextColor = Colors.Black,
                FontFamily = fontFamily,
                IsEnabled = false,
                Margin = new Thickness(0, 0, 20, 0)
            };

            outlookStack = new VerticalStackLayout();
            outlookStack.Children.Add(emailLabel);
            outlookStack.Children.Add(accountLabel);
            outlookStack.Children.Add(new BoxView
            {
                HeightRequest = 1,
                BackgroundColor = Colors.Black,
                HorizontalOptions = LayoutOptions.Fill,
                Margin = new Thickness(0, 2, 20, 0)
            });

            credentialsButton = new Button
            {
                MaximumHeightRequest = 40,
                HeightRequest = 40,
                TextColor = Colors.White,
                FontFamily = fontFamily,
                LineBreakMode = LineBreakMode.TailTruncation,
                FontSize = 16
            };
            Grid.SetColumn(credentialsButton, 0);
            SetStaticResource(credentialsButton, VisualElement.BackgroundColorProperty, buttonColorKey);
            credentialsButton.Clicked += OnSyncRequested;

            linkGrid = new Grid
            {
                ColumnSpacing = 10,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(50) }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(4, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(4, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) }
                }
            };
            linkGrid.Children.Add(credentialsButton);

            exportOptionsStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 15,
                BackgroundColor = Colors.White,
                Margin = new Thickness(0, 0, 20, 0)
            };
            exportOptionsStack.Children.Add(manageLinkedLabel);
            exportOptionsStack.Children.Add(outlookStack);
            exportOptionsStack.Children.Add(linkGrid);

            configureButton = new Button
            {
                Margin = new Thickness(0, 20, 20, 0),
                TextColor = Colors.White,
                FontFamily = fontFamily,
                FontSize = 17,
                IsEnabled = false,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            SetStaticResource(configureButton, VisualElement.BackgroundColorProperty, buttonColorKey);
            configureButton.Clicked += (s, e) => OutlookSettingsTapGestureRecognizer_OnTapped(s, null);

            // Save path region
            folderBorder = new Border
            {
                BackgroundColor = Colors.Transparent,
                Margin = new Thickness(0, 7, 20, 10),
                StrokeThickness = 1
            };
            AbsoluteLayout.SetLayoutBounds(folderBorder, new Rect(0, 0, 1, 1));
            SetStaticResource(folderBorder, Border.StrokeProperty, strokeKey);

            savePathLabel = new Label
            {
                Margin = new Thickness(0, 15, 20, 0),
                FontSize = 15,
                VerticalTextAlignment = TextAlignment.Center,
                FontFamily = fontFamily
            };
            SetStaticResource(savePathLabel, Label.TextColorProperty, labelColorKey);

            folderPathLabel = new Label
            {
                FontSize = 18,
                TextColor = Colors.Black,
                MaxLines = 3,
                LineBreakMode = LineBreakMode.WordWrap,
                FontFamily = fontFamily,
                IsEnabled = false,
                Margin = new Thickness(0, 10, 20, 0)
            };

            var folderPathStack = new VerticalStackLayout { Spacing = 10 };
            Grid.SetRow(folderPathStack, 0);
            folderPathStack.Children.Add(folderPathLabel);
            folderPathStack.Children.Add(new BoxView
            {
                HeightRequest = 1,
                BackgroundColor = Colors.Black,
                HorizontalOptions = LayoutOptions.Fill
            });

            browseFoldersButton = new Button
            {
                Margin = new Thickness(0, 0, 20, 0),
                MaximumHeightRequest = 40,
                HeightRequest = 40,
                TextColor = Colors.White,
                FontFamily = fontFamily,
                LineBreakMode = LineBreakMode.TailTruncation,
                FontSize = 15
            };
            Grid.SetRow(browseFoldersButton, 0);
            Grid.SetColumn(browseFoldersButton, 1);
            SetStaticResource(browseFoldersButton, VisualElement.BackgroundColorProperty, buttonColorKey);
            browseFoldersButton.Clicked += OnConfigureClickedAsync;

            var folderPathGrid = new Grid
            {
                BackgroundColor = Colors.White,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(8, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) }
                }
            };
            folderPathGrid.Children.Add(folderPathStack);
            folderPathGrid.Children.Add(browseFoldersButton);

            var savePathStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 2,
                BackgroundColor = Colors.White
            };
            savePathStack.Children.Add(folderBorder);
            savePathStack.Children.Add(savePathLabel);
            savePathStack.Children.Add(folderPathGrid);

            // Image path region
            footerBorder = new Border
            {
                BackgroundColor = Colors.Transparent,
                Margin = new Thickness(0, 7, 20, 10),
                StrokeThickness = 1
            };
            AbsoluteLayout.SetLayoutBounds(footerBorder, new Rect(0, 0, 1, 1));
            SetStaticResource(footerBorder, Border.StrokeProperty, strokeKey);

            imagePathLabel = new Label
            {
                Margin = new Thickness(0, 15, 20, 0),
                FontSize = 15,
                VerticalTextAlignment = TextAlignment.Center,
                FontFamily = fontFamily
            };
            SetStaticResource(imagePathLabel, Label.TextColorProperty, labelColorKey);

            secondaryPathLabel = new Label
            {
                FontSize = 18,
                MaxLines = 3,
                TextColor = Colors.Black,
                FontFamily = fontFamily,
                IsEnabled = false,
                Margin = new Thickness(0, 10, 20, 0)
            };

            var imagePathStack = new VerticalStackLayout { Spacing = 10 };
            Grid.SetRow(imagePathStack, 0);
            imagePathStack.Children.Add(secondaryPathLabel);
            imagePathStack.Children.Add(new BoxView
            {
                HeightRequest = 1,
                BackgroundColor = Colors.Black,
                HorizontalOptions = LayoutOptions.Fill
            });

            folderListButton = new Button
            {
                Margin = new Thickness(0, 0, 20, 0),
                MaximumHeightRequest = 40,
                HeightRequest = 40,
                TextColor = Colors.White,
                FontFamily = fontFamily,
                LineBreakMode = LineBreakMode.TailTruncation,
                FontSize = 15
            };
            Grid.SetColumn(folderListButton, 1);
            SetStaticResource(folderListButton, VisualElement.BackgroundColorProperty, buttonColorKey);
            folderListButton.Clicked += LifeExcelFilePickerButton_OnClicked;

            var imagePathGrid = new Grid
            {
                BackgroundColor = Colors.White,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(8, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) }
                }
            };
            imagePathGrid.Children.Add(imagePathStack);
            imagePathGrid.Children.Add(folderListButton);

            accountStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 2,
                BackgroundColor = Colors.White
            };
            accountStack.Children.Add(footerBorder);
            accountStack.Children.Add(imagePathLabel);
            accountStack.Children.Add(imagePathGrid);

            // After-scan options
            firstOptionCheckBox = new CheckBox { IsChecked = false, Color = Colors.Gray };
            openAfterScanLabel = CreateOptionLabel(fontFamily);
            var firstOptionRow = CreateOptionRow();
            firstOptionRow.Children.Add(firstOptionCheckBox);
            firstOptionRow.Children.Add(openAfterScanLabel);

            secondOptionCheckBox = new CheckBox { IsChecked = false, Color = Colors.Gray };
            openDestinationLabel = CreateOptionLabel(fontFamily);
            var secondOptionRow = CreateOptionRow();
            secondOptionRow.Children.Add(secondOptionCheckBox);
            secondOptionRow.Children.Add(openDestinationLabel);

            optionThreeCheckBox = new CheckBox { IsChecked = false, Color = Colors.Gray };
            extraLabel = CreateOptionLabel(fontFamily);
            actionStack = CreateOptionRow();
            actionStack.Children.Add(optionThreeCheckBox);
            actionStack.Children.Add(extraLabel);

            linkBorder = new Border
            {
                BackgroundColor = Colors.Transparent,
                Margin = new Thickness(0, 20, 20, 20),
                StrokeThickness = 1
            };
            AbsoluteLayout.SetLayoutBounds(linkBorder, new Rect(0, 0, 1, 1));
            SetStaticResource(linkBorder, Border.StrokeProperty, strokeKey);

            // Integration card (not connected)
            var connectCardTitleStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 10,
                VerticalOptions = LayoutOptions.Center
            };
            connectCardTitleStack.Children.Add(new Image
            {
                Source = ImageSource.FromFile(StringResources.Lookup(60042)),
                WidthRequest = 30,
                HeightRequest = 30,
                VerticalOptions = LayoutOptions.Center
            });
            descriptionLabel = new Label
            {
                FontSize = 22,
                FontFamily = fontFamily,
                TextColor = Colors.Black,
                VerticalOptions = LayoutOptions.Center
            };
            connectCardTitleStack.Children.Add(descriptionLabel);

            bizLabel = new Label
            {
                FontSize = 17,
                VerticalTextAlignment = TextAlignment.Center,
                FontFamily = fontFamily
            };
            SetStaticResource(bizLabel, Label.TextColorProperty, labelColorKey);

            statusLabel = new Label
            {
                FontSize = 18,
                VerticalTextAlignment = TextAlignment.Center,
                FontFamily = accentFontFamily
            };
            SetStaticResource(statusLabel, Label.TextColorProperty, labelColorKey);

            destinationEntry = new Entry
            {
                BackgroundColor = Colors.White,
                TextColor = entryTextColor,
                FontSize = 18,
                FontFamily = fontFamily,
                HeightRequest = 55,
                Keyboard = (Keyboard)new KeyboardTypeConverter().ConvertFromInvariantString(StringResources.Lookup(59658))!
            };

            var destinationEntryBorder = new Border
            {
                BackgroundColor = Colors.White,
                StrokeThickness = 2,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(5) },
                Content = destinationEntry
            };
            Grid.SetColumn(destinationEntryBorder, 0);
            SetStaticResource(destinationEntryBorder, Border.StrokeProperty, strokeKey);

            actionButton = new Button
            {
                TextColor = Colors.White,
                FontSize = 17,
                FontFamily = accentFontFamily,
                CornerRadius = 7,
                Padding = new Thickness(20),
                HeightRequest = 60
            };
            Grid.SetColumn(actionButton, 1);
            SetStaticResource(actionButton, VisualElement.BackgroundColorProperty, buttonColorKey);
            actionButton.Clicked += OnDisconnectClickedAsync;

            var destinationGrid = new Grid
            {
                ColumnSpacing = 20,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(7, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) }
                }
            };
            destinationGrid.Children.Add(destinationEntryBorder);
            destinationGrid.Children.Add(actionButton);

            howToUrlLabel = new Label
            {
                FontSize = 17,
                FontFamily = fontFamily,
                TextDecorations = TextDecorations.Underline,
                VerticalOptions = LayoutOptions.Center
            };
            SetStaticResource(howToUrlLabel, Label.TextColorProperty, buttonColorKey);

            var howToStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 5,
                VerticalOptions = LayoutOptions.Center
            };
            howToStack.Children.Add(howToUrlLabel);

            var connectCardContent = new StackLayout { Spacing = 15 };
            connectCardContent.Children.Add(connectCardTitleStack);
            connectCardContent.Children.Add(bizLabel);
            connectCardContent.Children.Add(statusLabel);
            connectCardContent.Children.Add(destinationGrid);
            connectCardContent.Children.Add(howToStack);

            var connectCard = new Border
            {
                BackgroundColor = Color.FromArgb("#F8F9FA"),
                StrokeThickness = 1,
                Padding = new Thickness(20),
                Margin = new Thickness(0, 0, 20, 10),
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(10) },
                Content = connectCardContent
            };
            SetStaticResource(connectCard, Border.StrokeProperty, strokeKey);

            connectedPanel = new StackLayout();
            connectedPanel.Children.Add(connectCard);

            // Integration card (connected)
            var connectedTitleStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 10,
                VerticalOptions = LayoutOptions.Center
            };
            connectedTitleStack.Children.Add(new Image
            {
                Source = ImageSource.FromFile(StringResources.Lookup(60042)),
                WidthRequest = 30,
                HeightRequest = 30,
                VerticalOptions = LayoutOptions.Center
            });
            infoLabel = new Label
            {
                FontSize = 22,
                FontFamily = fontFamily,
                TextColor = Colors.Black,
                VerticalOptions = LayoutOptions.Center
            };
            connectedTitleStack.Children.Add(infoLabel);

            connectedStatusLabel = new Label
            {
                FontFamily = fontFamily,
                TextColor = Colors.White,
                FontSize = 18
            };
            connectedTitleStack.Children.Add(new Border
            {
                BackgroundColor = successColor,
                Padding = new Thickness(15, 3, 15, 3),
                Margin = new Thickness(20, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(20) },
                Content = connectedStatusLabel
            });

            connectedBizLabel = new Label
            {
                FontSize = 17,
                VerticalTextAlignment = TextAlignment.Center,
                FontFamily = fontFamily
            };
            SetStaticResource(connectedBizLabel, Label.TextColorProperty, labelColorKey);

            footerLabel = new Label
            {
                FontSize = 18,
                VerticalTextAlignment = TextAlignment.Center,
                FontFamily = accentFontFamily
            };
            SetStaticResource(footerLabel, Label.TextColorProperty, labelColorKey);

            inputEntry = new Entry
            {
                BackgroundColor = Colors.White,
                TextColor = entryTextColor,
                FontSize = 18,
                FontFamily = fontFamily,
                HeightRequest = 55,
                IsEnabled = false,
                Keyboard = (Keyboard)new KeyboardTypeConverter().ConvertFromInvariantString(StringResources.Lookup(59658))!
            };

            var inputStack = new StackLayout { Spacing = 10 };
            inputStack.Children.Add(new Border
            {
                BackgroundColor = Colors.White,
                Stroke = new SolidColorBrush(successColor),
                StrokeThickness = 2,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(5) },
                Content = inputEntry
            });

            cancelButton = new Button
            {
                BackgroundColor = successColor,
                TextColor = Colors.White,
                FontSize = 17,
                FontFamily = accentFontFamily,
                CornerRadius = 7,
                Padding = new Thickness(20),
                HeightRequest = 60
            };
            cancelButton.Clicked += (s, e) => ParsingFolderEntry_TextChanged(s, null);

            StringLookup = new Button
            {
                BackgroundColor = Color.FromArgb("#E53935"),
                TextColor = Colors.White,
                FontSize = 17,
                FontFamily = accentFontFamily,
                CornerRadius = 7,
                Padding = new Thickness(20),
                HeightRequest = 60
            };
            StringLookup.Clicked += ResetPopup;

            var connectedButtonStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 10
            };
            connectedButtonStack.Children.Add(cancelButton);
            connectedButtonStack.Children.Add(StringLookup);

            captionLabel = new Label
            {
                TextColor = successColor,
                FontSize = 17,
                FontFamily = fontFamily,
                VerticalOptions = LayoutOptions.Center
            };

            noteLabel = new Label
            {
                FontSize = 17,
                FontFamily = fontFamily,
                TextColor = successColor,
                VerticalOptions = LayoutOptions.Center
            };
            var noteStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 5,
                VerticalOptions = LayoutOptions.Center
            };
            noteStack.Children.Add(noteLabel);

            var connectedCardContent = new StackLayout { Spacing = 15 };
            connectedCardContent.Children.Add(connectedTitleStack);
            connectedCardContent.Children.Add(connectedBizLabel);
            connectedCardContent.Children.Add(footerLabel);
            connectedCardContent.Children.Add(inputStack);
            connectedCardContent.Children.Add(connectedButtonStack);
            connectedCardContent.Children.Add(captionLabel);
            connectedCardContent.Children.Add(noteStack);

            secondaryStack = new StackLayout();
            secondaryStack.Children.Add(new Border
            {
                Stroke = new SolidColorBrush(successColor),
                BackgroundColor = Color.FromArgb("#F3FAF3"),
                StrokeThickness = 1,
                Padding = new Thickness(20),
                Margin = new Thickness(0, 0, 20, 10),
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(10) },
                Content = connectedCardContent
            });

            // Save button
            saveButton = new Button
            {
                TextColor = Colors.White,
                FontFamily = fontFamily,
                FontSize = 17,
                MaximumHeightRequest = 40,
                HeightRequest = 45,
                WidthRequest = 150,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            SetStaticResource(saveButton, VisualElement.BackgroundColorProperty, buttonColorKey);
            saveButton.Clicked += OnSaveAndClose;

            var saveButtonLayout = new AbsoluteLayout { HorizontalOptions = LayoutOptions.End };
            saveButtonLayout.Children.Add(saveButton);

            var optionsStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(0, 0, 20, 20),
                BackgroundColor = Colors.White
            };
            optionsStack.Children.Add(firstOptionRow);
            optionsStack.Children.Add(secondOptionRow);
            optionsStack.Children.Add(actionStack);
            optionsStack.Children.Add(linkBorder);
            optionsStack.Children.Add(connectedPanel);
            optionsStack.Children.Add(secondaryStack);
            optionsStack.Children.Add(saveButtonLayout);

            // Body
            var bodyStack = new VerticalStackLayout { Spacing = 10 };
            bodyStack.Children.Add(scanToLabel);
            bodyStack.Children.Add(exportOptionsStack);
            bodyStack.Children.Add(configureButton);
            bodyStack.Children.Add(savePathStack);
            bodyStack.Children.Add(accountStack);
            bodyStack.Children.Add(optionsStack);

            var scrollView = new ScrollView
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Default,
                Content = bodyStack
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
                    new RowDefinition { Height = new GridLength(55) },
                    new RowDefinition { Height = GridLength.Star }
                }
            };
            AbsoluteLayout.SetLayoutBounds(rootGrid, new Rect(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(rootGrid, AbsoluteLayoutFlags.All);
            rootGrid.Children.Add(headerGrid);
            rootGrid.Children.Add(bodyGrid);

            var rootLayout = new AbsoluteLayout();
            AbsoluteLayout.SetLayoutBounds(rootLayout, new Rect(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(rootLayout, AbsoluteLayoutFlags.All);
            rootLayout.Children.Add(rootGrid);

            Content = new Border
            {
                Stroke = Brush.Black,
                StrokeThickness = 1,
                Margin = new Thickness(0),
                Content = rootLayout
            };
        }

        /// <summary>
        /// Each of the three option rows gets its own fresh 35-unit-high horizontal row.
        /// </summary>
        private static HorizontalStackLayout CreateOptionRow()
        {
            return new HorizontalStackLayout
            {
                Spacing = 10,
                HeightRequest = 35,
                BackgroundColor = Colors.Transparent
            };
        }

        private static Label CreateOptionLabel(string fontFamily)
        {
            return new Label
            {
                TextColor = Colors.Black,
                FontSize = 16,
                VerticalTextAlignment = TextAlignment.Center,
                FontFamily = fontFamily
            };
        }

        /// <summary>
        /// Copies the resource once, unlike a dynamic resource, so later theme changes aren't
        /// picked up. A missing Application.Current or key leaves the property at its default
        /// without error.
        /// </summary>
        private static void SetStaticResource(BindableObject target, BindableProperty property, string key)
        {
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value))
            {
                target.SetValue(property, value);
            }
        }
    }
}
