// A stand-in for Android.Widget of Mono.Android: the widgets that layouts name, toasts (recorded by the device) and
// the list adapter base.
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
    /// <summary>
    /// TextView and its subclasses keep their text and error for the console to print, and
    /// Toast.Show hands its text to the device's toast list.
    /// </summary>
    public class TextView : View
    {
        string text = "";
        public string Hint { get; set; }
        /// <summary>The error shown on the field; a change of its text hides it, as Android's editor does.</summary>
        public string Error { get; private set; }
        public event EventHandler<EditorActionEventArgs> EditorAction;

        public TextView(Context context) : base(context) { }

        public string Text
        {
            get => text;
            set { text = value ?? ""; Error = null; }
        }

        public void SetError(string error, Drawable icon) => Error = error;

        public void SetTextSize(ComplexUnitType unit, float size) { }

        public void SetTextColor(Color color) { }

        internal void OnEditorAction(ImeAction action) => EditorAction?.Invoke(this, new EditorActionEventArgs(action));

        public class EditorActionEventArgs : EventArgs
        {
            public ImeAction ActionId { get; }
            public bool Handled { get; set; } = true;
            public EditorActionEventArgs(ImeAction actionId) { ActionId = actionId; }
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }

        public void SetImageResource(int resId) => Context.GetDrawable(resId);
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }

        public Drawable IndeterminateDrawable { get; } = new Drawable();
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }

    public class ScrollView : ViewGroup
    {
        public ScrollView(Context context) : base(context) { }
    }

    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast
    {
        readonly Context context;
        readonly string text;
        public View View { get; set; }

        Toast(Context context, string text)
        {
            this.context = context;
            this.text = text;
            View = new TextView(context) { Text = text };
        }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(context, text);

        /// <summary>
        /// Records the text given to MakeText even after View has been replaced, while Android
        /// would show the custom view.
        /// </summary>
        public void Show() => context.Device.Toast(text);
    }

    public abstract class BaseAdapter<T>
    {
        public abstract int Count { get; }
        public abstract T this[int position] { get; }
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
    }
}
