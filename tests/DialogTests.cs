/*
 * Tests the output's properties dialog against an AddinHost: each test opens the dialog on a new
 * or saved Channel, works its controls and the advanced settings dialog by name, presses OK or
 * closes it, then checks the saved channel and the messages in Host.Shown. xUnit makes a new
 * instance of the class for each test and calls Dispose after it, and Open disposes any earlier
 * dialog before making the next, so each test starts with its own host and at most one dialog
 * open. Host.Shown and Host.Reply are static on Host. The network adapter test changes an
 * environment variable and a static field, and puts both back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BriviRa.Quamelix.AddIn;
using BriviRa.Quamelix.AddinFramework;
using XSplit.ControlLibrary;
using Xunit;

namespace LocalStreaming.Tests
{
    // Drives the real properties dialog through its controls, joined to the stand-in host.
    public class DialogTests : IDisposable
    {
        /// <summary>
        /// One host per test instance, so subscriptions, profile data and channels set in one test
        /// never reach another.
        /// </summary>
        private readonly AddinHost host = new AddinHost();
        private LocalStreamingProps props;

        /// <summary>
        /// Called after each test and from Open; a dialog that is already disposed, or none at all,
        /// is left alone.
        /// </summary>
        public void Dispose()
        {
            if (props != null && !props.IsDisposed)
                props.Dispose();
        }

        /// <summary>
        /// A saved x264 output whose values differ from the defaults, so each shown value can be
        /// traced back to it: height 736 with padYNeeded 16 is shown as 1280 x 720, quality 20 as
        /// 15, rtmp_delay 5000 as a 5 second delay, and rtmp_2ch 0 as the one-channel box ticked.
        /// </summary>
        private static Channel Saved()
        {
            var channel = new Channel
            {
                Name = "Local Streaming", VCodec = "libx264ext", MaxBitrate = "2500k", BufferSize = "4000k", Preset = "fast&ref=2",
                Quality = "20", CBR = "0", KeyInt = "3", VideoWidth = 1280, VideoHeight = 736, Framerate = "30",
                DontUseDefaultMixerFPS = true, ACodec = "libmp3lame", AudioFormat = "2", ABitRate = "96000",
                RecordStream = true, Multitrack = true, Delay = 1
            };
            channel.SetRtmpConfig("padYNeeded", "16");
            channel.SetRtmpConfig("rtmp_delay", "5000");
            channel.SetRtmpConfig("rtmp_2ch", "0");
            return channel;
        }

        /// <summary>
        /// With no channel the dialog opens for a new output; the dialog is kept in props so that
        /// Dispose can release it.
        /// </summary>
        private LocalStreamingProps Open(Channel channel = null)
        {
            Dispose();
            return props = Host.Open(host, channel);
        }

        /// <summary>
        /// Shorthand for props.Get, taking a control or member name of the dialog.
        /// </summary>
        private T C<T>(string name)
        {
            return props.Get<T>(name);
        }

        private string Text(string label)
        {
            return C<Label>(label).Text;
        }

        /// <summary>
        /// Clicks OK and returns the dialog's Channel; when OK is refused the dialog stays visible,
        /// so those tests check props.Visible and not the result.
        /// </summary>
        private Channel Ok()
        {
            C<Button>("btnOK").PerformClick();
            return props.Channel;
        }

        /// <summary>
        /// The codec list's values are codec keys such as nvenc2 or qsv.
        /// </summary>
        private void Codec(string key)
        {
            C<ComboBox>("cboCodec1").SelectedValue = key;
        }

        private void Mode(string mode)
        {
            C<ComboBox>("cboMode").SelectedItem = mode;
        }

        [Fact]
        public void OutputIsOfferedWithItsIcon()
        {
            Assert.Equal("Local Streaming", LocalStreamingProps.MenuName);
            Assert.Equal("LocalStreaming", LocalStreamingProps.ServiceName);
            Assert.Equal(new Guid("e779f086-18c7-4944-b76a-766b09c093ba"), LocalStreamingProps.ServiceId);
            Assert.Equal(16, LocalStreamingProps.ServiceIcon.Width);
            Assert.Equal(16, LocalStreamingProps.ServiceIcon.Height);
        }

        [Fact]
        public void NewOutputOpensWithACopyOfTheDefaults()
        {
            // A new output works on a copy of the defaults; its bitrate box opens at 1500 although
            // the default MaxBitrate is 1000k, and the buffer label shows 3000, twice that
            // bitrate.
            Open();

            Assert.NotSame(props.ChannelDefaults, props.Channel);
            Assert.Equal("1000k", props.ChannelDefaults.MaxBitrate);
            Assert.Equal(1500, C<NumericUpDownEx2>("numMaxBitrate").Value);
            Assert.Equal("3000", Text("lblNVBuffer"));
            Assert.Equal(13, C<ComboBox>("cboCodec1").Items.Count);
            Assert.Equal("aac", C<ComboBox>("cboAudioCodec").SelectedValue);
            Assert.NotEmpty(C<ComboBox>("cboAudioFormat").Items);
            Assert.Equal("128", C<ComboBox>("cboAudioBitrate").Text);
            Assert.Equal("v. " + props.FileVersion, Text("lblVersion"));
            Assert.False(C<Button>("btnDeleteChannel").Enabled);
        }

        [Fact]
        public void SavedOutputShowsEverySavedValue()
        {
            host.SetSubscription("DelayServer", true);
            host.ProfileData["LocalStreamingProps:stageResolution"] = "custom";
            host.ProfileData["LocalStreamingProps:stageFPS"] = "custom";
            Open(Saved());

            Assert.Equal(2500, C<NumericUpDownEx2>("numMaxBitrate").Value);
            // Traced from Saved: the 4000k buffer shows as 4000, quality 20 as 15, preset
            // fast&ref=2 as fast with an extra-parameters label of Set, and 1280 x 736 less the 16
            // of padYNeeded as 1280 x 720.
            Assert.Equal(new[] { "4000", "15", "fast", "Set", "3", "1280 x 720", "30" },
                new[] { "lblNVBuffer", "lblNVQuality", "lblNVPreset", "lblNVExtra", "lblNVKeyint", "lblNVResolution", "lblNVFPS" }.Select(Text));
            Assert.Equal("VBR", C<ComboBox>("cboMode").Text);
            Assert.Equal("libmp3lame", C<ComboBox>("cboAudioCodec").SelectedValue);
            // Audio format keys begin with the saved AudioFormat number and a bar.
            Assert.StartsWith("2|", ((KeyValuePair<string, string>)C<ComboBox>("cboAudioFormat").SelectedItem).Key);
            // ABitRate is kept in bit/s and shown in kbit/s, so 96000 shows as 96.
            Assert.Equal("96", C<ComboBox>("cboAudioBitrate").Text);
            Assert.True(C<CheckBox>("chkRecordStream").Checked && C<CheckBox>("chkMultitrack").Checked);
            Assert.True(C<CheckBox>("chkStreamDelay").Checked);
            // rtmp_delay is kept in milliseconds, so 5000 shows as 5 seconds.
            Assert.Equal(5, C<NumericUpDownEx2>("numStreamDelay").Value);
            Assert.True(C<CheckBox>("rtmp1ch").Checked);
            Assert.True(C<Button>("btnDeleteChannel").Enabled);
        }

        [Fact]
        public void CodecChoiceSetsLimitsPresetKeyframesAndLayout()
        {
            Open();
            // 150 is below the 200 that nvenc2 needs, so the codec change is expected to raise the
            // bitrate to 200.
            C<NumericUpDownEx2>("numMaxBitrate").Value = 150;

            Codec("nvenc2");
            Assert.Equal(200, C<NumericUpDownEx2>("numMaxBitrate").Value);
            Assert.Equal("DEFAULT", Text("lblNVPreset"));
            Assert.False(C<Panel>("pnlNPreset").Visible || C<Panel>("pnlStrictCBR").Visible || C<Panel>("pnlNQuality").Visible);
            Assert.True(C<Panel>("pnlNBuffer").Visible && C<Panel>("pnlNExtra").Visible);
            // nvenc2 forces CBR and locks the mode list.
            Assert.False(C<ComboBox>("cboMode").Enabled);
            Assert.Equal("CBR", C<ComboBox>("cboMode").Text);

            Codec("qsv");
            Assert.Equal("4", Text("lblNVKeyint"));
            Assert.Equal("balanced", Text("lblNVPreset"));
            Assert.True(C<Panel>("pnlNPreset").Visible);

            // After this choice the selection is expected to end on libx264ext, with a 14000
            // bitrate ceiling and the veryfast preset.
            Codec("avermedia");
            Assert.Equal("libx264ext", C<ComboBox>("cboCodec1").SelectedValue);
            Assert.Equal(14000, C<NumericUpDownEx2>("numMaxBitrate").Maximum);
            Assert.Equal("veryfast", Text("lblNVPreset"));
        }

        [Fact]
        public void BufferFollowsTheBitrate()
        {
            Open();
            var bitrate = C<NumericUpDownEx2>("numMaxBitrate");

            // The buffer label follows twice the bitrate: 2000 gives 4000, and one up step gives
            // 4020, so the step is 10; 150 gives Not set.
            bitrate.Value = 2000;
            Assert.Equal("4000", Text("lblNVBuffer"));
            bitrate.UpButton();
            Assert.Equal("4020", Text("lblNVBuffer"));
            bitrate.Value = 150;
            Assert.Equal("Not set", Text("lblNVBuffer"));
        }

        [Fact]
        public void ModeShowsItsPanelsAndBitrateFloor()
        {
            Open();

            Mode("CBR");
            Assert.True(C<Panel>("pnlStrictCBR").Visible);
            Assert.False(C<Panel>("pnlNQuality").Visible);
            // Minimum2 is the lowest value the spin buttons and typed text reach: 200 in CBR, 190
            // in VBR.
            Assert.Equal(200, C<NumericUpDownEx2>("numMaxBitrate").Minimum2);

            Mode("VBR");
            Assert.False(C<Panel>("pnlStrictCBR").Visible);
            Assert.True(C<Panel>("pnlNQuality").Visible);
            Assert.Equal(190, C<NumericUpDownEx2>("numMaxBitrate").Minimum2);
        }

        [Fact]
        public void AdvancedSettingsAreShownAndSaved()
        {
            Open();
            props.Advanced(dialog =>
            {
                // For a new output the advanced dialog is given preset veryfast, buffer 3000,
                // quality 10 and keyframe interval default.
                Assert.Equal(new[] { "veryfast", "3000", "10", "default" }, new[] { dialog.preset, dialog.buffer, dialog.quality, dialog.keyint });
                dialog.cboPreset.Text = "fast";
                dialog.txtParam.Text = "ref=2";
                dialog.txtQuality.Text = "12";
                dialog.numBuffer.Value = 5000;
                dialog.txtKeyint.Text = "3";
                dialog.cboResolution.OpenList();
                // Index 4 of the resolution list is expected to be 1280 x 720, as the later assert
                // on lblNVResolution shows.
                dialog.cboResolution.SelectedIndex = 4;
                dialog.cboFPS.OpenList();
                dialog.cboFPS.SelectedItem = "30";
                dialog.cboAspectMode.SelectedIndex = 1;
                dialog.Ok();
            });

            // Leaving the stage's resolution and frame rate shows exactly one warning.
            Assert.Equal(new[] { props.GetLocalizedText("msgDefaultStageResolutionWarning") }, Host.Shown);
            Assert.Equal(new[] { "fast", "Set", "12", "5000", "3", "1280 x 720", "30" },
                new[] { "lblNVPreset", "lblNVExtra", "lblNVQuality", "lblNVBuffer", "lblNVKeyint", "lblNVResolution", "lblNVFPS" }.Select(Text));
            var saved = Ok();
            // Quality 12 is stored as 23, as shown and stored quality add up to 35; preset and
            // extra parameters are joined by &; 30 fps gives a frame time of 333333, ten million
            // over the rate.
            Assert.Equal(new[] { "fast&ref=2", "23", "5000k", "3", "30", "333333", "1" },
                new[] { saved.Preset, saved.Quality, saved.BufferSize, saved.KeyInt, saved.Framerate, saved.Frametime, saved.AspectMode });
            Assert.Equal(1280, saved.VideoWidth);
            Assert.Equal(720, saved.VideoHeight);
            Assert.True(saved.DontUseDefaultMixerResolution);
        }

        [Fact]
        public void AudioListsFollowCodecAndFormat()
        {
            var channel = Saved();
            channel.ACodec = "aac";
            channel.AudioFormat = "6";
            // Starting from aac with format 6 means that the codec switch has to move both the
            // format and the bitrate lists.
            Open(channel);
            var before = C<ComboBox>("cboAudioCodec").DataSource;

            C<ComboBox>("cboAudioCodec").SelectedValue = "libmp3lame";
            var formats = C<ComboBox>("cboAudioFormat");
            // After the switch to mp3 the format list has four entries and 4|44100|2 is selected.
            Assert.Equal(4, formats.Items.Count);
            Assert.Equal("4|44100|2", ((KeyValuePair<string, string>)formats.SelectedItem).Key);
            formats.SelectedIndex = 0;
            Assert.Equal(new[] { 32000, 40000, 48000, 56000, 64000 }, C<ComboBox>("cboAudioBitrate").Items.Cast<int>());
            C<ComboBox>("cboAudioBitrate").SelectedIndex = 4;
            // Opening the codec list again is expected to give it a new data source while keeping
            // libmp3lame selected.
            C<ComboBoxEx2>("cboAudioCodec").OpenList();
            Assert.NotSame(before, C<ComboBox>("cboAudioCodec").DataSource);
            Assert.Equal("libmp3lame", C<ComboBox>("cboAudioCodec").SelectedValue);

            var saved = Ok();
            // The first format saves as AudioFormat 1 and the fifth bitrate as 64000.
            Assert.Equal(new[] { "libmp3lame", "1", "64000" }, new[] { saved.ACodec, saved.AudioFormat, saved.ABitRate });
        }

        [Fact]
        public void MultitrackNeedsRecording()
        {
            Open();
            var record = C<CheckBox>("chkRecordStream");
            var multitrack = C<CheckBox>("chkMultitrack");
            Assert.False(multitrack.Enabled);

            record.Checked = true;
            Assert.True(multitrack.Enabled);
            multitrack.Checked = true;
            // Unticking recording clears and disables multitrack, so multitrack is ticked again
            // only after recording is back on.
            record.Checked = false;
            Assert.False(multitrack.Checked || multitrack.Enabled);
            record.Checked = true;
            multitrack.Checked = true;

            var saved = Ok();
            Assert.True(saved.RecordStream);
            Assert.True(saved.Multitrack);
        }

        [Fact]
        public void StreamDelayNeedsASubscription()
        {
            Open(Saved());
            var delay = C<CheckBox>("chkStreamDelay");
            // Without a subscription the saved Delay of 1 isn't shown, and ticking the box is
            // undone with one message that names a subscription; OK then saves Delay 0.
            Assert.False(delay.Checked);

            delay.Checked = true;
            Assert.False(delay.Checked);
            Assert.Contains("subscription", Host.Shown.Single());
            Assert.Equal(0, Ok().Delay);

            // InternalServer unlocks the delay as well; the seconds go into rtmp_delay as
            // milliseconds, so 7 is saved as 7000, with Delay 1.
            host.SetSubscription("InternalServer", true);
            Open();
            C<CheckBox>("chkStreamDelay").Checked = true;
            Assert.True(C<NumericUpDownEx2>("numStreamDelay").Enabled);
            C<NumericUpDownEx2>("numStreamDelay").Value = 7;
            var saved = Ok();
            Assert.Equal(1, saved.Delay);
            Assert.Equal("7000", saved.GetRtmpConfig("rtmp_delay"));
        }

        [Fact]
        public void OneRtmpChannelIsSavedInverted()
        {
            Open();
            // The box is the inverse of rtmp_2ch: clear on a new output, which saves 1, and ticked
            // saves 0.
            Assert.False(C<CheckBox>("rtmp1ch").Checked);
            Assert.Equal("1", Ok().GetRtmpConfig("rtmp_2ch"));

            var channel = Saved();
            // A value other than 0, here the word one, also leaves the box clear.
            channel.SetRtmpConfig("rtmp_2ch", "one");
            Open(channel);
            Assert.False(C<CheckBox>("rtmp1ch").Checked);
            C<CheckBox>("rtmp1ch").Checked = true;
            Assert.Equal("0", Ok().GetRtmpConfig("rtmp_2ch"));
        }

        private static void ShowCustomNic(bool on)
        {
            // 1 turns the adapter choice on and null removes the variable; showCustomNIC is reset
            // to null so that the next dialog opened sees the new setting, as the later asserts
            // expect.
            Environment.SetEnvironmentVariable("LSSHOWCUSTOMNIC", on ? "1" : null);
            typeof(LocalStreamingProps).GetField("showCustomNIC", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }

        [Fact]
        public void NetworkAdapterIsChosenWhenShown()
        {
            // Takes the first adapter of this computer, so the test needs at least one.
            var adapter = NetworkInterface.GetAllNetworkInterfaces().First().Id;
            try
            {
                ShowCustomNic(true);
                host.ProfileData["LocalStreamingProps:rtmp_nic"] = adapter;
                Open(Saved());
                var height = props.Height;
                // One entry more than the computer's adapters; index 0 saves an empty id.
                Assert.Equal(NetworkInterface.GetAllNetworkInterfaces().Length + 1, C<ComboBox>("cboAdapter").Items.Count);
                Assert.Equal(adapter, C<ComboBox>("cboAdapter").SelectedValue);
                // Opening is expected to copy the id from LocalStreamingProps:rtmp_nic to
                // LocalStreamingProps/2:rtmp_nic, which is the key that OK writes.
                Assert.Equal(adapter, host.ProfileData["LocalStreamingProps/2:rtmp_nic"]);
                C<ComboBox>("cboAdapter").SelectedIndex = 0;
                Ok();
                Assert.Equal("", host.ProfileData["LocalStreamingProps/2:rtmp_nic"]);

                // An id that no adapter has falls back to index 0.
                host.ProfileData["LocalStreamingProps/2:rtmp_nic"] = "gone";
                Open(Saved());
                Assert.Equal(0, C<ComboBox>("cboAdapter").SelectedIndex);

                ShowCustomNic(false);
                Open(Saved());
                // With the choice off the group is never made and the dialog is shorter.
                Assert.Null(C<GroupBox>("grpNetworkConnection"));
                Assert.True(props.Height < height);
            }
            finally
            {
                // Runs even when an assert fails, so the variable and the static field don't carry
                // over into other tests.
                ShowCustomNic(false);
            }
        }

        [Fact]
        public void OkRefusesBadInput()
        {
            Open();
            props.Advanced(dialog =>
            {
                dialog.cboPreset.Text = "turbo";
                dialog.Ok();
            });
            Ok();
            // A preset the codec lacks refuses OK with a message that names it, and the dialog
            // stays open.
            Assert.Equal("\"turbo\" is not a preset of the selected codec.", Host.Shown.Single());
            Assert.True(props.Visible);

            props.Advanced(dialog =>
            {
                dialog.cboPreset.Text = "fast";
                dialog.Ok();
            });
            var bitrate = C<NumericUpDownEx2>("numMaxBitrate");
            Mode("CBR");
            bitrate.Value = 0;
            Ok();
            Mode("VBR");
            bitrate.Value = 150;
            Ok();
            // A CBR bitrate of 0 and a VBR bitrate of 150 are both refused, each message naming
            // 200 as the lowest; Skip(1) passes over the preset message.
            Assert.Equal(new[] { "CBR", "VBR" }.Select(m => string.Format(props.GetLocalizedText("msgMaxBitrateIsTooLow_" + m), 200)), Host.Shown.Skip(1));
            Assert.True(props.Visible);

            // In VBR, 0 is accepted and saves MaxBitrate and BufferSize empty, and the dialog
            // closes.
            bitrate.Value = 0;
            var saved = Ok();
            Assert.Equal("", saved.MaxBitrate + saved.BufferSize);
            Assert.False(props.Visible);
        }

        [Fact]
        public void CancelLeavesNoChannelAndClosingAsksToSave()
        {
            Open();
            // Closing a new, unchanged output asks nothing.
            props.Close();
            Assert.Empty(Host.Shown);

            // Made directly and shown modally, so the timer's Tick runs inside the dialog's
            // message loop, changes a value and presses Cancel.
            props = new LocalStreamingProps { Host = host, isAdding = true };
            using (var timer = new System.Windows.Forms.Timer { Interval = 20 })
            {
                timer.Tick += (s, e) =>
                {
                    timer.Stop();
                    C<CheckBox>("chkRecordStream").Checked = true;
                    C<Button>("btnCancel").PerformClick();
                };
                timer.Start();
                Assert.Equal(DialogResult.Cancel, props.ShowDialog());
            }
            // Cancel leaves no channel and asks nothing, even after a change.
            Assert.Null(props.Channel);
            Assert.Empty(Host.Shown);

            Open();
            C<CheckBox>("chkRecordStream").Checked = true;
            // Yes to the save question makes closing after a change save the channel, with the
            // service name filled in.
            Host.Reply = DialogResult.Yes;
            props.Close();
            Assert.Equal(props.GetLocalizedText("msgSaveBeforeCloseConfirmation"), Host.Shown.Single());
            Assert.True(props.Channel.RecordStream);
            Assert.Equal("LocalStreaming", props.Channel.ServiceName);
        }

        [Fact]
        public void RemoveDeletesTheOutput()
        {
            var channel = Saved();
            // Listed with the host, so that removing it has an entry to take out.
            host.Channels.Add(channel);
            Open(channel);

            C<Button>("btnDeleteChannel").PerformClick();

            // The host's text, with {value} replaced by the output's name.
            Assert.Equal("Remove the output \"Local Streaming\"?", Host.Shown.Single());
            Assert.Empty(host.Channels);
            Assert.Null(props.Channel);
        }

        [Fact]
        public void MultitrackHelpShowsItsTooltip()
        {
            Open();
            var help = C<PictureBox>("pbMultitrack");

            // A user click on the help picture is expected to show its tooltip at once, checked
            // through the ToolTip's tooltip_window member.
            help.UserClick();

            var tip = C<ToolTip>("toolTip1");
            Assert.Equal(props.GetLocalizedText("pbMultitrack.ToolTip"), tip.GetToolTip(help));
            Assert.True(tip.Get<Control>("tooltip_window").Visible);
        }

        [Fact]
        public void QualityIsStoredInverted()
        {
            var channel = Saved();
            channel.Quality = "abc";
            Open(channel);

            // An unreadable quality falls back to 10, which is stored as 25, because shown and
            // stored quality add up to 35.
            Assert.Equal("10", Text("lblNVQuality"));
            Assert.Equal("25", Ok().Quality);
        }

        [Fact]
        public void FrameRateGivesFrametimeAndCurrentClearsBoth()
        {
            Open();
            props.Advanced(dialog =>
            {
                dialog.cboFPS.SelectedItem = "59.94";
                dialog.Ok();
            });
            var saved = Ok();
            // 59.94 gives 166834: ten million over the rate is 166833.50, rounded up.
            Assert.Equal("166834", saved.Frametime);
            Assert.True(saved.DontUseDefaultMixerFPS);

            Open(saved);
            props.Advanced(dialog =>
            {
                // Index 0 is Current, which clears both Framerate and Frametime as well as
                // DontUseDefaultMixerFPS.
                dialog.cboFPS.SelectedIndex = 0;
                dialog.Ok();
            });
            saved = Ok();
            Assert.Null(saved.Framerate ?? saved.Frametime);
            Assert.False(saved.DontUseDefaultMixerFPS);
        }

        [Fact]
        public void UnlistedSizeFallsBackToCurrent()
        {
            host.ProfileData["LocalStreamingProps:stageResolution"] = "custom";
            var channel = Saved();
            // 736 would show as 1280 x 720; 700 less the 16 of padding is 684, and for that size
            // the dialog is expected to fall back to Current.
            channel.VideoHeight = 700;
            Open(channel);

            Assert.Equal("Current", Text("lblNVResolution"));
            // The channel that was passed in is changed itself: its width and height are cleared
            // to 0.
            Assert.Equal(0, channel.VideoWidth + channel.VideoHeight);
        }

        [Fact]
        public void ExtraParametersStayWithTheirCodec()
        {
            Open();
            Codec("nvenc");
            props.Advanced(dialog =>
            {
                dialog.txtParam.Text = "rc=cbr";
                dialog.Ok();
            });
            Assert.Equal("Set", Text("lblNVExtra"));

            // Extra parameters are kept per codec: qsv shows None, and going back to nvenc brings
            // rc=cbr back, saved after the preset as DEFAULT&rc=cbr.
            Codec("qsv");
            Assert.Equal("None", Text("lblNVExtra"));
            Codec("nvenc");
            Assert.Equal("Set", Text("lblNVExtra"));
            Assert.Equal("DEFAULT&rc=cbr", Ok().Preset);
        }

        [Fact]
        public void StrictAndAdaptiveCbrAreKeptForX264Only()
        {
            var channel = Saved();
            // CBR values match BitrateEncoding: 0 for VBR, 1 for CBR, 2 for strict CBR.
            channel.CBR = "2";
            channel.AdaptiveBR = true;
            Open(channel);

            Assert.Equal("CBR", C<ComboBox>("cboMode").Text);
            Assert.Equal("ON/ ON", Text("lblVStrictCBR") + Text("lblVAdaptiveCBR"));
            Assert.Equal("Strict / Adaptive CBR", Text("lblStrictCBR"));
            Assert.True(C<Label>("lblVAdaptiveCBR").Visible);
            // Quality is not set while the mode is CBR.
            Assert.Equal("Not set", Text("lblNVQuality"));
            props.Advanced(dialog =>
            {
                Assert.True(dialog.cbr && dialog.abr);
                dialog.chkStrictCBR.Checked = false;
                dialog.Ok();
            });
            // Unticking strict keeps CBR, which is saved as 1.
            Assert.Equal("1", Ok().CBR);

            Open(channel);
            Codec("nvenc");
            props.Advanced(dialog =>
            {
                dialog.chkStrictCBR.Checked = dialog.cbAdaptiveBitrate.Checked = true;
                dialog.Ok();
            });
            // With nvenc, strict is still saved as 2, while adaptive is saved as false.
            var saved = Ok();
            Assert.Equal("2", saved.CBR);
            Assert.False(saved.AdaptiveBR);
        }

        [Fact]
        public void AppletLoaderWritesItsPageAndEndsItsThread()
        {
            // One second back, so that a page written in the same second as the start still passes
            // the time check.
            var started = DateTime.Now.AddSeconds(-1);
            LocalStreaming.Form1 loader = null;
            var shown = new ManualResetEvent(false);
            // The loader runs on its own STA thread with its own message loop, and the test waits
            // up to ten seconds for it to be shown.
            var thread = new Thread(() =>
            {
                loader = new LocalStreaming.Form1();
                loader.Shown += (s, e) => shown.Set();
                Application.Run(loader);
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();

            Assert.True(shown.WaitOne(10000));
            loader.Invoke(new Action(() => { }));
            Assert.NotNull(loader.Get<PictureBox>("progressIndicator").Image);
            Assert.NotNull(loader.Icon);
            var jar = Path.Combine(Application.StartupPath, "miniserver.jar");
            // Single fails if more than one .html page was written in the temp folder since the
            // start.
            var page = Directory.GetFiles(Path.GetTempPath(), "*.html").Single(p => File.GetLastWriteTime(p) >= started);
            Assert.Contains("<param name=\"archive\" value=\"" + jar + "\" >", File.ReadAllText(page));
            File.Delete(page);
            // Closing on the loader's own thread ends Application.Run, so the thread is expected
            // to finish.
            loader.Invoke(new Action(loader.Close));
            Assert.True(thread.Join(10000));
        }
    }
}
