/*
 * Code-behind for a Xamarin.Forms view whose content comes from its compiled XAML.
 */
using GarleRex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GarleRex.Models;

namespace GarleRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActivitiesView
	{
		#region Constructors

		public ActivitiesView()
		{
			// Builds the XAML-declared controls; named elements are null until this runs.
			InitializeComponent();
		}

        #endregion
    }
}
