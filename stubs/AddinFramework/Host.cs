// Stand-in of the host program's side of the add-in framework, for running the plug-in here: the
// host interface the plug-in calls, and one plain host that the example and the tests hand to it.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BriviRa.Quamelix.AddinFramework
{
    public interface IAddinHost
    {
        bool AllowCustomNIC { get; }

        bool EnableVBRforHW { get; }

        string GetProperty(string name);

        void DeleteChannel(Channel channel, bool confirmed);

        void ShowPrompt(string title, string text);
    }

    public class AddinHost : IAddinHost
    {
        private readonly Dictionary<string, string> _subscriptions = new Dictionary<string, string>();

        public AddinHost()
        {
            AllowCustomNIC = true;
            Settings = "<xmlsettings><Broadcaster><General><configuration><other enableCopyLink=\"1\" /></configuration></General></Broadcaster></xmlsettings>";
            Channels = new List<Channel>();
            ProfileData = new Dictionary<string, object>();
        }

        public bool AllowCustomNIC { get; set; }

        public bool EnableVBRforHW { get; set; }

        /// <summary>The host's settings XML.</summary>
        public string Settings { get; set; }

        /// <summary>The outputs the user has set up.</summary>
        public List<Channel> Channels { get; private set; }

        /// <summary>The user's profile data, by profile id and name.</summary>
        public Dictionary<string, object> ProfileData { get; private set; }

        public string GetProperty(string name)
        {
            if (name == "settings")
                return Settings;
            if (name == "username")
                return Environment.UserName;

            string value;
            if (name.StartsWith("subscription:"))
                return _subscriptions.TryGetValue(name, out value) ? value : "0";
            return null;
        }

        /// <summary>Subscriptions are unpaid; only a test's own call sets one.</summary>
        public void SetSubscription(string name, bool paid)
        {
            _subscriptions["subscription:" + name] = paid ? "1" : "0";
        }

        public void DeleteChannel(Channel channel, bool confirmed)
        {
            Channels.Remove(channel);
        }

        public void ShowPrompt(string title, string text)
        {
            frmMessageBox.Show(text, title, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Starts the output's stream; null when it did not start, with the message shown to the
        /// user in <paramref name="error"/>.
        /// </summary>
        public StartStreamArgs StartStream(ChannelProps props, out string error)
        {
            error = null;
            var args = new StartStreamArgs(props);
            try
            {
                if (props.OAuth.GetRtmp(args) && !args.Cancel)
                    return args;
            }
            catch (ShowMessageException ex)
            {
                error = ex.Message;
                frmMessageBox.Show(ex.Message, Utils.CoreAssemblyTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return null;
        }

        public void StopStream(ChannelProps props, StartStreamArgs args)
        {
            props.OAuth.OnAfterStreamStop(args);
        }
    }
}
