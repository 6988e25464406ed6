using System;
using System.Windows.Input;
using Valbevex.Domain;
using Valbevex.Domain.Models;
using Xamarin.Forms;
using GarleRex.Controls.Base;
using GarleRex.Helpers;

namespace GarleRex.Controls
{
    public partial class WellnessCheck : ExtendedContentView
    {
        /// <summary>
        /// Assigning a new user-details object runs UserDetailsDtoChanged, the only place the
        /// derived properties below raise change notifications. Changing the existing object's
        /// wellness check in place raises nothing, so the view keeps the values from the last
        /// assignment.
        /// </summary>
        public static readonly BindableProperty UserDetailsDtoProperty =
            BindableProperty.Create(nameof(UserDetailsDto), typeof(UserDetailsDto), typeof(WellnessCheck), null, defaultBindingMode: BindingMode.TwoWay, propertyChanged: UserDetailsDtoChanged);

        /// <summary>
        /// The command properties are bound by path from the buttons and tap recognizers built in
        /// InitializeComponent, so a command assigned after construction still reaches them.
        /// </summary>
        public static readonly BindableProperty ReportOkCommandProperty =
            BindableProperty.Create(nameof(ReportOkCommand), typeof(ICommand), typeof(WellnessCheck), null, defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty CantReportCommandProperty =
            BindableProperty.Create(nameof(CantReportCommand), typeof(ICommand), typeof(WellnessCheck), null, defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty ConfigureCommandProperty =
            BindableProperty.Create(nameof(ConfigureCommand), typeof(ICommand), typeof(WellnessCheck), null, defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty PauseSettingsCommandProperty =
            BindableProperty.Create(nameof(PauseSettingsCommand), typeof(ICommand), typeof(WellnessCheck), null, defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Builds the whole visual tree in code instead of loading markup.
        /// </summary>
        public WellnessCheck() => InitializeComponent();

        #region Properties

        public UserDetailsDto UserDetailsDto { get => (UserDetailsDto)GetValue(UserDetailsDtoProperty); set => SetValue(UserDetailsDtoProperty, value); }
        public ICommand ReportOkCommand { get => (ICommand)GetValue(ReportOkCommandProperty); set => SetValue(ReportOkCommandProperty, value); }
        public ICommand CantReportCommand { get => (ICommand)GetValue(CantReportCommandProperty); set => SetValue(CantReportCommandProperty, value); }
        public ICommand ConfigureCommand { get => (ICommand)GetValue(ConfigureCommandProperty); set => SetValue(ConfigureCommandProperty, value); }
        public ICommand PauseSettingsCommand { get => (ICommand)GetValue(PauseSettingsCommandProperty); set => SetValue(PauseSettingsCommandProperty, value); }

        /// <summary>
        /// The state below is read at the moment the user details arrive. A check-in already
        /// reported cannot be reported again.
        /// </summary>
        private UserWellnessCheck Check => UserDetailsDto?.WellnessCheck;
        public bool HasWellnessCheck => Check != null;
        /// <summary>
        /// Time-based values read the clock only when a binding evaluates them, so the shown state
        /// refreshes only when new details are assigned.
        /// </summary>
        public bool IsPaused => Check.IsPaused(DateTime.UtcNow);
        public DateTime? CurrentReportTime => Check?.CurrentReportTime;
        public bool IsOverdueToReport => Check.IsOverdueToReport(DateTime.UtcNow);
        public bool CanReport => Check.CanReport(DateTime.UtcNow) && !Check.HasUserReported();
        /// <summary>
        /// With no report time, the view shows the configure button instead of the icon and
        /// come-back-later text.
        /// </summary>
        public bool IsConfigured => CurrentReportTime.HasValue;
        /// <summary>
        /// Overdue outranks reportable, so a check that is both shows red. Green needs reportable
        /// and not overdue, and anything else is grey.
        /// </summary>
        public Color ReportColor => (Color)GetAppResource(IsOverdueToReport ? "ColorReportRed" : CanReport ? "ColorReportGreen" : "ColorReportGray");

        private static void UserDetailsDtoChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (WellnessCheck)bindable;
            // This list must name every derived property that a binding reads. A property left out
            // keeps its old value on screen after new details arrive.
            foreach (var name in new[] { nameof(HasWellnessCheck), nameof(IsPaused), nameof(CurrentReportTime), nameof(IsOverdueToReport), nameof(CanReport), nameof(IsConfigured), nameof(ReportColor) })
            {
                control.OnPropertyChanged(name);
            }
        }

        #endregion

        /// <summary>
        /// The grid hides when there is no check. The paused and active blocks exclude each other
        /// through the inverse converter on IsPaused. Inside the active block, the report and
        /// can't-report sections swap on CanReport.
        /// </summary>
        private void InitializeComponent()
        {
            Resources = new ResourceDictionary
            {
                {
                    "NextWellnessCheckStyle", new Style(typeof(Label))
                    {
                        Setters =
                        {
                            new Setter { Property = Label.TextColorProperty, Value = new Xamarin.Forms.Internals.DynamicResource("ColorGreyText") },
                            new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center }
                        }
                    }
                },
                {
                    "WellnessCheckDetailsStyle", new Style(typeof(Label))
                    {
                        Setters =
                        {
                            new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center },
                            new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.WordWrap },
                            new Setter { Property = Label.TextColorProperty, Value = BindToThis("ReportColor") }
                        }
                    }
                },
                {
                    "WellnessCheckIconStyle", new Style(typeof(Label))
                    {
                        Setters =
                        {
                            new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center },
                            new Setter { Property = Label.TextProperty, Value = "\uF058" },
                            new Setter { Property = Label.FontFamilyProperty, Value = GetAppResource("FontAwesomeSolid") },
                            new Setter { Property = Label.FontSizeProperty, Value = 80d },
                            new Setter { Property = Label.TextColorProperty, Value = BindToThis("ReportColor") }
                        }
                    }
                }
            };

