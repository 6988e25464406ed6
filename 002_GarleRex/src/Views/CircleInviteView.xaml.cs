/*
 * Builds a compiled XAML page, optionally handing a constructor value to the base page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GarleRex.Views.Base;
using Newtonsoft.Json;

namespace GarleRex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CircleInviteView : ExtendedContentPage
	{
        public CircleInviteView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Calls with no argument pick the parameterless constructor instead, so this one runs only
        /// when a value is passed.
        /// </summary>
        public CircleInviteView(object param = null)
            : base(param)
		{
            InitializeComponent(); 
        }
	}
}
