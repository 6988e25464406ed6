// TEMPORARY placeholders so the app builds while the real classes are written. Each worker deletes its own
// class from this file when its real one exists. This file is deleted at the end.
using System; using System.Threading.Tasks; using GarleRex.Services; using GarleRex.ViewModels.Base; using Valbevex.Domain; using Valbevex.Domain.Models;
namespace GarleRex.ViewModels {
  public class LoginViewModel : ViewModelBase { public LoginViewModel(INavigationService n, IDialogService d, IValbevexApiClientService a, IAuthenticationService s) : base(n, d, a, s) { } }
  public class UserStatusViewModel : ViewModelBase { public UserStatusViewModel(INavigationService n, IDialogService d, IValbevexApiClientService a, IAuthenticationService s) : base(n, d, a, s) { } }
  public class CreateEditUserViewModel : ViewModelBase { public CreateEditUserViewModel(INavigationService n, IDialogService d, IValbevexApiClientService a, IAuthenticationService s) : base(n, d, a, s) { } }
  public class ContactViewModel : ViewModelBase { public ContactViewModel(INavigationService n, IDialogService d, IValbevexApiClientService a, IAuthenticationService s) : base(n, d, a, s) { } }
  public class AboutViewModel : ViewModelBase { public AboutViewModel(INavigationService n, IDialogService d, IValbevexApiClientService a, IAuthenticationService s) : base(n, d, a, s) { } }
  public class ActivitiesViewModel : ViewModelBase { public ActivitiesViewModel(INavigationService n, IDialogService d, IValbevexApiClientService a, IAuthenticationService s) : base(n, d, a, s) { } }
  public class MyCircleViewModel : ViewModelBase { public MyCircleViewModel(INavigationService n, IDialogService d, IValbevexApiClientService a, IAuthenticationService s) : base(n, d, a, s) { } }
  public class CircleInviteViewModel : ViewModelBase { public CircleInviteViewModel(INavigationService n, IDialogService d, IValbevexApiClientService a, IAuthenticationService s) : base(n, d, a, s) { } }
  public class RequestHelpViewModel : ViewModelBase { public RequestHelpViewModel(INavigationService n, IDialogService d, IValbevexApiClientService a, IAuthenticationService s) : base(n, d, a, s) { } }
  public class MyHistoryViewModel : ViewModelBase { public MyHistoryViewModel(INavigationService n, IDialogService d, IValbevexApiClientService a, IAuthenticationService s) : base(n, d, a, s) { } }
  public class HelpViewModel : ViewModelBase { public HelpViewModel(INavigationService n, IDialogService d, IValbevexApiClientService a, IAuthenticationService s) : base(n, d, a, s) { } }
  public class BluetoothDevicesViewModel : ViewModelBase { public BluetoothDevicesViewModel(INavigationService n, IDialogService d, IValbevexApiClientService a, IAuthenticationService s) : base(n, d, a, s) { } }
  public class BluetoothDeviceViewModel : ViewModelBase { public BluetoothDeviceViewModel(INavigationService n, IDialogService d, IValbevexApiClientService a, IAuthenticationService s) : base(n, d, a, s) { } }
  public class ContactSelectViewModel : ViewModelBase { public ContactSelectViewModel(INavigationService n, IDialogService d, IValbevexApiClientService a, IAuthenticationService s) : base(n, d, a, s) { } }
  public class ResendInviteViewModel : ViewModelBase { public ResendInviteViewModel(INavigationService n, IDialogService d, IValbevexApiClientService a, IAuthenticationService s) : base(n, d, a, s) { } }
  public class CircleItemViewModel : ViewModelBase { public CircleItemViewModel(INavigationService n, IDialogService d, IValbevexApiClientService a, IAuthenticationService s) : base(n, d, a, s) { } }
  public class CircleMemberHistoryViewModel : ViewModelBase { public CircleMemberHistoryViewModel(INavigationService n, IDialogService d, IValbevexApiClientService a, IAuthenticationService s) : base(n, d, a, s) { } }
  public class CircleMemberSettingsViewModel : ViewModelBase { public CircleMemberSettingsViewModel(INavigationService n, IDialogService d, IValbevexApiClientService a, IAuthenticationService s) : base(n, d, a, s) { } }
  public class PhoneNumberVerificationViewModel : ViewModelBase { public PhoneNumberVerificationViewModel(INavigationService n, IDialogService d, IValbevexApiClientService a, IAuthenticationService s) : base(n, d, a, s) { } }
  public class PhoneNumberVerificationCodeViewModel : ViewModelBase { public PhoneNumberVerificationCodeViewModel(INavigationService n, IDialogService d, IValbevexApiClientService a, IAuthenticationService s) : base(n, d, a, s) { } }
  public class VerifyEmailViewModel : ViewModelBase { public VerifyEmailViewModel(INavigationService n, IDialogService d, IValbevexApiClientService a, IAuthenticationService s) : base(n, d, a, s) { } }
}
namespace GarleRex.Services {
  public class MediaService : IMediaService {
    public Task<UserMediaDto> GetMediaAsync(Guid oid, Guid mediaId, MediaFetch mediaOption, bool cache = true) => throw new NotImplementedException();
    public Task<UserMediaDto> UploadMediaAsync(Guid oid, FileParameter fileParameter, MediaCategory mediaCategory) => throw new NotImplementedException();
    public Task PlayAudioMediaAsync(Guid oid, Guid mediaId) => throw new NotImplementedException();
    public void StopAudioMedia() { } public void PauseAudioMedia() { } public void ResumeAudioMedia() { }
    public Guid CurrentAudioMediaId => Guid.Empty;
  }
  public class MemoryMediaCacheProvider : IMediaCacheProvider {
    public void Set(string key, UserMediaDto media, DateTimeOffset absoluteExpiry) { } public void Set(string key, UserMediaDto media) { } public UserMediaDto Get(string key) => null;
  }
}
