/*
 * A Button subclass that adds nothing beyond the base Button.
 */
using Xamarin.Forms;

namespace GarleRex.Controls
{
    public class UpdatableButton : Button
    {
        public UpdatableButton()
        {

        }
    }
}
