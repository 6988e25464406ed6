// The phone's part, as a text screen: starts the platform stand-in, creates App, calls SendStart
// and pumps the main thread. After each command it prints the page on top (title, then numbered
// labels, entries, buttons, switches, pickers, list items, toolbar items, tappable labels and
// [pull to refresh]) and any dialog or toast, and reads the next command:
//   tap N | type N text | pick N i | toggle N | back | menu | tab N | ok | cancel | show | wait S | quit
//   device: signin EMAIL NAME... | offline | online | location LAT LON | photo FILE | contacts FILE
//           button add NAME | button click|longpress|drop|return | store VERSION
// Options: --api URL (the API base URL; default from App.config), --prefs FILE (this phone's storage),
// --offline (the phone starts without a network), --bluetooth (this build has FeatureFlags.BluetoothFeatures on).
using System.Collections;
using Acr.UserDialogs;
using GarleRex;
using GarleRex.Boostrap;
using GarleRex.Platform;
using GarleRex.Services;
using GarleRex.Views;
using Xamarin.Forms;
using Essentials = Xamarin.Essentials;

// Options are read before anything starts, so the API URL, storage file, network state and feature
// flag are in place when App is created. An option that takes a value reads the next argument
// through ++i, so a missing value throws an index error.
for (int i = 0; i < args.Length; i++)
{
    if (args[i] == "--api") PCLAppConfig.ConfigurationManager.AppSettings["ApiBaseUrl"] = args[++i];
    else if (args[i] == "--prefs") Essentials.Preferences.FilePath = Path.GetFullPath(args[++i]);
    else if (args[i] == "--offline") Essentials.Connectivity.SetNetworkAccess(Essentials.NetworkAccess.None);
    else if (args[i] == "--bluetooth") Valbevex.Domain.Constants.FeatureFlags.BluetoothFeatures = true;
}

// Started before anything else uses it; App is then created and started inside
// PhonePlatform.InvokeAsync, the same path every later command takes.
PhonePlatform.Start();
// Toasts and device requests are printed the moment they happen, apart from the page dump.
DialogHost.Toasted += text => Console.WriteLine($"[toast] {text}");
Essentials.DeviceActions.Requested += (s, what) => Console.WriteLine($"[phone] {what}");
await PhonePlatform.InvokeAsync(() => { var app = new App(); app.SendStart(); });
var screen = new Screen();
await screen.ShowAsync();

string line;
while ((line = Console.ReadLine()) != null)
{
    // Split into at most three words, so the last word holds the rest of the line: "type 2 hello
    // there" gives item 2 and the text "hello there", and "signin" keeps a multi-word name whole.
    var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    if (words[0] == "quit") break;
    // A bad command only prints its message; the loop goes on and still redraws the screen.
    try
    {
        await screen.RunAsync(words);
    }
    catch (Exception ex)
    {
        Console.WriteLine($"! {ex.Message}");
    }
    await screen.ShowAsync();
}

class Screen
{
    /// <summary>
    /// Numbered entries from the last Render, in print order; tap, type, pick and toggle index this
    /// list with N - 1, so a number is valid only for the screen just printed.
    /// </summary>
    readonly List<(string Text, Func<Task> Tap, Action<string> Type)> _items = new();

    /// <summary>
    /// Picks what the user would see: the top modal page first, then an open flyout, then the
    /// current page of the selected tab's navigation stack, and otherwise the main page itself.
    /// </summary>
    static Page Top()
    {
        var main = Application.Current.MainPage;
        if (main.Navigation.ModalStack.Count > 0) return main.Navigation.ModalStack[^1];
        if (main is FlyoutPage flyout && flyout.IsPresented) return flyout.Flyout;
        if (main is MasterDetailView md && md.TabbedView.CurrentPage is NavigationPage nav) return nav.CurrentPage;
        return main;
    }

