/*
 * Builds the account balance page in code: title bar, guest header, three charge sections, totals,
 * currency note, hidden loading overlay and a per-platform chat button.
 */
using System.Linq;
using FFImageLoading.Svg.Forms;
using DALVEREX.CustomControls;
using VelreTo.I18n;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.MyStay
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountBalance : ContentPage
    {
        SvgCachedImage CloseImage;
        CustomLabel LabelName, LabelNumber, LabelBalance, BalanceTotal, PaymentsTotal, CurrencyLabel;
        /// <summary>
        /// The three charge stacks start empty; StackShadow starts hidden and spans both main grid
        /// rows.
        /// </summary>
        StackLayout StackInfo, RoomRentalStack, FoodAndBeveragesStack, OthersStack, StackShadow;
        ActivityIndicator Indicator;
        SfButton FABAndroid, FABiOS;

        private void InitializeComponent()
        {
            var brandBlue = Color.FromHex("#004B87");

            string Translate(string key) =>
                (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);

            CustomLabel InfoCaption(string text)
            {
                var label = new CustomLabel
                {
                    TextColor = Color.White,
                    Text = text,
                    FontSize = 14,
                    FontFamily = "OpenSans-Regular",
                    Margin = new Thickness(10, 0, 0, 0),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.End
                };
                Grid.SetRow(label, 1);
                return label;
            }

            CustomLabel InfoValue()
            {
                var label = new CustomLabel
                {
                    TextColor = Color.White,
                    FontSize = 18,
                    FontFamily = "OpenSans-SemiBold",
                    Margin = new Thickness(10, 0, 0, 0),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Start
                };
                Grid.SetRow(label, 2);
                return label;
            }

            Grid InfoBlock(int row, CustomLabel caption, CustomLabel value)
            {
                var grid = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(20, 0, 20, 0),
                    RowSpacing = 0,
                    BackgroundColor = Color.Transparent,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                        new RowDefinition { Height = new GridLength(1.5, GridUnitType.Star) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
                    }
                };
                Grid.SetRow(grid, row);
                grid.Children.Add(caption);
                grid.Children.Add(value);
                return grid;
            }

            BoxView InfoDivider(int row)
            {
                var divider = new BoxView
                {
                    Margin = new Thickness(15, 0, 15, 0),
                    BackgroundColor = Color.White
                };
                Grid.SetRow(divider, row);
                return divider;
            }

            BoxView SilverLine(int row, Thickness margin)
            {
                var line = new BoxView
                {
                    BackgroundColor = Color.Silver,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Margin = margin
                };
                Grid.SetRow(line, row);
                return line;
            }

            StackLayout ItemsStack()
            {
                var stack = new StackLayout
                {
                    Spacing = 0,
                    Padding = new Thickness(0),
                    Margin = new Thickness(0, 10, 0, 0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Vertical
                };
                Grid.SetRow(stack, 2);
                return stack;
            }

            Grid Section(int row, Thickness margin, string titleKey, StackLayout items)
            {
                var grid = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0),
                    Margin = margin,
                    RowSpacing = 5,
                    BackgroundColor = Color.Transparent,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = 0.5 },
                        new RowDefinition { Height = GridLength.Auto }
                    }
                };
                Grid.SetRow(grid, row);

                var title = new CustomLabel
                {
                    Text = Translate(titleKey),
                    TextColor = brandBlue,
                    FontSize = 16,
                    FontFamily = "OpenSans-SemiBold",
                    FontExtension = ".ttf",
                    HorizontalTextAlignment = TextAlignment.Start,
                    Margin = new Thickness(5, 0, 5, 0)
                };
                Grid.SetRow(title, 0);

                grid.Children.Add(title);
                grid.Children.Add(SilverLine(1, new Thickness(5, 0, 5, 0)));
                grid.Children.Add(items);
                return grid;
            }

            CustomLabel TotalsLabel(int row, int column, TextAlignment alignment)
            {
                var label = new CustomLabel
                {
                    TextColor = brandBlue,
                    FontSize = 16,
                    FontFamily = "OpenSans-SemiBold",
                    FontExtension = ".ttf",
                    HorizontalTextAlignment = alignment
                };
                Grid.SetRow(label, row);
                Grid.SetColumn(label, column);
                return label;
            }

            SfButton ChatButton(double y)
            {
                var button = new SfButton
                {
                    BackgroundColor = brandBlue,
                    CornerRadius = new Thickness(100),
                    HasShadow = true,
                    TextColor = Color.White,
                    ShowIcon = true,
                    Content = new Image
                    {
                        Source = "ChatFAB2.jpg",
                        HeightRequest = 25,
                        WidthRequest = 25,
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center,
                        BackgroundColor = Color.Transparent
                    }
                };
                AbsoluteLayout.SetLayoutFlags(button, AbsoluteLayoutFlags.PositionProportional);
                AbsoluteLayout.SetLayoutBounds(button, new Rectangle(0.95, y, 45, 45));
                button.Clicked += OpenWebView_Handler;
                button.Opacity = 0.5;
                return button;
            }

            BackgroundColor = Color.White;

            // Title bar
            var titleView = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new OnPlatform<Thickness>
                {
                    iOS = new Thickness(50, 0, 0, 0),
                    Android = new Thickness(30, 0, 0, 0)
                }
            };
            titleView.Children.Add(new CustomLabel
            {
                Text = Translate("AccountBalance"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontFamily = "OpenSans-SemiBold",
                FontSize = 17,
                TextColor = Color.White
            });

            CloseImage = new SvgCachedImage
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 18,
                Margin = new Thickness(0, 0, 10, 0)
            };
            var closeTap = new TapGestureRecognizer();
            closeTap.Tapped += Handle_CloseTapped;
            CloseImage.GestureRecognizers.Add(closeTap);
            titleView.Children.Add(CloseImage);

            NavigationPage.SetTitleView(this, titleView);

            // Guest information header
            LabelNumber = InfoValue();
            LabelName = InfoValue();
            LabelBalance = InfoValue();

            var infoGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(0),
                RowSpacing = 0,
                BackgroundColor = brandBlue,
                RowDefinitions =
                {
                    new RowDefinition { Height = 80 },
                    new RowDefinition { Height = 1 },
                    new RowDefinition { Height = 80 },
                    new RowDefinition { Height = 1 },
                    new RowDefinition { Height = 80 },
                    new RowDefinition { Height = 1 }
                }
            };
            infoGrid.Children.Add(InfoBlock(0, InfoCaption(Translate("AccountBalanceRoomNumber")), LabelNumber));
            infoGrid.Children.Add(InfoDivider(1));
            infoGrid.Children.Add(InfoBlock(2, InfoCaption(Translate("Name")), LabelName));
            infoGrid.Children.Add(InfoDivider(3));
            infoGrid.Children.Add(InfoBlock(4, InfoCaption("Balance"), LabelBalance));

            StackInfo = new StackLayout
            {
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(0),
                Spacing = 5,
                Orientation = StackOrientation.Vertical
            };
            Grid.SetRow(StackInfo, 0);
            StackInfo.Children.Add(infoGrid);

            // Charges
            RoomRentalStack = ItemsStack();
            FoodAndBeveragesStack = ItemsStack();
            OthersStack = ItemsStack();

            // Totals
            var paymentsCaption = TotalsLabel(0, 0, TextAlignment.Start);
            paymentsCaption.Text = Translate("Payments");
            var balanceCaption = TotalsLabel(1, 0, TextAlignment.Start);
            balanceCaption.Text = "Balance";
            PaymentsTotal = TotalsLabel(0, 1, TextAlignment.End);
            BalanceTotal = TotalsLabel(1, 1, TextAlignment.End);

            var totalsGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(5, 10, 5, 0),
                Margin = new Thickness(0),
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            Grid.SetRow(totalsGrid, 5);
            totalsGrid.Children.Add(paymentsCaption);
            totalsGrid.Children.Add(balanceCaption);
            totalsGrid.Children.Add(PaymentsTotal);
            totalsGrid.Children.Add(BalanceTotal);

            // Currency note
            var asterisk = new CustomLabel
            {
                Text = "* ",
                FontSize = 14,
                FontFamily = "OpenSans-Regular",
                TextColor = Color.FromHex("#B79F6B"),
                HorizontalTextAlignment = TextAlignment.End,
                FontExtension = ".ttf"
            };
            Grid.SetColumn(asterisk, 0);

            CurrencyLabel = new CustomLabel
            {
                TextColor = Color.Black,
                FontSize = 14,
                FontFamily = "OpenSans-Regular",
                FontExtension = ".ttf",
                HorizontalTextAlignment = TextAlignment.Start
            };
            Grid.SetColumn(CurrencyLabel, 1);

            var currencyGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            Grid.SetRow(currencyGrid, 6);
            currencyGrid.Children.Add(asterisk);
            currencyGrid.Children.Add(CurrencyLabel);

            var contentGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(20, 15, 20, 25),
                RowSpacing = 10,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = 0.5 },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            contentGrid.Children.Add(StackInfo);
            contentGrid.Children.Add(Section(1, new Thickness(0, 10, 0, 0), "RoomRental", RoomRentalStack));
            contentGrid.Children.Add(Section(2, new Thickness(0), "FoodAndBeverage", FoodAndBeveragesStack));
            contentGrid.Children.Add(Section(3, new Thickness(0, 0, 0, 10), "OtherCharges", OthersStack));
            contentGrid.Children.Add(SilverLine(4, new Thickness(5, 0, 5, 0)));
            contentGrid.Children.Add(totalsGrid);
            contentGrid.Children.Add(currencyGrid);

            var scrollView = new ScrollView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0),
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                Content = contentGrid
            };
            Grid.SetRow(scrollView, 0);

            // Loading overlay
            StackShadow = new StackLayout
            {
                IsVisible = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0),
                BackgroundColor = Color.Black,
                Opacity = 0.5
            };
            Grid.SetRow(StackShadow, 0);
            Grid.SetRowSpan(StackShadow, 2);

            Indicator = new ActivityIndicator
            {
                Color = Color.White,
                IsRunning = true,
                IsVisible = false,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(Indicator, 0);

            var mainGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0,
                Padding = new Thickness(0),
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = 0.5 }
                }
            };
            AbsoluteLayout.SetLayoutBounds(mainGrid, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(mainGrid, AbsoluteLayoutFlags.All);
            mainGrid.Children.Add(scrollView);
            mainGrid.Children.Add(StackShadow);
            mainGrid.Children.Add(Indicator);
            var bottomLine = new BoxView
            {
                BackgroundColor = Color.Silver,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(bottomLine, 1);
            mainGrid.Children.Add(bottomLine);

            // Chat button
            FABiOS = ChatButton(0.864);
            FABAndroid = ChatButton(0.856);
            var chatButton = new OnPlatform<View>
            {
                iOS = FABiOS,
                Android = FABAndroid
            };

            var rootLayout = new AbsoluteLayout();
            rootLayout.Children.Add(mainGrid);
            rootLayout.Children.Add(chatButton);

            Content = rootLayout;
        }
    }
}
