using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GarleRex.Contexts;
using GarleRex.Views.Base;
using GarleRex.Widgets;
using DataMobile;
using Newtonsoft.Json;
using Valbevex.Core;
using Valbevex.Domain.ResourceModels.Common;
using Valbevex.Domain.Entities.Base;
using Essential.Utils;
using DataMobile.Controls;
using Essential.Interface.Services;

namespace GarleRex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CircleInviteView : ExtendedContentPage
	{
        /// <summary>
        /// The optional parameter is passed unchanged to ExtendedContentPage and is null when the
        /// page opens without one.
        /// </summary>
        public CircleInviteView(object param = null)
            : base(param)
		{
            // Named XAML elements stay null until this call builds them, so code using them must
            // come after it.
            InitializeComponent(); 
        }
	}
}
