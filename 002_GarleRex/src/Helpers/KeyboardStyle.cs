using Xamarin.Forms;

namespace GarleRex.Helpers
{
    /// <summary>
    /// Attached property that gives an Entry or Editor a keyboard built from KeyboardFlags.
    /// </summary>
    public static class KeyboardStyle
    {
        public static readonly BindableProperty KeyboardFlagsProperty =
            BindableProperty.CreateAttached("KeyboardFlags", typeof(KeyboardFlags), typeof(KeyboardStyle), KeyboardFlags.None, propertyChanged: OnKeyboardFlagsChanged);

        public static KeyboardFlags GetKeyboardFlags(BindableObject view) => (KeyboardFlags)view.GetValue(KeyboardFlagsProperty);

        public static void SetKeyboardFlags(BindableObject view, KeyboardFlags value) => view.SetValue(KeyboardFlagsProperty, value);

        private static void OnKeyboardFlagsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is InputView inputView)
            {
                inputView.Keyboard = Keyboard.Create((KeyboardFlags)newValue);
            }
        }
    }
}
