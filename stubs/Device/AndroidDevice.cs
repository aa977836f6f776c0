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
            "DALVEREX_GOOGLE_URL", "DALVEREX_TRIPADVISOR_URL", "DALVEREX_COUNTRIES_URL", "DALVEREX_WEATHER_URL", "DALVEREX_LIFERAY_URL"
        };

        readonly DeviceOptions options;
        readonly Looper ui = new Looper();
        readonly List<string> opened = new List<string>();
        ServerProcess server;
        int openedMark, linksMark, toastsMark;
        // An activity the app started for a result (the card scanner) and the request code it waits for.
        Intent pendingForResult;
        int pendingRequestCode;

        public AndroidDevice(DeviceOptions options = null)
        {
            this.options = options ?? new DeviceOptions();
        }

        public Activity Activity { get; private set; }
        public string ServerUrl { get; private set; }
        public bool AppClosed { get; private set; }
        public Looper UiThread { get { return ui; } }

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
            get { return PendingDialog.Pending.Count > 0 || Dialog.Showing.Count > 0; }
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
                var tab = tabbed == null ? null : tabbed.Children.FirstOrDefault(c => string.Equals(c.Title, target, StringComparison.OrdinalIgnoreCase));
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
            if (first != null && first.InputTransparent)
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
                if (!view.IsEnabled)
                {
                    return false;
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
                if (!input.IsEnabled || input.IsReadOnly)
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
                EnsureNoDialog();
                var reader = new ScreenReader(CurrentPage);
                var element = Find(reader, name, e => e is Picker || e is DatePicker || e is TimePicker);
                var picker = element as Picker;
                if (picker != null)
                {
                    var items = ScreenReader.PickerItems(picker);
                    int index = items.IndexOf(items.FirstOrDefault(i => string.Equals(i, value, StringComparison.OrdinalIgnoreCase)));
                    if (index < 0)
                    {
                        throw new DeviceException("\"" + name + "\" has no item \"" + value + "\" (items: " + string.Join(", ", items) + ").");
                    }
                    picker.SelectedIndex = index;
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
                    return;
                }
                TimeSpan time;
                if (!TimeSpan.TryParse(value, CultureInfo.InvariantCulture, out time))
                {
                    throw new DeviceException("\"" + value + "\" is not a time.");
                }
                ((TimePicker)element).Time = time;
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
                Instrumentation.CallActivityOnUserLeaving(Activity);
                Instrumentation.CallActivityOnPause(Activity);
                Instrumentation.CallActivityOnStop(Activity);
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
