// A stand-in for an Android device: a small headless host that really runs an app's activities. It finds the app's
// resources through its ResourceDesigner attribute, keeps the back stack, runs one UI thread, and records what a
// person would see (views, dialogs, toasts). It knows nothing of any app's classes, ids or texts.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Views;
using Android.Widget;

namespace Android
{
    public class Device
    {
        /// <summary>The device the app runs on; Xamarin.Auth's AccountStore keeps its file in its data folder.</summary>
        public static Device Current { get; private set; }

        public Assembly App { get; }
        public string DataFolder { get; }
        public Resources Resources { get; }
        public bool NetworkOn { get; set; } = true;
        public TimeSpan TimeLimit { get; set; } = TimeSpan.FromSeconds(30);
        public List<Activity> Stack { get; } = new List<Activity>();
        public List<string> Toasts { get; } = new List<string>();
        /// <summary>The exception that escaped the app's code and stopped it, if any.</summary>
        public Exception Crash { get; private set; }
        public bool Launched { get; private set; }
        internal int GeneratedViewIds;

        readonly UiThread ui = new UiThread();

        public Device(Assembly app, string dataFolder)
        {
            App = app;
            DataFolder = dataFolder;
            System.IO.Directory.CreateDirectory(dataFolder);
            Resources = new Resources(app);
            Current = this;
        }

        public Activity Top => Stack.LastOrDefault();
        public bool Closed => Launched && Stack.Count == 0;
        public string Title => Top == null ? null : Top.ActionBar.Title ?? Top.GetType().GetCustomAttribute<ActivityAttribute>()?.Label;
        /// <summary>The open alert dialog of the top activity, if any.</summary>
        public AlertDialog Dialog => Top?.Dialogs.LastOrDefault();
        public DialogFragment Fragment => Top?.Fragments.LastOrDefault();

        /// <summary>Starts the activity marked MainLauncher, as the launcher does.</summary>
        public void Launch()
        {
            Current = this;
            var main = App.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Run(() =>
            {
                Launched = true;
                Start(new Intent(null, main));
            });
        }

        public void Type(string id, string text)
        {
            var view = Find<TextView>(id);
            if (view.Enabled) view.Text = text;
        }

        public void Tap(string id, int? row = null)
        {
            var view = Find<View>(id);
            if (row != null) view = ((ViewGroup)view).Children[row.Value];
            Run(() => view.PerformClick());
        }

        /// <summary>The keyboard's Go action on a text field.</summary>
        public void Go(string id)
        {
            var view = Find<TextView>(id);
            Run(() => view.OnEditorAction(Android.Views.InputMethods.ImeAction.Go));
        }

        public void Menu(string id)
        {
            var top = Top;
            Run(() =>
            {
                var menu = new Menu();
                top.OnCreateOptionsMenu(menu);
                var item = menu.Items.FirstOrDefault(i => i.ItemId == Id(id)) ?? throw new InvalidOperationException("No menu item " + id);
                top.OnOptionsItemSelected(item);
            });
        }

        public void Up()
        {
            var top = Top;
            if (!top.ActionBar.HomeAsUp) throw new InvalidOperationException("This screen has no Up button");
            Run(() => top.OnOptionsItemSelected(new MenuItem(Android.Resource.Id.Home, null)));
        }

        /// <summary>Back closes an open dialog first, as on Android; else the top activity handles it.</summary>
        public void Back()
        {
            var top = Top;
            if (Dialog != null) Dialog.Dismiss();
            else if (Fragment != null) Fragment.Dismiss();
            else Run(() => top.OnBackPressed());
        }

        /// <summary>Presses a button of the open dialog: its handler runs and the dialog closes.</summary>
        public void Press(string button)
        {
            var dialog = Dialog ?? throw new InvalidOperationException("No dialog is open");
            var handler = dialog.Buttons.FirstOrDefault(b => b?.Text == button)?.Handler ?? throw new InvalidOperationException("No button " + button);
            Run(() =>
            {
                dialog.Dismiss();
                handler(dialog, new DialogClickEventArgs());
            });
        }

        /// <summary>A view on screen by id name (or number): the open dialog fragment's views first, then the top activity's.</summary>
        public T Find<T>(string id) where T : View
        {
            if (Dialog != null) throw new InvalidOperationException("A dialog is open");
            int n = Id(id);
            var view = Fragment?.View?.Find(n) ?? Top?.Content?.Find(n) ?? throw new InvalidOperationException("No view " + id + " on screen");
            return (T)view;
        }

        /// <summary>The texts of each row of a list (or of each child of a layout) on screen.</summary>
        public List<string> Rows(string id) => Find<ViewGroup>(id).Children.Select(Texts).ToList();

        public static string Texts(View row) => string.Join(" | ", row.Tree().OfType<TextView>().Select(t => t.Text).Where(t => !string.IsNullOrEmpty(t)));

        public int Id(string name) => int.TryParse(name, out int n) ? n : Resources.Value("Id", name);

        public string IdName(int id) => Resources.Name("Id", id) ?? id.ToString();

        internal void Toast(string text) => Toasts.Add(text);

        /// <summary>Queued on the UI thread, as Android starts an activity.</summary>
        internal void StartActivity(Intent intent) => ui.Post(_ => Start(intent), null);

        void Start(Intent intent)
        {
            if (intent.Flags.HasFlag(ActivityFlags.NewTask) && intent.Flags.HasFlag(ActivityFlags.ClearTask))
                foreach (var old in Stack.ToList()) old.Finish();
            var attribute = intent.Component.GetCustomAttribute<ActivityAttribute>() ?? throw new InvalidOperationException(intent.Component + " is not an activity");
            if (attribute.Theme != null) Resources.Style(attribute.Theme);
            var activity = (Activity)Activator.CreateInstance(intent.Component);
            activity.Device = this;
            activity.Intent = intent;
            Stack.Add(activity);
            activity.Create();
        }

        /// <summary>Runs an action on the UI thread, then the queue until it is empty and no async method is pending.</summary>
        void Run(Action action)
        {
            if (Crash != null || Closed) throw new InvalidOperationException("The app is not running");
            ui.Post(_ => action(), null);
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(ui);
            try
            {
                var clock = System.Diagnostics.Stopwatch.StartNew();
                while (Crash == null)
                {
                    if (ui.Queue.TryTake(out var work, 20))
                    {
                        try { work(); }
                        catch (Exception e) { Crash = e; Stack.Clear(); }
                    }
                    else if (ui.Pending == 0 && ui.Queue.Count == 0) break;
                    if (clock.Elapsed > TimeLimit) throw new TimeoutException("The app did not become idle within " + TimeLimit);
                }
            }
            finally { SynchronizationContext.SetSynchronizationContext(previous); }
        }

        /// <summary>The UI thread: one queue, counting the app's async void methods.</summary>
        class UiThread : SynchronizationContext
        {
            public readonly BlockingCollection<Action> Queue = new BlockingCollection<Action>();
            int pending;
            public int Pending => Volatile.Read(ref pending);
            public override void Post(SendOrPostCallback d, object state) => Queue.Add(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => Queue.Add(() => d(state));
            public override void OperationStarted() => Interlocked.Increment(ref pending);
            public override void OperationCompleted() => Interlocked.Decrement(ref pending);
            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