    public async Task RunAsync(string[] w)
    {
        // A missing word becomes an empty string, and N then throws on int.Parse; the main loop
        // prints that error.
        string Arg(int i) => w.Length > i ? w[i] : "";
        int N(int i) => int.Parse(Arg(i));
        switch (w[0])
        {
            // tap and toggle run an item's tap action, while type and pick run its text action; an
            // item lacking that action has a no-op in its place, so tapping an entry does nothing.
            case "tap": await PhonePlatform.InvokeAsync(() => _items[N(1) - 1].Tap()); break;
            case "type": await PhonePlatform.InvokeAsync(() => _items[N(1) - 1].Type(Arg(2))); break;
            // A picker's text action parses the word as an option index, so "pick 3 1" selects
            // option 1 of item 3.
            case "pick": await PhonePlatform.InvokeAsync(() => _items[N(1) - 1].Type(Arg(2))); break;
            case "toggle": await PhonePlatform.InvokeAsync(() => _items[N(1) - 1].Tap()); break;
            case "back": await PhonePlatform.InvokeAsync(() => AppContainer.Resolve<INavigationService>().NavigateBackAsync()); break;
            case "menu": await PhonePlatform.InvokeAsync(() => { if (Application.Current.MainPage is FlyoutPage f) f.IsPresented = !f.IsPresented; }); break;
            // Tabs are numbered from 1, and the cast throws when the main page is not a
            // MasterDetailView.
            case "tab": await PhonePlatform.InvokeAsync(() => { var t = ((MasterDetailView)Application.Current.MainPage).TabbedView; t.CurrentPage = t.Children[N(1) - 1]; }); break;
            // Answers the open dialog directly, without going through InvokeAsync.
            case "ok": case "cancel": DialogHost.Answer(w[0] == "ok"); break;
            case "wait": await Task.Delay(TimeSpan.FromSeconds(double.Parse(Arg(1)))); break;
            case "show": break;
            // Sets the email and name that the next sign-in page will use.
            case "signin": Microsoft.Identity.Client.SignInPage.Email = Arg(1); Microsoft.Identity.Client.SignInPage.Name = Arg(2); break;
            case "offline": Essentials.Connectivity.SetNetworkAccess(Essentials.NetworkAccess.None); break;
            case "online": Essentials.Connectivity.SetNetworkAccess(Essentials.NetworkAccess.Internet); break;
            case "location": Essentials.Geolocation.Position = new Essentials.Location(double.Parse(Arg(1)), double.Parse(Arg(2))); break;
            case "photo": Plugin.Media.MediaDevice.ImagePath = Path.GetFullPath(Arg(1)); break;
            case "contacts": Essentials.Contacts.AddressBookFile = Path.GetFullPath(Arg(1)); break;
            case "store": Plugin.LatestVersion.AppStore.Version = Arg(1); break;
            // Acts on the most recently added button. "add" without a name uses a fixed default
            // name, and with no button added every other action fails on a null button.
            case "button":
                await PhonePlatform.InvokeAsync(() =>
                {
                    var button = Tsunami.Essentials.Xamarin.BluetoothDevices.Buttons.LastOrDefault();
                    switch (Arg(1))
                    {
                        case "add": Tsunami.Essentials.Xamarin.BluetoothDevices.SwitchOnButton(Arg(2) == "" ? "VALRT" : Arg(2)); break;
                        case "click": button.Click(); break;
                        case "longpress": button.LongPress(); break;
                        case "drop": button.Drop(); break;
                        case "return": button.Return(); break;
                    }
                });
                break;
            default: Console.WriteLine("? unknown command"); break;
        }
    }

    public async Task ShowAsync()
    {
        // A short pause lets work started by the command begin before the idle wait.
        await Task.Delay(300);
        // A running timer (the help countdown) does not hold the screen back for long.
        try { await PhonePlatform.WaitIdleAsync(TimeSpan.FromSeconds(1)); } catch (TimeoutException) { }
        // Rendering reads live controls, so it also runs through InvokeAsync.
        var text = await PhonePlatform.InvokeAsync(Render);
        Console.WriteLine(text);
    }