            var inverseBoolConverter = (IValueConverter)GetAppResource("InverseBoolConverter");

            var grid = new Grid();
            grid.SetBinding(IsVisibleProperty, BindToThis("HasWellnessCheck"));
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var mainLayout = new StackLayout { Spacing = 0 };

            mainLayout.Children.Add(new Label
            {
                Text = Translate("NextWellnessCheck"),
                Style = (Style)Resources["NextWellnessCheckStyle"]
            });

            var pausedLayout = new StackLayout { Spacing = 0 };
            pausedLayout.SetBinding(IsVisibleProperty, BindToThis("IsPaused"));
            pausedLayout.Children.Add(new Label
            {
                Text = Translate("CurrentlyPaused"),
                Style = (Style)Resources["WellnessCheckDetailsStyle"]
            });
            var pauseSettingsButton = new Button
            {
                Style = (Style)GetAppResource("SlimButton"),
                Text = Translate("ButtonPauseSettings"),
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 10),
                Padding = new Thickness(20, 10)
            };
            pauseSettingsButton.SetBinding(Button.CommandProperty, BindToThis("PauseSettingsCommand"));
            pausedLayout.Children.Add(pauseSettingsButton);
            mainLayout.Children.Add(pausedLayout);

            var activeLayout = new StackLayout { Spacing = 0 };
            activeLayout.SetBinding(IsVisibleProperty, BindToThis("IsPaused", inverseBoolConverter));

            var reportTimeLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            var reportTimeLabel = new Label { Style = (Style)Resources["WellnessCheckDetailsStyle"] };
            var reportTimeBinding = BindToThis("CurrentReportTime", (IValueConverter)GetAppResource("UtcDateToStringConverter"));
            reportTimeBinding.TargetNullValue = Translate("NotConfigured");
            reportTimeLabel.SetBinding(Label.TextProperty, reportTimeBinding);
            reportTimeLayout.Children.Add(reportTimeLabel);

