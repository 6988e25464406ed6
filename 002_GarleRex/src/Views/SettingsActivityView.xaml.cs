namespace GarleRex.Views
{
    using System.ComponentModel.DataAnnotations;

    using GarleRex.Helpers;
    using GarleRex.Models;
    using GarleRex.ViewModels;
    using GarleRex.Views.Base;

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    /// <summary>
    /// Representing a user interface for enabling the end-user to change the sys configuration settings.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsActivityView : ExtendedContentPage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsActivityView"/> class.
        /// </summary>
        public SettingsActivityView()
        {
            // Builds the controls from the compiled XAML; their IsBusy, validatable and command
            // bindings resolve against whatever BindingContext the page is given.
            this.InitializeComponent();
        }
    }
}
