// A stand-in for Android.App of Mono.Android: activities on the device's back stack, the action bar, alert dialogs and
// dialog fragments.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
    /// <summary>
    /// Activities run inside a Device that keeps them in its Stack: Finish takes one off,
    /// FinishAffinity takes all off, and shown alert dialogs and dialog fragments stay in lists on
    /// their owning activity until dismissed.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
    }

    public class Activity : Context
    {
        bool finished;
        internal View Content { get; private set; }
        internal List<AlertDialog> Dialogs { get; } = new List<AlertDialog>();
        internal List<DialogFragment> Fragments { get; } = new List<DialogFragment>();

        public Intent Intent { get; set; }
        public ActionBar ActionBar { get; } = new ActionBar();
        public MenuInflater MenuInflater => new MenuInflater(this);
        public FragmentManager FragmentManager => new FragmentManager(this);

        protected virtual void OnCreate(Bundle savedInstanceState) { }

        internal void Create() => OnCreate(null);

        public bool RequestWindowFeature(WindowFeatures featureId) => true;

        public void SetContentView(int layoutResID) => Content = LayoutInflater.From(this).Inflate(layoutResID, null);

        public T FindViewById<T>(int id) where T : View => (T)Content?.Find(id);

        /// <summary>
        /// Runs the action at once on the calling thread, unlike Android, which queues it for the
        /// UI thread when called from another thread.
        /// </summary>
        public void RunOnUiThread(Action action) => action();

        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual void OnBackPressed() => Finish();

        public void Finish()
        {
            if (finished) return;
            finished = true;
            Device.Stack.Remove(this);
        }

        /// <summary>Finishes this activity and all below it in the task.</summary>
        public void FinishAffinity()
        {
            foreach (var activity in Device.Stack.ToArray()) activity.Finish();
        }
    }

    public class ActionBar
    {
        internal bool HomeAsUp { get; private set; }
        public string Title { get; set; }
        public void SetHomeButtonEnabled(bool enabled) { }
        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) => HomeAsUp = showHomeAsUp;
    }

    public class Dialog
    {
        public string Title { get; private set; }
        public Window Window { get; } = new Window();
        public void SetTitle(string title) => Title = title;
    }

    public class Window
    {
        public WindowManagerLayoutParams Attributes { get; } = new WindowManagerLayoutParams();
        public void SetLayout(int width, int height) { Attributes.Width = width; Attributes.Height = height; }
    }

    public class AlertDialog : Dialog
    {
        internal class Button
        {
            public string Text;
            public EventHandler<DialogClickEventArgs> Handler;
        }

        readonly Activity owner;
        internal List<Button> Buttons { get; } = new List<Button> { null, null };
        public string Message { get; private set; }

        AlertDialog(Activity owner) { this.owner = owner; }

        public void SetMessage(string message) => Message = message;

        public void SetIcon(int iconId) => owner.GetDrawable(iconId);

        /// <summary>The positive button.</summary>
        public void SetButton(string text, EventHandler<DialogClickEventArgs> handler) => Buttons[0] = new Button { Text = text, Handler = handler };

        /// <summary>The negative button.</summary>
        public void SetButton2(string text, EventHandler<DialogClickEventArgs> handler) => Buttons[1] = new Button { Text = text, Handler = handler };

        public void Show() => owner.Dialogs.Add(this);

        public void Dismiss() => owner.Dialogs.Remove(this);

        public class Builder
        {
            readonly Context context;
            public Builder(Context context) { this.context = context; }
            /// <summary>
            /// Only an Activity works as the context here, since any other Context fails the cast,
            /// while Android's builder accepts any Context.
            /// </summary>
            public AlertDialog Create() => new AlertDialog((Activity)context);
        }
    }

    /// <summary>Named by the app only in a using static.</summary>
    public class DatePickerDialog { }

    public class FragmentManager
    {
        readonly Activity activity;
        internal FragmentManager(Activity activity) { this.activity = activity; }
        public FragmentTransaction BeginTransaction() => new FragmentTransaction(activity);
    }

    public class FragmentTransaction
    {
        internal Activity Activity { get; }
        internal FragmentTransaction(Activity activity) { Activity = activity; }
    }

    public class DialogFragment
    {
        Activity activity;
        public Dialog Dialog { get; private set; }
        public View View { get; private set; }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

        public virtual void OnActivityCreated(Bundle savedInstanceState) { }

        /// <summary>Creates the dialog's views and puts them on top of the activity's until Dismiss.</summary>
        public void Show(FragmentTransaction transaction, string tag)
        {
            activity = transaction.Activity;
            Dialog = new Dialog();
            // OnCreateView and OnActivityCreated run at once inside Show here, while Android
            // commits the transaction and creates the views later.
            View = OnCreateView(LayoutInflater.From(activity), null, null);
            activity.Fragments.Add(this);
            OnActivityCreated(null);
        }

        public void Dismiss() => activity.Fragments.Remove(this);
    }
}
