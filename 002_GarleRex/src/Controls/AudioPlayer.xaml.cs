/*
 * A content view that plays a user's audio media when its local play command runs, using the user
 * log bound to it. The media service is fetched from the app container on first use, and IsBusy is
 * set while playback is awaited. Playback starts only when the bound log has both a user id and a
 * media id.
 */
using System;
using System.IO;
using System.Windows.Input;
using Valbevex.Domain;
using Acr.UserDialogs;
using GarleRex.Boostrap;
using GarleRex.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarleRex.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AudioPlayer : ContentView
	{
		private IMediaService _mediaService;
		public AudioPlayer()
		{
			InitializeComponent();
		}

		public IMediaService MediaService
        {
            get
            {
                // The resolved service is cached, so the container is asked again only while the
                // field is still null.
                if (this._mediaService == null)
                    this._mediaService = AppContainer.Resolve<IMediaService>();
                return this._mediaService;
            }
        }

		public UserLog UserLog
		{
			get { return (UserLog)GetValue(UserLogProperty); }
			set { SetValue(UserLogProperty, value); }
		}

		public static readonly BindableProperty UserLogProperty = BindableProperty.Create(
			"UserLog", typeof(UserLog), typeof(AudioPlayer), null, propertyChanged: null);

		public bool IsBusy
        {
			get { return (bool)GetValue(IsBusyProperty); }
			set
			{
				SetValue(IsBusyProperty, value);
				// This call raises a change notification even when the value is unchanged.
				OnPropertyChanged("IsBusy");
			}
		}

		public static readonly BindableProperty IsBusyProperty = BindableProperty.Create(
			nameof(IsBusy), typeof(bool), typeof(AudioPlayer), false, propertyChanged: null);

		/// <summary>
		/// Each read builds a new Command that wraps OnPlayCommand and has no can-execute check.
		/// </summary>
		public ICommand LocalPlayCommand => new Command(this.OnPlayCommand);

		async private void OnPlayCommand()
        {
			if(this.UserLog != null && this.UserLog.UserOid != null && this.UserLog.MediaId != null)
			{
				this.IsBusy = true;
				try
				{
					// MediaId is nullable, and .Value is read only after the null check above.
					await this.MediaService.PlayAudioMediaAsync(this.UserLog.UserOid, this.UserLog.MediaId.Value);
				}
				finally
				{
					// Reset even when playing throws, so the play label shows again for a retry.
					this.IsBusy = false;
				}
			}
        }
    }
}
