using GarleRex.Validations;
using Xamarin.Forms;

namespace GarleRex.Controls
{
    /// <summary>
    /// A labelled Entry bound to a ValidatableObject&lt;string&gt;, with the first failed rule's
    /// message shown under it while the value is invalid.
    /// </summary>
    public class ValidatedEntry : ContentView
    {
        #region Bindable Properties

        public static readonly BindableProperty LabelTextProperty = BindableProperty.Create(nameof(LabelText), typeof(string), typeof(ValidatedEntry));
        public static readonly BindableProperty ValidatableObjectProperty = BindableProperty.Create(nameof(ValidatableObject), typeof(ValidatableObject<string>), typeof(ValidatedEntry), defaultBindingMode: BindingMode.TwoWay, propertyChanged: OnValidatableObjectChanged);
        public static readonly BindableProperty KeyboardProperty = BindableProperty.Create(nameof(Keyboard), typeof(Keyboard), typeof(ValidatedEntry), Keyboard.Default);
        public static readonly BindableProperty KeyboardFlagsProperty = BindableProperty.Create(nameof(KeyboardFlags), typeof(KeyboardFlags), typeof(ValidatedEntry), KeyboardFlags.None, propertyChanged: (b, o, n) => ((ValidatedEntry)b).Keyboard = Keyboard.Create((KeyboardFlags)n));
        public static readonly BindableProperty LabelStyleProperty = BindableProperty.Create(nameof(LabelStyle), typeof(Style), typeof(ValidatedEntry));
        public static readonly BindableProperty ErrorLabelStyleProperty = BindableProperty.Create(nameof(ErrorLabelStyle), typeof(Style), typeof(ValidatedEntry));
        public static readonly BindableProperty EntryStyleProperty = BindableProperty.Create(nameof(EntryStyle), typeof(Style), typeof(ValidatedEntry));

        public string LabelText { get => (string)GetValue(LabelTextProperty); set => SetValue(LabelTextProperty, value); }
        public ValidatableObject<string> ValidatableObject { get => (ValidatableObject<string>)GetValue(ValidatableObjectProperty); set => SetValue(ValidatableObjectProperty, value); }
        public Keyboard Keyboard { get => (Keyboard)GetValue(KeyboardProperty); set => SetValue(KeyboardProperty, value); }
        public KeyboardFlags KeyboardFlags { get => (KeyboardFlags)GetValue(KeyboardFlagsProperty); set => SetValue(KeyboardFlagsProperty, value); }
        public Style LabelStyle { get => (Style)GetValue(LabelStyleProperty); set => SetValue(LabelStyleProperty, value); }
        public Style ErrorLabelStyle { get => (Style)GetValue(ErrorLabelStyleProperty); set => SetValue(ErrorLabelStyleProperty, value); }
        public Style EntryStyle { get => (Style)GetValue(EntryStyleProperty); set => SetValue(EntryStyleProperty, value); }

        #endregion

        private readonly Label _label = new Label();
        private readonly Entry _entry = new Entry();
        private readonly Label _errorLabel = new Label();

        public ValidatedEntry()
        {
            _label.SetBinding(Label.TextProperty, new Binding(nameof(LabelText), source: this));
            _label.SetBinding(StyleProperty, new Binding(nameof(LabelStyle), source: this));
            _entry.SetBinding(Entry.KeyboardProperty, new Binding(nameof(Keyboard), source: this));
            _entry.SetBinding(StyleProperty, new Binding(nameof(EntryStyle), source: this));
            _entry.SetBinding(Entry.PlaceholderProperty, new Binding(nameof(LabelText), source: this));
            _errorLabel.SetBinding(StyleProperty, new Binding(nameof(ErrorLabelStyle), source: this));

            Content = new StackLayout { Spacing = 0, Children = { _label, _entry, _errorLabel } };
        }

        private static void OnValidatableObjectChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (ValidatedEntry)bindable;
            control._entry.SetBinding(Entry.TextProperty, new Binding(nameof(ValidatableObject<string>.Value), BindingMode.TwoWay, source: newValue));
            control._errorLabel.SetBinding(Label.TextProperty, new Binding(nameof(ValidatableObject<string>.FirstError), source: newValue));
            control._errorLabel.SetBinding(IsVisibleProperty, new Binding(nameof(ValidatableObject<string>.IsValid), source: newValue, converter: new Converters.InverseBoolConverter()));
        }
    }
}
