// A stand-in for the smaller parts of Mono.Android that the app calls: graphics, drawables (checked to exist, never
// drawn), connectivity that follows the device's network switch, bundles, the resource designer attribute and the
// framework's own resource ids.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Android
{
    public static class Resource
    {
        public static class Id
        {
            public const int Home = 16908332;
        }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        static readonly Dictionary<string, uint> names = new Dictionary<string, uint>
        {
            ["black"] = 0xFF000000, ["white"] = 0xFFFFFFFF, ["red"] = 0xFFFF0000, ["green"] = 0xFF00FF00, ["blue"] = 0xFF0000FF,
            ["gray"] = 0xFF888888, ["grey"] = 0xFF888888, ["yellow"] = 0xFFFFFF00, ["cyan"] = 0xFF00FFFF, ["magenta"] = 0xFFFF00FF,
        };

        public uint Argb { get; private set; }

        /// <summary>#RRGGBB, #AARRGGBB or a colour name, as Android's parseColor; anything else throws.</summary>
        public static Color ParseColor(string colorString)
        {
            if (colorString.StartsWith("#") && (colorString.Length == 7 || colorString.Length == 9)
                && uint.TryParse(colorString.Substring(1), NumberStyles.HexNumber, null, out uint value))
                return new Color { Argb = colorString.Length == 7 ? 0xFF000000 | value : value };
            if (names.TryGetValue(colorString.ToLowerInvariant(), out value)) return new Color { Argb = value };
            throw new ArgumentException("Unknown color");
        }
    }

    public static class PorterDuff
    {
        public enum Mode { Multiply = 13 }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable
    {
        public void SetColorFilter(Color color, PorterDuff.Mode mode) { }
    }
}

namespace Android.Net
{
    public enum ConnectivityType { Mobile = 0, Wifi = 1 }

    public class NetworkInfo
    {
        public bool IsAvailable { get; internal set; }
        public bool IsConnected { get; internal set; }
        public bool IsRoaming { get; internal set; }
        public ConnectivityType Type { get; internal set; }
    }

    public class ConnectivityManager
    {
        readonly Device device;
        internal ConnectivityManager(Device device) { this.device = device; }

        /// <summary>Connected Wi-Fi while the device's network is on; null when it is off.</summary>
        public NetworkInfo ActiveNetworkInfo => device.NetworkOn
            ? new NetworkInfo { IsAvailable = true, IsConnected = true, Type = ConnectivityType.Wifi }
            : null;
    }
}

namespace Android.OS
{
    public class Bundle { }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public class ResourceDesignerAttribute : Attribute
    {
        public string FullName { get; }
        public bool IsApplication { get; set; }
        public ResourceDesignerAttribute(string fullName) { FullName = fullName; }
    }
}

namespace Android.Util
{
    public enum ComplexUnitType { Sp = 2 }
}

// Namespaces that the app names only in a using: each holds one type that Android has there, so that the using resolves.
namespace Android.Accounts { public class AccountManager { } }
namespace Android.Content.PM { public class PackageManager { } }
namespace Android.Media { public class MediaPlayer { } }
namespace Android.Support.V4.Content { public class ContextCompat { } }
namespace Android.Support.V4.View { public class ViewCompat { } }
namespace Android.Text { public class TextUtils { } }
namespace Java.Lang { public class JavaSystem { } }
namespace Java.Util { public class Locale { } }
