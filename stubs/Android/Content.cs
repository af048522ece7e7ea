// A stand-in for Android.Content and Android.Content.Res of Mono.Android: contexts, intents, and the app's resources,
// read from the files shipped with the app's build output (Resources/layout, values, menu, anim, drawable).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Graphics.Drawables;

namespace Android.Content
{
    /// <summary>
    /// Context hands its resources, services and activity starts to its Device. Resources maps an
    /// id to its field name in the class named by the app's ResourceDesigner attribute, then loads
    /// the matching XML from the Resources folder beside the app's assembly.
    /// </summary>
    public abstract class Context
    {
        public const string ConnectivityService = "connectivity";
        internal Device Device { get; set; }

        public Res.Resources Resources => Device.Resources;

        /// <summary>
        /// Any name but the connectivity one throws NotSupportedException here, while Android
        /// returns null for a service name it does not know.
        /// </summary>
        public object GetSystemService(string name) =>
            name == ConnectivityService ? new Android.Net.ConnectivityManager(Device) : throw new NotSupportedException(name);

        public void StartActivity(Intent intent) => Device.StartActivity(intent);

        public Drawable GetDrawable(int id)
        {
            // Only an XML file under drawable is looked for, so an image drawable such as a PNG
            // throws NotFoundException here, while Android loads it.
            Resources.Open("Drawable", id);
            return new Drawable();
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTask = 0x8000,
        NoAnimation = 0x10000,
        ExcludeFromRecents = 0x800000,
        ClearTop = 0x4000000,
        NewTask = 0x10000000,
    }

    public class Intent
    {
        readonly Dictionary<string, string> extras = new Dictionary<string, string>();
        public Type Component { get; }
        public ActivityFlags Flags { get; private set; }

        public Intent(Context packageContext, Type type) { Component = type; }

        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }

        public Intent PutExtra(string name, string value) { extras[name] = value; return this; }

        public string GetStringExtra(string name) => extras.TryGetValue(name, out var value) ? value : null;
    }

    public class DialogClickEventArgs : EventArgs { }
}

namespace Android.Content.Res
{
    /// <summary>
    /// The app's resources: an id is turned into its name through the app's Resource class, and the name into a file.
    /// A missing name or file throws NotFoundException.
    /// </summary>
    public class Resources
    {
        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message) { }
        }

        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";
        readonly Type designer;
        readonly string folder;

        internal Resources(Assembly app)
        {
            var name = app.GetCustomAttribute<Android.Runtime.ResourceDesignerAttribute>()?.FullName
                ?? throw new NotFoundException("The app has no ResourceDesigner attribute");
            designer = app.GetType(name, true);
            folder = Path.Combine(Path.GetDirectoryName(app.Location), "Resources");
        }

        public string GetString(int id) => Values("strings.xml", "string", Name("String", id) ?? throw Missing("String", id));

        /// <summary>The id of a resource by name, as Android's getIdentifier; 0 when there is none.</summary>
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            var kind = defType == "anim" ? "Animation" : char.ToUpper(defType[0]) + defType.Substring(1);
            var field = designer.GetNestedType(kind)?.GetField(name);
            return field == null ? 0 : (int)field.GetRawConstantValue();
        }

        internal string Name(string kind, int id) => designer.GetNestedType(kind)?.GetFields()
            .FirstOrDefault(f => f.IsLiteral && (int)f.GetRawConstantValue() == id)?.Name;

        internal int Value(string kind, string name)
        {
            int id = GetIdentifier(name, kind.ToLower(), null);
            return id != 0 ? id : throw new NotFoundException("No " + kind + " resource named " + name);
        }

        /// <summary>The XML file of a layout, menu, animation or drawable resource.</summary>
        internal XDocument Open(string kind, int id)
        {
            var name = Name(kind, id) ?? throw Missing(kind, id);
            var sub = kind == "Animation" ? "anim" : kind.ToLower();
            var path = Path.Combine(folder, sub, name + (kind == "Layout" ? ".axml" : ".xml"));
            if (!File.Exists(path)) throw new NotFoundException("Resource file not found: " + sub + "/" + Path.GetFileName(path));
            return XDocument.Load(path);
        }

        internal void Style(string reference) => Values("styles.xml", "style", reference.Replace("@style/", ""));

        /// <summary>An attribute's value, with @string/ references looked up.</summary>
        internal string Text(XElement element, string attribute)
        {
            var value = (string)element.Attribute(android + attribute);
            return value != null && value.StartsWith("@string/") ? Values("strings.xml", "string", value.Substring(8)) : value;
        }

        internal int IdOf(XElement element)
        {
            var value = (string)element.Attribute(android + "id");
            return value == null ? -1 : Value("Id", value.Substring(value.IndexOf('/') + 1));
        }

        string Values(string file, string element, string name)
        {
            var path = Path.Combine(folder, "values", file);
            var found = File.Exists(path) ? XDocument.Load(path).Root.Elements(element).FirstOrDefault(e => (string)e.Attribute("name") == name) : null;
            return found?.Value ?? throw new NotFoundException("No " + element + " resource named " + name);
        }

        NotFoundException Missing(string kind, int id) => new NotFoundException("Resource ID #0x" + id.ToString("x") + " is not a " + kind + " of the app");
    }
}
