using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Constants;
using Font = Microsoft.Maui.Font;
#if MACCATALYST
#endif
using Google.Apis.Drive.v3;
using CommunityToolkit.Maui.Storage;
using Microsoft.Maui.Controls.Internals;

namespace WeltaTra.Views;

public partial class ContactsView : ContentView {
    private sealed partial class BindingAccessors
    {
        internal object BuildContent()
        {
            var row = new Grid();
            var rowScope = new NameScope();
            NameScope.SetNameScope(row, rowScope);
            string rowName = StringResources.Lookup(20391);
            ((INameScope)rowScope).RegisterName(rowName, row);
            row.StyleId ??= rowName;

            row.RowDefinitions = new RowDefinitionCollection(new[] { new RowDefinition(new GridLength(50d)) });
            var columns = new ColumnDefinition[13];
            columns[0] = new ColumnDefinition(new GridLength(100d));
            for (int column = 1; column < columns.Length; column++)
            {
                columns[column] = new ColumnDefinition(new GridLength(200d));
            }
            row.ColumnDefinitions = new ColumnDefinitionCollection(columns);
            row.Padding = new Thickness(5d);

            var indexBinding = CreateTypedBinding<int>(GetIndex, SetIndex, AsObjectForIndex, 20088);
            indexBinding.Converter = (IValueConverter)FindStaticResource(StringResources.Lookup(20432));
            row.SetBinding(VisualElement.BackgroundColorProperty, indexBinding);

            var doubleTap = new TapGestureRecognizer();
            doubleTap.SetBinding(TapGestureRecognizer.CommandProperty, CreateViewBinding(19785, rowScope));
            doubleTap.SetBinding(TapGestureRecognizer.CommandParameterProperty,
                new TypedBinding<BizCardContactModel, BizCardContactModel>(WrapContact, null, null));
            doubleTap.NumberOfTapsRequired = 2;
            row.GestureRecognizers.Add(doubleTap);

            var menu = new MenuFlyout();
            var outlookClassicItem = CreateMenuItem(LanguageResourceManager.LBL_SEND_TO_OUTLOOK_CLASSIC, 25246, rowScope, row);
            var outlookClassicPlatform = new OnPlatform<MenuFlyoutItem>();
            outlookClassicPlatform.Platforms.Add(new On
            {
                Platform = new List<string> { StringResources.Lookup(25118) },
                Value = outlookClassicItem
            });
            menu.Add((MenuFlyoutItem)outlookClassicPlatform);
            menu.Add(CreateMenuItem(LanguageResourceManager.LBL_EXPORT_TO_CSV, 26141, rowScope, row));
            menu.Add(CreateMenuItem(LanguageResourceManager.LBL_SEND_TO_SALESFORCE, 25793, rowScope, row));
            menu.Add(CreateMenuItem(LanguageResourceManager.LBL_SEND_TO_MICROSOFT, 27042, rowScope, row));
            menu.Add(CreateMenuItem(LanguageResourceManager.LBL_SEND_TO_GOOGLE, 28051, rowScope, row));
            menu.Add(CreateMenuItem(LanguageResourceManager.LBL_EDIT, 29054, rowScope, row));
            menu.Add(CreateMenuItem(LanguageResourceManager.LBL_DELETE, 30185, rowScope, row));
            menu.Add(CreateMenuItem(LanguageResourceManager.LBL_CREATE_QR, 31364, rowScope, row));
            FlyoutBase.SetContextFlyout(row, menu);

            var selectBox = new CheckBox
            {
                HeightRequest = 20d,
                WidthRequest = 20d,
                Color = Colors.Gray
            };
            Grid.SetColumn(selectBox, 0);
            selectBox.SetBinding(CheckBox.IsCheckedProperty,
                CreateTypedBinding<bool>(GetIsSelected, SetIsSelected, AsObjectForIsSelected, 2939));
            selectBox.CheckedChanged += Owner.OnHeaderCheckedChanged;
            row.Children.Add(selectBox);

