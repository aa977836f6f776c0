// Stand-in for the Android device: plays the Android launcher for the app's MainActivity. It points the app at the
// server stand-in, makes the application and the activity, runs OnCreate/OnStart/OnResume on the UI thread as
// Android does, and then reads the screen and does what a user does: tap, type, pick, select a row, answer a
// dialog, go back. The console program (Program.cs) and the tests use this same API.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DeviceStandIn
{
    public class DeviceException : Exception
    {
        public DeviceException(string message) : base(message)
        {
        }
    }

    public sealed class DeviceOptions
    {
        // The server stand-in's address (http://127.0.0.1:PORT); null: the device starts stubs/Server itself.
        public string ServerUrl { get; set; }
        // Server.dll to start when no address is given (default: the one the build made).
        public string ServerDll { get; set; }
        // Where the app keeps its data between runs (DALVEREX_DATA_DIR).
        public string DataDir { get; set; }
        // The device's language, e.g. "en-US" or "es-MX".
        public string Language { get; set; } = "en-US";
        // Extras of the launch intent (e.g. messageNotification).
        public IDictionary<string, string> LaunchExtras { get; } = new Dictionary<string, string>();
        // Screen: 1080 x 1920 pixels at density 2.625 (411 x 731 dp).
        public int WidthPixels { get; set; } = 1080;
        public int HeightPixels { get; set; } = 1920;
        public float Density { get; set; } = 2.625f;
    }

    public sealed class AndroidDevice : IDisposable
    {
        public const string PackageName = "com.milenia.dalverex.fr";
        // The activity the launcher starts, as the app's manifest names it.
        public const string LaunchActivity = "DALVEREX.Droid.MainActivity, DALVEREX.Android";

        static readonly string[] ServiceUrlSettings =
        {
            "DALVEREX_GOOGLE_URL", "DALVEREX_TRIPADVISOR_URL", "DALVEREX_COUNTRIES_URL", "DALVEREX_WEATHER_URL", "DALVEREX_LIFERAY_URL", "DALVEREX_LOYALTY_CARDS_URL", "DALVEREX_APPLE_URL", "DALVEREX_CHAT_URL"
        };

        readonly DeviceOptions options;
        readonly Looper ui = new Looper();
        readonly List<string> opened = new List<string>();
        ServerProcess server;
        int openedMark, linksMark, toastsMark;
        // An activity the app started for a result (the card scanner) and the request code it waits for.
        Intent pendingForResult;
        int pendingRequestCode;
        // The user left the app (home button): the activity is stopped until the user comes back.
        bool inBackground;

        public AndroidDevice(DeviceOptions options = null)
        {
            this.options = options ?? new DeviceOptions();
        }

        public Activity Activity { get; private set; }
        public string ServerUrl { get; private set; }
        public bool AppClosed { get; private set; }
        public Looper UiThread { get { return ui; } }
        // What the server stand-in this device started has printed (empty when it uses another server).
        public string[] ServerOutput { get { return server == null ? new string[0] : server.Output; } }

        // Activities the app asked Android to open (dialer, store, browser, card scanner ...), oldest first.
        public IReadOnlyList<string> OpenedActivities
        {
            get
            {
                lock (opened)
                {
                    return opened.ToList();
                }
            }
        }

        public void Launch()
        {
            if (Activity != null)
            {
                throw new DeviceException("The app is already running.");
            }
            ServerUrl = options.ServerUrl;
            if (ServerUrl == null)
            {
                server = ServerProcess.Start(options.ServerDll);
                ServerUrl = server.Url;
            }
            ServerUrl = ServerUrl.TrimEnd('/');
            Environment.SetEnvironmentVariable("DALVEREX_API_URL", ServerUrl + "/api/");
            foreach (var setting in ServiceUrlSettings)
            {
                Environment.SetEnvironmentVariable(setting, ServerUrl);
            }
            var dataDir = options.DataDir ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DALVEREX.Device", PackageName);
            Directory.CreateDirectory(dataDir);
            Environment.SetEnvironmentVariable("DALVEREX_DATA_DIR", dataDir);

            var language = options.Language.Split('-', '_');
            Java.Util.Locale.Default = new Java.Util.Locale(language[0], language.Length > 1 ? language[1] : string.Empty);
            Java.Lang.JavaSystem.ExitHandler = status => AppClosed = true;
            Instrumentation.ActivityFinished += OnActivityFinished;
            Instrumentation.StartActivityHandler = OnStartActivity;

            MarkAction();
            ui.Invoke(() =>
            {
                StartFreshProcess();
                var metrics = new Android.Util.DisplayMetrics { WidthPixels = options.WidthPixels, HeightPixels = options.HeightPixels, Density = options.Density };
                var activityType = System.Type.GetType(LaunchActivity);
                if (activityType == null)
                {
                    throw new DeviceException("The app has no activity " + LaunchActivity + ".");
                }
                var version = activityType.Assembly.GetName().Version;
                var app = Instrumentation.NewApplication(PackageName, version.Major + "." + version.Minor, metrics, null);
                var intent = new Intent(app, activityType) { Action = Intent.ActionMain };
                foreach (var extra in options.LaunchExtras)
                {
                    intent.PutExtra(extra.Key, extra.Value);
                }
                Activity = Instrumentation.NewActivity(activityType, app, intent);
                Instrumentation.CallActivityOnCreate(Activity, null);
                Instrumentation.CallActivityOnStart(Activity);
                Instrumentation.CallActivityOnResume(Activity);
            });
            Settle();
        }

        // Android starts the app in a new process. Here the app shares this process with earlier launches, so what an
        // earlier run left on screen goes and the app's [assembly: Dependency] services start afresh.
        void StartFreshProcess()
        {
            foreach (var dialog in PendingDialog.Pending)
            {
                dialog.AnswerCancel();
            }
            foreach (var dialog in Dialog.Showing)
            {
                dialog.Dismiss();
            }
            foreach (var popup in PopupNavigation.PopupStack)
            {
                PopupNavigation.Instance.RemovePageAsync(popup, false);
            }
            var appAssembly = System.Type.GetType(LaunchActivity)?.Assembly;
            if (appAssembly == null)
            {
                return;
            }
            // The app's in-memory cache of service answers went with the old process.
            System.Type.GetType("DALVEREX.utils.CacheManager, DALVEREX")?.GetMethod("clearCache")?.Invoke(null, null);
            MessagingCenter.ClearSubscribers();
            var register = typeof(DependencyService).GetMethod("RegisterSingleton");
            foreach (DependencyAttribute dependency in appAssembly.GetCustomAttributes(typeof(DependencyAttribute), false))
            {
                var service = System.Activator.CreateInstance(dependency.Implementor, true);
                foreach (var contract in dependency.Implementor.GetInterfaces())
                {
                    register.MakeGenericMethod(contract).Invoke(null, new[] { service });
                }
            }
        }

        bool OnStartActivity(Context who, Intent intent, int requestCode)
        {
            lock (opened)
            {
                opened.Add(intent.Component != null ? intent.Component.FullName : (intent.Action + " " + intent.Data).Trim());
            }
            if (requestCode >= 0)
            {
                pendingForResult = intent;
                pendingRequestCode = requestCode;
            }
            return true;
        }

        void OnActivityFinished(Activity activity)
        {
            if (activity != Activity)
            {
                return;
            }
            // Android takes a finished activity down: pause, stop, destroy.
            ui.Post(_ =>
            {
                Instrumentation.CallActivityOnPause(activity);
                Instrumentation.CallActivityOnStop(activity);
                Instrumentation.CallActivityOnDestroy(activity);
                AppClosed = true;
            }, null);
        }

        // A user action starts: what was opened or toasted before it is no longer on screen.
        void MarkAction()
        {
            openedMark = OpenedActivities.Count;
            linksMark = DeviceHooks.OpenedUris.Count;
            toastsMark = Android.Widget.Toast.Shown.Count;
        }

        void EnsureRunning()
        {
            MarkAction();
            if (Activity == null)
            {
                throw new DeviceException("The app is not running: launch it first.");
            }
            if (AppClosed)
            {
                throw new DeviceException("The app has closed.");
            }
        }

        // The page the user sees: the top popup, else the top modal page, else the main page's current page.
        public Page CurrentPage
        {
            get
            {
                return ui.Invoke(() =>
                {
                    var popups = PopupNavigation.PopupStack;
                    return popups.Count > 0 ? popups[popups.Count - 1] : NavigationState.CurrentPage;
                });
            }
        }

        public string Screen()
        {
            if (Activity == null)
            {
                return "(the app is not running)";
            }
            if (AppClosed)
            {
                return "(the app has closed)";
            }
            return ui.Invoke(() =>
            {
                var page = CurrentPage;
                var text = new ScreenReader(page).Render();
                foreach (var dialog in PendingDialog.Pending)
                {
                    text += "!! " + dialog.Kind.ToString().ToLowerInvariant() + ": " + dialog.Title + (string.IsNullOrEmpty(dialog.Message) ? "" : " - " + dialog.Message)
                        + "  " + string.Join(" ", dialog.Choices.Select(c => "(" + c + ")")) + Environment.NewLine;
                }
                // What the app handed to other apps or showed as a toast since the user's last action.
                foreach (var activity in OpenedActivities.Skip(openedMark))
                {
                    text += ">> opened: " + activity + Environment.NewLine;
                }
                foreach (var link in DeviceHooks.OpenedUris.Skip(linksMark))
                {
                    text += ">> opened: " + link + Environment.NewLine;
                }
                foreach (var toast in Android.Widget.Toast.Shown.Skip(toastsMark))
                {
                    text += "~~ " + toast + Environment.NewLine;
                }
                foreach (var posted in Notifications)
                {
                    text += "^^ notification: " + posted.Title + " - " + posted.Text + Environment.NewLine;
                }
                var dateDialog = DateDialog;
                if (dateDialog != null)
                {
                    text += "!! date: " + (new ScreenReader(page).NameOf(dateDialog) ?? "DatePicker") + " v " + dateDialog.Date.ToString("yyyy-MM-dd")
                        + "  pick it another day (yyyy-MM-dd), or back" + Environment.NewLine;
                }
                if (pendingForResult != null && pendingForResult.Component == typeof(Card.IO.CardIOActivity))
                {
                    text += "!! card scanner open: scan <number> <mm/yyyy> [name], or back" + Environment.NewLine;
                }
                foreach (var dialog in Dialog.Showing.OfType<AlertDialog>())
                {
                    text += "!! alert: " + dialog.Title + (string.IsNullOrEmpty(dialog.Message) ? "" : " - " + dialog.Message)
                        + "  " + string.Join(" ", dialog.ButtonTexts.Select(c => "(" + c + ")")) + Environment.NewLine;
                }
                return text;
            });
        }

        bool DialogOpen
        {
            get { return PendingDialog.Pending.Count > 0 || Dialog.Showing.Count > 0 || DateDialog != null; }
        }

        // Android shows a date picker's dialog while the picker has the focus, also when the app focuses a hidden one.
        DatePicker DateDialog
        {
            get
            {
                var page = CurrentPage;
                return page == null ? null : page.Descendants().OfType<DatePicker>().FirstOrDefault(d => d.IsFocused);
            }
        }

        // Android intercepts the touches of a disabled layout: a view takes input only when it and its ancestors are enabled.
        static bool Enabled(Element element)
        {
            for (Element e = element; e != null; e = e.Parent)
            {
                var visual = e as VisualElement;
                if (visual != null && !visual.IsEnabled)
                {
                    return false;
                }
            }
            return true;
        }

        void EnsureNoDialog()
        {
            if (DialogOpen)
            {
                throw new DeviceException("A dialog is open: answer it first.");
            }
        }

        // An element on screen by its x:Name, else by the text it shows (exact, then contained); "Book#2" is the second
        // element that matches "Book" (e.g. the button of the second list row).
        Element Find(ScreenReader reader, string target, Func<Element, bool> kind = null)
        {
            int nth = 1;
            int hash = target.LastIndexOf('#');
            if (hash > 0 && int.TryParse(target.Substring(hash + 1), out nth) && nth >= 1)
            {
                target = target.Substring(0, hash);
            }
            else
            {
                nth = 1;
            }
            var candidates = reader.Reachable.Where(e => kind == null || kind(e)).ToList();
            var rules = new List<Func<Element, bool>>
            {
                e => reader.NameOf(e) == target,
                e => string.Equals(ScreenReader.TextOf(e), target, StringComparison.OrdinalIgnoreCase),
                e => string.Equals(Placeholder(e), target, StringComparison.OrdinalIgnoreCase),
                e => string.Equals(ScreenReader.SourceText(e.GetType().GetProperty("Source")?.GetValue(e) as ImageSource), target, StringComparison.OrdinalIgnoreCase),
                e => (ScreenReader.TextOf(e) ?? string.Empty).IndexOf(target, StringComparison.OrdinalIgnoreCase) >= 0
            };
            foreach (var rule in rules)
            {
                var matches = candidates.Where(rule).ToList();
                if (matches.Count >= nth)
                {
                    return matches[nth - 1];
                }
            }
            throw new DeviceException("Nothing on screen is named or reads \"" + target + "\"" + (nth > 1 ? " " + nth + " times." : "."));
        }

        static string Placeholder(Element element)
        {
            var input = element as InputView;
            return input == null ? null : input.Placeholder;
        }

        public void Tap(string target)
        {
            EnsureRunning();
            ui.Invoke(() =>
            {
                EnsureNoDialog();
                var page = CurrentPage;
                var tabbed = ScreenReader.TabbedParent(page);
                var tab = tabbed == null ? null : tabbed.Children.FirstOrDefault(c => string.Equals(ScreenReader.TabName(c), target, StringComparison.OrdinalIgnoreCase));
                if (tab != null && page.Title != target)
                {
                    tabbed.CurrentPage = tab;
                    return;
                }
                var reader = new ScreenReader(page);
                var element = Find(reader, target);
                if (!TapElement(element))
                {
                    throw new DeviceException("\"" + target + "\" does not react to a tap.");
                }
            });
            Settle();
        }

        // A tap goes to the element, or up to the nearest ancestor that reacts: a button (anything with SendClicked),
        // a tap gesture recognizer, or the list row it sits in.
        static bool TapElement(Element element)
        {
            var first = element as VisualElement;
            if ((first != null && first.InputTransparent) || !Enabled(element))
            {
                return false;
            }
            for (Element e = element; e != null && !(e is Page); e = e.Parent)
            {
                var cell = e as Cell;
                if (cell != null)
                {
                    var list = cell.Parent as ListView;
                    int index = list == null ? -1 : list.TemplatedItems.ToList().IndexOf(cell);
                    if (index >= 0)
                    {
                        list.NotifyRowTapped(index);
                    }
                    else
                    {
                        cell.SendTapped();
                    }
                    return true;
                }
                var view = e as View;
                if (view == null)
                {
                    continue;
                }
                var click = view.GetType().GetMethod("SendClicked", System.Type.EmptyTypes);
                if (click != null)
                {
                    click.Invoke(view, null);
                    return true;
                }
                var taps = view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
                if (taps.Count > 0)
                {
                    foreach (var tap in taps)
                    {
                        tap.SendTapped(view);
                    }
                    return true;
                }
            }
            return false;
        }

        public void Type(string name, string text)
        {
            EnsureRunning();
            ui.Invoke(() =>
            {
                EnsureNoDialog();
                var reader = new ScreenReader(CurrentPage);
                var input = (InputView)Find(reader, name, e => e is InputView);
                if (!Enabled(input) || input.IsReadOnly)
                {
                    throw new DeviceException("\"" + name + "\" does not take text.");
                }
                // The user puts the cursor in the field, types, and moves on.
                input.Focus();
                input.Text = text;
                input.Unfocus();
            });
            Settle();
        }

        public void Pick(string name, string value)
        {
            EnsureRunning();
            ui.Invoke(() =>
            {
                // An open date dialog takes the day; else the user taps the picker named.
                Element element = DateDialog;
                if (element == null)
                {
                    EnsureNoDialog();
                    element = Find(new ScreenReader(CurrentPage), name, e => e is Picker || e is DatePicker || e is TimePicker || e is Syncfusion.SfPicker.XForms.SfPicker || e.GetType().GetMethod("SelectDate") != null);
                    if (!Enabled(element))
                    {
                        throw new DeviceException("\"" + name + "\" does not react to a tap.");
                    }
                }
                // A Syncfusion picker of several columns ("10:30 PM" = one value per column): the user turns each wheel.
                var wheels = element as Syncfusion.SfPicker.XForms.SfPicker;
                if (wheels != null)
                {
                    var parts = value.Split(new[] { ':', ' ', '/' }, StringSplitOptions.RemoveEmptyEntries);
                    var columns = (wheels.ItemsSource ?? new object[0]).Cast<object>().Select(c => c as System.Collections.IEnumerable).ToList();
                    if (columns.Count != parts.Length || columns.Where((c, i) => c == null || !c.Cast<object>().Any(o => string.Equals(o + "", parts[i], StringComparison.OrdinalIgnoreCase))).Any())
                    {
                        throw new DeviceException("\"" + name + "\" does not offer \"" + value + "\".");
                    }
                    wheels.SelectedItem = new System.Collections.ObjectModel.ObservableCollection<object>(parts);
                    return;
                }
                // A month calendar (Syncfusion SfCalendar): the user taps the day.
                var selectDate = element.GetType().GetMethod("SelectDate");
                if (selectDate != null)
                {
                    DateTime tapped;
                    if (!DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out tapped))
                    {
                        throw new DeviceException("\"" + value + "\" is not a date.");
                    }
                    if (!(bool)selectDate.Invoke(element, new object[] { tapped }))
                    {
                        throw new DeviceException("\"" + name + "\" does not take a date now.");
                    }
                    return;
                }
                var picker = element as Picker;
                if (picker != null)
                {
                    var items = ScreenReader.PickerItems(picker);
                    int index = items.IndexOf(items.FirstOrDefault(i => string.Equals(i, value, StringComparison.OrdinalIgnoreCase)));
                    if (index < 0)
                    {
                        throw new DeviceException("\"" + name + "\" has no item \"" + value + "\" (items: " + string.Join(", ", items) + ").");
                    }
                    // Android opens the picker's dialog (the picker has the focus) and closes it on the choice.
                    picker.Focus();
                    picker.SelectedIndex = index;
                    picker.Unfocus();
                    return;
                }
                var date = element as DatePicker;
                if (date != null)
                {
                    DateTime day;
                    if (!DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out day) && !DateTime.TryParse(value, out day))
                    {
                        throw new DeviceException("\"" + value + "\" is not a date.");
                    }
                    if (day.Date < date.MinimumDate.Date || day.Date > date.MaximumDate.Date)
                    {
                        throw new DeviceException("\"" + value + "\" is outside the dates \"" + name + "\" offers.");
                    }
                    date.Date = day.Date;
                    date.Unfocus();
                    return;
                }
                TimeSpan time;
                if (!TimeSpan.TryParse(value, CultureInfo.InvariantCulture, out time))
                {
                    throw new DeviceException("\"" + value + "\" is not a time.");
                }
                // Android opens the time dialog (the picker has the focus) and closes it on the choice.
                ((TimePicker)element).Focus();
                ((TimePicker)element).Time = time;
                ((TimePicker)element).Unfocus();
            });
            Settle();
        }

        // Taps row `row` (1 = first) of the list named `list`.
        public void Select(string list, int row)
        {
            EnsureRunning();
            ui.Invoke(() =>
            {
                EnsureNoDialog();
                var reader = new ScreenReader(CurrentPage);
                var lists = reader.Items.Select(i => i.Key).OfType<ListView>().ToList();
                var listView = lists.FirstOrDefault(l => reader.ListName(l) == list);
                if (listView == null)
                {
                    throw new DeviceException("No list \"" + list + "\" on screen (lists: " + string.Join(", ", lists.Select(reader.ListName)) + ").");
                }
                if (!Enabled(listView))
                {
                    throw new DeviceException("\"" + list + "\" does not react to a tap.");
                }
                if (row < 1 || row > listView.TemplatedItems.Count)
                {
                    throw new DeviceException("\"" + list + "\" has " + listView.TemplatedItems.Count + " rows.");
                }
                listView.NotifyRowTapped(row - 1);
            });
            Settle();
        }

        // Presses a button of the open dialog (alert, action sheet, prompt, or a native Android dialog).
        public void Answer(string button)
        {
            EnsureRunning();
            ui.Invoke(() =>
            {
                var native = Dialog.Showing.OfType<AlertDialog>().LastOrDefault();
                var pending = PendingDialog.Pending.LastOrDefault();
                if (pending != null)
                {
                    var choice = pending.Choices.FirstOrDefault(c => string.Equals(c, button, StringComparison.OrdinalIgnoreCase));
                    if (choice == null && pending.Kind != DialogKind.Prompt)
                    {
                        throw new DeviceException("The dialog has no button \"" + button + "\" (buttons: " + string.Join(", ", pending.Choices) + ").");
                    }
                    pending.Answer(choice ?? button);
                    return;
                }
                if (native != null)
                {
                    if (!native.Click(button))
                    {
                        throw new DeviceException("The dialog has no button \"" + button + "\" (buttons: " + string.Join(", ", native.ButtonTexts) + ").");
                    }
                    return;
                }
                throw new DeviceException("No dialog is open.");
            });
            Settle();
        }

        // The user fills the form of the page the web view `name` shows ("email=a@b.c&first_name=Ana") and sends it: the web
        // view goes to the form's address, then follows the site's redirects, raising Navigating/Navigated at each step.
        // No name: the web view on screen.
        public void WebSubmit(string name, string fields)
        {
            EnsureRunning();
            var web = ui.Invoke(() =>
            {
                EnsureNoDialog();
                var reader = new ScreenReader(CurrentPage);
                var shown = reader.Items.Select(i => i.Key).OfType<WebView>().FirstOrDefault();
                if (name == null && shown == null)
                {
                    throw new DeviceException("No web view on screen.");
                }
                return name == null ? shown : (WebView)Find(reader, name, e => e is WebView);
            });
            var current = ui.Invoke(() => web.CurrentUrl);
            if (current == null || !current.StartsWith("http", StringComparison.OrdinalIgnoreCase))
            {
                throw new DeviceException("\"" + name + "\" shows no web page.");
            }
            using (var http = new System.Net.Http.HttpClient(new System.Net.Http.HttpClientHandler { AllowAutoRedirect = false }))
            {
                // Loads the address the web view now shows, following redirects as a web view does; null when the app stopped it.
                Func<string, string> load = url =>
                {
                    for (int hops = 0; hops < 10; hops++)
                    {
                        using (var reply = http.GetAsync(url).GetAwaiter().GetResult())
                        {
                            if ((int)reply.StatusCode < 300 || (int)reply.StatusCode >= 400 || reply.Headers.Location == null)
                            {
                                return reply.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                            }
                            url = new Uri(new Uri(url), reply.Headers.Location).AbsoluteUri;
                        }
                        var next = url;
                        if (!ui.Invoke(() => web.NavigateTo(next)))
                        {
                            return null;
                        }
                    }
                    return null;
                };
                var html = load(current);
                current = ui.Invoke(() => web.CurrentUrl);
                var form = System.Text.RegularExpressions.Regex.Match(html ?? "", "<form[^>]*action=\"([^\"]*)\"", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                if (!form.Success)
                {
                    throw new DeviceException("The page in the web view has no form.");
                }
                var action = new Uri(new Uri(current), System.Net.WebUtility.HtmlDecode(form.Groups[1].Value)).AbsoluteUri + "?" + fields;
                if (ui.Invoke(() => web.NavigateTo(action)))
                {
                    RunBridgeCalls(web, load(action));
                }
            }
            Settle();
        }

        // The loaded page's scripts run: a call of invokeCSharpAction, the function a hybrid web view's platform renderer puts
        // in the page, reaches the control's InvokeAction as the renderer's JavaScript bridge does.
        void RunBridgeCalls(WebView web, string html)
        {
            var invoke = web.GetType().GetMethod("InvokeAction", new[] { typeof(string) });
            if (invoke == null || html == null)
            {
                return;
            }
            foreach (System.Text.RegularExpressions.Match call in System.Text.RegularExpressions.Regex.Matches(html, @"invokeCSharpAction\('([^']*)'\)"))
            {
                var data = System.Net.WebUtility.HtmlDecode(call.Groups[1].Value);
                ui.Invoke(() => invoke.Invoke(web, new object[] { data }));
            }
        }

        // The card scanner the app opened reads a card (Card.IO): the app gets it back as the activity's result.
        public void Scan(string cardNumber, int expiryMonth, int expiryYear, string cardholderName = null)
        {
            EnsureRunning();
            ui.Invoke(() =>
            {
                if (pendingForResult == null || pendingForResult.Component != typeof(Card.IO.CardIOActivity))
                {
                    throw new DeviceException("No card scanner is open.");
                }
                var data = new Intent();
                data.PutExtra(Card.IO.CardIOActivity.ExtraScanResult, new Card.IO.CreditCard(cardNumber, expiryMonth, expiryYear, cardholderName));
                pendingForResult = null;
                Instrumentation.DispatchActivityResult(Activity, pendingRequestCode, Result.Ok, data);
            });
            Settle();
        }

        // The notifications in the status bar, oldest first.
        public IReadOnlyList<Notification> Notifications
        {
            get
            {
                var manager = Activity == null ? null : Activity.GetSystemService(Android.Content.Context.NotificationService) as NotificationManager;
                return manager == null ? new List<Notification>() : manager.ActiveNotifications.OrderBy(n => n.Key).Select(n => n.Value).ToList();
            }
        }

        // A push message reaches the device: Firebase hands it to the app's messaging service (the service the manifest
        // declares for com.google.firebase.MESSAGING_EVENT) on a worker thread.
        public void Push(string title, string body, IDictionary<string, string> data = null)
        {
            if (Activity == null || AppClosed)
            {
                throw new DeviceException("The app is not running: launch it first.");
            }
            MarkAction();
            var serviceType = System.Type.GetType(LaunchActivity).Assembly.GetTypes().FirstOrDefault(t => typeof(Firebase.Messaging.FirebaseMessagingService).IsAssignableFrom(t)
                && t.GetCustomAttributes(typeof(IntentFilterAttribute), false).Cast<IntentFilterAttribute>().Any(f => f.Actions.Contains("com.google.firebase.MESSAGING_EVENT")));
            if (serviceType == null)
            {
                throw new DeviceException("The app has no service for push messages.");
            }
            var service = (Firebase.Messaging.FirebaseMessagingService)Instrumentation.NewService(serviceType, (Android.App.Application)Activity.ApplicationContext);
            System.Threading.Tasks.Task.Run(() => service.OnMessageReceived(new Firebase.Messaging.RemoteMessage(title, body, data))).Wait();
            Settle();
        }

        // The user taps the notification that shows `text` in the status bar: Android sends its intent to the activity.
        public void OpenNotification(string text)
        {
            EnsureRunning();
            ui.Invoke(() =>
            {
                var manager = (NotificationManager)Activity.GetSystemService(Android.Content.Context.NotificationService);
                var posted = manager.ActiveNotifications.Where(n => (n.Value.Title + " " + n.Value.Text).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
                if (posted.Count == 0)
                {
                    throw new DeviceException("No notification reads \"" + text + "\".");
                }
                if (posted[0].Value.AutoCancel)
                {
                    manager.Cancel(posted[0].Key);
                }
                var intent = posted[0].Value.ContentIntent == null ? null : posted[0].Value.ContentIntent.Intent;
                if (intent == null || intent.Component != Activity.GetType())
                {
                    return;
                }
                // The activity is single-top and running: it gets the intent and comes to the front.
                if (inBackground)
                {
                    Instrumentation.CallActivityOnRestart(Activity);
                    Instrumentation.CallActivityOnStart(Activity);
                }
                else
                {
                    Instrumentation.CallActivityOnPause(Activity);
                }
                Instrumentation.CallActivityOnNewIntent(Activity, intent);
                Instrumentation.CallActivityOnResume(Activity);
                inBackground = false;
            });
            Settle();
        }

        // The user comes back to the app left with Leave (recent apps): Android restarts and resumes the activity.
        public void Return()
        {
            EnsureRunning();
            if (!inBackground)
            {
                throw new DeviceException("The app is already in front.");
            }
            ui.Invoke(() =>
            {
                Instrumentation.CallActivityOnRestart(Activity);
                Instrumentation.CallActivityOnStart(Activity);
                Instrumentation.CallActivityOnResume(Activity);
                inBackground = false;
            });
            Settle();
        }

        // The hardware back button: an open dialog is cancelled, else the activity decides (popups, pages, then close).
        public void Back()
        {
            EnsureRunning();
            ui.Invoke(() =>
            {
                if (pendingForResult != null)
                {
                    // Back in the started activity closes it: the app gets "cancelled".
                    pendingForResult = null;
                    Instrumentation.DispatchActivityResult(Activity, pendingRequestCode, Result.Canceled, null);
                    return;
                }
                var pending = PendingDialog.Pending.LastOrDefault();
                if (pending != null)
                {
                    pending.AnswerCancel();
                    return;
                }
                var native = Dialog.Showing.LastOrDefault();
                if (native != null)
                {
                    native.Dismiss();
                    return;
                }
                var dateDialog = DateDialog;
                if (dateDialog != null)
                {
                    dateDialog.Unfocus();
                    return;
                }
                Activity.OnBackPressed();
            });
            Settle();
        }

        // Waits until the screen shows the text; false when it did not within the time.
        public bool WaitFor(string text, TimeSpan? timeout = null)
        {
            var until = DateTime.UtcNow + (timeout ?? TimeSpan.FromSeconds(20));
            while (true)
            {
                if (Screen().IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return true;
                }
                if (DateTime.UtcNow > until)
                {
                    return false;
                }
                Thread.Sleep(100);
            }
        }

        // Waits until the UI thread is idle and the screen has stopped changing (at most `timeout`).
        public void Settle(TimeSpan? timeout = null)
        {
            var until = DateTime.UtcNow + (timeout ?? TimeSpan.FromSeconds(10));
            string last = null;
            int stable = 0;
            while (DateTime.UtcNow < until && stable < 3)
            {
                Thread.Sleep(100);
                if (!ui.IsIdle)
                {
                    stable = 0;
                    continue;
                }
                var now = Screen();
                stable = now == last ? stable + 1 : 0;
                last = now;
            }
        }

        // The user leaves the app (home button): Android pauses and stops the activity, and the app keeps its state.
        public void Leave()
        {
            if (Activity == null || AppClosed)
            {
                return;
            }
            ui.Invoke(() =>
            {
                if (inBackground)
                {
                    return;
                }
                Instrumentation.CallActivityOnUserLeaving(Activity);
                Instrumentation.CallActivityOnPause(Activity);
                Instrumentation.CallActivityOnStop(Activity);
                inBackground = true;
            });
        }

        public void Dispose()
        {
            try
            {
                Leave();
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("[device] leaving the app: " + ex.Message);
            }
            Instrumentation.ActivityFinished -= OnActivityFinished;
            if (Instrumentation.StartActivityHandler == (Func<Context, Intent, int, bool>)OnStartActivity)
            {
                Instrumentation.StartActivityHandler = null;
            }
            ui.Dispose();
            if (server != null)
            {
                server.Dispose();
                server = null;
            }
        }
    }
}
