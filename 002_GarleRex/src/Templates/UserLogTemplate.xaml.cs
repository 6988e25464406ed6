/*
 * Shows one UserLog and, when tapped, opens its recorded GPS position as a map search in the
 * system browser. The log arrives through a bindable property, and the tap handler reads its
 * location JSON.
 */
using Valbevex.Domain;
using Newtonsoft.Json;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarleRex.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserLogTemplate : ContentView
    {
        public UserLog UserLog
        {
            get { return (UserLog)GetValue(UserLogProperty); }
            set { SetValue(UserLogProperty, value); }
        }

        /// <summary>
        /// OneTime mode takes the bound value once, so later changes at the source do not update
        /// this view.
        /// </summary>
        public static readonly BindableProperty UserLogProperty = BindableProperty.Create(
                            propertyName: "UserLog",
                            returnType: typeof(UserLog),
                            declaringType: typeof(UserLogTemplate),
                            defaultValue: default(UserLog),
                            defaultBindingMode: BindingMode.OneTime);

        public UserLogTemplate()
        {
            InitializeComponent();
        }

        private async void OnTapGestureRecognizerTapped(object sender, EventArgs args)
        {
            // A missing log or blank location JSON means there is nothing to open.
            if (string.IsNullOrWhiteSpace(UserLog?.GpsLocationJson)) return;

            var gps = JsonConvert.DeserializeObject<Valbevex.Domain.GpsLocation>(UserLog.GpsLocationJson);

            // Invariant formatting keeps the decimal point as '.', so a latitude of 48.85 never
            // becomes 48,85 in the query.
            if (gps != null)
                await Browser.OpenAsync(FormattableString.Invariant($"https://www.google.com/maps/search/?api=1&query={gps.Latitude},{gps.Longitude}"));
        }

        private void Play_Clicked(object sender, EventArgs e)
        {

        }
    }
}
