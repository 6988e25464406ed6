namespace GarleRex.Controls
{
    using GarleRex.Controls.Base;
    using Valbevex.Domain.Models;
    using System.Windows.Input;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class WellnessCheck : ExtendedContentView
    {
        /// <summary>
        /// Defaults to two-way binding, so a value set inside the control flows back to the bound
        /// source. Every change to it runs UserDetailsDtoChanged.
        /// </summary>
        public static readonly BindableProperty UserDetailsDtoProperty =
            BindableProperty.Create(nameof(UserDetailsDto), typeof(UserDetailsDto), typeof(WellnessCheck), null, defaultBindingMode: BindingMode.TwoWay, propertyChanged: UserDetailsDtoChanged);

        /// <summary>
        /// The command properties have no change callback. They also default to two-way binding and
        /// stay null until bound.
        /// </summary>
        public static readonly BindableProperty ReportOkCommandProperty =
            BindableProperty.Create(nameof(ReportOkCommand), typeof(ICommand), typeof(WellnessCheck), null, defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty CantReportCommandProperty =
            BindableProperty.Create(nameof(CantReportCommand), typeof(ICommand), typeof(WellnessCheck), null, defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty ConfigureCommandProperty =
            BindableProperty.Create(nameof(ConfigureCommand), typeof(ICommand), typeof(WellnessCheck), null, defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty PauseSettingsCommandProperty =
            BindableProperty.Create(nameof(PauseSettingsCommand), typeof(ICommand), typeof(WellnessCheck), null, defaultBindingMode: BindingMode.TwoWay);
    }
}
