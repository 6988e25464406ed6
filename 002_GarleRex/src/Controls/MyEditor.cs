/*
 * Subclasses the Xamarin.Forms Editor, adding no behavior beyond the base constructor.
 */
using Xamarin.Forms;

namespace GarleRex.Controls
{
    public class MyEditor : Editor
    {
        public MyEditor() : base()
        {
        }
    }
}
