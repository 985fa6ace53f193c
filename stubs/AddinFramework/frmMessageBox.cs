// Stand-in of the host's add-in framework, for running the plug-in here: the host's message box
// and the host's English texts for the keys the plug-in uses.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BriviRa.Quamelix.AddinFramework
{
    public static class frmMessageBox
    {
        /// <summary>
        /// When set, answers each box with the text it would show, and no box opens; for tests.
        /// </summary>
        public static Func<string, DialogResult> Answer { get; set; }

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            if (Answer != null)
                return Answer(text);
            return owner == null ? MessageBox.Show(text, caption, buttons, icon) : MessageBox.Show(owner, text, caption, buttons, icon);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return Show(null, text, caption, buttons, icon);
        }

        /// <summary>
        /// Shows the host's text for key, with each {name} in it replaced from the parameters
        /// "name=value&amp;...", whose values are escaped data strings.
        /// </summary>
        public static DialogResult Show(IWin32Window owner, string key, string caption, string parameters, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            var text = HostTexts.Get(key);
            foreach (var parameter in (parameters ?? "").Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var pair = parameter.Split(new[] { '=' }, 2);
                if (pair.Length == 2)
                    text = text.Replace("{" + pair[0] + "}", Uri.UnescapeDataString(pair[1]));
            }
            return Show(owner, text, caption, buttons, icon);
        }
    }

    internal static class HostTexts
    {
        private static readonly Dictionary<string, string> Texts = new Dictionary<string, string>
        {
            { "lblNVExtra_WithData", "Set" },
            { "lblNVExtra_NoData", "None" },
            { "msgMaxBitrateIsTooLow_CBR", "In CBR mode the video bitrate must be at least {0} kbps." },
            { "msgMaxBitrateIsTooLow_VBR", "The video bitrate must be at least {0} kbps." },
            { "msgSaveBeforeCloseConfirmation", "Do you want to save the changes to this output?" },
            { "msgDefaultStageResolutionWarning", "This output will no longer use the stage's resolution and frame rate." },
            { "titleDeleteChannel", "Remove output" },
            { "REMOVE_OUTPUT_ENTRY", "Remove the output \"{value}\"?" },
            { "label1BroadcastShare", "The stream is running. Its link has been copied to the clipboard." },
            { "label1BroadcastShare1", "The stream is running on this computer." },
            { "pbMultitrack.ToolTip", "Records the microphone and the system audio on tracks of their own, beside the mixed track." },
            { "pbNetworkConnection.ToolTip", "The network adapter that the stream is sent through." },
            { "msgLicenseOffer", "The {0} feature needs a subscription, which this program does not offer." }
        };

        /// <summary>The text for key; "" for a key the host has no text for.</summary>
        public static string Get(string key)
        {
            string text;
            return Texts.TryGetValue(key, out text) ? text : "";
        }
    }
}
