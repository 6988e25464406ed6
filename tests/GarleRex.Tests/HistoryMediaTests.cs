/*
 * Exercises the history list, media upload and playback, the about page's update check and the
 * Bluetooth button flow on a simulated phone. Data is seeded through the app's API client, a raw
 * HTTP post to the API's base address, or straight into the store. Results are read back from view
 * models and from the store. History rows are built from their template on the main thread, so a
 * test can inspect and tap the controls a user would see. Device effects such as opening a
 * browser, playing audio or opening the store are checked through the last recorded device action.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using GarleRex.Boostrap;
using GarleRex.Controls;
using GarleRex.Platform;
using GarleRex.Resources;
using GarleRex.Services;
using GarleRex.Templates;
using GarleRex.ViewModels;
using GarleRex.ViewModels.Base;
using GarleRex.Views;
using Plugin.BLE.Abstractions;
using Plugin.Media;
using Plugin.SimpleAudioPlayer;
using Tsunami.Essentials.Xamarin;
using Valbevex.Domain;
using Valbevex.Domain.Constants;
using Valbevex.Domain.Models;
using Valbevex.Domain.Parameters;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace GarleRex.Tests
{
    public class HistoryMediaTests
    {
        #region Helpers
        static async Task<T> OpenAsync<T>(Phone phone) where T : ViewModelBase
        {
            // Navigation runs on the main thread, and the helper then waits until the page with a
            // view model of type T is shown.
            await Phone.OnMainAsync(() => AppContainer.Resolve<INavigationService>().NavigateToAsync<T>());
            return await phone.ViewModelAsync<T>();
        }

        /// <summary>One history row as the list shows it.</summary>
        static Grid Row(UserLog log) => PhonePlatform.InvokeAsync(() => (Grid)new UserLogTemplate { UserLog = log }.Content).Result;

        static async Task<Guid> RecordAsync(Phone phone, byte[] sound)
        {
            using var http = new HttpClient();
            // The from query is URL-encoded, with %2B standing for a plus sign.
            var reply = await http.PostAsync($"{phone.Api.BaseUrl}/ivr/recording?from=%2B15145550123", new ByteArrayContent(sound));
            // A failing status throws here, before the body is parsed into a UserMediaDto whose Id
            // is returned.
            reply.EnsureSuccessStatusCode();
            return Newtonsoft.Json.JsonConvert.DeserializeObject<UserMediaDto>(await reply.Content.ReadAsStringAsync()).Id;
        }

        /// <summary>A silent 8 kHz 8-bit mono WAV of the given length.</summary>
        static byte[] Wav(int seconds)
        {
            // 8000 samples a second at one byte each, so 30 seconds is 240000 data bytes.
            var data = seconds * 8000;
            using var wav = new MemoryStream();
            using var w = new BinaryWriter(wav);
            // RIFF size is 36 plus the data, which is the file length minus 8. A 16-byte fmt chunk
            // follows with format 1, one channel, 8000 samples and 8000 bytes a second, block
            // align 1 and 8 bits per sample, then the data chunk. The header totals 44 bytes, so
            // Wav(30) returns 240044 bytes.
            w.Write("RIFF"u8); w.Write(36 + data); w.Write("WAVEfmt "u8); w.Write(16); w.Write((short)1); w.Write((short)1);
            w.Write(8000); w.Write(8000); w.Write((short)1); w.Write((short)8); w.Write("data"u8); w.Write(data); w.Write(new byte[data]);
            return wav.ToArray();
        }
        #endregion

        /// <summary>
        /// A timer and a help request made through the app's API client list newest first. The help
        /// request's location image opens a map search for its coordinates.
        /// </summary>
        [Fact]
        public async Task MyHistory_ListsTheTimerAndTheHelpRequestNewestFirst_AndTheLocationOpensTheMap()
        {
            await using var phone = await Phone.StartAsync();
            var oid = await phone.SignInAsync("hana@example.com", "Hana");
            var api = AppContainer.Resolve<IValbevexApiClientService>().GetClient();
            await api.StartActivityTimerAsync(oid, "en", new StartActivityTimerParameter { ActivityTimerDto = new ActivityTimerDto { Name = "Hike", Duration = 60 } });
            await api.HelpRequestAsync(oid, "en", new HelpRequestParameter { LocationDto = new LocationDto { Latitude = 48.85, Longitude = 2.35 } });

            var history = await OpenAsync<MyHistoryViewModel>(phone);
            await Phone.WaitAsync(() => history.UserLogs.Count == 2);
            // The store keeps logs oldest first, so its reversed details must match the list.
            Assert.Equal([UserLogCategory.HelpRequested, UserLogCategory.ActivityStarted], history.UserLogs.Select(l => l.Category));
            Assert.Equal(phone.Api.Store.Find(oid).Logs.Select(l => l.Details).Reverse(), history.UserLogs.Select(l => l.Details));

            // Row 0 is the help request, the entry sent with a location, so its image must be
            // visible.
            var location = Row(history.UserLogs[0]).Children.OfType<Image>().Single();
            Assert.True(location.IsVisible);
            // The tap goes through the image's own gesture recognizer on the main thread, as a
            // user's tap would.
            await PhonePlatform.InvokeAsync(() => location.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(location));
            await Phone.WaitAsync(() => DeviceActions.Last == "browser: https://www.google.com/maps/search/?api=1&query=48.85,2.35");
        }

        /// <summary>
        /// Starts with no logs to check the empty text. It then stores ten more logs than
        /// MaxPageSize, so the refresh has to read past the first page.
        /// </summary>
        [Fact]
        public async Task MyHistory_ReadsEveryPage_AndSaysSoWhenThereIsNone()
        {
            await using var phone = await Phone.StartAsync();
            var account = phone.Api.Store.Find(await phone.SignInAsync("paige@example.com", "Paige"));
            var history = await OpenAsync<MyHistoryViewModel>(phone);
            await Phone.WaitAsync(() => history.NoUserLogText == AppResources.NoHistory);
            Assert.Empty(history.UserLogs);

            for (int i = 1; i <= PagingParameter.MaxPageSize + 10; i++)
                phone.Api.Store.Log(account, UserLogCategory.ActivityStarted, $"Timer {i}");
            await Phone.TapAsync(history.RefreshCommand);
            // Waiting for IsRefreshing to clear as well ensures paging has stopped and the count
            // is final.
            await Phone.WaitAsync(() => history.UserLogs.Count == PagingParameter.MaxPageSize + 10 && !history.IsRefreshing);
            // Newest first: the last stored log, Timer MaxPageSize+10, must lead, and Timer 1 must
            // end the list.
            Assert.Equal(("Timer 260", "Timer 1"), (history.UserLogs.First().Details, history.UserLogs.Last().Details));
        }

        /// <summary>
        /// A picked text file is refused with a dialog and stores nothing. A picture picked from
        /// the gallery is stored with its name, content type and bytes, and the media viewer
        /// streams those same bytes back.
        /// </summary>
        [Fact]
        public async Task ProfilePhoto_ATextFileIsRefused_APictureFromTheGalleryIsUploadedAndShown()
        {
            await using var phone = await Phone.StartAsync();
            var oid = await phone.SignInAsync("pia@example.com", "Pia");
            var account = phone.Api.Store.Find(oid);
            var folder = Directory.CreateTempSubdirectory().FullName;
            var text = Path.Combine(folder, "notes.txt");
            var picture = Path.Combine(folder, "me.png");
            File.WriteAllText(text, "not a picture");
            // A few bytes in a file named as a picture; the stored copy is later compared byte for
            // byte against it.
            File.WriteAllBytes(picture, [0x89, 0x50, 0x4E, 0x47, 1, 2, 3]);
            var profile = await OpenAsync<CreateEditUserViewModel>(phone);

            async Task PickAsync(string file)
            {
                // MediaDevice.ImagePath decides which file the next pick returns.
                MediaDevice.ImagePath = file;
                // The photo button is hidden while the page is busy.
                await Phone.WaitAsync(() => !profile.IsBusy);
                await Phone.TapAsync(profile.ProfileImageCommand);
                // The photo button opens a source chooser, and its gallery option completes the
                // pick.
                await Phone.TapAsync((await phone.ViewModelAsync<SelectMediaSourceViewModel>()).UseGallerySourceCommand);
            }

            await PickAsync(text);
            // The text file gets the UnsupportedImage dialog, leaving no profile image id and no
            // stored media.
            Assert.Equal(AppResources.UnsupportedImage, (await Phone.AnswerAsync(true)).Message);
            Assert.Null(account.Profile.ProfileImageId);
            Assert.Empty(account.Media);

            await PickAsync(picture);
            // Waiting for the image id and for the profile page to return ensures the upload
            // finished before its record is read.
            await Phone.WaitAsync(() => account.Profile.ProfileImageId != null && phone.CurrentPage is CreateEditUserView);
            var photoId = account.Profile.ProfileImageId.Value;
            Assert.Equal(("me.png", "image/png"), (account.Media[photoId].FileName, account.Media[photoId].ContentType));
            Assert.Equal(File.ReadAllBytes(picture), account.Media[photoId].Bytes);

            // The viewer is built on the main thread and loads the photo through
            // IMediaViewerService by oid and media id.
            var viewer = await PhonePlatform.InvokeAsync(() => new MediaViewer { MediaService = AppContainer.Resolve<IMediaViewerService>(), Oid = oid, MediaId = photoId });
            await Phone.WaitAsync(() => ((Image)viewer.Content).Source != null);
            // The shown image's stream must hold exactly the uploaded bytes.
            using var shown = await ((IStreamImageSource)((Image)viewer.Content).Source).GetStreamAsync();
            using var bytes = new MemoryStream();
            await shown.CopyToAsync(bytes);
            Assert.Equal(File.ReadAllBytes(picture), bytes.ToArray());
        }

        /// <summary>
        /// Two recordings are posted and then a plain log is stored, so history shows three rows
        /// with the plain one newest.
        /// </summary>
        [Fact]
        public async Task Recording_PlaysOnTapStopsOnTheNextTap_AndEndsByItself()
        {
            await using var phone = await Phone.StartAsync("rita@example.com");
            var oid = await phone.SignInAsync("rita@example.com", "Rita");
            var account = phone.Api.Store.Find(oid);
            (account.Ivr.PhoneNumber, account.Ivr.IsVerified) = ("5145550123", true);
            var longId = await RecordAsync(phone, Wav(30));
            // 800 raw bytes with no header. The 0.1 seconds expected below equals 800 divided by
            // 8000.
            var shortId = await RecordAsync(phone, new byte[800]);
            phone.Api.Store.Log(account, UserLogCategory.ActivityEnded, "Hike ended");

            var history = await OpenAsync<MyHistoryViewModel>(phone);
            await Phone.WaitAsync(() => history.UserLogs.Count == 3);
            // Row 0 is the plain log, which has no media, so its player is hidden.
            Assert.False(Row(history.UserLogs[0]).Children.OfType<AudioPlayer>().Single().IsVisible);
            var player = Row(history.UserLogs.Single(l => l.MediaId == longId)).Children.OfType<AudioPlayer>().Single();
            Assert.True(player.IsVisible);
            var media = AppContainer.Resolve<IMediaService>();
            var speaker = CrossSimpleAudioPlayer.Current;

            // The first tap plays the long recording: it becomes the current media, the speaker
            // reports 30 seconds, and the device action names the whole 240044-byte file.
            await Phone.TapAsync(player.LocalPlayCommand);
            await Phone.WaitAsync(() => !player.IsBusy);
            Assert.Equal((longId, true, 30.0), (media.CurrentAudioMediaId, speaker.IsPlaying, speaker.Duration));
            Assert.StartsWith("audio: playing 240044 bytes", DeviceActions.Last);

            // A second tap on the same player stops it and resets the current id to Guid.Empty.
            await Phone.TapAsync(player.LocalPlayCommand);
            await Phone.WaitAsync(() => !player.IsBusy);
            Assert.Equal((Guid.Empty, false, "audio: stopped"), (media.CurrentAudioMediaId, speaker.IsPlaying, DeviceActions.Last));

            // Played through the media service directly. Its end is awaited through the device
            // action and clears the current id by itself.
            await PhonePlatform.InvokeAsync(() => media.PlayAudioMediaAsync(oid, shortId));
            Assert.Equal(0.1, speaker.Duration);
            await Phone.WaitAsync(() => DeviceActions.Last == "audio: ended");
            Assert.Equal((Guid.Empty, false), (media.CurrentAudioMediaId, speaker.IsPlaying));
        }

        /// <summary>
        /// The update section stays hidden while the store version is not newer. With a newer
        /// version it shows an upgrade button that opens the store.
        /// </summary>
        [Fact]
        public async Task About_OffersTheUpdateOnlyWhenTheStoreHasANewerVersion_AndOpensTheStore()
        {
            await using var phone = await Phone.StartAsync();
            await phone.SignInAsync("abe@example.com", "Abe");
            // Depth-first search of the logical children for the first NewAppCheck, or null if
            // there is none.
            static NewAppCheck Find(Element e) => e as NewAppCheck ?? ((IElementController)e).LogicalChildren.Select(Find).FirstOrDefault(c => c != null);
            async Task<NewAppCheck> OpenAboutAsync()
            {
                await OpenAsync<AboutViewModel>(phone);
                return await PhonePlatform.InvokeAsync(() => Find(phone.CurrentPage));
            }

            var same = await OpenAboutAsync();
            // A section that stays hidden raises no change to wait on, so a short delay and an
            // idle main thread let the version check finish before asserting.
            await Task.Delay(300);
            await PhonePlatform.WaitIdleAsync();
            Assert.False(same.FindByName<Grid>("DisplaySection").IsVisible);

            // The page is left and opened again so a new NewAppCheck runs its check against the
            // higher store version.
            Plugin.LatestVersion.AppStore.Version = "99.0";
            await Phone.OnMainAsync(() => AppContainer.Resolve<INavigationService>().NavigateBackAsync());
            var newer = await OpenAboutAsync();
            await Phone.WaitAsync(() => newer.FindByName<Grid>("DisplaySection").IsVisible);
            await PhonePlatform.InvokeAsync(() => ((IButtonController)newer.FindByName<Button>("BtnUpgrade")).SendClicked());
            await Phone.WaitAsync(() => DeviceActions.Last.StartsWith("store:"));
            // Reset because the store version is static and shared by later tests.
            Plugin.LatestVersion.AppStore.Version = null;
        }

        /// <summary>
        /// The Bluetooth screens depend on a static feature flag, which is switched on here and
        /// always switched back off in finally.
        /// </summary>
        [Fact]
        public async Task Bluetooth_ScanFindsTheButton_ConnectPairsIt_ForgetUnpairsIt()
        {
            FeatureFlags.BluetoothFeatures = true;
            try
            {
                await using var phone = await Phone.StartAsync();
                await phone.SignInAsync("bo@example.com", "Bo");
                // Switches on a simulated button that the scan below finds by name.
                var button = BluetoothDevices.SwitchOnButton("VALRT-Bo");
                var devices = await OpenAsync<BluetoothDevicesViewModel>(phone);
                await Phone.TapAsync(devices.ScanCommand);
                var found = devices.DiscoveredDevices.Single(d => d.Name == "VALRT-Bo");

                await Phone.TapAsync(devices.DeviceTappedCommand, new ItemTappedEventArgs(null, found, 0));
                var device = await phone.ViewModelAsync<BluetoothDeviceViewModel>();
                await Phone.WaitAsync(() => device.BluetoothDeviceMetadata == found);
                Assert.False(device.DeviceConnected);

                // While the button is dropped, Connect fails with the ErrorConnectingDevice
                // dialog. After Return, the same command connects.
                button.Drop();
                await Phone.TapAsync(device.ConnectCommand);
                Assert.Equal(AppResources.ErrorConnectingDevice, (await Phone.AnswerAsync(true)).Message);
                button.Return();
                await Phone.TapAsync(device.ConnectCommand);
                // A connected device reports battery 100, is saved, and moves from the discovered
                // list to the known list.
                Assert.Equal((true, 100, DeviceState.Connected, true), (device.DeviceConnected, device.BatteryLevel, button.State, found.IsSaved));
                Assert.Contains(found, devices.KnownDevices);
                Assert.DoesNotContain(found, devices.DiscoveredDevices);

                // Forget asks first. Answering yes returns to the device list, disconnects the
                // button and clears its saved and connection flags.
                await Phone.TapAsync(device.ForgetThisDeviceCommand);
                Assert.Equal(AppResources.ButtonForgetDevice + "?", (await Phone.AnswerAsync(true)).Message);
                await Phone.WaitAsync(() => phone.CurrentPage is BluetoothDevicesView);
                Assert.DoesNotContain(found, devices.KnownDevices);
                Assert.Equal((DeviceState.Disconnected, false, false), (button.State, found.IsSaved, found.ConnectionStatus));
            }
            finally
            {
                FeatureFlags.BluetoothFeatures = false;
            }
        }
    }
}
