/*
 * Code-behind for the history page; passes its optional parameter to ExtendedContentPage, then
 * builds the compiled XAML layout.
 */
using Xamarin.Forms.Xaml;

namespace GarleRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyHistoryView : Base.ExtendedContentPage
    {
        public MyHistoryView(object param = null) : base(param)
        {
            InitializeComponent();
        }
    }
}