            row.Children.Add(CreateColumnLabel(1, CreateTypedBinding<string>(GetFirstName, SetFirstName, AsObjectForFirstName, 2270)));
            row.Children.Add(CreateColumnLabel(2, CreateTypedBinding<string>(GetLastName, SetLastName, AsObjectForLastName, 2705)));
            row.Children.Add(CreateColumnLabel(3, CreateTypedBinding<string>(GetTitle, SetTitle, AsObjectForTitle, 3631)));
            row.Children.Add(CreateColumnLabel(4, CreateTypedBinding<string>(GetCompany, SetCompany, AsObjectForCompany, 3916)));
            row.Children.Add(CreateColumnLabel(5, CreateTypedBinding<string>(GetAddress, SetAddress, AsObjectForAddress, 2157)));
            row.Children.Add(CreateColumnLabel(6, CreateTypedBinding<string>(GetEmail, SetEmail, AsObjectForEmail, 2049)));
            row.Children.Add(CreateColumnLabel(7, CreateTypedBinding<string>(GetOfficePhone, SetOfficePhone, AsObjectForOfficePhone, 3374)));
            row.Children.Add(CreateColumnLabel(8, CreateTypedBinding<string>(GetMobilePhone, SetMobilePhone, AsObjectForMobilePhone, 2416)));
            row.Children.Add(CreateColumnLabel(9, CreateTypedBinding<string>(GetFax, SetFax, AsObjectForFax, 3504)));
            row.Children.Add(CreateColumnLabel(10, CreateTypedBinding<string>(GetWebsite, SetWebsite, AsObjectForWebsite, 2873)));
            row.Children.Add(CreateColumnLabel(11, CreateTypedBinding<string>(GetNotes, SetNotes, AsObjectForNotes, 2844)));
            row.Children.Add(CreateColumnLabel(12, CreateTypedBinding<string>(GetCreatedTimeStamp, SetCreatedTimeStamp, AsObjectForCreatedTimeStamp, 3865)));

            return row;
        }

        private static TypedBinding<BizCardContactModel, TValue> CreateTypedBinding<TValue>(
            Func<BizCardContactModel, ValueTuple<TValue, bool>> getter,
            Action<BizCardContactModel, TValue> setter,
            Func<BizCardContactModel, object> handler,
            int pathKey)
        {
            return new TypedBinding<BizCardContactModel, TValue>(getter, setter, new[]
            {
                new Tuple<Func<BizCardContactModel, object>, string>(handler, StringResources.Lookup(pathKey))
            });
        }

        private static Label CreateColumnLabel(int column, BindingBase textBinding)
        {
            var label = new Label();
            Grid.SetColumn(label, column);
            label.SetBinding(Label.TextProperty, textBinding);
            label.FontSize = 18d;
            label.VerticalOptions = LayoutOptions.Center;
            label.TextColor = Colors.Black;
            label.MaxLines = 1;
            label.LineBreakMode = LineBreakMode.TailTruncation;
            return label;
        }

        private MenuFlyoutItem CreateMenuItem(string text, int commandPathKey, INameScope rowScope, Grid row)
        {
            var item = new MenuFlyoutItem { Text = text };
            item.SetBinding(MenuItem.CommandProperty, CreateViewBinding(commandPathKey, rowScope));
            item.CommandParameter = row;
            return item;
        }

        private Binding CreateViewBinding(int pathKey, INameScope rowScope)
        {
            return new Binding(StringResources.Lookup(pathKey),
                source: FindByName(StringResources.Lookup(20141), rowScope));
        }

        private object FindByName(string name, INameScope rowScope)
        {
            INameScope[] scopes =
            {
                rowScope, ElementScope684, ElementScope670, ElementScope127, ElementScope123,
                ElementScope118, ElementScope009, ElementScope006, ElementScope001
            };
            foreach (var scope in scopes)
            {
                var found = scope?.FindByName(name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private object FindStaticResource(string key)
        {
            if (ElementValues != null)
            {
                foreach (var parent in ElementValues)
                {
                    if (parent is VisualElement element && element.Resources.TryGetValue(key, out var value))
                    {
                        return value;
                    }
                }
            }
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue))
            {
                return appValue;
            }
            return null;
        }
    }
}
