/*
 * Tests reach into the plug-in's dialog the way a user would. The static constructor routes every
 * message box to a callback that records its text in Shown and returns Reply. Open resets both
 * before showing a fresh dialog. Get reads private fields by name, and the click helpers raise
 * protected or non-public events by reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BriviRa.Quamelix.AddIn;
using BriviRa.Quamelix.AddinFramework;
using XSplit.ControlLibrary;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LocalStreaming.Tests
{
    // Joins the plug-in's dialog to the stand-in host as the host does, and answers its message boxes.
    public static class Host
    {
        /// <summary>
        /// Static and shared by every test, which is why test parallelization is turned off for the
        /// assembly.
        /// </summary>
        public static readonly List<string> Shown = new List<string>();
        public static DialogResult Reply = DialogResult.OK;

        static Host()
        {
            // Runs once, the first time Host is touched, so tests that read Shown get their boxes
            // recorded from then on.
            frmMessageBox.Answer = text =>
            {
                Shown.Add(text);
                return Reply;
            };
        }

        public static LocalStreamingProps Open(AddinHost host, Channel channel = null)
        {
            Shown.Clear();
            Reply = DialogResult.OK;
            // With no channel given, the dialog opens in adding mode.
            var props = new LocalStreamingProps { Host = host, Channel = channel, isAdding = channel == null };
            props.Show();
            return props;
        }

        public static T Get<T>(this object owner, string name)
        {
            for (var type = owner.GetType(); type != null; type = type.BaseType)
            {
                // DeclaredOnly is needed because GetField does not return private fields of base
                // classes, so each type up the chain is asked in turn.
                var field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (field != null)
                    return (T)field.GetValue(owner);
            }
            throw new MissingFieldException(owner.GetType().Name, name);
        }

        /// <summary>Opens the advanced video settings with the gear icon; edit answers the dialog.</summary>
        public static void Advanced(this LocalStreamingProps props, Action<VideoEncodingConfig> edit)
        {
            // A Forms timer ticks only while a message loop runs, and the using block disposes it
            // once the click returns. edit is called only if the dialog shows while the click is
            // still being handled. The timer then polls every 20 ms until veconfig is visible.
            using (var timer = new Timer { Interval = 20 })
            {
                timer.Tick += (s, e) =>
                {
                    var dialog = props.Get<VideoEncodingConfig>("veconfig");
                    if (dialog == null || !dialog.Visible)
                        return;
                    // Stopped before edit so a later tick cannot call edit a second time while the
                    // dialog is still open.
                    timer.Stop();
                    edit(dialog);
                };
                timer.Start();
                props.Get<PictureBox>("pictureBox1").UserClick();
            }
        }

        /// <summary>What the combo box does when the user is about to open its list.</summary>
        public static void OpenList(this ComboBoxEx2 combo)
        {
            typeof(ComboBoxEx2).GetMethod("RaiseBeforeDropdown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(combo, null);
        }

        public static void Ok(this VideoEncodingConfig dialog)
        {
            dialog.AcceptButton.PerformClick();
        }

        public static void UserClick(this Control control)
        {
            // OnClick is protected, so it is invoked by reflection with a single left click at
            // (2,2); handlers that cast their arguments to MouseEventArgs still get one.
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0) });
        }
    }
}
