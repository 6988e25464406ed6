/*
 * Sets up the application: it builds every shared style, converter and platform-specific size in
 * code, registers services, applies the light or dark colour dictionary, and starts navigation.
 * Styles reference colours through DynamicResource keys, and SetTheme supplies those keys by
 * swapping the merged dictionary. SetTheme runs at startup and again on each OS theme change.
 * OnStart sets the UI culture and starts App Center.
 */
using GarleRex.Boostrap;
using GarleRex.Controls;
using GarleRex.Converters;
using GarleRex.Services;
using GarleRex.Themes;
using GarleRex.Views;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Plugin.Multilingual;
using System;
using Xamarin.Forms;
using DynamicResource = Xamarin.Forms.Internals.DynamicResource;

namespace GarleRex
{
    /// <summary>
    /// Class App.
    /// Implements the <see cref="Xamarin.Forms.Application" />
    /// </summary>
    /// <seealso cref="Xamarin.Forms.Application" />
    public partial class App : Xamarin.Forms.Application
    {
        #region Constructor

        public App()
        {
            InitializeComponent();
            #region Inject Services

            // Services are registered before navigation starts, so anything resolved from that
            // point on finds them.
            AppContainer.RegisterDependencies();

            #endregion

            // SetTheme must follow InitializeComponent, because assigning a new Resources
            // dictionary would drop any merged theme added before it.
            SetTheme(RequestedTheme);
            RequestedThemeChanged += OnRequestedThemeChanged;

            // The root page of your application: login, the offline notice or the main tabs. The
            // API base URL comes from the settings (App.config).
            _ = AppContainer.Resolve<INavigationService>().InitializeAsync();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Each read resolves the settings service again, so the value tracks whatever was last
        /// stored.
        /// </summary>
        public static Guid UserOid => AppContainer.Resolve<ISettingsService>().GetUserOid();

        public static bool UserIsPro { get; set; }

        public static bool UserHasWellnessCheck { get; set; }

        public static void ClearUserOid()
        {
            // Guid.Empty is the stored value that stands for no user.
            AppContainer.Resolve<ISettingsService>().SetUserOid(Guid.Empty);
        }

        #endregion

        #region Resources

        /// <summary>
        /// The OnPlatform casts pick the running platform's value once, when the style is built.
        /// For example, ValidationErrorLabelStyle gets 14 on Android and 16 on iOS.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();

            var colorTheme = new ResourceDictionary();
            colorTheme.SetAndLoadSource(new Uri("Themes/LightTheme.xaml;assembly=GarleRex", UriKind.RelativeOrAbsolute),
                                        "Themes/LightTheme.xaml", typeof(App).Assembly, null);
            resources.Add("ColorTheme", colorTheme);
            resources.Add("FalseValue", false);
            resources.Add("TrueValue", true);

            var fontSizeSmall = new OnPlatform<double> { iOS = 16d, Android = 14d };
            resources.Add("FontSizeSmall", fontSizeSmall);
            var fontSizeMedium = new OnPlatform<double> { iOS = 20d, Android = 18d };
            resources.Add("FontSizeMedium", fontSizeMedium);
            var fontSizeLarger = new OnPlatform<double> { iOS = 24d, Android = 22d };
            resources.Add("FontSizeLarger", fontSizeLarger);

            var labelStyle = new Style(typeof(Label));
            labelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 20d });
            labelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("ColorPrimary") });
            resources.Add(labelStyle);

            var validationErrorLabelStyle = new Style(typeof(Label));
            validationErrorLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("ColorError") });
            validationErrorLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = (double)fontSizeSmall });
            resources.Add("ValidationErrorLabelStyle", validationErrorLabelStyle);

            var listHeader = new Style(typeof(Frame));
            listHeader.Setters.Add(new Setter { Property = Frame.CornerRadiusProperty, Value = 0f });
            listHeader.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = new DynamicResource("ColorHeaderGrey") });
            listHeader.Setters.Add(new Setter { Property = Layout.PaddingProperty, Value = new Thickness(10d, 12d) });
            resources.Add("ListHeader", listHeader);

            var entryHeaderLabelFontSize = new OnPlatform<double> { iOS = 20d, Android = 16d };
            resources.Add("FontSizeLEntryHeaderLabel", entryHeaderLabelFontSize);
            var entryHeaderLabelMargin = new OnPlatform<Thickness>
            {
                iOS = new Thickness(3d, 10d, 3d, 0d),
                Android = new Thickness(3d, 0d)
            };
            resources.Add("EntryHeaderLabelMargin", entryHeaderLabelMargin);

            var entryHeaderLabelStyle = new Style(typeof(Label));
            entryHeaderLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = (double)entryHeaderLabelFontSize });
            entryHeaderLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("ColorPrimary") });
            entryHeaderLabelStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start });
            entryHeaderLabelStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = (Thickness)entryHeaderLabelMargin });
            resources.Add("EntryHeaderLabelStyle", entryHeaderLabelStyle);

            var menuUserName = new Style(typeof(Label));
            menuUserName.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 16d });
            menuUserName.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("ColorGreyText") });
            resources.Add("MenuUserName", menuUserName);

            var menuItemLabel = new Style(typeof(Label));
            menuItemLabel.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 16d });
            resources.Add("MenuItemLabel", menuItemLabel);

            var noHistoryLabel = new Style(typeof(Label));
            noHistoryLabel.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 14d });
            noHistoryLabel.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("ColorGreyText") });
            resources.Add("NoHistoryLabel", noHistoryLabel);

            var internetRequiredLabel = new Style(typeof(Label));
            internetRequiredLabel.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = (double)fontSizeLarger });
            internetRequiredLabel.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("ColorWarning") });
            resources.Add("InternetRequiredLabel", internetRequiredLabel);

            var simpleEntryStyle = new Style(typeof(Entry));
            simpleEntryStyle.Setters.Add(new Setter { Property = Entry.TextColorProperty, Value = new DynamicResource("ColorTextDark") });
            simpleEntryStyle.Setters.Add(new Setter { Property = Entry.PlaceholderColorProperty, Value = new DynamicResource("ColorGreyText") });
            resources.Add("SimpleEntryStyle", simpleEntryStyle);

            var entryStyle = new Style(typeof(Entry));
            entryStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0d) });
            entryStyle.Setters.Add(new Setter { Property = Entry.FontSizeProperty, Value = (double)entryHeaderLabelFontSize });
            entryStyle.Setters.Add(new Setter { Property = Entry.TextColorProperty, Value = new DynamicResource("ColorTextDark") });
            entryStyle.Setters.Add(new Setter { Property = Entry.PlaceholderColorProperty, Value = new DynamicResource("ColorGreyText") });
            resources.Add("EntryStyle", entryStyle);

            var simplePickerStyle = new Style(typeof(Picker));
            simplePickerStyle.Setters.Add(new Setter { Property = Picker.TextColorProperty, Value = new DynamicResource("ColorTextDark") });
            resources.Add("SimplePickerStyle", simplePickerStyle);

            var pickerStyle = new Style(typeof(Picker));
            pickerStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0d) });
            pickerStyle.Setters.Add(new Setter { Property = Picker.FontSizeProperty, Value = (double)entryHeaderLabelFontSize });
            pickerStyle.Setters.Add(new Setter { Property = Picker.TextColorProperty, Value = new DynamicResource("ColorTextDark") });
            resources.Add("PickerStyle", pickerStyle);

            var navigationPageStyle = new Style(typeof(NavigationPage));
            navigationPageStyle.Setters.Add(new Setter { Property = NavigationPage.BarBackgroundColorProperty, Value = new DynamicResource("ColorBarBackground") });
            navigationPageStyle.Setters.Add(new Setter { Property = NavigationPage.BarTextColorProperty, Value = new DynamicResource("ColorText") });
            resources.Add(navigationPageStyle);

            var activityIndicatorStyle = new Style(typeof(ActivityIndicator));
            activityIndicatorStyle.Setters.Add(new Setter { Property = ActivityIndicator.ColorProperty, Value = new DynamicResource("ColorPrimary") });
            resources.Add(activityIndicatorStyle);

            var valbevexNavigationPageStyle = new Style(typeof(ValbevexNavigationPage));
            valbevexNavigationPageStyle.Setters.Add(new Setter { Property = NavigationPage.BarBackgroundColorProperty, Value = new DynamicResource("ColorBarBackground") });
            valbevexNavigationPageStyle.Setters.Add(new Setter { Property = NavigationPage.BarTextColorProperty, Value = new DynamicResource("ColorText") });
            resources.Add(valbevexNavigationPageStyle);

            var buttonBorderRadiusSize = new OnPlatform<int> { iOS = 28, Android = 50 };
            resources.Add("myButonBorderRadiusSize", buttonBorderRadiusSize);
            var buttonFontSize = new OnPlatform<double> { iOS = 22d, Android = 20d };
            resources.Add("ButtonFontSize", buttonFontSize);

            var buttonStyle = new Style(typeof(Button));
            buttonStyle.Setters.Add(new Setter { Property = Button.FontSizeProperty, Value = (double)buttonFontSize });
            buttonStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = new DynamicResource("ColorPrimary") });
            buttonStyle.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = new DynamicResource("ColorText") });
            buttonStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            buttonStyle.Setters.Add(new Setter { Property = Button.PaddingProperty, Value = new Thickness(5d, 10d) });
            buttonStyle.Setters.Add(new Setter { Property = Button.BorderRadiusProperty, Value = (int)buttonBorderRadiusSize });
            resources.Add(buttonStyle);

            var slimButton = new Style(typeof(Button));
            slimButton.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = new DynamicResource("ColorPrimary") });
            slimButton.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = new DynamicResource("ColorText") });
            slimButton.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            slimButton.Setters.Add(new Setter { Property = Button.PaddingProperty, Value = new Thickness(5d, 10d) });
            slimButton.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 55d });
            slimButton.Setters.Add(new Setter { Property = Button.CornerRadiusProperty, Value = (int)buttonBorderRadiusSize });
            resources.Add("SlimButton", slimButton);

            var inverseButton = new Style(typeof(Button)) { BasedOn = slimButton };
            inverseButton.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
            inverseButton.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = new DynamicResource("ColorPrimary") });
            inverseButton.Setters.Add(new Setter { Property = Button.BorderColorProperty, Value = new DynamicResource("ColorPrimary") });
            inverseButton.Setters.Add(new Setter { Property = Button.BorderWidthProperty, Value = 2d });
            resources.Add("InverseButton", inverseButton);

            var inverseButtonUpdatable = new Style(typeof(UpdatableButton)) { BasedOn = inverseButton };
            inverseButtonUpdatable.Setters.Add(new Setter { Property = Button.FontSizeProperty, Value = (double)buttonFontSize });
            inverseButtonUpdatable.Setters.Add(new Setter { Property = Button.BorderRadiusProperty, Value = (int)buttonBorderRadiusSize });
            resources.Add("InverseButtonUpdatable", inverseButtonUpdatable);

            var circleStatusFontSize = new OnPlatform<double> { iOS = 16d, Android = 11d };
            resources.Add("CircleStatusFontSize", circleStatusFontSize);

            var circleStatus = new Style(typeof(Label));
            circleStatus.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = (double)circleStatusFontSize });
            circleStatus.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
            resources.Add("CircleStatus", circleStatus);

            resources.Add("FontAwesomeSolid", new OnPlatform<string> { iOS = "FontAwesome5Free-Solid", Android = "FontAwesome5Solid.otf#Solid" });
            resources.Add("FontAwesomeRegular", new OnPlatform<string> { iOS = "FontAwesome5Free-Regular", Android = "FontAwesome5Regular.otf#Regular" });
            resources.Add("FontAwesomeBrands", new OnPlatform<string> { iOS = "FontAwesome5Free-Brands", Android = "FontAwesome5Brands.otf#Brands" });

            resources.Add("LocalMenuIconConverter", new MenuIconConverter());
            resources.Add("InverseBoolConverter", new InverseBoolConverter());
            resources.Add("NoItemsConverter", new NoItemsConverter());
            resources.Add("UserFullNameConverter", new UserFullNameConverter());
            resources.Add("StringToBoolConverter", new StringToBoolConverter());
            resources.Add("CircleStatusColorConverter", new CircleStatusColorConverter());
            resources.Add("UtcDateToStringConverter", new UtcDateToStringConverter());

            Resources = resources;
        }

        #endregion

        #region Event

        protected override void OnStart()
        {
            CrossMultilingual.Current.CurrentCultureInfo = System.Globalization.CultureInfo.CurrentCulture;
            // Both platform keys go into one prefixed string, and only the Analytics and Crashes
            // services are started.
            AppCenter.Start($"android={GarleRex.Constants.AppCenterKeys.X_ANDROID_APP_CENTER_KEY};" +
                              $"ios={GarleRex.Constants.AppCenterKeys.X_IOS_APP_CENTER_KEY};",
                              typeof(Analytics), typeof(Crashes));
        }

        private void OnRequestedThemeChanged(object sender, AppThemeChangedEventArgs e)
        {
            // Re-merging the theme lets DynamicResource setters pick up the new colours on pages
            // already shown.
            SetTheme(e.RequestedTheme);
        }

        /// <summary>
        /// Merges the dark colours for the dark theme and the light ones otherwise, so the
        /// DynamicResource colour keys resolve.
        /// </summary>
        public void SetTheme(OSAppTheme theme)
        {
            Resources.MergedDictionaries.Clear();
            Resources.MergedDictionaries.Add(theme == OSAppTheme.Dark ? new DarkTheme() : new LightTheme());
        }
        #endregion

    }
}
