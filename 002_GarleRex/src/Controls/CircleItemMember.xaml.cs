/*
 * A Xamarin.Forms view for one circle member that takes a circle item DTO and a media viewer
 * service through bindable properties. Whenever either of them is set, it copies the member user's
 * Oid and ProfileImageId into two more bindable properties for bindings to read.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using GarleRex.Services;

using Valbevex.Domain;

namespace GarleRex.Controls
{
	[SuppressMessage("Style", "IDE0044:Add readonly modifier", Justification = "Required for two-way binding and initialisation")]
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CircleItemMember : ContentView
	{
		public CircleItemMember()
		{
			InitializeComponent();
		}

		#region Bindable properties
		/// <summary>
		/// Each change of the DTO runs ResolveMedia, so Oid and ProfileImageId always track the DTO
		/// currently bound.
		/// </summary>
		public static readonly BindableProperty CircleItemDtoProperty =
			BindableProperty.Create(nameof(CircleItemDto),
									typeof(CircleItemDto),
									typeof(CircleItemMember),
									default(CircleItemDto),
									BindingMode.OneWay,
									propertyChanged: ( bindable, oldValue, newValue ) => ( ( CircleItemMember )bindable ).ResolveMedia() );

		/// <summary>
		/// Oid is set by ResolveMedia, not meant as an input. It is null when any link from the DTO
		/// to the User is missing.
		/// </summary>
		public static readonly BindableProperty OidProperty =
			BindableProperty.Create(nameof(Oid),
									typeof(Guid?),
									typeof(CircleItemMember),
									default(Guid?),
									BindingMode.OneWay);

		public static readonly BindableProperty ProfileImageIdProperty =
			BindableProperty.Create(nameof(ProfileImageId),
									typeof(Guid?),
									typeof(CircleItemMember),
									default(Guid?),
									BindingMode.OneWay);

		/// <summary>
		/// Setting the service also runs ResolveMedia from the current DTO, so the two ids are
		/// current whichever of the two properties is assigned last.
		/// </summary>
		public static readonly BindableProperty MediaServiceProperty =
			BindableProperty.Create(nameof(MediaService),
									typeof(IMediaViewerService),
									typeof(CircleItemMember),
									default(IMediaViewerService),
									BindingMode.OneWay,
									propertyChanged: ( bindable, oldValue, newValue ) => ( ( CircleItemMember )bindable ).ResolveMedia() );
		#endregion

		#region Properties
		public CircleItemDto CircleItemDto
		{
			get => ( CircleItemDto )GetValue(CircleItemDtoProperty);
			set => SetValue(CircleItemDtoProperty, value);
		}

		public Guid? Oid
		{
			get => ( Guid? )GetValue(OidProperty);
			set => SetValue(OidProperty, value);
		}

		public Guid? ProfileImageId
		{
			get => ( Guid? )GetValue(ProfileImageIdProperty);
			set => SetValue(ProfileImageIdProperty, value);
		}

		public IMediaViewerService MediaService
		{
			get => ( IMediaViewerService )GetValue(MediaServiceProperty);
			set => SetValue(MediaServiceProperty, value);
		}
		#endregion

		#region Helpers
		private void ResolveMedia()
		{
			var dto = CircleItemDto;

			// If the DTO, CircleMemberBase or User is null, the chain yields null and clears any
			// earlier value instead of throwing.
			Oid = dto?.CircleMemberBase?.User?.Oid;

			ProfileImageId = dto?.CircleMemberBase?.User?.ProfileImageId;
		}
		#endregion
	}
}