    string Render()
    {
        _items.Clear();
        var page = Top();
        var output = new List<string> { "", $"==== {page.Title} ({page.GetType().Name}) ====" };
        // A ContentPage is walked from its Content; any other page, such as a flyout or tabbed
        // page, is walked as an element through its logical children.
        Walk(page is ContentPage cp ? cp.Content : page, output);
        foreach (var tool in page.ToolbarItems)
            Add(output, $"[toolbar] {tool.Text}", () => { ((IMenuItemController)tool).Activate(); return Task.CompletedTask; });
        var dialog = DialogHost.Current;
        if (dialog != null)
            output.Add($"[dialog] {dialog.Title} {dialog.Message}  (ok: {dialog.OkText}{(dialog.CancelText == null ? "" : ", cancel: " + dialog.CancelText)})");
        return string.Join(Environment.NewLine, output);
    }

    /// <summary>
    /// Plain text is indented and gets no number. Anything with an action is appended to _items and
    /// printed with its 1-based number, padded to three characters, and a missing action becomes a
    /// no-op.
    /// </summary>
    void Add(List<string> output, string text, Func<Task> tap = null, Action<string> type = null)
    {
        if (tap == null && type == null) { output.Add("    " + text); return; }
        _items.Add((text, tap ?? (() => Task.CompletedTask), type ?? (_ => { })));
        output.Add($"{_items.Count,3} {text}");
    }

    void Walk(Element element, List<string> output)
    {
        // A hidden element is skipped together with all of its children.
        if (element is VisualElement ve && (!ve.IsVisible)) return;
        switch (element)
        {
            case null: return;
            // Only labels with text are listed. A tap recognizer on the label or on any span makes
            // it tappable and shown in angle brackets, and only the first recognizer found is
            // used.
            case Label label when !string.IsNullOrWhiteSpace(label.Text ?? label.FormattedText?.ToString()):
                var tap = label.GestureRecognizers.Concat(label.FormattedText?.Spans.SelectMany(span => span.GestureRecognizers) ?? []).OfType<TapGestureRecognizer>().FirstOrDefault();
                var labelText = label.Text ?? label.FormattedText.ToString();
                if (tap == null) Add(output, labelText);
                else Add(output, $"<{labelText}>", () => { tap.Command?.Execute(tap.CommandParameter); return Task.CompletedTask; });
                return;
            case Button button:
                if (button.IsEnabled) Add(output, $"[{button.Text}]", () => { ((IButtonController)button).SendClicked(); return Task.CompletedTask; });
                else Add(output, $"[{button.Text}] (disabled)");
                return;
            // An image is listed only when it has a tap recognizer, and tapping it sends that tap
            // with the image as sender.
            case Image image when image.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is { } imageTap:
                Add(output, $"<{(image.Source as FileImageSource)?.File}>", () => { imageTap.SendTapped(image); return Task.CompletedTask; }); return;
            case ImageButton imageButton: Add(output, $"[{(imageButton.Source as FileImageSource)?.File}]", () => { ((IButtonController)imageButton).SendClicked(); return Task.CompletedTask; }); return;
            case Entry entry: Add(output, $"entry {entry.Placeholder}: {entry.Text}", type: t => entry.Text = t); return;
            case Editor editor: Add(output, $"editor: {editor.Text}", type: t => editor.Text = t); return;
            case Switch sw: Add(output, $"switch: {(sw.IsToggled ? "on" : "off")}", () => { sw.IsToggled = !sw.IsToggled; return Task.CompletedTask; }); return;
            case CheckBox cb: Add(output, $"checkbox: {(cb.IsChecked ? "on" : "off")}", () => { cb.IsChecked = !cb.IsChecked; return Task.CompletedTask; }); return;
            case Picker picker:
                // Options come from Items when it is filled; otherwise ItemsSource is listed,
                // through ItemDisplayBinding when one is set. Indexes start at 0, matching
                // SelectedIndex.
                var options = picker.Items.Count > 0 ? picker.Items.Cast<object>() : (picker.ItemsSource ?? new object[0]).Cast<object>().Select(o => picker.ItemDisplayBinding == null ? o : Display(o, picker.ItemDisplayBinding));
                var selected = picker.SelectedItem == null ? "-" : picker.ItemDisplayBinding == null ? picker.SelectedItem : Display(picker.SelectedItem, picker.ItemDisplayBinding);
                Add(output, $"picker {picker.Title}: {selected}  options: {string.Join(" | ", options.Select((o, i) => $"{i}={o}"))}", type: t => picker.SelectedIndex = int.Parse(t));
                return;
            case DatePicker dp: Add(output, $"date: {dp.Date:yyyy-MM-dd}", type: t => dp.Date = DateTime.Parse(t)); return;
            case TimePicker tp: Add(output, $"time: {tp.Time:hh\\:mm}", type: t => tp.Time = TimeSpan.Parse(t)); return;
            // break, not return: after the refresh entry, the walk goes on into the RefreshView's
            // children.
            case RefreshView refresh: Add(output, "[pull to refresh]", () => { refresh.IsRefreshing = true; return Task.CompletedTask; }); break;
            case ListView list: WalkItems(list, list.ItemsSource, list.ItemTemplate, output); return;
            case ItemsView items: WalkItems(items, items.ItemsSource, items.ItemTemplate, output); return;
        }
        // A layout with BindableLayout items is listed as its items through their template instead
        // of through its children.
        if (element is Layout layout && BindableLayout.GetItemsSource(layout) is IEnumerable bound)
        {
            WalkItems(layout, bound, BindableLayout.GetItemTemplate(layout), output);
            return;
        }
        foreach (var child in ((IElementController)element).LogicalChildren.ToList())
            Walk(child, output);
    }