            var overdueLabel = new Label { Style = (Style)Resources["WellnessCheckDetailsStyle"] };
            overdueLabel.SetBinding(IsVisibleProperty, BindToThis("IsOverdueToReport"));
            var overdueText = new FormattedString();
            overdueText.Spans.Add(new Span { Text = " (" });
            overdueText.Spans.Add(new Span { Text = Translate("Overdue") });
            overdueText.Spans.Add(new Span { Text = ")" });
            overdueLabel.FormattedText = overdueText;
            reportTimeLayout.Children.Add(overdueLabel);
            activeLayout.Children.Add(reportTimeLayout);

            var cantReportLayout = new StackLayout { Spacing = 0 };
            cantReportLayout.SetBinding(IsVisibleProperty, BindToThis("CanReport", inverseBoolConverter));

            var cantReportIcon = new Label { Style = (Style)Resources["WellnessCheckIconStyle"] };
            cantReportIcon.SetBinding(IsVisibleProperty, BindToThis("IsConfigured"));
            cantReportIcon.GestureRecognizers.Add(CreateTap("CantReportCommand"));
            cantReportLayout.Children.Add(cantReportIcon);

            var comeBackLaterLabel = new Label
            {
                Text = Translate("ComeBackLater"),
                HorizontalTextAlignment = TextAlignment.Center
            };
            comeBackLaterLabel.SetBinding(Label.TextColorProperty, BindToThis("ReportColor"));
            comeBackLaterLabel.SetBinding(IsVisibleProperty, BindToThis("IsConfigured"));
            comeBackLaterLabel.GestureRecognizers.Add(CreateTap("CantReportCommand"));
            cantReportLayout.Children.Add(comeBackLaterLabel);

            var configureButton = new Button
            {
                Style = (Style)GetAppResource("SlimButton"),
                Text = Translate("ButtonConfigure"),
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 10),
                Padding = new Thickness(20, 10)
            };
            configureButton.SetBinding(Button.CommandProperty, BindToThis("ConfigureCommand"));
            configureButton.SetBinding(IsVisibleProperty, BindToThis("IsConfigured", inverseBoolConverter));
            cantReportLayout.Children.Add(configureButton);
            activeLayout.Children.Add(cantReportLayout);

            var reportLayout = new StackLayout { Spacing = 0 };
            reportLayout.SetBinding(IsVisibleProperty, BindToThis("CanReport"));

            var reportOkIcon = new Label { Style = (Style)Resources["WellnessCheckIconStyle"] };
            reportOkIcon.GestureRecognizers.Add(CreateTap("ReportOkCommand"));
            reportLayout.Children.Add(reportOkIcon);

            var reportOkLabel = new Label
            {
                Text = Translate("ReportOK"),
                HorizontalTextAlignment = TextAlignment.Center
            };
            reportOkLabel.SetBinding(Label.TextColorProperty, BindToThis("ReportColor"));
            reportOkLabel.GestureRecognizers.Add(CreateTap("ReportOkCommand"));
            reportLayout.Children.Add(reportOkLabel);
            activeLayout.Children.Add(reportLayout);

            mainLayout.Children.Add(activeLayout);
            grid.Children.Add(mainLayout);

            Content = grid;
        }

        /// <summary>
        /// Every binding takes this control as its source, so the surrounding BindingContext has no
        /// effect on them.
        /// </summary>
        private Binding BindToThis(string path, IValueConverter converter = null) =>
            new Binding(path, converter: converter, source: this);

        private TapGestureRecognizer CreateTap(string commandPath)
        {
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, BindToThis(commandPath));
            return tap;
        }

        /// <summary>
        /// Text is resolved once while the tree is built and assigned as a plain string.
        /// </summary>
        private static string Translate(string key) =>
            (string)new TranslateExtension { Text = key }.ProvideValue(null);

        /// <summary>
        /// The ResourceDictionary indexer throws when the key is missing from the application
        /// resources.
        /// </summary>
        private static object GetAppResource(string key) => Application.Current.Resources[key];
    }
}
