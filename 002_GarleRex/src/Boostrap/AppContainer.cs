/*
 * Builds the Autofac container for the app and hands out services through one current lifetime
 * scope. RegisterDependencies must run first: it registers view models so each resolve gets a new
 * instance, registers most services as one shared instance, and adds the platform notification hub
 * and the AutoMapper mapper. It then builds the container and drops any old scope. Resolve calls
 * go through a lazily created child scope, and ResetScope disposes that scope and starts a fresh
 * one.
 */
using System;
using System.Reflection;
using AutoMapper;
using Autofac;
using Xamarin.Essentials.Implementation;
using Xamarin.Essentials.Interfaces;
using Xamarin.Forms;
using GarleRex.Controls;
using GarleRex.ViewModels;
using GarleRex.Services;
using GarleRex.Views;

namespace GarleRex.Boostrap
{
    public class AppContainer
    {
        /// <summary>
        /// Root container built by RegisterDependencies; it owns the SingleInstance services, so
        /// they outlive every scope reset. It stays null until that method runs, and resolving
        /// before then fails with a NullReferenceException.
        /// </summary>
        private static IContainer _container;
        /// <summary>
        /// Child scope that every Resolve uses; null means the next resolve creates one.
        /// </summary>
        private static ILifetimeScope _currentScope;

        public static void ResetScope()
        {
            _resetScope();
        }

        public static void RegisterDependencies()
        {
            var builder = new ContainerBuilder();

            //view models
            builder.RegisterType<LoginViewModel>();
            builder.RegisterType<TabbedViewModel>();
            builder.RegisterType<MasterDetailViewModel>();
            builder.RegisterType<UserStatusViewModel>();
            builder.RegisterType<CreateEditUserViewModel>();
            builder.RegisterType<ContactViewModel>();
            builder.RegisterType<SettingsGeneralViewModel>();
            builder.RegisterType<SettingsActivityViewModel>();
            builder.RegisterType<SettingsWellnessCheckViewModel>();
            builder.RegisterType<SettingsWellnessCheckPauseViewModel>();
            builder.RegisterType<SettingsIvrViewModel>();
            builder.RegisterType<SettingsMenuViewModel>();
            builder.RegisterType<MenuViewModel>();
            builder.RegisterType<AboutViewModel>();
            builder.RegisterType<ActivitiesViewModel>();
            builder.RegisterType<ActivityViewModel>();
            builder.RegisterType<MyCircleViewModel>();
            builder.RegisterType<CircleInviteViewModel>();
            builder.RegisterType<InternetRequiredViewModel>();
            builder.RegisterType<RequestHelpViewModel>();
            builder.RegisterType<MyHistoryViewModel>();
            builder.RegisterType<HelpViewModel>();
            builder.RegisterType<BluetoothDevicesViewModel>();
            builder.RegisterType<BluetoothDeviceViewModel>();
            builder.RegisterType<ContactSelectViewModel>();
            builder.RegisterType<ResendInviteViewModel>();
            builder.RegisterType<CircleItemViewModel>();
            builder.RegisterType<CircleMemberHistoryViewModel>();
            builder.RegisterType<CircleMemberSettingsViewModel>();
            builder.RegisterType<PhoneNumberVerificationViewModel>();
            builder.RegisterType<PhoneNumberVerificationCodeViewModel>();
            builder.RegisterType<SelectMediaSourceViewModel>();
            builder.RegisterType<VerifyEmailViewModel>();

            //services
            builder.RegisterType<DialogService>().As<IDialogService>();
            // Services from here on are shared, one instance per container for all scopes. The
            // dialog service above has no lifetime set, so like the view models it is created anew
            // on each resolve.
            builder.RegisterType<SettingsService>().As<ISettingsService>().SingleInstance();
            builder.RegisterType<BluetoothService>().As<IBluetoothService>().SingleInstance();
            builder.RegisterType<AuthenticationService>().As<IAuthenticationService>().SingleInstance();
            builder.RegisterType<NavigationService>().As<INavigationService>().SingleInstance();
            builder.RegisterType<GeolocationService>().As<IGeolocationService>().SingleInstance();
            builder.RegisterType<NotificationService>().As<INotificationService>().SingleInstance();
            builder.RegisterType<ValbevexApiClientService>().As<IValbevexApiClientService>().SingleInstance();
            builder.RegisterType<ContactService>().As<IContactService>().SingleInstance();
            builder.RegisterType<MediaService>().As<IMediaService>().SingleInstance();
            builder.RegisterType<MemoryMediaCacheProvider>().As<IMediaCacheProvider>().SingleInstance();
            builder.RegisterType<MediaViewerService>().As<IMediaViewerService>().SingleInstance();
            builder.RegisterType<BluetoothDevicesWrapper>().As<IBluetoothDevices>().SingleInstance();

            //Services that are more difficult to resolve with Autofac
            builder.RegisterType<MainThreadImplementation>().As<IMainThread>().SingleInstance();
            // Looked up at registration time, so the platform implementation must already be
            // registered with the Xamarin.Forms DependencyService before RegisterDependencies
            // runs, or an InvalidOperationException stops the build.
            builder.RegisterInstance(GetINotificationHubService()).AsImplementedInterfaces().SingleInstance();

            // Automapper configuration
            var config = new MapperConfiguration(cfg => {
                cfg.AddProfile<AutoMapperProfile>();
            });

            // only need a single insnance..  Resovle using Autofac
            var mapper = config.CreateMapper();
            // Built once from AutoMapperProfile and exposed under the interfaces it implements, so
            // consumers request the mapper by interface.
            builder.RegisterInstance(mapper).AsImplementedInterfaces().SingleInstance();

            _container = builder.Build();
            // A scope of an earlier container would keep handing out that container's services.
            _currentScope = null;
        }

        public static object Resolve(Type typeName)
        {
            return _scope.Resolve(typeName);
        }

        public static T Resolve<T>()
        {
            return _scope.Resolve<T>();
        }

        /// <summary>
        /// Lazily begins the first scope; after that the same scope serves every resolve until
        /// ResetScope replaces it.
        /// </summary>
        static ILifetimeScope _scope => _currentScope ?? _resetScope();

        private static ILifetimeScope _resetScope()
        {
            // Disposing the old scope releases disposable per-resolve instances it created;
            // singletons belong to the root container and survive.
            _currentScope?.Dispose();
            return _currentScope = _container.BeginLifetimeScope();
        }

        static INotificationHubService GetINotificationHubService()
        {
            // Returns the implementation from the Xamarin.Forms service locator; a null result
            // becomes an exception naming the interface.
            var hubService = DependencyService.Get<INotificationHubService>();
            if (hubService == null)
                throw new InvalidOperationException("Missing '" + typeof(INotificationHubService).FullName + "' implementation! Implementation is required.");

            return hubService;
        }
    }
}
