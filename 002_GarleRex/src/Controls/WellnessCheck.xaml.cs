using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GarleRex.Controls.Base;
using GarleRex.Helpers;

namespace GarleRex.Controls
{
    public partial class WellnessCheck : ExtendedContentView
    {
        public WellnessCheck() => InitializeComponent();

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
            var reportTimeBinding = BindToThis("CurrentReporTime", (IValueConverter)GetAppResource("UtcDateToStringConverter"));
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
        /// Source is the control itself, so these paths resolve against its own properties and
        /// ignore the inherited BindingContext.
        /// </summary>
        private Binding BindToThis(string path, IValueConverter converter = null) =>
            new Binding(path, converter: converter, source: this);

        private TapGestureRecognizer CreateTap(string commandPath)
        {
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, BindToThis(commandPath));
            return tap;
        }

        private static string Translate(string key) =>
            (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);

        /// <summary>
        /// The resource indexer throws when the key is absent, so every key used here must exist in
        /// the application resources before construction.
        /// </summary>
        private static object GetAppResource(string key) => Application.Current.Resources[key];
    }
}