    static object Display(object item, BindingBase binding)
    {
        // The item is bound to a throwaway Label, so the binding's path, converter and format
        // produce its display text.
        var probe = new Label { BindingContext = item };
        // A Binding instance can be applied once only, so each probe gets a copy.
        probe.SetBinding(Label.TextProperty, binding is Binding b ? new Binding(b.Path, b.Mode, b.Converter, b.ConverterParameter, b.StringFormat) : binding);
        return probe.Text;
    }

    void WalkItems(View owner, IEnumerable source, DataTemplate template, List<string> output)
    {
        int index = 0;
        foreach (var item in source ?? new object[0])
        {
            var i = index++;
            // A selector picks a template for each item; with no template the content is null, and
            // the row falls back to the item's ToString.
            var content = (template is DataTemplateSelector selector ? selector.SelectTemplate(item, owner) : template)?.CreateContent();
            // BindingContext and Parent are set by hand so bindings inside the template resolve
            // against the item and the row sits under its owner.
            if (content is ViewCell cell) { cell.BindingContext = item; cell.Parent = owner; }
            var view = content is ViewCell vc ? vc.View : content as View;
            if (view != null) { view.BindingContext = item; if (content is not ViewCell) view.Parent = owner; }
            var texts = new List<string>();
            if (view != null) Walk(view, texts);
            // Tappable controls inside a row are still added to _items by Walk, so their numbers
            // appear inside the summary and come before the row's own number. For example, labels
            // "Home" and "Pending" print as "* Home / Pending".
            var summary = string.Join(" / ", texts.Select(t => t.Trim()).Where(t => t.Length > 0));
            Add(output, $"* {(summary.Length > 0 ? summary : item?.ToString())}", () =>
            {
                // Only a ListView row reports a tap; rows of other item views print a number whose
                // tap does nothing.
                if (owner is ListView listView) listView.NotifyRowTapped(i, content as Cell);
                return Task.CompletedTask;
            });
            // Context actions follow their row as separate numbered items.
            if (content is ViewCell withActions)
                foreach (var action in withActions.ContextActions)
                    Add(output, $"  ({action.Text})", () => { ((IMenuItemController)action).Activate(); return Task.CompletedTask; });
        }
    }
}
