// Stand-in of the host's add-in framework, for running the plug-in here: the helpers and feature
// flags the plug-in calls, each doing its plain work.
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;

namespace BriviRa.Quamelix.AddinFramework
{
    public static class Utils
    {
        private static float? _dpiScaleX;

        static Utils()
        {
            IsGopSupported = true;
        }

        /// <summary>Whether the host's encoder takes the keyframe interval in seconds.</summary>
        public static bool IsGopSupported { get; set; }

        public static float DpiScaleX
        {
            get
            {
                if (!_dpiScaleX.HasValue)
                {
                    using (var g = Graphics.FromHwnd(IntPtr.Zero))
                        _dpiScaleX = g.DpiX / 96f;
                }
                return _dpiScaleX.Value;
            }
        }

        /// <summary>The host program's title.</summary>
        public static string CoreAssemblyTitle
        {
            get
            {
                var assembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
                var title = assembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false).OfType<AssemblyTitleAttribute>().FirstOrDefault();
                return title != null && !string.IsNullOrEmpty(title.Title) ? title.Title : assembly.GetName().Name;
            }
        }

        public static T GetClone<T>(T value) where T : ICloneable
        {
            return value == null ? value : (T)value.Clone();
        }

        /// <summary>Data-string escaping that also takes strings longer than one call allows.</summary>
        public static string SafeEscapeDataString(string value)
        {
            const int chunk = 32000;
            var sb = new StringBuilder();
            var i = 0;
            while (i < value.Length)
            {
                var length = Math.Min(chunk, value.Length - i);
                // A surrogate pair is never split between two chunks.
                if (length == chunk && char.IsHighSurrogate(value[i + length - 1]))
                    length--;
                sb.Append(Uri.EscapeDataString(value.Substring(i, length)));
                i += length;
            }
            return sb.ToString();
        }

        public static void OpenLinkInBrowser(string url, bool escape, bool newWindow)
        {
            try
            {
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                WriteToDebugView(string.Format("Unable to open {0}: {1}", url, ex.Message));
            }
        }

        public static void WriteToDebugView(string message)
        {
            WriteToDebugView(message, null);
        }

        public static void WriteToDebugView(string message, string category)
        {
            Trace.WriteLine(message, category);
        }

        /// <summary>
        /// Runs a program and returns what it printed; an empty string when it can't be started.
        /// </summary>
        public static string RunCmd(string fileName, string arguments, bool showWindow)
        {
            try
            {
                var info = new ProcessStartInfo(fileName, arguments)
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    CreateNoWindow = !showWindow
                };
                using (var process = Process.Start(info))
                {
                    var output = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                    return output;
                }
            }
            catch (Exception ex)
            {
                WriteToDebugView(string.Format("Unable to run {0}: {1}", fileName, ex.Message));
                return "";
            }
        }
    }

    public static class Xml
    {
        /// <summary>The attribute, else the child element, called name; def when neither is there.</summary>
        public static string GetXmlValueDef(XmlNode node, string name, string def)
        {
            if (node == null)
                return def;

            var attribute = node.Attributes != null ? node.Attributes[name] : null;
            if (attribute != null)
                return attribute.Value;

            var child = node.SelectSingleNode(name);
            return child != null ? child.InnerText : def;
        }
    }
}

namespace BriviRa.Quamelix.AddinFramework.Classes
{
    public static class StaticClass
    {
        public static bool RestructureMainMenuForXbc5003 = true;
        public static bool ShareOutputWithRecording = true;
        public static bool StreamBWAutoAdjust = true;
        public static bool EnableVbvBufferUIForNvenc = false;

        /// <summary>
        /// On when the environment variable is 1 or true, or the program was started with
        /// /switchName; otherwise the default.
        /// </summary>
        public static bool CheckConfig(string name, string switchName, bool defaultValue)
        {
            var value = Environment.GetEnvironmentVariable(name);
            if (value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase))
                return true;

            var switchText = "/" + switchName;
            if (Environment.GetCommandLineArgs().Any(a => string.Equals(a, switchText, StringComparison.OrdinalIgnoreCase)))
                return true;

            return defaultValue;
        }
    }
}
