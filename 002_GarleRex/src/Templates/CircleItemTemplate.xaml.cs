/*
 * Renders a circle item as a Xamarin.Forms view that holds two bindable properties, the item and a
 * media viewer service, and derives a warning flag from the item. Setting the item runs
 * OnCircleItemChanged, which raises a change notification for ShowWarning so that bindings read
 * the flag again.
 */
namespace GarleRex.Templates {
    /// <summary>
    /// Displays template for a CircleItemDto
    /// </summary>
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class CircleItemTemplate : global::Xamarin.Forms.ContentView {
        /// <summary>
        /// The change callback casts the sender to CircleItemTemplate, because it is static and
        /// shared by every instance.
        /// </summary>
        public static readonly Xamarin.Forms.BindableProperty CircleItemDtoProperty = Xamarin.Forms.BindableProperty.Create("CircleItemDto", typeof(Valbevex.Domain.CircleItemDto), typeof(CircleItemTemplate), default(Valbevex.Domain.CircleItemDto), Xamarin.Forms.BindingMode.OneWay, propertyChanged: (sender, oldValue, newValue) => ((CircleItemTemplate)sender).OnCircleItemChanged(oldValue, newValue));
        /// <summary>
        /// This has no default value or change callback, so it reads null until it is set or bound.
        /// </summary>
        public static readonly Xamarin.Forms.BindableProperty MediaServiceProperty = Xamarin.Forms.BindableProperty.Create ("MediaService", typeof(GarleRex.Services.IMediaViewerService), typeof(CircleItemTemplate));
		
		public Valbevex.Domain.CircleItemDto CircleItemDto {
			get => (Valbevex.Domain.CircleItemDto)GetValue (CircleItemDtoProperty);
            set => SetValue (CircleItemDtoProperty, value);
        }
		
        public GarleRex.Services.IMediaViewerService MediaService {
			get => (GarleRex.Services.IMediaViewerService)GetValue (MediaServiceProperty);
            set => SetValue (MediaServiceProperty, value);
        }
        
        /// <summary>
        /// This is computed on each read: false when there is no item, and true when either item
        /// flag is set. Changing a flag on the same item raises no notification.
        /// </summary>
        public bool ShowWarning {
            get => CircleItemDto != null && (CircleItemDto.HasRequestedHelp || CircleItemDto.IsOverdueForWellnessCheckReport);
        }
        
        /// <summary>
        /// An override that skips the base call stops ShowWarning from refreshing.
        /// </summary>
        protected virtual void OnCircleItemChanged (object oldValue, object newValue) {
            OnPropertyChanged (nameof (ShowWarning));
        }

		public CircleItemTemplate () {
            InitializeComponent ();
        }
    }
}
