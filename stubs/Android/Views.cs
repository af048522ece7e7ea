// A stand-in for Android.Views of Mono.Android: views, the layout inflater that builds them from the app's layout XML,
// options menus, and the animation types (loading checks that the resource exists; nothing is drawn).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V7.Widget;
using Android.Widget;

namespace Android.Views
{
    /// <summary>
    /// LayoutInflater builds a View tree from a layout's XML through a fixed table of element
    /// names, and views are found by walking that tree depth-first from its root.
    /// </summary>
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    public enum WindowFeatures { NoTitle = 1 }

    public class View
    {
        EventHandler click;
        public Context Context { get; }
        public int Id { get; set; } = -1;
        public bool Enabled { get; set; } = true;
        public bool Clickable { get; set; }
        public ViewStates Visibility { get; set; }
        public Drawable Background { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public View(Context context) { Context = context; }

        /// <summary>Adding a handler makes the view clickable, as setOnClickListener does.</summary>
        public event EventHandler Click
        {
            add { click += value; Clickable = true; }
            remove { click -= value; }
        }

        /// <summary>A tap: it fires Click only when the view is enabled and clickable.</summary>
        public bool PerformClick()
        {
            // Android's performClick calls a set click listener whatever the view's enabled or
            // clickable state, while this stub returns false for a disabled or unclickable view.
            if (!Enabled || !Clickable || click == null) return false;
            click(this, EventArgs.Empty);
            return true;
        }

        /// <summary>An id for a view made in code, counted from 1 on each start of the app, far below aapt's ids.</summary>
        public static int GenerateViewId() => ++Device.Current.GeneratedViewIds;

        public T FindViewById<T>(int id) where T : View => (T)Find(id);

        internal View Find(int id) => Tree().FirstOrDefault(v => v.Id == id);

        internal virtual IEnumerable<View> Tree() { yield return this; }

        /// <summary>
        /// Always true here, while Android returns false when the view cannot take focus.
        /// </summary>
        public bool RequestFocus() => true;

        public void SetPadding(int left, int top, int right, int bottom) { }

        public void SetBackgroundColor(Color color) { }

        public void StartAnimation(Android.Views.Animations.Animation animation) { }
    }

    public class ViewGroup : View
    {
        public class LayoutParams
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;
            public int Width { get; set; }
            public int Height { get; set; }
            public LayoutParams() { }
            public LayoutParams(int width, int height) { Width = width; Height = height; }
        }

        internal List<View> Children { get; } = new List<View>();

        public ViewGroup(Context context) : base(context) { }

        public void AddView(View child) => Children.Add(child);

        public void RemoveView(View view) => Children.Remove(view);

        internal override IEnumerable<View> Tree() => base.Tree().Concat(Children.SelectMany(c => c.Tree()));
    }

    public class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        public int WindowAnimations { get; set; }
    }

    public class LayoutInflater
    {
        static readonly Dictionary<string, Func<Context, View>> classes = new Dictionary<string, Func<Context, View>>
        {
            ["LinearLayout"] = c => new LinearLayout(c),
            ["ScrollView"] = c => new ScrollView(c),
            ["TextView"] = c => new TextView(c),
            ["EditText"] = c => new EditText(c),
            ["Button"] = c => new Button(c),
            ["ImageView"] = c => new ImageView(c),
            ["ProgressBar"] = c => new ProgressBar(c),
            ["android.support.v7.widget.RecyclerView"] = c => new RecyclerView(c),
        };

        readonly Context context;

        LayoutInflater(Context context) { this.context = context; }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = Build(context.Resources.Open("Layout", resource).Root);
            if (root == null || !attachToRoot) return view;
            root.AddView(view);
            return root;
        }

        View Build(XElement element)
        {
            if (!classes.TryGetValue(element.Name.LocalName, out var make))
                throw new InvalidOperationException("Binary XML file: Error inflating class " + element.Name.LocalName);
            var view = make(context);
            var resources = context.Resources;
            view.Id = resources.IdOf(element);
            // Only id, text and hint are read from the XML, unlike Android, which also applies
            // attributes such as visibility or enabled, so every view inflated here starts visible
            // and enabled.
            if (view is TextView text)
            {
                text.Text = resources.Text(element, "text") ?? "";
                text.Hint = resources.Text(element, "hint");
                if (view is Button) view.Clickable = true;
            }
            foreach (var child in element.Elements()) ((ViewGroup)view).AddView(Build(child));
            return view;
        }
    }

    public interface IMenuItem
    {
        int ItemId { get; }
    }

    public interface IMenu { }

    internal class MenuItem : IMenuItem
    {
        public int ItemId { get; }
        public string Title { get; }
        public MenuItem(int itemId, string title) { ItemId = itemId; Title = title; }
    }

    internal class Menu : IMenu
    {
        public List<MenuItem> Items { get; } = new List<MenuItem>();
    }

    public class MenuInflater
    {
        readonly Context context;
        internal MenuInflater(Context context) { this.context = context; }

        public void Inflate(int menuRes, IMenu menu)
        {
            foreach (var item in context.Resources.Open("Menu", menuRes).Root.Elements("item"))
                ((Menu)menu).Items.Add(new MenuItem(context.Resources.IdOf(item), context.Resources.Text(item, "title")));
        }
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction { Go = 2 }
}

namespace Android.Views.Animations
{
    public class Animation { }

    public static class AnimationUtils
    {
        public static Animation LoadAnimation(Context context, int id)
        {
            context.Resources.Open("Animation", id);
            return new Animation();
        }
    }
}

namespace Android.Animation
{
    public class Animator
    {
        public void SetTarget(object target) { }
        public void Start() { }
    }

    public static class AnimatorInflater
    {
        public static Animator LoadAnimator(Context context, int id)
        {
            context.Resources.Open("Animation", id);
            return new Animator();
        }
    }
}
