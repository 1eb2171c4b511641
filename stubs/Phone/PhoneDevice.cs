// Stand-in for the phone a person holds: it starts the Android head's launcher activity on the Android stand-in
// (stubs/Android, host API Android.Host.AndroidSystem), owns the main thread's message loop, shows the app's
// screen as text and forwards a person's actions through the paths a touch takes (a button's Clicked/Command, a
// gesture recognizer, an entry's Text, a picker's SelectedIndex, a list's item tap, the back button). It shows and
// forwards; it decides nothing for the app.
using System;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Input;
using Android.Host;
using FenviLix.Mobile.Helpers;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    public sealed class PhoneDevice : IDisposable
    {
        /// <summary>How long the work queue must stay empty (and nothing be in flight) for the app to count as idle.</summary>
        public static TimeSpan QuietPeriod { get; set; } = TimeSpan.FromMilliseconds(200);

        /// <summary>The longest a command waits for the app before the phone gives up waiting.</summary>
        public static TimeSpan CommandTimeout { get; set; } = TimeSpan.FromSeconds(60);

        private static readonly BindablePropertyKey IsFocusedPropertyKey = (BindablePropertyKey)typeof(VisualElement)
            .GetField("IsFocusedPropertyKey", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        private readonly MainLoop _loop;
        private readonly SynchronizationContext _previousContext;
        private readonly Dictionary<string, string> _previousEnvironment = new Dictionary<string, string>();
        private readonly string _previousBaseUrl;
        private readonly string _previousSendGridUrl;
        private readonly IWebProxy _previousProxy;
        private readonly HttpWatch _http;
        private readonly TaskWatch _tasks;
        private readonly List<string> _deviceEvents = new List<string>();
        private readonly List<Exception> _crashes = new List<Exception>();
        private readonly List<(ICommand command, object parameter)> _watched = new List<(ICommand, object)>();
        private readonly Dictionary<WebView, string> _loadedWebViews = new Dictionary<WebView, string>();
        private List<Page> _visibleChain = new List<Page>();
        private List<Actionable> _actionables = new List<Actionable>();
        private TabbedPage _tabs;
        private VisualElement _focused;
        private bool _disposed;

        private PhoneDevice(string home, string backofficeUrl)
        {
            _previousContext = SynchronizationContext.Current;
            _loop = new MainLoop(Thread.CurrentThread) { Crashed = OnCrash };
            SynchronizationContext.SetSynchronizationContext(_loop);

            Home = home ?? Directory.CreateTempSubdirectory("fenvilix-home-").FullName;
            Directory.CreateDirectory(Home);
            SetEnvironment("HOME", Home);
            SetEnvironment("XDG_DATA_HOME", Path.Combine(Home, ".local", "share"));
            SetEnvironment("XDG_CONFIG_HOME", Path.Combine(Home, ".config"));

            _previousBaseUrl = Constants.BaseUrl;
            _previousSendGridUrl = Constants.SendGridSettings.BaseUrl;
            if (!string.IsNullOrEmpty(backofficeUrl))
            {
                Constants.BaseUrl = backofficeUrl;
                Constants.SendGridSettings.BaseUrl = backofficeUrl;
            }

            _previousProxy = HttpClient.DefaultProxy;
            Connectivity.NetworkAccess = NetworkAccess.Internet;
            DeviceActions.Performed += OnDeviceAction;
            _http = new HttpWatch(_loop.Wake);
            _tasks = new TaskWatch(_loop.Thread);
        }

        /// <summary>
        /// Starts the app as the launcher does, on the calling thread (which becomes the phone's main thread), and
        /// waits until it is idle. <paramref name="home"/> is the app's personal folder (a fresh temporary folder when
        /// null); <paramref name="backofficeUrl"/> points Constants.BaseUrl and the SendGrid base URL at it.
        /// </summary>
        public static PhoneDevice Start(string home = null, string backofficeUrl = null)
        {
            var phone = new PhoneDevice(home, backofficeUrl);
            try
            {
                phone.Act(() => AndroidSystem.Launch(typeof(FenviLix.Mobile.Droid.MainActivity).Assembly));
            }
            catch
            {
                phone.Dispose();
                throw;
            }
            return phone;
        }

        /// <summary>The app's personal folder.</summary>
        public string Home { get; }

        /// <summary>The last screen printed: the page, then the dialog the app waits on and what the device did.</summary>
        public string Screen { get; private set; } = "";

        /// <summary>The numbered things on the last screen, in order (Number = index + 1).</summary>
        public IReadOnlyList<Actionable> Actionables => _actionables;

        /// <summary>What the device did (browser, launcher, share sheet, notification, web view) since the last command.</summary>
        public IReadOnlyList<string> DeviceEvents => _deviceEvents;

        /// <summary>Exceptions that escaped the app on the main thread (a real phone would show "app stopped").</summary>
        public IReadOnlyList<Exception> Crashes => _crashes;

        /// <summary>The alerts and action sheets the app waits on (AlertArguments / ActionSheetArguments).</summary>
        public IList<object> Dialogs => AndroidSystem.Dialogs;

        /// <summary>The page on top: the top popup, else the top modal's current page, else the current page.</summary>
        public Page TopPage
        {
            get
            {
                var popups = PopupNavigation.Instance.PopupStack;
                if (popups.Count > 0)
                    return popups[popups.Count - 1];
                var chain = VisibleChain();
                return chain.Count > 0 ? chain[chain.Count - 1] : null;
            }
        }

        /// <summary>False while offline.</summary>
        public bool IsOnline => Connectivity.NetworkAccess == NetworkAccess.Internet;

        /// <summary>The first actionable whose screen text contains <paramref name="text"/> (optionally of a kind).</summary>
        public Actionable Find(string text, string kind = null) =>
            _actionables.FirstOrDefault(a => (kind == null || a.Kind == kind) && a.Text != null &&
                                             a.Text.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);

        // ================================================================ commands

        /// <summary>Taps actionable N: a button (Clicked + Command), a tap gesture (its Command and Tapped), a check box
        /// (toggles), an entry (focuses it), a list item (as select), a toolbar item, outside a popup.</summary>
        public string Tap(int n)
        {
            var a = Get(n);
            return Act(() =>
            {
                if (a.Kind == "item")
                {
                    SelectItem(a);
                    return;
                }
                switch (a.Element)
                {
                    case Button button:
                        Watch(button.Command, button.CommandParameter);
                        button.SendClicked();
                        break;
                    case CheckBox check:
                        check.IsChecked = !check.IsChecked;
                        break;
                    case Span span:
                        foreach (var tap in span.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                        {
                            Watch(tap.Command, tap.CommandParameter);
                            tap.SendTapped((View)a.Host);
                        }
                        break;
                    case ToolbarItem toolbar:
                        Watch(toolbar.Command, toolbar.CommandParameter);
                        ((IMenuItemController)toolbar).Activate();
                        break;
                    case PopupPage popup:
                        popup.SendBackgroundClick();
                        break;
                    case Entry _:
                    case Editor _:
                    case SearchBar _:
                        Focus((VisualElement)a.Element);
                        break;
                    case View view:
                        foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                        {
                            Watch(tap.Command, tap.CommandParameter);
                            tap.SendTapped(view);
                        }
                        break;
                    default:
                        throw new PhoneException($"Nothing to tap on [{n}] ({a.Kind}).");
                }
            });
        }

        /// <summary>Types TEXT into entry/editor/search bar N (focusing it first), replacing its text.</summary>
        public string Type(int n, string text)
        {
            var a = Get(n);
            return Act(() =>
            {
                switch (a.Element)
                {
                    case InputView input:
                        // The field is touched first; what its focus starts (e.g. a navigation) happens before the
                        // keyboard types, and the text goes nowhere if the field left the screen.
                        Focus(input);
                        RunUntilIdle();
                        if (!OnScreen(input))
                        {
                            Report($"the field [{n}] left the screen when touched: \"{text}\" was not typed");
                            break;
                        }
                        input.Text = text;
                        break;
                    default:
                        throw new PhoneException($"[{n}] ({a.Kind}) takes no text.");
                }
            });
        }

        /// <summary>Picks item INDEX (0-based, as the screen lists them) of picker N.</summary>
        public string Pick(int n, int index)
        {
            var a = Get(n);
            if (!(a.Element is Picker picker))
                throw new PhoneException($"[{n}] ({a.Kind}) is not a picker.");
            if (index < -1 || index >= picker.Items.Count)
                throw new PhoneException($"Picker [{n}] has no item {index}.");
            return Act(() =>
            {
                Focus(picker);
                picker.SelectedIndex = index;
                Unfocus();
            });
        }

        /// <summary>Selects list item N: a ListView row tap (ItemTapped and SelectedItem), a CollectionView selection,
        /// a carousel's current item.</summary>
        public string Select(int n)
        {
            var a = Get(n);
            if (a.Kind != "item")
                throw new PhoneException($"[{n}] ({a.Kind}) is not a list item.");
            return Act(() => SelectItem(a));
        }

        /// <summary>Pulls list N down, as Android's swipe-to-refresh does: the list starts refreshing, which runs its
        /// RefreshCommand.</summary>
        public string Pull(int n)
        {
            var a = Get(n);
            if (a.Kind != "pull")
                throw new PhoneException($"[{n}] ({a.Kind}) is not a list that can be pulled.");
            var list = (ListView)a.Element;
            return Act(() =>
            {
                Watch(list.RefreshCommand, null);
                ((IListViewController)list).SendRefreshing();
            });
        }

        /// <summary>Shows tab N (1-based, as the Tabs line lists them).</summary>
        public string Tab(int n)
        {
            RefuseUnderDialog();
            if (_tabs == null)
                throw new PhoneException("No tabs on the screen.");
            if (n < 1 || n > _tabs.Children.Count)
                throw new PhoneException($"No tab {n}.");
            var tabs = _tabs;
            return Act(() => tabs.CurrentPage = tabs.Children[n - 1]);
        }

        /// <summary>The back button: the dialog on top, else the top popup, else the top modal, else the navigation page.</summary>
        public string Back()
        {
            return Act(() =>
            {
                // Back cancels the dialog on top, as Android's dialogs do (an alert answers false, a sheet null).
                var dialogs = AndroidSystem.Dialogs;
                if (dialogs.Count > 0)
                {
                    var dialog = dialogs[dialogs.Count - 1];
                    dialogs.Remove(dialog);
                    (dialog as AlertArguments)?.SetResult(false);
                    (dialog as ActionSheetArguments)?.SetResult(null);
                    return;
                }

                var popups = PopupNavigation.Instance.PopupStack;
                if (popups.Count > 0)
                {
                    if (!popups[popups.Count - 1].SendBackButtonPressed())
                        PopupNavigation.Instance.PopAsync();
                    return;
                }

                var main = Application.Current?.MainPage;
                if (main == null)
                    return;
                var modals = main.Navigation.ModalStack;
                if (modals.Count > 0)
                {
                    if (!modals[modals.Count - 1].SendBackButtonPressed())
                        main.Navigation.PopModalAsync();
                    return;
                }

                if (!main.SendBackButtonPressed())
                    Report("back on the first page: Android would close the app (the phone keeps it)");
            });
        }

        /// <summary>Answers the dialog the app waits on with the button labelled TEXT.</summary>
        public string Answer(string text)
        {
            var dialogs = AndroidSystem.Dialogs;
            if (dialogs.Count == 0)
                throw new PhoneException("No alert is waiting.");
            var dialog = dialogs[dialogs.Count - 1];
            switch (dialog)
            {
                case AlertArguments alert:
                    bool result;
                    if (Same(text, alert.Accept))
                        result = true;
                    else if (Same(text, alert.Cancel))
                        result = false;
                    else
                        throw new PhoneException($"The alert has no button \"{text}\".");
                    return Act(() =>
                    {
                        dialogs.Remove(alert);
                        alert.SetResult(result);
                    });
                case ActionSheetArguments sheet:
                    var buttons = (sheet.Buttons ?? Enumerable.Empty<string>())
                        .Concat(new[] { sheet.Destruction, sheet.Cancel }).Where(b => b != null).ToList();
                    var chosen = buttons.FirstOrDefault(b => Same(text, b));
                    if (chosen == null)
                        throw new PhoneException($"The action sheet has no button \"{text}\".");
                    return Act(() =>
                    {
                        dialogs.Remove(sheet);
                        sheet.SetResult(chosen);
                    });
                default:
                    throw new PhoneException($"Unknown dialog {dialog?.GetType().Name}.");
            }
        }

        /// <summary>Firebase delivers a message with Data title/body to the app's messaging service.</summary>
        public string Push(string title, string body)
        {
            return Act(() => AndroidSystem.DeliverMessage(new Dictionary<string, string>
            {
                ["title"] = title,
                ["body"] = body,
            }));
        }

        /// <summary>Opens the latest posted notification (fires its PendingIntent).</summary>
        public string OpenNotification()
        {
            var notifications = AndroidSystem.Notifications;
            if (notifications.Count == 0)
                throw new PhoneException("No notification posted.");
            var latest = notifications[notifications.Count - 1];
            return Act(() => AndroidSystem.OpenNotification(latest));
        }

        /// <summary>No network: Connectivity says None and every HTTP request fails to connect.</summary>
        public string Offline()
        {
            Connectivity.NetworkAccess = NetworkAccess.None;
            HttpClient.DefaultProxy = new WebProxy("http://offline.invalid") { BypassProxyOnLocal = false };
            return Refresh();
        }

        /// <summary>Network back.</summary>
        public string Online()
        {
            Connectivity.NetworkAccess = NetworkAccess.Internet;
            HttpClient.DefaultProxy = _previousProxy;
            return Refresh();
        }

        /// <summary>Runs one typed command line; returns the screen (or throws PhoneException for a bad command).</summary>
        public string Execute(string line)
        {
            line = line?.Trim() ?? "";
            var space = line.IndexOf(' ');
            var verb = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
            var rest = space < 0 ? "" : line.Substring(space + 1).Trim();

            switch (verb)
            {
                case "":
                    return Refresh();
                case "tap":
                    return Tap(Number(rest));
                case "type":
                {
                    var sp = rest.IndexOf(' ');
                    return sp < 0 ? Type(Number(rest), "") : Type(Number(rest.Substring(0, sp)), rest.Substring(sp + 1));
                }
                case "pick":
                {
                    var parts = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length != 2)
                        throw new PhoneException("Usage: pick N INDEX");
                    return Pick(Number(parts[0]), Number(parts[1]));
                }
                case "select":
                    return Select(Number(rest));
                case "pull":
                    return Pull(Number(rest));
                case "tab":
                    return Tab(Number(rest));
                case "back":
                    return Back();
                case "answer":
                    return Answer(rest);
                case "push":
                {
                    var bar = rest.IndexOf('|');
                    return bar < 0 ? Push(rest, "") : Push(rest.Substring(0, bar), rest.Substring(bar + 1));
                }
                case "open-notification":
                    return OpenNotification();
                case "offline":
                    return Offline();
                case "online":
                    return Online();
                case "screen":
                    return Refresh();
                default:
                    throw new PhoneException($"Unknown command \"{verb}\". Commands: tap N, type N TEXT, pick N INDEX, select N, pull N, tab N, back, answer TEXT, push TITLE|BODY, open-notification, offline, online, screen, quit.");
            }
        }

        /// <summary>Waits for the app without acting (e.g. after something outside the phone changed) and shows the screen.</summary>
        public string Refresh() => Act(() => { });

        // ================================================================ main loop

        /// <summary>
        /// Pumps the main thread until the app is idle: the work queue has stayed empty for QuietPeriod, no HTTP
        /// request is in flight and no IAsyncCommand the phone started is still running; or the app waits on an alert
        /// (queue empty and no request in flight). Page lifecycle (Appearing/Disappearing) is sent on the way.
        /// Returns false when the timeout passed first.
        /// </summary>
        public bool RunUntilIdle(TimeSpan? timeout = null)
        {
            var clock = Stopwatch.StartNew();
            var limit = timeout ?? CommandTimeout;
            var lastActivity = clock.Elapsed;

            while (true)
            {
                if (_loop.RunPending() > 0)
                {
                    lastActivity = clock.Elapsed;
                    // What the app changed is drawn: new elements get their renderers (a page is enabled, its
                    // pending alerts go out), as the platform does after each message.
                    LayoutPass();
                    continue;
                }
                if (UpdateLifecycle())
                {
                    lastActivity = clock.Elapsed;
                    continue;
                }

                _watched.RemoveAll(w => w.command.CanExecute(w.parameter));
                var waitingOnUser = AndroidSystem.Dialogs.Count > 0;
                var busy = _loop.Pending > 0 || _http.InFlight > 0 || _tasks.Running > 0 ||
                           ThreadPool.PendingWorkItemCount > 0 ||
                           (!waitingOnUser && _watched.Count > 0);
                if (busy)
                    lastActivity = clock.Elapsed;
                else if (clock.Elapsed - lastActivity >= QuietPeriod)
                    return true;

                if (clock.Elapsed > limit)
                {
                    Console.Error.WriteLine($"phone: the app is still busy after {limit.TotalSeconds:0} s " +
                                            $"(queue {_loop.Pending}, HTTP in flight {_http.InFlight}, tasks running {_tasks.Running}, commands running {_watched.Count}); showing the screen as it is");
                    return false;
                }

                _loop.WaitForWork(TimeSpan.FromMilliseconds(20));
            }
        }

        /// <summary>
        /// Runs the main loop until <paramref name="task"/> completes (e.g. a test's own call awaited on the phone's
        /// main thread, whose continuation is queued on that loop), then until the app is idle; returns its result.
        /// </summary>
        public T Wait<T>(System.Threading.Tasks.Task<T> task, TimeSpan? timeout = null)
        {
            Wait((System.Threading.Tasks.Task)task, timeout);
            return task.GetAwaiter().GetResult();
        }

        /// <summary>Runs the main loop until <paramref name="task"/> completes, then until the app is idle.</summary>
        public void Wait(System.Threading.Tasks.Task task, TimeSpan? timeout = null)
        {
            var clock = Stopwatch.StartNew();
            var limit = timeout ?? CommandTimeout;
            while (!task.IsCompleted && clock.Elapsed < limit)
            {
                _loop.RunPending();
                _loop.WaitForWork(TimeSpan.FromMilliseconds(20));
            }
            if (!task.IsCompleted)
                throw new TimeoutException($"The task did not complete within {limit.TotalSeconds:0} s.");
            Refresh();
            task.GetAwaiter().GetResult();
        }

        private string Act(Action action)
        {
            if (_disposed)
                throw new ObjectDisposedException(nameof(PhoneDevice));
            if (Thread.CurrentThread != _loop.Thread)
                throw new InvalidOperationException("The phone is driven from the thread that started it (its main thread).");

            _deviceEvents.Clear();
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(_loop);
            try
            {
                try
                {
                    action();
                }
                catch (PhoneException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    OnCrash(e);
                }
                RunUntilIdle();
                LoadWebViews();
                return Screen;
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        private void Watch(ICommand command, object parameter)
        {
            if (command is IAsyncCommand && command.CanExecute(parameter))
                _watched.Add((command, parameter));
        }

        private bool UpdateLifecycle()
        {
            var chain = VisibleChain();
            if (chain.SequenceEqual(_visibleChain))
                return false;

            var old = _visibleChain;
            _visibleChain = chain;
            try
            {
                for (var i = old.Count - 1; i >= 0; i--)
                    if (!chain.Contains(old[i]))
                        old[i].SendDisappearing();
                foreach (var page in chain)
                    if (!old.Contains(page))
                        page.SendAppearing();
            }
            catch (Exception e)
            {
                OnCrash(e);
            }
            return true;
        }

        private static List<Page> VisibleChain()
        {
            var chain = new List<Page>();
            var root = Application.Current?.MainPage;
            if (root == null)
                return chain;
            var modals = root.Navigation.ModalStack;
            Page page = modals.Count > 0 ? modals[modals.Count - 1] : root;
            while (page != null && !chain.Contains(page))
            {
                chain.Add(page);
                page = (page as IPageContainer<Page>)?.CurrentPage;
            }
            return chain;
        }

        // ================================================================ screen

        private void Render()
        {
            try
            {
                RenderScreen();
            }
            catch (Exception e)
            {
                // Drawing the page ran app code (a binding, a converter, a template) that threw.
                OnCrash(e);
                _actionables = new List<Actionable>();
                _tabs = null;
                Screen = "(the screen could not be drawn: " + e.Message + ")\n" +
                         string.Concat(_deviceEvents.Select(d => "-- device: " + d + "\n"));
            }
        }

        private void RenderScreen()
        {
            var builder = new ScreenBuilder(EnsureRenderer);
            var (top, kind) = ShownPage();
            builder.RenderPage(top, kind);
            if (top is PopupPage popup)
                builder.Actionables.Add(new Actionable(builder.Actionables.Count + 1, "outside", popup) { Text = "(tap outside the popup)" });

            var sb = new StringBuilder(builder.Text);
            if (top == null)
                sb.Append("(no app on screen)\n");
            foreach (var a in builder.Actionables.Where(a => a.Kind == "outside"))
                sb.Append($"[{a.Number}] {a.Text}\n");

            foreach (var dialog in AndroidSystem.Dialogs)
            {
                switch (dialog)
                {
                    case AlertArguments alert:
                        var buttons = new[] { alert.Accept, alert.Cancel }.Where(b => b != null).Select(b => $"[{b}]");
                        sb.Append($"-- alert: {alert.Title} | {alert.Message} | {string.Join(" ", buttons)} (answer TEXT)\n");
                        break;
                    case ActionSheetArguments sheet:
                        var options = (sheet.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { sheet.Destruction, sheet.Cancel })
                            .Where(b => b != null).Select(b => $"[{b}]");
                        sb.Append($"-- action sheet: {sheet.Title} | {string.Join(" ", options)} (answer TEXT)\n");
                        break;
                    default:
                        sb.Append($"-- dialog: {dialog}\n");
                        break;
                }
            }

            foreach (var e in _deviceEvents)
                sb.Append("-- device: ").Append(e).Append('\n');

            _actionables = builder.Actionables;
            _tabs = builder.Tabs;
            _pendingWebViews = builder.WebViews;
            Screen = sb.ToString();
        }

        private List<WebView> _pendingWebViews = new List<WebView>();

        // The phone's web view loads what it shows: Navigating then Navigated (a failure while offline); the screen is
        // drawn once nothing more is to load.
        private void LoadWebViews()
        {
            for (var round = 0; ; round++)
            {
                Render();
                if (round == 3)
                    return;
                var toLoad = _pendingWebViews.Where(w => w.Source != null &&
                    (!_loadedWebViews.TryGetValue(w, out var loaded) || loaded != ScreenBuilder.WebSource(w.Source))).ToList();
                if (toLoad.Count == 0)
                    return;
                foreach (var web in toLoad)
                {
                    var url = ScreenBuilder.WebSource(web.Source);
                    _loadedWebViews[web] = url;
                    var controller = (IWebViewController)web;
                    try
                    {
                        var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, web.Source, url);
                        controller.SendNavigating(navigating);
                        if (navigating.Cancel)
                            continue;
                        var result = IsOnline ? WebNavigationResult.Success : WebNavigationResult.Failure;
                        controller.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, web.Source, url, result));
                        Report($"web view loaded {url} ({result})");
                    }
                    catch (Exception e)
                    {
                        OnCrash(e);
                    }
                }
                RunUntilIdle();
            }
        }

        private void LayoutPass()
        {
            try
            {
                var builder = new ScreenBuilder(EnsureRenderer);
                var popups = PopupNavigation.Instance.PopupStack;
                if (popups.Count > 0)
                    builder.RenderPage(popups[popups.Count - 1], "popup");
                var chain = VisibleChain();
                if (chain.Count > 0)
                    builder.RenderPage(chain[0], "page");
            }
            catch (Exception e)
            {
                OnCrash(e);
            }
        }

        private bool OnScreen(Element element)
        {
            var builder = new ScreenBuilder(null);
            var (page, kind) = ShownPage();
            builder.RenderPage(page, kind);
            return builder.Actionables.Any(a => a.Element == element);
        }

        /// <summary>What the screen shows: the top popup, else the top modal, else the main page (null: no app).</summary>
        private static (Page page, string kind) ShownPage()
        {
            var popups = PopupNavigation.Instance.PopupStack;
            if (popups.Count > 0)
                return (popups[popups.Count - 1], "popup");
            var chain = VisibleChain();
            if (chain.Count == 0)
                return (null, null);
            return (chain[0], chain[0] == Application.Current.MainPage ? "page" : "modal");
        }

        private void EnsureRenderer(VisualElement element)
        {
            try
            {
                AndroidSystem.EnsureRenderer(element);
            }
            catch (Exception e)
            {
                OnCrash(e);
            }
        }

        // ================================================================ helpers

        private void SelectItem(Actionable a)
        {
            switch (a.Element)
            {
                case ListView list:
                    WatchCommands(list, a.Item);
                    if (a.GroupIndex >= 0)
                        list.NotifyRowTapped(a.GroupIndex, a.ItemIndex, a.Host as Cell);
                    else
                        list.NotifyRowTapped(a.ItemIndex, a.Host as Cell);
                    break;
                case CarouselView carousel:
                    WatchCommands(carousel, a.Item);
                    carousel.Position = a.ItemIndex;
                    carousel.CurrentItem = a.Item;
                    break;
                case SelectableItemsView selectable:
                    WatchCommands(selectable, a.Item);
                    if (selectable.SelectionMode == SelectionMode.Multiple)
                    {
                        if (selectable.SelectedItems.Contains(a.Item))
                            selectable.SelectedItems.Remove(a.Item);
                        else
                            selectable.SelectedItems.Add(a.Item);
                    }
                    else if (selectable.SelectionMode == SelectionMode.Single)
                        selectable.SelectedItem = a.Item;
                    break;
                case View other:
                    // A third-party items view: its SelectedIndex / SelectedItem, as its renderer sets them on a swipe or tap.
                    WatchCommands(other, a.Item);
                    var type = other.GetType();
                    var index = type.GetProperty("SelectedIndex");
                    var item = type.GetProperty("SelectedItem");
                    if (index != null && index.CanWrite)
                        index.SetValue(other, a.ItemIndex);
                    else if (item != null && item.CanWrite)
                        item.SetValue(other, a.Item);
                    break;
            }
        }

        // A list starts its commands (item tapped, selection changed) with the item.
        private void WatchCommands(BindableObject list, object item)
        {
            foreach (var property in list.GetType().GetProperties().Where(p => typeof(ICommand).IsAssignableFrom(p.PropertyType)))
            {
                if (property.GetValue(list) is ICommand command)
                    Watch(command, item);
            }
        }

        private void Focus(VisualElement element)
        {
            if (_focused == element && element.IsFocused)
                return;
            Unfocus();
            _focused = element;
            ((IElementController)element).SetValueFromRenderer(IsFocusedPropertyKey, true);
        }

        private void Unfocus()
        {
            var focused = _focused;
            _focused = null;
            if (focused != null && focused.IsFocused)
                ((IElementController)focused).SetValueFromRenderer(IsFocusedPropertyKey, false);
        }

        private Actionable Get(int n)
        {
            RefuseUnderDialog();
            if (n < 1 || n > _actionables.Count)
                throw new PhoneException($"Nothing numbered {n} on the screen.");
            return _actionables[n - 1];
        }

        // A dialog is modal: touches do not reach the page under it.
        private static void RefuseUnderDialog()
        {
            if (AndroidSystem.Dialogs.Count > 0)
                throw new PhoneException("A dialog is on top of the screen: answer it (answer TEXT) or press back.");
        }

        private static int Number(string text)
        {
            if (!int.TryParse(text?.Trim(), out var n))
                throw new PhoneException($"\"{text}\" is not a number.");
            return n;
        }

        private static bool Same(string a, string b) =>
            b != null && string.Equals(a?.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);

        private void OnDeviceAction(string what)
        {
            // Device features may report from any thread.
            lock (_deviceEvents)
            {
                _deviceEvents.Add(what);
            }
        }

        private void Report(string what) => OnDeviceAction(what);

        private void OnCrash(Exception e)
        {
            if (e is TargetInvocationException tie && tie.InnerException != null)
                e = tie.InnerException;
            _crashes.Add(e);
            Console.Error.WriteLine("phone: FATAL EXCEPTION on the main thread: " + e);
            Report("the app stopped: " + e.GetType().Name + ": " + e.Message);
        }

        private void SetEnvironment(string name, string value)
        {
            if (!_previousEnvironment.ContainsKey(name))
                _previousEnvironment[name] = Environment.GetEnvironmentVariable(name);
            Environment.SetEnvironmentVariable(name, value);
        }

        public void Dispose()
        {
            if (_disposed)
                return;
            _disposed = true;
            // The app's process ends with the phone: popups left open do not carry over to the next start.
            try
            {
                while (PopupNavigation.Instance.PopupStack.Count > 0)
                    PopupNavigation.Instance.PopAsync(false);
                _loop.RunPending();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("phone: closing the app's popups: " + e.Message);
            }
            DeviceActions.Performed -= OnDeviceAction;
            _http.Dispose();
            _tasks.Dispose();
            Connectivity.NetworkAccess = NetworkAccess.Internet;
            HttpClient.DefaultProxy = _previousProxy;
            Constants.BaseUrl = _previousBaseUrl;
            Constants.SendGridSettings.BaseUrl = _previousSendGridUrl;
            foreach (var pair in _previousEnvironment)
                Environment.SetEnvironmentVariable(pair.Key, pair.Value);
            if (SynchronizationContext.Current == _loop)
                SynchronizationContext.SetSynchronizationContext(_previousContext);
        }
    }

    /// <summary>A command the phone cannot carry out (bad number, nothing to answer...); the app is not touched.</summary>
    public sealed class PhoneException : Exception
    {
        public PhoneException(string message) : base(message)
        {
        }
    }
}
