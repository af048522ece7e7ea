// The stand-in device's screen for people: reads commands, and after each one prints the top activity's title, its
// views with ids, list rows, the open dialog with its buttons, the toasts since the last command, or that the app has
// closed.
using System;
using System.IO;
using System.Linq;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace Android
{
    /// <summary>
    /// Run reads one command per line, maps its first word to a Device action, and after each
    /// action writes the Screen, even when the action failed and its message was printed after "!".
    /// The seen count holds how many toasts were already printed, so each screen lists only the new
    /// ones. An unknown or malformed command prints Help instead.
    /// </summary>
    public static class DeviceConsole
    {
        public const string Help = "commands: type ID TEXT | tap ID [ROW] | go ID | menu ID | up | back | press BUTTON | network on|off | quit";

        public static void Run(Device device, TextReader input, TextWriter output)
        {
            output.WriteLine(Help);
            int seen = 0;
            Do(device, output, device.Launch, ref seen);
            for (string line; (line = input.ReadLine()) != null;)
            {
                var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0) continue;
                if (words[0] == "quit") break;
                Action command = words[0] switch
                {
                    "type" when words.Length == 3 => () => device.Type(words[1], words[2]),
                    "tap" when words.Length >= 2 => () => device.Tap(words[1], words.Length == 3 ? int.Parse(words[2]) : null),
                    "go" when words.Length == 2 => () => device.Go(words[1]),
                    "menu" when words.Length == 2 => () => device.Menu(words[1]),
                    "up" => device.Up,
                    "back" => device.Back,
                    "press" when words.Length >= 2 => () => device.Press(line.Trim().Substring(6).Trim()),
                    "network" when words.Length == 2 => () => device.NetworkOn = words[1] == "on",
                    _ => null,
                };
                if (command == null) output.WriteLine(Help);
                else Do(device, output, command, ref seen);
            }
        }

        static void Do(Device device, TextWriter output, Action command, ref int seen)
        {
            try { command(); }
            catch (Exception e) { output.WriteLine("! " + e.Message); }
            output.Write(Screen(device, seen));
            seen = device.Toasts.Count;
        }

        public static string Screen(Device device, int toastsSeen = 0)
        {
            var screen = new StringWriter();
            if (device.Crash != null) screen.WriteLine("The app has stopped: " + device.Crash);
            else if (device.Closed) screen.WriteLine("The app has closed.");
            else
            {
                screen.WriteLine("== " + device.Title + " ==");
                Views(device, device.Top.Content, screen);
                if (device.Fragment != null)
                {
                    screen.WriteLine("-- dialog: " + device.Fragment.Dialog.Title + " --");
                    Views(device, device.Fragment.View, screen);
                }
                var dialog = device.Dialog;
                if (dialog != null)
                    screen.WriteLine("-- dialog: " + (dialog.Title == null ? "" : dialog.Title + ": ") + dialog.Message + " " + string.Concat(dialog.Buttons.Where(b => b != null).Select(b => "[" + b.Text + "]")));
            }
            foreach (var toast in device.Toasts.Skip(toastsSeen)) screen.WriteLine("toast: " + toast);
            return screen.ToString();
        }

        static void Views(Device device, View root, TextWriter screen)
        {
            if (root == null) return;
            if (root.Id != -1 && root.Visibility == ViewStates.Visible)
            {
                var text = root as TextView;
                screen.WriteLine("  " + device.IdName(root.Id) + " (" + root.GetType().Name + ")"
                    + (text == null ? "" : string.IsNullOrEmpty(text.Text) && text.Hint != null ? " hint: " + text.Hint : " \"" + text.Text + "\"")
                    + (text?.Error == null ? "" : " error: " + text.Error) + (root.Enabled ? "" : " disabled"));
            }
            if (root is RecyclerView list)
                for (int row = 0; row < list.Rows.Count; row++) screen.WriteLine("    row " + row + ": " + Device.Texts(list.Rows[row]));
            else if (root is ViewGroup group)
                foreach (var child in group.Children) Views(device, child, screen);
        }
    }
}
