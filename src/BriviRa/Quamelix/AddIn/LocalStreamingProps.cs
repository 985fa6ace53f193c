/*
 * Edits the settings of one local-streaming output channel in a dialog and writes them back into a
 * Channel object. OnLoad takes the Channel, or a clone of the defaults, and fills the codec,
 * format, bitrate and adapter lists. DisplayCurrentVideoEncoding and DisplayCurrentAudioEncoding
 * then copy the channel values into private fields such as _preset, _quality, _cbrmode, _keyint,
 * _bufferVal, resolution and framerate, and into the summary labels. Event handlers and the
 * secondary VideoEncodingConfig dialog keep those fields and labels in step, and Save writes the
 * fields back into Channel. PositionVESTable rearranges the summary panels to match the codec
 * family and the CBR/VBR mode. Some framework members are looked up by reflection, and that step
 * is skipped when the member is not found.
 */
#region Using directives
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Globalization;
using System.Reflection;
using System.Drawing;
using System.Resources;
using System.Linq;


using BriviRa.Quamelix.AddinFramework;
using BriviRa.Quamelix.AddIn;
using BriviRa.Quamelix.AddinFramework.Classes;

using XSplit.ControlLibrary;
using LocalStreaming.Properties;
using System.Text.RegularExpressions;

#endregion

namespace BriviRa.Quamelix.AddIn
{
    /// <summary>
    /// Channel settings form built on ChannelProps. It supplies the service's static identity and
    /// overrides OAuth, FlashUserAgent, LinkColors and the audio hooks.
    /// </summary>
    public class LocalStreamingProps : ChannelProps
    {
        /// <summary>
        /// Static identity of the service. Save writes ServiceName into Channel.ServiceName and
        /// MenuName into Channel.Name.
        /// </summary>
        public static Guid ServiceId = new Guid("e779f086-18c7-4944-b76a-766b09c093ba");
        public static string MenuName = "Local Streaming";
        public static string ServiceName = "LocalStreaming";
        public static Bitmap ServiceIcon = Resources._16x16_LocalStreaming;

        /// <summary>
        /// Backing field for OAuth. It stays null until the property is first read.
        /// </summary>
        private IAuth oAuth;
        internal override IAuth OAuth
        {
            // Creates the OAuthLocalStreaming instance on first access and returns the same
            // instance after that.
            get { return this.oAuth ?? (this.oAuth = new OAuthLocalStreaming()); }
        }

        protected internal override string FlashUserAgent
        {
            get
            {
                // Before a Channel is assigned, the base class's user agent is used.
                return Channel != null ? Channel.FlashUserAgent : base.FlashUserAgent;
            }
        }

        private readonly int _origFormHeight;
        private readonly int _origVideoEncodingHeight;
        private readonly int _origAudioEncodingTop;

        private readonly int _origResLabelTop;
        private readonly int _origResComboTop;
        private readonly int _origRecordStreamTop;
        private readonly int _origRtmp1ChTop;

        private bool _useNewPresetUI;
        private bool _topAdjustedForNewPresetUI;

        /// <summary>
        /// The constructor builds the designer controls and aliases the codec combo. Outside design
        /// mode it hooks the custom paint handlers and, when the custom NIC option is off, removes
        /// the whole network-connection section.
        /// </summary>
        public LocalStreamingProps()
        {
            InitializeComponent();

            // The base class works through cboCodec, so it must point at the designer combo before
            // OnLoad or any codec handler runs.
            cboCodec = cboCodec1;

            // In the designer the layout is left as drawn and no runtime handlers are attached.
            if (DesignMode) return;

            // The delete button is shown only when this StaticClass flag is set. OnLoad further
            // disables it while a new channel is being added.
            btnDeleteChannel.Visible = StaticClass.RestructureMainMenuForXbc5003;

            grpVideoEncoding.Paint += PaintBorderlessGroupBox;
            grpAudioEncoding.Paint += PaintBorderlessGroupBox;
            grpNetworkConnection.Paint += PaintBorderlessGroupBox;
            pnlMainBorder.Paint += pnlMainBorder_Paint;

            // Without the custom NIC option the network group is removed, and everything below it
            // moves up by the group's height. With the designer height of 45, chkRecordStream
            // moves from 199 to 154 and the form becomes 45 px shorter.
            if (!ShowCustomNIC)
            {
                var grpNetConnHeight = grpNetworkConnection.Height;
                Height -= grpNetConnHeight;
                pnlMainBorder.Height -= grpNetConnHeight;
                chkRecordStream.Top -= grpNetConnHeight;
                rtmp1ch.Top -= grpNetConnHeight;
                flpMultitrack.Top -= grpNetConnHeight;
                flpStreamDelay.Top -= grpNetConnHeight;
                lblVersion.Top -= grpNetConnHeight;

                // Each control is detached from its parent, disposed and set to null. Later code
                // tests ShowCustomNIC or null before touching cboAdapter, grpNetworkConnection,
                // lblNetworkConnection or pbNetworkConnection.
                pnlMainBorder.Controls.Remove(grpNetworkConnection);
                grpNetworkConnection.Controls.Remove(cboAdapter);
                grpNetworkConnection.Controls.Remove(lblAdapter);

                cboAdapter.Dispose();
                cboAdapter = null;

                lblAdapter.Dispose();
                lblAdapter = null;

                // The paint handler is removed before the group is disposed. Dispose also checks
                // the group for null, because it may no longer exist.
                grpNetworkConnection.Paint -= PaintBorderlessGroupBox;
                grpNetworkConnection.Dispose();
                grpNetworkConnection = null;

                Controls.Remove(flpNetworkConnection);
                flpNetworkConnection.Controls.Remove(lblNetworkConnection);
                flpNetworkConnection.Controls.Remove(pbNetworkConnection);

                lblNetworkConnection.Dispose();
                lblNetworkConnection = null;

                // The image is disposed and cleared before its PictureBox, so the image check in
                // Dispose finds nothing left to release.
                pbNetworkConnection.Image.Dispose();
                pbNetworkConnection.Image = null;

                pbNetworkConnection.Dispose();
                pbNetworkConnection = null;
            }
        }

        /// <summary>
        /// Only a setter exists. It copies the four link colours onto the single link label.
        /// </summary>
        public override LinkColors LinkColors
        {
            set
            {
                lnkLearnMore.ActiveLinkColor = value.ActiveLinkColor;
                lnkLearnMore.DisabledLinkColor = value.DisabledLinkColor;
                lnkLearnMore.LinkColor = value.LinkColor;
                lnkLearnMore.VisitedLinkColor = value.VisitedLinkColor;
            }
        }

        /// <summary>
        /// Order matters here. The lists are filled before any selection is made, the preset is
        /// combined before the video summary is drawn, and _changed is cleared last.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (DesignMode)
            {
                return;
            }

            // A channel that is still being added has nothing to delete yet.
            btnDeleteChannel.Enabled = !isAdding;

            // Paired with the ResumeLayout at the end, so the many control changes below cause a
            // single layout pass.
            SuspendLayout();

            lblVersion.Text = string.Format("v. {0}", FileVersion);
            // _widthFixed makes the version label be placed only once per form. Its right edge is
            // aligned with the Cancel button's right edge and its top with the record checkbox.
            if (!_widthFixed)
            {
                _widthFixed = true;
                lblVersion.Location = new Point(btnCancel.Right - lblVersion.Width, chkRecordStream.Top);
            }

            // A new channel starts as a clone of the defaults with a 1500k bitrate and a 3000k
            // buffer, which is twice the bitrate.
            if (Channel == null)
            {
                Channel = BriviRa.Quamelix.AddinFramework.Utils.GetClone<Channel>(ChannelDefaults);
                Channel.MaxBitrate = "1500k";
                Channel.BufferSize = "3000k";
            }

            FillAudioCodecList(cboAudioCodec);
            if (ShowCustomNIC)
            {
                // The adapter list is filled in every case but is editable only when the host
                // allows a custom network interface.
                cboAdapter.Enabled = Host.AllowCustomNIC;
                FillAdapterList(cboAdapter);
            }

            // Merges the channel's preset and command files into one "preset&extra" string.
            // DisplayCurrentVideoEncoding splits it at '&' for the preset and extra-parameter
            // labels.
            _preset = CombinePresetsAndCommandsFiles(Channel);

            InitializeCodecs();

            //VIDEO
            DisplayCurrentVideoEncoding();

            //AUDIO
            if (!string.IsNullOrEmpty(Channel.ACodec))
            {
                // If the saved codec is not in the list, SelectedValue stays null and the default
                // codec is chosen instead. If it is in the list, the handler is called directly so
                // the format and bitrate lists are rebound even when the selection did not change.
                cboAudioCodec.SelectedValue = Channel.ACodec;

                if (cboAudioCodec.SelectedValue == null)
                    cboAudioCodec.SelectedValue = DefaultAudioCodec;
                else
                    cboAudioCodec_SelectedIndexChanged(null, null);
            }

            DisplayCurrentAudioEncoding();

            chkRecordStream.Checked = Channel.RecordStream;
            // Multitrack is ticked only when shared output is enabled, recording is on and
            // Multitrack is true. A null Multitrack counts as false.
            chkMultitrack.Checked = StaticClass.ShareOutputWithRecording && Channel.RecordStream && (Channel.Multitrack ?? false);
            chkMultitrack.Enabled = StaticClass.ShareOutputWithRecording && chkRecordStream.Checked;

            var delay = 0;
            // rtmp_delay is stored in milliseconds and shown in whole seconds. Integer division
            // truncates, so 2500 shows as 2, and an unparsable value shows as 0.
            int.TryParse(Channel.GetRtmpConfig("rtmp_delay"), NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out delay);
            numStreamDelay.Value = delay / 1000;

            // Delay is allowed only when the host reports either subscription property as "1".
            var proModeAvailable = Host != null && (Host.GetProperty("subscription:InternalServer") == "1" || Host.GetProperty("subscription:DelayServer") == "1");
            // The box is checked only when delay is allowed, Channel.Delay is non-zero and a
            // positive delay is stored. Because delay is allowed here, the handler called next
            // never shows the license prompt during load.
            chkStreamDelay.Checked = proModeAvailable && Channel.Delay != 0 && delay > 0;
            // Called directly so numStreamDelay.Enabled follows the initial checked state.
            chkStreamDelay_CheckedChanged(chkStreamDelay, EventArgs.Empty);

            // Adapter choice: the first entry is used when the combo is disabled or the channel is
            // new. Otherwise the saved NIC is read from ProfileId2.
            if (ShowCustomNIC)
            {
                if (!cboAdapter.Enabled)
                    cboAdapter.SelectedIndex = 0;
                else if (isAdding)
                    cboAdapter.SelectedIndex = 0;
                else
                {
                    var n = GetProfileData<string>(ProfileId2, "rtmp_nic");
                    if (string.IsNullOrEmpty(n))
                    {
                        // If nothing is saved under ProfileId2, ProfileId is tried, and a value
                        // found there is copied to ProfileId2 so later loads find it directly.
                        n = GetProfileData<string>(ProfileId, "rtmp_nic");
                        if (!string.IsNullOrEmpty(n))
                            SetProfileData(ProfileId2, "rtmp_nic", cboAdapter.Enabled ? n : null);
                    }

                    if (string.IsNullOrEmpty(n))
                        cboAdapter.SelectedIndex = 0;
                    else
                    {
                        // A saved adapter that is no longer listed leaves the combo text empty, so
                        // the first entry is chosen instead.
                        cboAdapter.SelectedValue = n;
                        if (string.IsNullOrEmpty(cboAdapter.Text))
                            cboAdapter.SelectedIndex = 0;
                    }
                }
            }

            try
            {
                // rtmp_2ch "0" means audio and video share one RTMP channel. A missing or
                // non-integer value makes int.Parse throw, and the catch leaves the box unchecked.
                rtmp1ch.Checked = int.Parse(Channel.GetRtmpConfig("rtmp_2ch")) == 0;
            }
            catch (Exception ex)
            {
                rtmp1ch.Checked = false;
            }

            // tooltip
            TooltipControl = toolTip1;

            ApplyCulture();

            if (ShowCustomNIC)
            {
                // The network label takes the icon's tooltip text, read after ApplyCulture has
                // run.
                toolTip1.SetToolTip(lblNetworkConnection, toolTip1.GetToolTip(pbNetworkConnection));
            }

            ApplyTheme();

            // Cleared after all the controls are set, so values changed during loading do not
            // count as unsaved edits.
            _changed = false;

            // cboCodec_SelectedIndexChanged resets _keyint only after this is set, so the saved
            // keyframe interval survives the initial codec selection.
            IsLoaded = true;

            ResumeLayout();
        }

        /// <summary>
        /// Selects the saved audio format and bitrate. Format items are either
        /// KeyValuePair&lt;string,string&gt; with keys like "3|..." or
        /// KeyValuePair&lt;int,string&gt; with plain keys. A failed cast sends the match to the
        /// catch branch.
        /// </summary>
        private void DisplayCurrentAudioEncoding()
        {
            int prefAudioFormat;
            // An unparsable AudioFormat leaves 0, but the loop below runs only when AudioFormat is
            // non-empty.
            int.TryParse(Channel.AudioFormat, out prefAudioFormat);

            if (!string.IsNullOrEmpty(Channel.AudioFormat))
            {
                for (var i = 0; i < cboAudioFormat.Items.Count; i++)
                {
                    var item = cboAudioFormat.Items[i];
                    try
                    {
                        // A string key matches by prefix, so format 3 matches "3|..." but not
                        // "31|...".
                        if (!((KeyValuePair<string, string>)item).Key.StartsWith(string.Format("{0}|", prefAudioFormat)))
                            continue;
                    }
                    catch
                    {
                        if (((KeyValuePair<int, string>)item).Key != prefAudioFormat)
                            continue;
                    }

                    cboAudioFormat.SelectedIndex = i;

                    break;
                }
            }

            int prefAudioBitrate;
            // Bitrate items are boxed ints, so IndexOf needs an int. A bitrate that is not in the
            // list leaves the current selection unchanged.
            if (int.TryParse(Channel.ABitRate, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out prefAudioBitrate))
            {
                var i = cboAudioBitrate.Items.IndexOf(prefAudioBitrate);
                if (i >= 0)
                {
                    cboAudioBitrate.SelectedIndex = i;
                }
            }
        }

        /// <summary>
        /// Compares the media library's file version with 2.0.0.154. The result is cached only
        /// after a version string is found. Until then the property returns false and tries again
        /// on the next read.
        /// </summary>
        protected static bool IsGopSupported
        {
            get
            {
                if (!_isGopSupported.HasValue && !string.IsNullOrEmpty(MediaLibVersion))
                    _isGopSupported = new Version(MediaLibVersion) >= new Version(2, 0, 0, 154);

                return _isGopSupported.GetValueOrDefault();
            }
        }
        private static bool? _isGopSupported;

        protected static string MediaLibVersion
        {
            get
            {
                if (string.IsNullOrEmpty(_mediaLibVersion))
                {
                    try
                    {
                        _mediaLibVersion = FileVersionInfo.GetVersionInfo(Path.Combine(Application.StartupPath, "VHMediaCOM.dll")).FileVersion.Replace(", ", ".");
                    }
                    catch { }
                }
                return _mediaLibVersion;
            }
        }
        private static string _mediaLibVersion;

        const string EnableStreamDelayProfileDataName = "enableStreamDelay";

        /// <summary>
        /// Copies the channel's video settings into the bitrate control, the private fields and the
        /// summary labels. It also clears settings that the current codec family does not use.
        /// </summary>
        private void DisplayCurrentVideoEncoding()
        {
            // Hardware encoders allow up to 20000 kbps, above the designer maximum of 14000.
            if(isHw)numMaxBitrate.Maximum = 20000;

            // With no saved bitrate, a hardware encoder on an older media library gets 300 and a
            // software encoder gets DefaultMinBitrate. A hardware encoder with GOP support keeps
            // the control's current value.
            if (Channel.MaxBitrate == null)
            {
                if (isHw)
                {
                    if (!BriviRa.Quamelix.AddinFramework.Utils.IsGopSupported)
                        numMaxBitrate.Value = 300;
                }
                else
                {
                    numMaxBitrate.Value = DefaultMinBitrate;
                }
            }
            else
            {
                decimal prefMaxBitrate;
                // "2500k" parses to 2500. An unparsable value leaves 0.
                decimal.TryParse(Channel.MaxBitrate.Replace("k", ""), out prefMaxBitrate);

                var needValueChanged = false;
                // A saved bitrate above the current maximum is clamped, for example 25000 to
                // 20000. The ValueChanged handler is then run so the buffer is recomputed from the
                // clamped value.
                if (prefMaxBitrate > numMaxBitrate.Maximum)
                {
                    prefMaxBitrate = numMaxBitrate.Maximum;
                    needValueChanged = true;
                }

                numMaxBitrate.Value = prefMaxBitrate;

                decimal prefBufferSize;
                // The saved buffer is kept unless this is a hardware encoder with GOP support,
                // because Save then writes the buffer equal to the bitrate. An unparsable buffer
                // is rebuilt from the bitrate.
                if (decimal.TryParse(Channel.BufferSize.Replace("k", ""), out prefBufferSize))
                {
                    if (!BriviRa.Quamelix.AddinFramework.Utils.IsGopSupported || !isHw)
                        _bufferVal = prefBufferSize;
                }
                else
                {
                    needValueChanged = true;
                }

                // Called directly because NumericUpDown raises ValueChanged only when the value
                // actually changes, and an equal value would leave the buffer stale.
                if (needValueChanged)
                    numMaxBitrate_ValueChanged(numMaxBitrate, EventArgs.Empty);
            }

            // Hardware and other accelerated codec families have no quality setting. Their VBR
            // mode ("0") is replaced by the default CBR value unless the host enables VBR for
            // hardware.
            if (isHw || isAV1 || isAV1NV || isQS2 || isQS2Hevc || isVCE2 || isVceHevc || isAV1AMD || isNV2 || isNVHevc)
            {
                Channel.Quality = null;

                if (Channel.CBR == "0" && !Host.EnableVBRforHW)
                    Channel.CBR = ChannelDefaults.CBR;
            }

            int prefQuality;
            if (string.IsNullOrEmpty(Channel.Quality))
                _quality = NotSet;
            else
            {
                // Quality is shown inverted as 35 minus the stored value, so a stored 25 displays
                // as 10. An unparsable value is treated as 25. Save applies the same inversion in
                // reverse.
                if (!int.TryParse(Channel.Quality, out prefQuality)) prefQuality = 25;
                _quality = (35 - prefQuality).ToString();
            }


            // A bitrate below DefaultMinBitrate has no VBV buffer. The buffer is zeroed and the
            // label shows "Not set".
            if (numMaxBitrate.Value < DefaultMinBitrate)
            {
                _bufferVal = default(decimal);
                lblNVBuffer.Text = NotSet;
            }
            else
            {
                lblNVBuffer.Text = _bufferVal.ToString("0");
            }

            // For "fast&-x", the preset label shows "fast" and the extra label shows the localized
            // "with data" text. Here any '&' counts as extra data, even when nothing follows it.
            if (_preset.IndexOf("&") > -1)
            {
                lblNVPreset.Text = _preset.Remove(_preset.IndexOf("&"));
                lblNVExtra.Text = GetLocalizedText("lblNVExtra_WithData");
            }
            else
            {
                lblNVPreset.Text = _preset;
                lblNVExtra.Text = GetLocalizedText("lblNVExtra_NoData");
            }

            _cbrmode = Channel.CBR;
            _adaptiveBr = Channel.AdaptiveBR;
            // CBR values "1" and "2" both mean CBR, and "2" also means strict. Anything else,
            // including empty, is VBR.
            var isCbr = !string.IsNullOrEmpty(_cbrmode) && (_cbrmode.Equals("1") || _cbrmode.Equals("2"));
            lblVStrictCBR.Text = isCbr && _cbrmode.Equals("2") ? "ON" : "OFF";
            lblVAdaptiveCBR.Text = _adaptiveBr ? "/ ON" : "/ OFF";

            var modeText = isCbr ? "CBR" : "VBR";

            // Setting Text to its current value raises no event. The handler is then called
            // directly so _cbrmode, the bitrate minimum and the panel layout are still updated.
            if (cboMode.Text == modeText)
                cboMode_SelectedIndexChanged(cboMode, null);
            else cboMode.Text = modeText;

            // Quality applies only to VBR, so CBR shows it as "Not set".
            if (isCbr) _quality = NotSet;

            lblNVQuality.Text = _quality;

            _keyint = Channel.KeyInt;
            _bframes = Channel.BFrames;
            _twopass = Channel.TwoPass;
            _lookahead = Channel.LookAhead;
            _spatialaq = Channel.SpatialAQ;
            _temporalaq = Channel.TemporalAQ;

            
            // SavedGOPIsValid writes the parsed rtmp "gopsec" into _gopsec as a side effect, or 0
            // when parsing fails. The -1 reset keeps the "unset" marker for an invalid value.
            if (BriviRa.Quamelix.AddinFramework.Utils.IsGopSupported)
            {
                if (_gopsec < 0 && !this.SavedGOPIsValid)
                    _gopsec = -1;

                // An empty keyframe interval takes a valid saved GOP. For example, gopsec "2"
                // gives _keyint "2".
                if (string.IsNullOrEmpty(_keyint) && SavedGOPIsValid)
                    _keyint = _gopsec.ToString();
            }

            // Both an empty interval and the literal "default" are shown as "default".
            lblNVKeyint.Text = !string.IsNullOrEmpty(_keyint) && !this.IsDefaultKeyInt ? _keyint : "default";

            if (!UseDefaultStageResolution)
            {
                // Works out the list index of the saved size. If the saved size is not listed, it
                // retries after removing the vertical padding, for example 1920x1088 with padY 8
                // becomes 1920x1080.
                GetSupportedResolutions(this.cboCodecValue);
                this._videoWidth = Channel.VideoWidth;
                this._videoHeight = Channel.VideoHeight;
                this._resIndex = this.GetResolutionsIndex(this._videoWidth, this._videoHeight);
                if (this._resIndex < 0)
                {
                    var padYNeeded = Channel.GetRtmpConfig("padYNeeded");
                    var padY = 0;
                    if (!string.IsNullOrEmpty(padYNeeded))
                    {
                        int.TryParse(padYNeeded, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out padY);
                    }

                    if (padY > 0)
                    {
                        this._videoHeight -= padY;
                        this._resIndex = this.GetResolutionsIndex(this._videoWidth, this._videoHeight);
                    }

                    // A size that is still unknown falls back to index 0, and the width and height
                    // are zeroed in both the fields and the Channel, which displays as "Current".
                    if (this._resIndex < 0)
                    {
                        this._resIndex = 0;
                        this._videoWidth = Channel.VideoWidth = 0;
                        this._videoHeight = Channel.VideoHeight = 0;
                    }
                }
            }
            lblNVResolution.Text = this.GetResolutionsText(this._videoWidth, this._videoHeight);

            // A custom frame rate is shown only when the channel opts out of the mixer FPS and the
            // stage-FPS default is not in force. An empty rate shows as "Current".
            if (!UseDefaultStageFPS && Channel.DontUseDefaultMixerFPS)
            {
                _framerate = Channel.Framerate;
                lblNVFPS.Text = string.IsNullOrEmpty(_framerate) ? "Current" : _framerate;
            }
            else
            {
                lblNVFPS.Text = "Current";
            }
        }

        /// <summary>
        /// Cancel restores the stage defaults and clears _changed so FormClosing does not ask to
        /// save. It also sets Channel to null, which tells the caller that nothing was kept. The
        /// designer sets DialogResult.Cancel on this button.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            UseDefaultStageResolution = true;
            UseDefaultStageFPS = true;

            _changed = false;

            Channel = null;
        }

        /// <summary>
        /// Invalid input keeps the form open. Save runs before Close, so _changed is already false
        /// when FormClosing runs.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (ChannelIsValid())
            {
                Save();
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// Checks the input before saving and puts focus on the offending control. The message key
        /// includes the mode text, for example "msgMaxBitrateIsTooLow_CBR".
        /// </summary>
        private bool ChannelIsValid()
        {
            // The trimmed preset is kept, so Save stores the trimmed form.
            _preset = _preset.Trim();

            string errmsg;
            if (!isHw && !string.IsNullOrEmpty(_preset) && !CheckPresetsInput(_preset, out errmsg))
            {
                frmMessageBox.Show(this, errmsg, Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }

            // Hardware encoders need at least 300 kbps.
            if (isHw && numMaxBitrate.Value < 300)
            {
                frmMessageBox.Show(this, string.Format(GetLocalizedText("msgMaxBitrateIsTooLow_" + cboMode.Text), 300), Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                numMaxBitrate.Focus();
                return false;
            }

            // Software encoders need at least 200 kbps unless the control is in AutoInput. VBR
            // with a bitrate of 0 is allowed, and any CBR mode ("1" or "2") is always checked.
            if (!isHw && !numMaxBitrate.AutoInput)
            {
                if (numMaxBitrate.Value > 0 || Regex.IsMatch(_cbrmode, "[12]"))
                    if (numMaxBitrate.Value < 200)
                    {
                        frmMessageBox.Show(this, string.Format(GetLocalizedText("msgMaxBitrateIsTooLow_" + cboMode.Text), 200), Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        numMaxBitrate.Focus();
                        return false;
                    }
            }

            return true;
        }

        /// <summary>
        /// Marker text shown for unset quality, preset and buffer. Save recognises it
        /// case-insensitively.
        /// </summary>
        private const string NotSet = "Not set";
        /// <summary>
        /// "0" means VBR, "1" CBR and "2" strict CBR. ResetVESTable treats any value other than "0"
        /// as CBR.
        /// </summary>
        private string _cbrmode = "";
        private string _keyint = "";

        /// <summary>
        /// Saved GOP length in seconds, or -1 when unset. SavedGOPIsValid overwrites it whenever it
        /// is read.
        /// </summary>
        private decimal _gopsec = -1;
        /// <summary>
        /// Combined "preset&amp;extra" string. The part after the first '&amp;' holds extra encoder
        /// parameters.
        /// </summary>
        private string _preset = "";
        private string _extra = "";
        /// <summary>
        /// Quality as displayed, which is 35 minus the stored value, or NotSet.
        /// </summary>
        private string _quality = "";

        /// <summary>
        /// With unsaved edits the user is asked whether to save. Yes runs the same validation and
        /// save as the OK button.
        /// </summary>
        private void frmChannelProps_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (_changed)
            {
                var ans =
                    frmMessageBox.Show(this, GetLocalizedText("msgSaveBeforeCloseConfirmation"), Text,
                                       MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                if (ans == DialogResult.Yes)
                    btnOK_Click(null, null);
            }
        }

        private void txtName_TextChanged(object sender, EventArgs e)
        {
            _changed = true;
        }

        /// <summary>
        /// Forwards to the overridable hook with a fresh CancelEventArgs. The override below does
        /// nothing.
        /// </summary>
        private void cboAudioBitrate_SelectedIndexChanged(object sender, EventArgs e)
        {
            OnAudioBitrateChanged(sender, new System.ComponentModel.CancelEventArgs());
        }

        /// <summary>
        /// Rebinds the bitrate list for the newly chosen format, then re-selects the channel's
        /// bitrate if it is still offered.
        /// </summary>
        private void cboAudioFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
            var ev = new System.ComponentModel.CancelEventArgs();

            OnAudioFormatChanged(sender, ev);

            // A hook that sets Cancel stops the rebinding.
            if (ev.Cancel)
                return;

            var selItem = cboAudioFormat.SelectedItem;
            if (selItem != null)
            {
                var aCodec = Convert.ToString(cboAudioCodec.SelectedValue);

                //since the max bitrate depends on the sample rate and # of channels, update the bit rate list

                var bindAudioBitrateListMethod = GetType().GetMethod("RebindAudioBitrateList",
                    BindingFlags.Default | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public,
                    null, new[] { typeof(ComboBox), typeof(string), typeof(int) }, null);

                // RebindAudioBitrateList is called only if the framework has a method with this
                // exact signature. Otherwise the bitrate list stays as it is.
                if (bindAudioBitrateListMethod != null)
                {
                    try
                    {
                        // A string key "3|..." passes 3 as the format. An int key is passed as it
                        // is.
                        var selPair = (KeyValuePair<string, string>)selItem;
                        var selSplit = selPair.Key.Split(new[] { '|' });
                        bindAudioBitrateListMethod.Invoke(this, new object[] { cboAudioBitrate, aCodec, Convert.ToInt32(selSplit[0]) });
                    }
                    catch (InvalidCastException)
                    {
                        var pair = (KeyValuePair<int, string>)selItem;
                        bindAudioBitrateListMethod.Invoke(this, new object[] { cboAudioBitrate, aCodec, pair.Key });
                    }
                }

                var selBitrate = Channel.ABitRate;

                // For the Speex codec the bitrate to re-select comes from GetSpeexParams. Its
                // third by-ref argument goes in as the saved bitrate and comes back possibly
                // changed, so it is read back from the argument array.
                if (Regex.IsMatch(aCodec, "libspeexext", RegexOptions.IgnoreCase))
                {
                    var method = Channel.GetType().GetMethod("GetSpeexParams",
                        BindingFlags.Default | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public, null,
                        new[] { typeof(decimal).MakeByRefType(), typeof(bool).MakeByRefType(), typeof(string).MakeByRefType(), typeof(int).MakeByRefType(),
                            typeof(bool).MakeByRefType(), typeof(bool).MakeByRefType(), typeof(bool).MakeByRefType() }, null);

                    if (method != null)
                    {
                        var speexArgs = new object[] { 0m, false, selBitrate, 0, false, false, false };

                        method.Invoke(Channel, speexArgs);

                        selBitrate = Convert.ToString(speexArgs[2]);
                    }
                }

                int selBitrateValue;
                // A non-numeric bitrate leaves the selection that the rebinding produced.
                if (!int.TryParse(selBitrate, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out selBitrateValue)) return;

                var i = cboAudioBitrate.Items.IndexOf(selBitrateValue);
                if (i >= 0)
                {
                    cboAudioBitrate.SelectedIndex = i;
                }
            }
        }

        /// <summary>
        /// Overridden with an empty body, so a bitrate change never cancels anything here.
        /// </summary>
        protected override void OnAudioBitrateChanged(object sender,
            System.ComponentModel.CancelEventArgs e)
        {
        }

        /// <summary>
        /// Also empty, so ev.Cancel in cboAudioFormat_SelectedIndexChanged stays false.
        /// </summary>
        protected override void OnAudioFormatChanged(object sender,
            System.ComponentModel.CancelEventArgs e)
        {
        }

        /// <summary>
        /// Set when the mouse wheel changes the bitrate. ValueChanged and KeyUp clear it after
        /// reading it.
        /// </summary>
        private bool _numMaxBitrateValueChangedByWheel;

        /// <summary>
        /// Recomputes the VBV buffer from the bitrate. With a multiplier of 2, a bitrate of 2500
        /// gives a buffer of 5000.
        /// </summary>
        private void numMaxBitrate_ValueChanged(object sender, EventArgs e)
        {
            var numControl = sender as NumericUpDown;
            if (numControl == null) return;

            // Below DefaultMinBitrate only the label changes, and _bufferVal keeps its old value.
            if (numControl.Value < DefaultMinBitrate)
            {
                lblNVBuffer.Text = NotSet;
                return;
            }

            // A wheel step may not go below the encoder's floor, which is 300 for hardware and 200
            // for software.
            if (_numMaxBitrateValueChangedByWheel)
            {
                var minBitrate = isHw ? 300 : 200;
                if (numControl.Value < minBitrate)
                    numControl.Value = minBitrate;
            }
            _numMaxBitrateValueChangedByWheel = false;

            // A hardware encoder with GOP support saves its buffer equal to the bitrate, so no
            // separate buffer is derived.
            if (isHw && BriviRa.Quamelix.AddinFramework.Utils.IsGopSupported) return;

            // Software with a positive bitrate uses value × multiplier. A multiplier of 0 or less
            // keeps the previous buffer. Hardware gets 0.
            _bufferVal = !isHw && numControl.Value > 0
                        ? MaxBitrateToBufferSizeMultiplier > 0
                            ? numControl.Value * MaxBitrateToBufferSizeMultiplier
                            : _bufferVal
                        : 0;

            if (numControl.Value < DefaultMinBitrate)
            {
                _bufferVal = default(decimal);
                lblNVBuffer.Text = NotSet;
                return;
            }

            lblNVBuffer.Text = _bufferVal.ToString("0");
        }

        /// <summary>
        /// Audio bitrates are shown in kbps. Save multiplies them by 1000, so "128" is stored as
        /// "128000".
        /// </summary>
        protected override bool UseKbitAudioRate
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Rebinds the format list for the chosen codec, then selects the format closest to the
        /// saved one.
        /// </summary>
        private void cboAudioCodec_SelectedIndexChanged(object sender, EventArgs e)
        {
            var ev = new System.ComponentModel.CancelEventArgs(false);

            OnAudioCodecChanged(sender, ev);

            if (ev.Cancel)
                return;

            object selItem = cboAudioCodec.SelectedItem;
            string selAudioCodec;
            if (selItem != null)
            {
                var selPair = (KeyValuePair<string, string>)selItem;
                selAudioCodec = selPair.Key;

                try
                {
                    // The extended rebind is tried first, and any exception falls back to the
                    // plain RebindAudioFormatList.
                    RebindAudioFormatListEx(cboAudioFormat, selAudioCodec);
                }
                catch
                {
                    RebindAudioFormatList(cboAudioFormat, selAudioCodec);
                }
            }
            else
                selAudioCodec = string.Empty;

            var prefAudioFormat = Channel.AudioFormat;

            // The closest-AAC-format helper is looked up by reflection. The newer overload takes
            // the codec as well, and the older one only the format. If neither exists, the saved
            // format is used as it is.
            var getClosestAacAudioFormatExMethod = typeof(ChannelProps).GetMethod("GetClosestAacAudioFormatEx",
                        BindingFlags.Default | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);

            if (getClosestAacAudioFormatExMethod != null)
            {
                prefAudioFormat = Convert.ToString(getClosestAacAudioFormatExMethod.Invoke(this, new object[] { prefAudioFormat, selAudioCodec }));
            }
            else
            {
                // fallback to method of framework from the same era where it was created
                var getClosestAacAudioFormatMethod = typeof(ChannelProps).GetMethod("GetClosestAacAudioFormat",
                    BindingFlags.Default | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);

                if (getClosestAacAudioFormatMethod != null)
                {
                    prefAudioFormat = Convert.ToString(getClosestAacAudioFormatMethod.Invoke(this, new object[] { prefAudioFormat }));
                }
            }

            int prefAudioFormatValue;

            int.TryParse(prefAudioFormat, out prefAudioFormatValue);

            if (!string.IsNullOrEmpty(prefAudioFormat))
            {
                for (var i = 0; i < cboAudioFormat.Items.Count; i++)
                {
                    var item = cboAudioFormat.Items[i];
                    try
                    {
                        if (!((KeyValuePair<string, string>)item).Key.StartsWith(string.Format("{0}|", prefAudioFormatValue)))
                            continue;
                    }
                    catch
                    {
                        if (((KeyValuePair<int, string>)item).Key != prefAudioFormatValue)
                            continue;
                    }

                    cboAudioFormat.SelectedIndex = i;

                    break;
                }
            }

            // When the selected codec is the channel's own codec, the saved format and bitrate are
            // restored exactly.
            if (selAudioCodec == Channel.ACodec)
            {
                DisplayCurrentAudioEncoding();
            }
        }

        /// <summary>
        /// Warns once before the resolution or FPS list opens while both stage defaults are in use.
        /// It then records which of the two the user is overriding.
        /// </summary>
        private void cboResolutions_BeforeDropdown(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var combo = sender as ComboBox;

            if (UseDefaultStageResolution && UseDefaultStageFPS && combo.SelectedIndex <= 0)
            {
                // allowClose is turned off while the message box is open, so the encoding dialog
                // stays open behind it.
                if (veconfig != null && !veconfig.IsDisposed && veconfig.Visible)
                    veconfig.allowClose = false;

                var localizedMessage = GetLocalizedText("msgDefaultStageResolutionWarning " + cboCodecValue);
                if (string.IsNullOrEmpty(localizedMessage)) localizedMessage = GetLocalizedText("msgDefaultStageResolutionWarning");
                frmMessageBox.Show(localizedMessage, Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                // If the pointer has left the combo during the message, it is moved back to the
                // combo's top-left corner.
                var scrPt = combo.PointToScreen(new Point(0, 0));
                if (Cursor.Position.X < scrPt.X || Cursor.Position.X > scrPt.X + combo.Width ||
                    Cursor.Position.Y < scrPt.Y || Cursor.Position.Y > scrPt.Y + combo.Height)
                {
                    Cursor.Position = scrPt;
                }
                combo.Focus();

                if (veconfig != null && !veconfig.IsDisposed && veconfig.Visible)
                    veconfig.allowClose = true;
            }

            // Opening a list counts as choosing a custom value, so that stage default is turned
            // off.
            if (combo == veconfig.cboResolution)
                UseDefaultStageResolution = false;

            if (combo == veconfig.cboFPS)
                UseDefaultStageFPS = false;
        }

        /// <summary>
        /// Clears the cached codec list so it is rebuilt. The selection handler is detached while
        /// the list is refilled so repopulating it does not rebind formats.
        /// </summary>
        private void cboAudioCodec_BeforeDropdown(object sender, System.ComponentModel.CancelEventArgs e)
        {
            AudioCodecs = null;

            cboAudioCodec.SelectedIndexChanged -= cboAudioCodec_SelectedIndexChanged;

            FillAudioCodecList(cboAudioCodec);
            cboAudioCodec.SelectedIndexChanged += cboAudioCodec_SelectedIndexChanged;
        }

        /// <summary>
        /// Validates and saves first, so the bandwidth test runs on the settings as shown. If the
        /// host has no TestBandwidth method with this signature, nothing happens.
        /// </summary>
        private void btnTestBW_Click(object sender, EventArgs e)
        {
            if (!ChannelIsValid())
                return;

            Save();

            var method = Host.GetType().GetMethod("TestBandwidth",
                BindingFlags.Default | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public, null,
                new[] { typeof(Channel), typeof(Action<TestBandwidthEventArgs>), typeof(Action<TestBandwidthEventArgs>) }, null);

            if (method != null)
            {
                method.Invoke(Host, new object[] { Channel, new Action<TestBandwidthEventArgs>(OnTestBwSuccess), new Action<TestBandwidthEventArgs>(OnTestBwFailure) });
            }
        }

        /// <summary>
        /// Writes the dialog's fields and controls back into Channel and clears _changed. The
        /// private fields such as _preset, _quality and _cbrmode are the source, not the summary
        /// labels.
        /// </summary>
        private void Save()
        {
            if (Channel == null)
                Channel = new Channel();

            Channel.ServiceName = ServiceName;
            var streamName = UserName;
            Channel.StreamChannel = Channel.StreamChannel == streamName ? Channel.StreamChannel : streamName;
            Channel.Username = streamName;

            Channel.VCodec = vCodecKey;

            // A bitrate of 2500 is saved as "2500k". The buffer is the same string for hardware
            // with GOP support and otherwise comes from _bufferVal. A bitrate of 0 clears both.
            if (numMaxBitrate.Value > 0)
            {
                Channel.MaxBitrate = string.Concat(numMaxBitrate.Text, "k");
                
                Channel.BufferSize = isHw && BriviRa.Quamelix.AddinFramework.Utils.IsGopSupported ? Channel.MaxBitrate : string.Concat(_bufferVal.ToString(), "k");
            }
            else
            {
                Channel.MaxBitrate = Channel.BufferSize = "";
            }

            if (UseKbitAudioRate)
            {
                float audioKbps;
                // The text is parsed with the current culture. A failed parse gives 0, which is
                // saved as "0".
                float.TryParse(cboAudioBitrate.Text, NumberStyles.Float, NumberFormatInfo.CurrentInfo, out audioKbps);
                Channel.ABitRate = (audioKbps * 1000).ToString();
            }
            else
                Channel.ABitRate = cboAudioBitrate.Text;

            try
            {
                // A string format key saves only the part before '|'. An int key is saved as its
                // number.
                var sel = (KeyValuePair<string, string>)cboAudioFormat.SelectedItem;
                Channel.AudioFormat = sel.Key.Split(new[] { '|' })[0];
            }
            catch
            {
                var audioFormat = (KeyValuePair<int, string>)cboAudioFormat.SelectedItem;
                Channel.AudioFormat = audioFormat.Key.ToString();
            }

            // With no codec selected the default pair is used, whose Key is null.
            var audioCodecKVP = cboAudioCodec.SelectedItem != null
                                    ? (KeyValuePair<string, string>)cboAudioCodec.SelectedItem
                                    : new KeyValuePair<string, string>();
            Channel.ACodec = audioCodecKVP.Key;

            Channel.Description = "";

            SplitPresetsAndCommandsFiles(this._preset, Channel);

            // Modes "1" and "2" are the CBR modes. Those modes, and a "Not set" quality,
            // save an empty quality so the encoder default applies.
            var isCbr = (_cbrmode == "1" || _cbrmode == "2");
            // Both CBR modes and a "Not set" quality save an empty quality.
            if (isCbr ||
                Regex.IsMatch(_quality, NotSet, RegexOptions.IgnoreCase))
            {
                Channel.Quality = "";
            }
            else
            {
                int quality;
                // A displayed 10 is saved as 25. An unparsable display value is treated as 10.
                if (!int.TryParse(_quality, out quality))
                {
                    quality = 10;
                }
                Channel.Quality = (35 - quality).ToString();
            }

            Channel.Name = MenuName;
            // A width or height of 0 means the mixer resolution is used.
            Channel.DontUseDefaultMixerResolution = _videoWidth > 0 && _videoHeight > 0;
            Channel.VideoHeight = this._videoHeight;
            Channel.VideoWidth = this._videoWidth;

            Channel.DontUseDefaultMixerFPS = false;

            if (!string.IsNullOrEmpty(_framerate))
            {
                decimal fr;
                // Frametime is in 100-ns units, so 30 fps gives 333333 and 29.97 gives 333667. A
                // non-numeric rate leaves Framerate unchanged and turns custom FPS off.
                if (decimal.TryParse(_framerate, NumberStyles.AllowDecimalPoint, NumberFormatInfo.InvariantInfo, out fr))
                {
                    Channel.Framerate = _framerate;
                    var frametime = (int)Math.Round(10000000m / fr);
                    Channel.Frametime = frametime.ToString();
                    Channel.DontUseDefaultMixerFPS = true;
                }
            }
            else
            {
                Channel.Framerate = null;
                Channel.Frametime = null;
                Channel.DontUseDefaultMixerFPS = false;
            }

            Channel.RecordStream = chkRecordStream.Checked;
            Channel.Multitrack = chkRecordStream.Checked && chkMultitrack.Checked;

            Channel.Delay = chkStreamDelay.Checked ? 1 : 0;
            // The delay is saved in milliseconds, so 5 seconds is written as "5000".
            Channel.SetRtmpConfig("rtmp_delay", Convert.ToString((int)numStreamDelay.Value * 1000));

            // This is the inverse of the load step: a checked box saves "0".
            Channel.SetRtmpConfig("rtmp_2ch", rtmp1ch.Checked ? "0" : "1");
            if (ShowCustomNIC)
            {
                // A disabled adapter combo saves null.
                SetProfileData(ProfileId2, "rtmp_nic", cboAdapter.Enabled ? Convert.ToString(cboAdapter.SelectedValue) : null);
            }

            // save custom parameters not linked to any one combo box
            SetCustomProfileData();

            SetChannelDefaults(true);

            // For Speex the selected list index, cast to decimal, and the bitrate are passed to
            // SetSpeexParams by reflection. Nothing happens if the method is missing.
            if (Regex.IsMatch(audioCodecKVP.Key, "libspeexext", RegexOptions.IgnoreCase))
            {
                var method = Channel.GetType().GetMethod("SetSpeexParams",
                    BindingFlags.Default | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public, null,
                    new[] { typeof(decimal), typeof(bool), typeof(string), typeof(int), typeof(bool), typeof(bool), typeof(bool) }, null);

                if (method != null)
                {
                    method.Invoke(Channel, new object[] { (decimal)cboAudioBitrate.SelectedIndex, false, Channel.ABitRate, 4, false, false, false });
                }
            }

            if (isHw && BriviRa.Quamelix.AddinFramework.Utils.IsGopSupported)
            {
                // Hardware with GOP support also stores the keyframe interval as gopsec. An empty
                // or "default" interval is stored as empty.
                Channel.SetRtmpConfig("gopsec", !string.IsNullOrEmpty(this._keyint) && !this.IsDefaultKeyInt ? this._keyint : "");
            }

            Channel.CBR = _cbrmode;
            // Adaptive bitrate is kept only for libx264ext in a CBR mode. Any other codec
            // or mode saves false.
            Channel.AdaptiveBR = isCbr && vCodecKey == "libx264ext" ? _adaptiveBr : false;
            Channel.KeyInt = string.IsNullOrEmpty(this._keyint)||this.IsDefaultKeyInt ? "default" : this._keyint;
            Channel.BFrames = _bframes;
            Channel.TwoPass = _twopass;
            Channel.LookAhead = _lookahead;
            Channel.SpatialAQ = _spatialaq;
            Channel.TemporalAQ = _temporalaq;

            _changed = false;
        }

        /// <summary>
        /// One and two pixels scaled by the horizontal DPI factor, used as panel overlaps and gaps.
        /// At 150% they are 1.5 and 3.
        /// </summary>
        private float x1f = 1f * BriviRa.Quamelix.AddinFramework.Utils.DpiScaleX;
        private float x2f = 2f * BriviRa.Quamelix.AddinFramework.Utils.DpiScaleX;
        /// <summary>
        /// Handles the arrow keys after a wheel step and recomputes the buffer while digits are
        /// typed. Any modifier key skips both.
        /// </summary>
        private void numMaxBitrate_KeyUp(object sender, KeyEventArgs e)
        {
            var oldNumMaxBitrateValueChangedByWheel = _numMaxBitrateValueChangedByWheel;
            _numMaxBitrateValueChangedByWheel = false;

            if (e.Alt || e.Control || e.Shift)
                return;

            var keyCode = e.KeyValue;

            if (oldNumMaxBitrateValueChangedByWheel)
            {
                if (e.KeyCode == Keys.Up)
                {
                    // Steps by Increment only while the result stays inside Minimum and Maximum. A
                    // negative increment steps by 1 instead.
                    var incValue = numMaxBitrate.Increment * (e.KeyCode == Keys.PageUp ? SystemInformation.MouseWheelScrollLines : 1);
                    if (numMaxBitrate.Maximum >= numMaxBitrate.Value + incValue)
                        numMaxBitrate.Value += incValue < 0 ? 1m : incValue;
                }
                else if (e.KeyCode == Keys.Down)
                {
                    var decValue = numMaxBitrate.Increment * (e.KeyCode == Keys.PageDown ? SystemInformation.MouseWheelScrollLines : 1);
                    if (numMaxBitrate.Minimum <= numMaxBitrate.Value - decValue)
                        numMaxBitrate.Value -= decValue < 0 ? 1m : decValue;
                }
            }

            // These are the virtual key codes for the numeric keypad digits (96–105), the top-row
            // digits (48–57), Backspace (8) and Delete (46).
            if ((keyCode >= 96 && keyCode <= 105) || (keyCode >= 48 && keyCode <= 57) || keyCode == 8 || keyCode == 46)
                //numbers must be typed while character must not be typed in this textbox
            {
                if (!isHw || !BriviRa.Quamelix.AddinFramework.Utils.IsGopSupported)
                {
                    // Same buffer rule as numMaxBitrate_ValueChanged. It runs on key-up so the
                    // label follows the typed text.
                    _bufferVal = !isHw && numMaxBitrate.Value > 0
                                ? MaxBitrateToBufferSizeMultiplier > 0
                                    ? numMaxBitrate.Value * MaxBitrateToBufferSizeMultiplier
                                    : _bufferVal
                                : 0;
                    if (numMaxBitrate.Value < DefaultMinBitrate)
                    {
                        _bufferVal = default(decimal);
                        lblNVBuffer.Text = NotSet;
                        return;
                    }

                    lblNVBuffer.Text = _bufferVal.ToString("0");
                }
            }
        }

        private void numMaxBitrate_MouseWheel(object sender, MouseEventArgs e)
        {
            _numMaxBitrateValueChangedByWheel = true;
        }

        /// <summary>
        /// Resets the video settings for the newly chosen codec and clamps the bitrate to that
        /// codec's range. It then redraws the summary labels, the panel visibility and the mode.
        /// </summary>
        private void cboCodec_SelectedIndexChanged(object sender, EventArgs e)
        {
            _codec = cboCodecValue;
            // Reloads the per-codec custom data before _customPreset is indexed below.
            GetCustomProfileData();
            if (isHw)
            {
                if (_averAllowed)
                {
                    // With hardware allowed, the bitrate is clamped to 300–20000. Preset and
                    // quality do not apply and show "Not set".
                    if (numMaxBitrate.Value < 300)
                    {
                        numMaxBitrate.Value = 300;
                    }
                    if (numMaxBitrate.Value > 20000)
                    {
                        numMaxBitrate.Value = 20000;
                    }

                    numMaxBitrate.Maximum = 20000;
                    numMaxBitrate.Minimum2 = 300;

                    _preset = NotSet;
                    _quality = NotSet;

                    if (BriviRa.Quamelix.AddinFramework.Utils.IsGopSupported)
                    {
                        if (_gopsec < 0 && !this.SavedGOPIsValid)
                            _gopsec = -1;

                        if (string.IsNullOrEmpty(this._keyint) && SavedGOPIsValid)
                            this._keyint = _gopsec.ToString();
                    }
                }
                else
                {
                    // If hardware is not allowed, the selection goes back to the first codec and
                    // the license offer may be shown.
                    cboCodec.SelectedIndex = 0;
                    if (_promptAverMediaPP)
                        PromptLicenseOfferForAvermedia();
                }
            }
            else
            {
                if (IsLoaded)
                {
                    // After loading, switching codec resets the keyframe interval to "4" for the
                    // listed families and to the default otherwise.
                    _keyint = (isAV1 || isQS || isQS2 || isQS2Hevc) ? "4" : ChannelDefaults2.KeyInt;
                }
                if (numMaxBitrate.Value < DefaultMinBitrate)
                {
                    numMaxBitrate.Value = DefaultMinBitrate;
                }
                if (numMaxBitrate.Value > DefaultMaxBitrate)
                {
                    numMaxBitrate.Value = DefaultMaxBitrate;
                }
                numMaxBitrate.Maximum = DefaultMaxBitrate;
                // CBR enforces DefaultMinBitrate. VBR allows one increment less, so with a minimum
                // of 200 and an increment of 10 the floor is 190.
                if (Regex.IsMatch(_cbrmode, "[12]"))
                {
                    numMaxBitrate.Minimum2 = DefaultMinBitrate;
                    numMaxBitrate.Value = Math.Max(numMaxBitrate.Value, DefaultMinBitrate);
                }
                else
                {
                    numMaxBitrate.Minimum2 = DefaultMinBitrate - numMaxBitrate.Increment;
                }
                _preset = Channel.Preset;
                var defaults = ChannelDefaults.Clone();
                // The extra part is removed before GetDefaultPreset and added back only when that
                // call returns true.
                var loc = _preset.IndexOf("&");
                var postFix = loc > -1;
                _preset = postFix ? _preset.Remove(loc) : _preset;
                if (GetDefaultPreset(ref _preset, defaults) && postFix) _preset = string.Format("{0}{1}", _preset, Channel.Preset.Substring(loc));
                // An empty or "Not set" preset is rebuilt from the defaults.
                if (string.IsNullOrEmpty(_preset) || Regex.IsMatch(_preset, NotSet, RegexOptions.IgnoreCase))
                    _preset = CombinePresetsAndCommandsFiles(defaults);

                if (cboCodec.SelectedIndex != -1)
                {
                    var vCodec = Channel.VCodec;
                    var selCodec = ((KeyValuePair<string, string>)cboCodec.Items[cboCodec.SelectedIndex]).Key;
                    // A codec different from the saved one drops the saved extra parameters.
                    if (vCodec != selCodec)
                        _preset = _preset.IndexOf("&") > -1 ? _preset.Remove(_preset.IndexOf("&")) : _preset;

                    var presetSplit = _preset.Split(new[] { '&' }, 2, StringSplitOptions.None);
                    if (presetSplit.Length < 2 || (presetSplit.Length == 2 && string.IsNullOrEmpty(presetSplit[1])))
                    {
                        // When no extra is present, this codec's custom parameters are added after
                        // a single '&'. For example, "fast" and "&-x" give "fast&-x".
                        if (!string.IsNullOrEmpty(_customPreset[cboCodec.SelectedIndex]))
                        {
                            var append = _customPreset[cboCodec.SelectedIndex].Trim().TrimStart('&');
                            _preset = string.Concat(_preset, append.Length > 0 ? "&" : "", append);
                        }
                    }
                }

                _quality = NotSet;
                // The buffer is rebuilt from the clamped bitrate.
                _bufferVal = numMaxBitrate.Value * MaxBitrateToBufferSizeMultiplier;
            }

            if (numMaxBitrate.Value < DefaultMinBitrate)
            {
                _bufferVal = default(decimal);
                lblNVBuffer.Text = NotSet;
            }
            else
            {
                lblNVBuffer.Text = _bufferVal.ToString("0");
            }

            if (_preset.IndexOf("&") > -1)
            {
                lblNVPreset.Text = _preset.Remove(_preset.IndexOf("&"));
                var presetSplit = _preset.Split(new[] { '&' }, 2, StringSplitOptions.None);
                // Unlike the load path, "fast&" with nothing after the '&' shows the no-data text.
                lblNVExtra.Text =
                    presetSplit.Length == 2 && !string.IsNullOrEmpty(presetSplit[1])
                        ? GetLocalizedText("lblNVExtra_WithData")
                        : GetLocalizedText("lblNVExtra_NoData");
            }
            else
            {
                lblNVPreset.Text = _preset;
                lblNVExtra.Text = GetLocalizedText("lblNVExtra_NoData");
            }

            lblNVKeyint.Text = !string.IsNullOrEmpty(this._keyint) && ! this.IsDefaultKeyInt ? this._keyint : "default";

            // Buffer and extra-parameter panels are hidden for hardware. Strict CBR, quality and
            // preset panels are hidden for every accelerated family.
            pnlNExtra.Visible = pnlNBuffer.Visible = !isHw;
            var isHwHevc = isHw || isAV1 || isAV1NV || isQS2 || isQS2Hevc || isVCE2 || isVceHevc || isAV1AMD || isNV2 || isNVHevc;
            pnlStrictCBR.Visible = pnlNQuality.Visible = pnlNPreset.Visible = !isHwHevc;
            // The mode can be changed only for software codecs, or when the host enables VBR for
            // hardware.
            cboMode.Enabled = !isHwHevc || Host.EnableVBRforHW;

            if (!cboMode.Enabled)
            {
                // With the mode locked and a VBR default, the channel is forced to CBR "1" when it
                // is new or the codec requires CBR.
                if (string.IsNullOrEmpty(ChannelDefaults2.CBR) || ChannelDefaults2.CBR == "0")
                {
                    if (this.isAdding || this.IsCbrLockedForCodec(this.vCodecKey))
                        Channel.CBR = "1";
                }
            }

            var cbr = cboMode.Enabled ? Channel.CBR : ChannelDefaults2.CBR;
            var modeText = !string.IsNullOrEmpty(cbr) && (cbr.Equals("1") || cbr.Equals("2")) ? "CBR" : "VBR";

            var adjust = cboMode.Text != modeText;
            if (adjust)
                cboMode.Text = modeText;

            // Changing codec resets the frame rate and resolution to "Current".
            _framerate = null;
            lblNVQuality.Text = _quality;
            lblNVFPS.Text = "Current";

            _videoWidth = _videoHeight = 0;
            lblNVResolution.Text = "Current";

            // If the mode text changed, the mode handler is run, and it ends by calling
            // PositionVESTable. Otherwise the layout is refreshed directly.
            if (adjust)
                cboMode_SelectedIndexChanged(cboMode, null);
            else
                PositionVESTable();            
        }

        private void lnkLearnMore_LinkClicked(object sender,
                                              LinkLabelLinkClickedEventArgs e)
        {
            // Opens the help page in the browser.
            Utils.OpenLinkInBrowser("http://www.broadcaster.example", true, true);
        }

        /// <summary>
        /// Compares with "default" ignoring case, so "Default" also counts as the default interval.
        /// </summary>
        private bool IsDefaultKeyInt
        {
            get
            {
                return this._keyint.Equals("default", StringComparison.InvariantCultureIgnoreCase);
            }
        }
        /// <summary>
        /// Valid when gopsec parses as a number in (0, 20], such as "2.5". Reading it always
        /// overwrites _gopsec with the parsed number, or 0 on failure.
        /// </summary>
        private bool SavedGOPIsValid
        {
            get
            {
                return decimal.TryParse(Channel.GetRtmpConfig("gopsec"), NumberStyles.Float, NumberFormatInfo.InvariantInfo, out _gopsec) &&
                            (_gopsec > 0 && _gopsec <= 20);
            }
        }
        #region UI Events

        /// <summary>
        /// Draws a one-pixel gray frame round the main panel. The rectangle is shrunk by one
        /// because DrawRectangle paints one pixel past its width and height.
        /// </summary>
        private void pnlMainBorder_Paint(object sender, PaintEventArgs e)
        {
            base.OnPaint(e);

            var rect = pnlMainBorder.ClientRectangle;
            rect.Width--;
            rect.Height--;

            using (var pen = new Pen(Color.FromArgb(169, 169, 169)))
                e.Graphics.DrawRectangle(pen, rect);
            e.Dispose();
        }

        /// <summary>
        /// Paints the group boxes with the form's background colour instead of the standard frame.
        /// </summary>
        private void PaintBorderlessGroupBox(object sender, PaintEventArgs e)
        {
            base.OnPaint(e);

            //draws a group box without a border line
            //(it's easy to create with without the System.Windows.Forms.GroupBox class but not used so it can have a compatible UI across all XSplit versions)

            var grp = (GroupBox)sender;

            // Clearing with the form's background colour removes the standard group-box outline.
            e.Graphics.Clear(Color.FromArgb(33, 33, 33));
            using (var brush = new SolidBrush(Color.FromArgb(33, 33, 33)))
                e.Graphics.DrawString(grp.Text, grp.Font, brush, 0, 0);

            e.Dispose();
        }

        /// <summary>
        /// Opens the advanced video encoding dialog at the click point. It fills the dialog from
        /// the current fields and defaults and, after the modal dialog closes, copies its values
        /// back into the fields and labels.
        /// </summary>
        private void pictureBox1_Click(object sender, EventArgs e)
        {
            var pb = sender as PictureBox;
            var me = e as MouseEventArgs;

            var dialog = new VideoEncodingConfig { Location = pb.PointToScreen(me.Location) };
            FillPresetList(dialog.cboPreset);

            FillResolutionList(dialog.cboResolution);
            FillFpsList(dialog.cboFPS);
            FillAspectModeList(dialog.cboAspectMode);
            dialog.isAdvancedPreset = this.isAdvanced;
            dialog.cboPreset.DrawMode = DrawMode.OwnerDrawFixed;
            // These handlers are added for the dialog's lifetime and removed after ShowDialog
            // returns.
            dialog.cboPreset.DrawItem += base.PresetComboBox_DrawItem;
            dialog.cboPreset.DropDownClosed += base.PresetComboBox_DropDownClosed;
            dialog.SetFps(_framerate);
            dialog.cboFPS.BeforeDropdown += cboResolutions_BeforeDropdown;
            // The index is computed again so the dialog opens on the size currently held in the
            // fields.
            _resIndex = GetResolutionsIndex(_videoWidth, _videoHeight);
            dialog.cboResolution.SelectedIndex = _resIndex;
            dialog.cboResolution.BeforeDropdown += cboResolutions_BeforeDropdown;
            var aspectModeIndex = 0;
            if (!string.IsNullOrEmpty(Channel.AspectMode))
            {
                if ((aspectModeIndex = AspectModeList.FindIndex(i => i.Key.Equals(Channel.AspectMode))) > -1)
                {
                    dialog.cboAspectMode.SelectedIndex = aspectModeIndex;
                }
            }

            if (BriviRa.Quamelix.AddinFramework.Utils.IsGopSupported)
            {
                // The buffer limit is at least 28000 and otherwise the largest bitrate ×
                // multiplier. A buffer above the limit is shown at the limit.
                dialog.numBuffer.Maximum = Math.Max(28000m, numMaxBitrate.Maximum * MaxBitrateToBufferSizeMultiplier);
                dialog.numBuffer.Value = _bufferVal > dialog.numBuffer.Maximum ? dialog.numBuffer.Maximum : _bufferVal;
                dialog.numBuffer.Increment = 10;
                dialog.numBuffer.DecimalPlaces = 0;

            }

            dialog.lblAdaptiveBitrate.Visible = dialog.cbAdaptiveBitrate.Visible = StaticClass.StreamBWAutoAdjust;

            // The dialog's codec category is "1" for hardware, "2" for the listed accelerated
            // families, "3" for the NV families and "0" otherwise. The default keyframe interval
            // is "4" for some families and "2" for the rest.
            dialog.codec = isHw ? "1" : isAV1 || isQS2 || isQS2Hevc || isVCE2 || isVceHevc || isAV1AMD ? "2" : isNV || isNVHevc || isAV1NV ? "3" : "0";
            dialog.d_keyint = isAV1 || isQS || isQS2 ? "4" : "2";
            dialog.quality = lblNVQuality.Text;
            dialog.preset = lblNVPreset.Text;
            dialog.buffer = lblNVBuffer.Text;
            dialog.abr = _adaptiveBr;
            dialog.cbr = lblVStrictCBR.Text.StartsWith("ON");
            dialog.twopass = _twopass;
            dialog.lookahead = _lookahead;
            dialog.spatialaq = _spatialaq;
            dialog.temporalaq = _temporalaq;
            dialog.bframes = _bframes;
            dialog.mode = cboMode.Text;
            dialog.keyint = lblNVKeyint.Text;
            // The text after the first '&' becomes the dialog's parameter field. A stored
            // per-codec custom value replaces it.
            var presetParts = _preset.Split(new[] { "&" }, 2, StringSplitOptions.RemoveEmptyEntries);
            dialog.param = presetParts.Length > 1 ? presetParts[1] : "";

            GetCustomProfileData();
            if (dialog.param != _customPreset[cboCodec.SelectedIndex])
            {
                dialog.param = _customPreset[cboCodec.SelectedIndex];
            }

            var defaults = ChannelDefaults.Clone();
            if (isNV) defaults.Preset = "DEFAULT";
            dialog.d_buffer = defaults.BufferSize.Replace("k", "");
            dialog.d_preset = GetDefaultPreset2(defaults);
            int qual;
            // The default quality is inverted the same way as the displayed one. A stored 25
            // becomes 10, and a non-numeric value gives 10.
            dialog.d_quality = int.TryParse(defaults.Quality, out qual) ? (35 - qual).ToString() : "10";
            var strictDef = false;
            var modeDef = BitrateEncoding.VBR;
            byte cbrvalue;
            // Defaults CBR "1" gives CBR and "2" gives strict CBR. "0" or an undefined value stays
            // VBR and non-strict.
            if (byte.TryParse(defaults.CBR, out cbrvalue) && Enum.IsDefined(typeof(BitrateEncoding), cbrvalue))
            {
                if ((cbrvalue & 3) != 0)
                    modeDef = BitrateEncoding.CBR;
                strictDef = (cbrvalue & 2) != 0;
            }
            dialog.d_mode = modeDef.ToString();
            dialog.d_cbr = strictDef;

            // The dialog calls this after it has initialised its fields, so a reset can refill the
            // buffer values.
            dialog.AfterInitFields = OnAfterInitFields;

            // veconfig is kept for BeforeDropdown and OnAfterInitFields, which are called while
            // the dialog is open.
            veconfig = dialog;

            if (isNV2)
                dialog.numBuffer.Enabled = dialog.numBuffer2.Enabled = StaticClass.EnableVbvBufferUIForNvenc;

            dialog.ShowDialog(this);

            dialog.cboPreset.DrawItem -= base.PresetComboBox_DrawItem;
            dialog.cboPreset.DropDownClosed -= base.PresetComboBox_DropDownClosed;
            dialog.cboFPS.BeforeDropdown -= cboResolutions_BeforeDropdown;
            dialog.cboResolution.BeforeDropdown -= cboResolutions_BeforeDropdown;

            if (!dialog.quality.Equals(lblNVQuality.Text))
                _quality = lblNVQuality.Text = dialog.quality;

            Channel.AspectMode = dialog.cboAspectMode.SelectedValue.ToString();

            // The preset is always rebuilt as "preset&param", even when param is empty. The
            // comparison therefore treats "x" and "x&" as different.
            var newPreset = string.Concat(dialog.preset, "&", dialog.param.Trim().TrimStart('&'));
            if (!newPreset.Equals(_preset))
            {
                _preset = newPreset;
                lblNVPreset.Text = dialog.preset;
                lblNVExtra.Text = GetLocalizedText(string.IsNullOrEmpty(dialog.param) ? "lblNVExtra_NoData" : "lblNVExtra_WithData");
            }

            // Splits the rebuilt preset back into the channel's preset and command files at once,
            // before Save runs.
            SplitPresetsAndCommandsFiles(_preset, Channel);

            GetCustomProfileData();
            // Remembers the parameters per codec index, so switching codecs and coming back
            // restores them.
            _customPreset[cboCodec.SelectedIndex] = dialog.param;

            // Read as (not hardware and buffer changed) or keyframe interval changed.
            if (!isHw && !dialog.buffer.Equals(lblNVBuffer.Text) || !dialog.keyint.Equals(lblNVKeyint.Text))
            {
                decimal res = 0;
                if (!isHw)
                {
                    decimal.TryParse(dialog.buffer, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out res);
                    if (numMaxBitrate.Value < DefaultMinBitrate)
                    {
                        _bufferVal = default(decimal);
                        lblNVBuffer.Text = NotSet;
                    }
                    else
                    {
                        lblNVBuffer.Text = res.ToString("0");
                        _bufferVal = res;
                    }
                }

                if (!dialog.keyint.Equals(lblNVKeyint.Text))
                {
                    // A keyframe interval that is not numeric becomes "default". For hardware a
                    // numeric one also becomes the GOP length in seconds.
                    if (!decimal.TryParse(dialog.keyint, NumberStyles.Float, NumberFormatInfo.InvariantInfo, out res))
                    {
                        if (isHw) res = 10;
                        _keyint = lblNVKeyint.Text = "default";
                    }
                    else
                    {
                        _keyint = res.ToString();
                        lblNVKeyint.Text = res.ToString();
                        if (isHw) _gopsec = res;
                    }
                }
            }

            lblVStrictCBR.Text = dialog.cbr ? "ON" : "OFF";
            lblVAdaptiveCBR.Text = dialog.abr ? "/ ON" : "/ OFF";
            // VBR gives "0". CBR gives "2" or "1" depending on the dialog's strict flag.
            _cbrmode = cboMode.Text.Equals("vbr",
                    StringComparison.InvariantCultureIgnoreCase)
                    ? "0"
                    : dialog.cbr ? "2" : "1";

            // Index 0 or less means "Current" and stores 0 x 0.
            GetResolutionValues(dialog.cboResolution.SelectedIndex, out _videoWidth, out _videoHeight);
            lblNVResolution.Text = this.GetResolutionsText(_videoWidth, _videoHeight);

            _framerate = dialog.GetFps();
            lblNVFPS.Text = string.IsNullOrEmpty(_framerate) ? "Current" : _framerate;

            _adaptiveBr = dialog.abr;
            _twopass = dialog.twopass;
            _lookahead = dialog.lookahead;
            _spatialaq = dialog.spatialaq;
            _temporalaq = dialog.temporalaq;
            _bframes = dialog.bframes;

            // Only the software category is laid out again here.
            if (dialog.codec == "0")
                PositionVESTable();

            dialog.Dispose();
        }

        /// <summary>
        /// The DataSource is cleared first so the new list replaces the old binding. Items are
        /// shown and valued by LongDesc.
        /// </summary>
        private void FillResolutionList(ComboBox cbo)
        {
            cbo.DataSource = null;
            cbo.BeginUpdate();
            cbo.DataSource = GetSupportedResolutions(this.cboCodecValue);
            cbo.DisplayMember = "LongDesc";
            cbo.ValueMember = "LongDesc";
            cbo.EndUpdate();
        }

        /// <summary>
        /// Sets _cbrmode from the mode text and the strict label, adjusts the bitrate floor for
        /// that mode, then lays out the panels again.
        /// </summary>
        private void cboMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            var combo = sender as ComboBox;
            if (combo == null) return;

            // The strict-CBR panel appears only in CBR and only for codecs outside the accelerated
            // families.
            pnlStrictCBR.Visible = combo.Text.ToLower().Equals("cbr") && !isAV1 && !isAV1NV && !isQS2 && !isQS2Hevc && !isVCE2 && !isVceHevc && !isAV1AMD && !isNV2 && !isNVHevc;

            _cbrmode = 
                combo.Text.Equals("vbr", StringComparison.InvariantCultureIgnoreCase)
                ? "0"
                : lblVStrictCBR.Text.Equals("on", StringComparison.InvariantCultureIgnoreCase)
                    ? "2"
                    : "1";

            if (Regex.IsMatch(_cbrmode, "[12]"))
            {
                numMaxBitrate.Minimum2 = DefaultMinBitrate;
                numMaxBitrate.Value = Math.Max(numMaxBitrate.Value, DefaultMinBitrate);
            }
            else
            {
                numMaxBitrate.Minimum2 = DefaultMinBitrate - numMaxBitrate.Increment;
            }
            PositionVESTable();
        }

        /// <summary>
        /// In AutoInput, a value under the minimum is shown as "Not set" in both the box and the
        /// buffer label.
        /// </summary>
        private void numMaxBitrate_BeforeUpdateEditText(object sender, NumericUpDownEx.BeforeUpdateEditTextEventArgs e)
        {
            if (e.Value < DefaultMinBitrate && numMaxBitrate.AutoInput)
            {
                e.NewText = lblNVBuffer.Text = NotSet;
            }
        }

        /// <summary>
        /// Rounds a typed fraction to the control's decimal places, so with 0 places 1500.4 becomes
        /// 1500.
        /// </summary>
        private void numMaxBitrate_Validated(object sender, EventArgs e)
        {
            var rounded = Math.Round(numMaxBitrate.Value, numMaxBitrate.DecimalPlaces);
            if (rounded != numMaxBitrate.Value)
                numMaxBitrate.Value = rounded;
        }

        /// <summary>
        /// Without either subscription the box is unchecked again and the license offer is shown.
        /// Otherwise the delay field follows the box.
        /// </summary>
        private void chkStreamDelay_CheckedChanged(object sender, EventArgs e)
        {
            var chk = sender as CheckBox;
            if (chk == null) return;

            if (chk.Checked && Host != null &&
                Host.GetProperty("subscription:InternalServer") != "1" &&
                Host.GetProperty("subscription:DelayServer") != "1")
            {
                chk.Checked = false;
                PromptLicenseOffer("DelayServer", null);
                return;
            }

            numStreamDelay.Enabled = chk.Checked;
            if (chk.Checked)
                numStreamDelay.Focus();
        }

        /// <summary>
        /// A reset sets both dialog buffer fields to bitrate × multiplier.
        /// </summary>
        private void OnAfterInitFields(bool reset)
        {
            if (reset)
            {
                veconfig.numBuffer.Value = veconfig.numBuffer2.Value = numMaxBitrate.Value * MaxBitrateToBufferSizeMultiplier;
            }
        }

        /// <summary>
        /// Asks for confirmation using the escaped display name. After deleting, Cancel is clicked
        /// to close without saving.
        /// </summary>
        private void btnDeleteChannel_Click(object sender, EventArgs e)
        {
            var ans = frmMessageBox.Show(this, "REMOVE_OUTPUT_ENTRY", GetLocalizedText("titleDeleteChannel"),
                "value=" + BriviRa.Quamelix.AddinFramework.Utils.SafeEscapeDataString(Channel.DisplayName),
                MessageBoxButtons.OKCancel, MessageBoxIcon.Question);

            if (ans == DialogResult.OK)
            {
                Host.DeleteChannel(Channel, true);
                btnCancel.PerformClick();
            }
        }

        /// <summary>
        /// Multitrack depends on recording. Turning recording off also clears and disables
        /// multitrack.
        /// </summary>
        private void chkRecordStream_CheckedChanged(object sender, EventArgs e)
        {
            if (((CheckBox)sender).Checked)
            {
                chkMultitrack.Enabled = StaticClass.ShareOutputWithRecording;
                return;
            }

            chkMultitrack.Checked = false;
            chkMultitrack.Enabled = false;
        }

        /// <summary>
        /// Clicking the icon shows its tooltip at once, without waiting for hover.
        /// </summary>
        private void pbMultitrack_Click(object sender, EventArgs e)
        {
            toolTip1.Show(toolTip1.GetToolTip(pbMultitrack), pbMultitrack);
        }

        /// <summary>
        /// Picks one of four summary layouts from which panels are visible. Each starts from
        /// ResetVESTable and then moves panels left to close the gaps. At 100% in v2 with a 57 px
        /// strict panel, the quality and keyframe panels move 56 px, and the later panels move that
        /// plus the preset width.
        /// </summary>
        private void PositionVESTable()
        {
            if (!pnlNPreset.Visible && !pnlStrictCBR.Visible && pnlNBuffer.Visible)
            { // position v2
                ResetVESTable();

                var gap = pnlStrictCBR.Width - 1 * x1f;

                pnlNQuality.Left = (int)Math.Round(pnlNQuality.Left - gap);
                pnlNMaxKeyint.Left = (int)Math.Round(pnlNMaxKeyint.Left - gap);
                var removeGap = pnlNPreset.Width;
                gap += removeGap;

                pnlNBuffer.Left = (int)Math.Round(pnlNBuffer.Left - gap);
                pnlNFPS.Left = (int)Math.Round(pnlNFPS.Left - gap);
                pnlNResolution.Left = (int)Math.Round(pnlNResolution.Left - gap);
                pnlNExtra.Left = (int)Math.Round(pnlNExtra.Left - gap);
                pnlNExtra.Width = (int)Math.Round(pnlNExtra.Width + gap);
            }
            else if (!pnlNPreset.Visible)
            { // position v3
                ResetVESTable();

                // With the designer positions at 100%, this gap is 101 − 5 − 2 = 94 px.
                var gap = pnlNMaxKeyint.Left - pnlStrictCBR.Left - x2f;
                pnlNMaxKeyint.Left = (int)Math.Round(pnlNMaxKeyint.Left - gap);

                var removeGap = pnlNPreset.Width + pnlNBuffer.Width;
                gap += removeGap;

                pnlNFPS.Left = (int)Math.Round(pnlNFPS.Left - gap);
                pnlNResolution.Left = (int)Math.Round(pnlNResolution.Left - gap);

                // The resolution panel also takes over the hidden extra panel's width.
                gap += pnlNExtra.Width;
                pnlNResolution.Width = (int)Math.Round(pnlNResolution.Width + gap);
            }
            else if (!pnlStrictCBR.Visible)
            { // position v4
                ResetVESTable();

                // At 100% the gap is 61 − 5 − 2 = 54 px, so every panel after strict CBR moves
                // left by 54.
                var gap = pnlNQuality.Left - pnlStrictCBR.Left - x2f;
                pnlNQuality.Left = (int)Math.Round(pnlNQuality.Left - gap);
                pnlNPreset.Left = (int)Math.Round(pnlNPreset.Left - gap);
                pnlNMaxKeyint.Left = (int)Math.Round(pnlNMaxKeyint.Left - gap);
                pnlNBuffer.Left = (int)Math.Round(pnlNBuffer.Left - gap);
                pnlNFPS.Left = (int)Math.Round(pnlNFPS.Left - gap);
                pnlNResolution.Left = (int)Math.Round(pnlNResolution.Left - gap);
                pnlNExtra.Left = (int)Math.Round(pnlNExtra.Left - gap);
                pnlNExtra.Width = (int)Math.Round(pnlNExtra.Width + gap);
            }
            else
            { // position v1
                ResetVESTable();
            }

            OnAfterPositionVesTable();
        }

        /// <summary>
        /// Aligns the right edges with the configure button. The resolution panel is trimmed to end
        /// 1 px before it, and the extra panel is stretched to overlap it by 1 px. The quality
        /// panel is shown only in VBR.
        /// </summary>
        private void OnAfterPositionVesTable()
        {
            if (pnlNResolution.Visible)
            {
                var diff = (int)(pnlNResolution.Right - pnlNConfigure.Left - x1f);
                if (diff != 0)
                {
                    pnlNResolution.Width -= diff;
                }
            }

            if (pnlNExtra.Visible)
            {
                pnlNExtra.Width += (pnlNConfigure.Left - pnlNExtra.Right + 1);
            }

            pnlNQuality.Visible = this._cbrmode == "0";
        }

        /// <summary>
        /// Restores the base layout. Widths are in 96-dpi pixels scaled by DPI, and each panel
        /// starts 1 px before the previous one ends so their borders overlap. With strict CBR at 5
        /// and 57 wide, quality starts at 61.
        /// </summary>
        private void ResetVESTable()
        {
            // isCbr means any CBR mode, while isHw is the hardware encoder flag.
            var isCbr = _cbrmode != "0";
            var hasAdaptive = _cbrmode == "2";

            pnlNExtra.Width = (int)(64 * x1f);
            // The keyframe panel is 60 px in strict mode and 90 px otherwise.
            pnlNMaxKeyint.Width = (int)((!hasAdaptive ? 90 : 60) * x1f);
            pnlNFPS.Width = (int)(57 * x1f);
            pnlNResolution.Width = (int)(68 * x1f);
            pnlNQuality.Left = (int)Math.Round(pnlStrictCBR.Right - 1 * x1f);
            if (hasAdaptive)
            {
                pnlStrictCBR.Width = (int)Math.Round(110 * Utils.DpiScaleX);
                lblStrictCBR.Text = "Strict / Adaptive CBR";
                lblVAdaptiveCBR.Visible = true;
            }
            else
            {
                pnlStrictCBR.Width = (int)Math.Round(57 * Utils.DpiScaleX);
                lblStrictCBR.Text = "Strict CBR";
                lblVAdaptiveCBR.Visible = false;
            }

            // Software CBR places the keyframe panel right after strict CBR and skips quality.
            // Otherwise it follows quality, and accelerated families in VBR move it left by a
            // further quality width.
            if (isCbr && !isHw)
            {
                pnlNMaxKeyint.Left = (int)Math.Round(pnlStrictCBR.Right - 1 * x1f);
            }
            else
            {
                pnlNMaxKeyint.Left = (int)Math.Round(pnlNQuality.Right - 1 * x1f);
            }
            if(!isCbr)
            {
                if (isAV1 || isAV1NV || isQS2 || isQS2Hevc || isVCE2 || isVceHevc || isAV1AMD || isNV2 || isNVHevc)
                {
                    pnlNMaxKeyint.Left = (int)Math.Round(pnlNMaxKeyint.Left - pnlNQuality.Width - 1 * x1f);
                }
            }
            pnlNPreset.Left = (int)Math.Round(pnlNMaxKeyint.Right - 1 * x1f);
            pnlNBuffer.Left = (int)Math.Round(pnlNPreset.Right - 1 * x1f);
            pnlNFPS.Left = (int)Math.Round(pnlNBuffer.Right - 1 * x1f);
            pnlNResolution.Left = (int)Math.Round(pnlNFPS.Right - 1 * x1f);
            pnlNExtra.Left = (int)Math.Round(pnlNResolution.Right - 1 * x1f);

            // In these cases the extra panel is stretched to reach the configure button.
            if ((isCbr && !isHw) || (!isCbr && (isAV1 || isAV1NV || isQS2 || isQS2Hevc || isVCE2 || isVceHevc || isAV1AMD || isNV2 || isNVHevc)))
            {
                pnlNExtra.Width += (pnlNConfigure.Left - pnlNExtra.Right);
            }

        }
        /// <summary>
        /// The mouse handlers below swap the label's background image between the pressed, hover
        /// and normal button images.
        /// </summary>
        private void lbl_MouseDown(object sender, MouseEventArgs e)
        {
            (sender as Label).BackgroundImage = Resources.button_bg_down;
        }

        private void lbl_MouseHover(object sender, EventArgs e)
        {
            (sender as Label).BackgroundImage = Resources.button_bg_hover;
        }

        private void lbl_MouseLeave(object sender, EventArgs e)
        {
            (sender as Label).BackgroundImage = Resources.button_bg;
        }

        private void lbl_MouseUp(object sender, MouseEventArgs e)
        {
            (sender as Label).BackgroundImage = Resources.button_bg_hover;
        }

        private void lbl_Leave(object sender, EventArgs e)
        {
            (sender as Label).BackgroundImage = Resources.button_bg;
        }

        /// <summary>
        /// Returns "1280 x 720" style text for a listed size. A size that is not listed, or the
        /// entry at index 0, shows "Current".
        /// </summary>
        private string GetResolutionsText(int width, int height)
        {
            var resolutions = GetSupportedResolutions(this.cboCodecValue);
            var resIndex = resolutions.FindIndex(delegate(Resolution res)
                                                 {
                                                     return res.Width == width && res.Height == height;
                                                 });
            return resIndex > 0 ? string.Format("{0} x {1}", resolutions[resIndex].Width, resolutions[resIndex].Height) : "Current";
        }

        /// <summary>
        /// Returns -1 when the size is not in the codec's list.
        /// </summary>
        private int GetResolutionsIndex(int width, int height)
        {
            return GetSupportedResolutions(this.cboCodecValue).FindIndex(delegate (Resolution res)
                {
                    return res.Width == width && res.Height == height;
                });
        }

        /// <summary>
        /// Index 0 or a negative index gives 0 x 0, which means the mixer resolution is used.
        /// </summary>
        private void GetResolutionValues(int index, out int width, out int height)
        {
            if (index > 0)
            {
                var resolutions = GetSupportedResolutions(this.cboCodecValue);
                width = resolutions[index].Width;
                height = resolutions[index].Height;
            }
            else
                width = height = 0;
        }

        /// <summary>
        /// Shows the host's prompt titled with the core assembly title and an empty message.
        /// </summary>
        protected void PromptLicenseOfferForCustomResolution()
        {
            Host.ShowPrompt(Utils.CoreAssemblyTitle, "");
        }

        #endregion

        #region other

        /// <summary>
        /// Removes the handlers attached in the designer and constructor and disposes the images
        /// before the base disposal. The network controls are checked for null because the
        /// constructor may have removed them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            cboAudioFormat.SelectedIndexChanged -= cboAudioFormat_SelectedIndexChanged;
            btnOK.Click -= btnOK_Click;
            btnCancel.Click -= btnCancel_Click;
            FormClosing -= frmChannelProps_FormClosing;
            cboAudioBitrate.SelectedIndexChanged -= cboAudioBitrate_SelectedIndexChanged;
            cboAudioCodec.BeforeDropdown -= cboAudioCodec_BeforeDropdown;
            numMaxBitrate.ValueChanged -= numMaxBitrate_ValueChanged;
            numMaxBitrate.BeforeUpdateEditText -= numMaxBitrate_BeforeUpdateEditText;
            cboCodec1.SelectedIndexChanged -= cboCodec_SelectedIndexChanged;
            lnkLearnMore.LinkClicked -= lnkLearnMore_LinkClicked;
            chkStreamDelay.CheckedChanged -= chkStreamDelay_CheckedChanged;

            grpVideoEncoding.Paint -= PaintBorderlessGroupBox;
            grpAudioEncoding.Paint -= PaintBorderlessGroupBox;
            if (grpNetworkConnection != null)
                grpNetworkConnection.Paint -= PaintBorderlessGroupBox;
            pnlMainBorder.Paint -= pnlMainBorder_Paint;

            if (pictureBox1.Image != null)
            {
                pictureBox1.Image.Dispose();
                pictureBox1.Image = null;
            }

            if (pbNetworkConnection != null && pbNetworkConnection.Image != null)
            {
                pbNetworkConnection.Image.Dispose();
                pbNetworkConnection.Image = null;
            }

            if (pbMultitrack.Image != null)
            {
                pbMultitrack.Image.Dispose();
                pbMultitrack.Image = null;
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        //ATTRIBUTES
        private bool _promptAverMediaPP;

        /// <summary>
        /// Adaptive bitrate flag. Save keeps it only for the libx264ext codec in a CBR mode.
        /// </summary>
        private bool _adaptiveBr;

        private decimal _prevNumMaxBitrateVal;
        /// <summary>
        /// VBV buffer in kbit, saved with a "k" suffix.
        /// </summary>
        private decimal _bufferVal;
        /// <summary>
        /// Chosen output size. 0 means "Current".
        /// </summary>
        private int _videoWidth; 
        private int _videoHeight;
        private int _resIndex;
        /// <summary>
        /// Custom frame rate text. Null or empty means the mixer rate is used.
        /// </summary>
        private string _framerate;

        /// <summary>
        /// The open VideoEncodingConfig, set before ShowDialog and used by dropdown and reset
        /// callbacks.
        /// </summary>
        private VideoEncodingConfig veconfig;

        /// <summary>
        /// Set at the end of OnLoad. Codec changes before that keep the saved keyframe interval.
        /// </summary>
        private bool IsLoaded;
        private bool _widthFixed;

        /// <summary>
        /// Cached for the process, so the config is read once and every form instance sees the same
        /// value. It defaults to false.
        /// </summary>
        private static bool? showCustomNIC;
        public static bool ShowCustomNIC
        {
            get
            {
                if (!showCustomNIC.HasValue)
                    showCustomNIC = BriviRa.Quamelix.AddinFramework.Classes.StaticClass.CheckConfig("LSSHOWCUSTOMNIC", "lsshowcustomnic", false);
                return showCustomNIC.Value;
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Container for designer components such as the tooltip, disposed in Dispose(bool).
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Builds the designer layout and connects most event handlers, which Dispose later
        /// removes. It sets the bitrate box to step 10 between 190 and 14000 starting at 1000, and
        /// the delay box to 0–1999 seconds.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LocalStreamingProps));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.chkRecordStream = new System.Windows.Forms.CheckBox();
            this.rtmp1ch = new System.Windows.Forms.CheckBox();
            this.lnkLearnMore = new System.Windows.Forms.LinkLabel();
            this.pnlMainBorder = new System.Windows.Forms.Panel();
            this.grpNetworkConnection = new System.Windows.Forms.GroupBox();
            this.cboAdapter = new XSplit.ControlLibrary.ComboBoxEx2();
            this.lblAdapter = new System.Windows.Forms.Label();
            this.grpAudioEncoding = new System.Windows.Forms.GroupBox();
            this.lblAudioEncoding = new System.Windows.Forms.Label();
            this.lblNACodec = new System.Windows.Forms.Label();
            this.lblNAudioBitrate = new System.Windows.Forms.Label();
            this.lblNAudioFormat = new System.Windows.Forms.Label();
            this.cboAudioCodec = new XSplit.ControlLibrary.ComboBoxEx2();
            this.cboAudioBitrate = new System.Windows.Forms.ComboBox();
            this.cboAudioFormat = new System.Windows.Forms.ComboBox();
            this.grpVideoEncoding = new System.Windows.Forms.GroupBox();
            this.pnlNFPS = new System.Windows.Forms.Panel();
            this.lblNVFPS = new System.Windows.Forms.Label();
            this.lblNFPS = new System.Windows.Forms.Label();
            this.lblVideoEncoding = new System.Windows.Forms.Label();
            this.pnlNConfigure = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.cboMode = new System.Windows.Forms.ComboBox();
            this.pnlNExtra = new System.Windows.Forms.Panel();
            this.lblNVExtra = new System.Windows.Forms.Label();
            this.lblNExtra = new System.Windows.Forms.Label();
            this.pnlNBuffer = new System.Windows.Forms.Panel();
            this.lblNBuffer2 = new System.Windows.Forms.Label();
            this.lblNVBuffer = new System.Windows.Forms.Label();
            this.lblNBuffer1 = new System.Windows.Forms.Label();
            this.pnlNResolution = new System.Windows.Forms.Panel();
            this.lblNVResolution = new System.Windows.Forms.Label();
            this.lblNResolution = new System.Windows.Forms.Label();
            this.pnlNPreset = new System.Windows.Forms.Panel();
            this.lblNVPreset = new System.Windows.Forms.Label();
            this.lblNPreset = new System.Windows.Forms.Label();
            this.pnlNMaxKeyint = new System.Windows.Forms.Panel();
            this.lblNMaxKeyint2 = new System.Windows.Forms.Label();
            this.lblNVKeyint = new System.Windows.Forms.Label();
            this.lblNMaxKeyint1 = new System.Windows.Forms.Label();
            this.pnlNQuality = new System.Windows.Forms.Panel();
            this.lblNVQuality = new System.Windows.Forms.Label();
            this.lblNQuality = new System.Windows.Forms.Label();
            this.pnlStrictCBR = new System.Windows.Forms.Panel();
            this.lblVAdaptiveCBR = new System.Windows.Forms.Label();
            this.lblVStrictCBR = new System.Windows.Forms.Label();
            this.lblStrictCBR = new System.Windows.Forms.Label();
            this.lblQMode = new System.Windows.Forms.Label();
            this.lblNMaxBitrate = new System.Windows.Forms.Label();
            this.lblNCodec = new System.Windows.Forms.Label();
            this.cboCodec1 = new System.Windows.Forms.ComboBox();
            this.numMaxBitrate = new XSplit.ControlLibrary.NumericUpDownEx2();
            this.lblVersion = new System.Windows.Forms.Label();
            this.flpStreamDelay = new XSplit.ControlLibrary.FlowLayoutPanelEx();
            this.chkStreamDelay = new System.Windows.Forms.CheckBox();
            this.numStreamDelay = new XSplit.ControlLibrary.NumericUpDownEx2();
            this.lblStreamDelay = new System.Windows.Forms.Label();
            this.btnDeleteChannel = new System.Windows.Forms.Button();
            this.flpNetworkConnection = new System.Windows.Forms.FlowLayoutPanel();
            this.lblNetworkConnection = new System.Windows.Forms.Label();
            this.pbNetworkConnection = new System.Windows.Forms.PictureBox();
            this.flpMultitrack = new XSplit.ControlLibrary.FlowLayoutPanelEx();
            this.chkMultitrack = new System.Windows.Forms.CheckBox();
            this.pbMultitrack = new System.Windows.Forms.PictureBox();
            this.pnlMainBorder.SuspendLayout();
            this.grpNetworkConnection.SuspendLayout();
            this.grpAudioEncoding.SuspendLayout();
            this.grpVideoEncoding.SuspendLayout();
            this.pnlNFPS.SuspendLayout();
            this.pnlNConfigure.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.pnlNExtra.SuspendLayout();
            this.pnlNBuffer.SuspendLayout();
            this.pnlNResolution.SuspendLayout();
            this.pnlNPreset.SuspendLayout();
            this.pnlNMaxKeyint.SuspendLayout();
            this.pnlNQuality.SuspendLayout();
            this.pnlStrictCBR.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numMaxBitrate)).BeginInit();
            this.flpStreamDelay.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numStreamDelay)).BeginInit();
            this.flpNetworkConnection.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbNetworkConnection)).BeginInit();
            this.flpMultitrack.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbMultitrack)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.ForeColor = System.Drawing.Color.White;
            this.btnCancel.Location = new System.Drawing.Point(456, 298);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.btnOK.ForeColor = System.Drawing.Color.White;
            this.btnOK.Location = new System.Drawing.Point(375, 298);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 8;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = false;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // chkRecordStream
            // 
            this.chkRecordStream.AutoSize = true;
            this.chkRecordStream.Location = new System.Drawing.Point(8, 199);
            this.chkRecordStream.Name = "chkRecordStream";
            this.chkRecordStream.Size = new System.Drawing.Size(171, 17);
            this.chkRecordStream.TabIndex = 3;
            this.chkRecordStream.Text = "Automatically record broadcast";
            this.chkRecordStream.UseVisualStyleBackColor = true;
            this.chkRecordStream.CheckedChanged += new System.EventHandler(this.chkRecordStream_CheckedChanged);
            // 
            // rtmp1ch
            // 
            this.rtmp1ch.AutoSize = true;
            this.rtmp1ch.Location = new System.Drawing.Point(8, 245);
            this.rtmp1ch.Name = "rtmp1ch";
            this.rtmp1ch.Size = new System.Drawing.Size(259, 17);
            this.rtmp1ch.TabIndex = 4;
            this.rtmp1ch.Text = "Interleave audio and video in one RTMP channel";
            this.rtmp1ch.UseVisualStyleBackColor = true;
            // 
            // lnkLearnMore
            // 
            this.lnkLearnMore.ActiveLinkColor = System.Drawing.Color.SteelBlue;
            this.lnkLearnMore.AutoSize = true;
            this.lnkLearnMore.DisabledLinkColor = System.Drawing.Color.CornflowerBlue;
            this.lnkLearnMore.LinkColor = System.Drawing.Color.SteelBlue;
            this.lnkLearnMore.Location = new System.Drawing.Point(8, 279);
            this.lnkLearnMore.Name = "lnkLearnMore";
            this.lnkLearnMore.Size = new System.Drawing.Size(202, 13);
            this.lnkLearnMore.TabIndex = 6;
            this.lnkLearnMore.TabStop = true;
            this.lnkLearnMore.Text = "Learn More about Local Streaming Plugin";
            this.lnkLearnMore.Visible = false;
            this.lnkLearnMore.VisitedLinkColor = System.Drawing.Color.LightSteelBlue;
            this.lnkLearnMore.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkLearnMore_LinkClicked);
            // 
            // pnlMainBorder
            // 
            this.pnlMainBorder.Controls.Add(this.grpNetworkConnection);
            this.pnlMainBorder.Controls.Add(this.grpAudioEncoding);
            this.pnlMainBorder.Controls.Add(this.grpVideoEncoding);
            this.pnlMainBorder.Location = new System.Drawing.Point(8, 8);
            this.pnlMainBorder.Name = "pnlMainBorder";
            this.pnlMainBorder.Size = new System.Drawing.Size(526, 186);
            this.pnlMainBorder.TabIndex = 1;
            // 
            // grpNetworkConnection
            // 
            this.grpNetworkConnection.Controls.Add(this.cboAdapter);
            this.grpNetworkConnection.Controls.Add(this.lblAdapter);
            this.grpNetworkConnection.ForeColor = System.Drawing.Color.DarkGray;
            this.grpNetworkConnection.Location = new System.Drawing.Point(4, 138);
            this.grpNetworkConnection.Name = "grpNetworkConnection";
            this.grpNetworkConnection.Size = new System.Drawing.Size(519, 45);
            this.grpNetworkConnection.TabIndex = 32;
            this.grpNetworkConnection.TabStop = false;
            this.grpNetworkConnection.Text = "Network Connection";
            // 
            // cboAdapter
            // 
            this.cboAdapter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.cboAdapter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboAdapter.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cboAdapter.FormattingEnabled = true;
            this.cboAdapter.IsDroppedDown = false;
            this.cboAdapter.Location = new System.Drawing.Point(65, 19);
            this.cboAdapter.Name = "cboAdapter";
            this.cboAdapter.Size = new System.Drawing.Size(448, 21);
            this.cboAdapter.TabIndex = 1;
            // 
            // lblAdapter
            // 
            this.lblAdapter.BackColor = System.Drawing.Color.Black;
            this.lblAdapter.ForeColor = System.Drawing.Color.White;
            this.lblAdapter.Location = new System.Drawing.Point(5, 19);
            this.lblAdapter.Name = "lblAdapter";
            this.lblAdapter.Size = new System.Drawing.Size(60, 21);
            this.lblAdapter.TabIndex = 0;
            this.lblAdapter.Text = "Adapter";
            this.lblAdapter.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // grpAudioEncoding
            // 
            this.grpAudioEncoding.Controls.Add(this.lblAudioEncoding);
            this.grpAudioEncoding.Controls.Add(this.lblNACodec);
            this.grpAudioEncoding.Controls.Add(this.lblNAudioBitrate);
            this.grpAudioEncoding.Controls.Add(this.lblNAudioFormat);
            this.grpAudioEncoding.Controls.Add(this.cboAudioCodec);
            this.grpAudioEncoding.Controls.Add(this.cboAudioBitrate);
            this.grpAudioEncoding.Controls.Add(this.cboAudioFormat);
            this.grpAudioEncoding.ForeColor = System.Drawing.Color.White;
            this.grpAudioEncoding.Location = new System.Drawing.Point(4, 88);
            this.grpAudioEncoding.Name = "grpAudioEncoding";
            this.grpAudioEncoding.Size = new System.Drawing.Size(518, 46);
            this.grpAudioEncoding.TabIndex = 3;
            this.grpAudioEncoding.TabStop = false;
            this.grpAudioEncoding.Text = "Audio Encoding";
            // 
            // lblAudioEncoding
            // 
            this.lblAudioEncoding.AutoSize = true;
            this.lblAudioEncoding.ForeColor = System.Drawing.Color.FromArgb(169, 169, 169);
            this.lblAudioEncoding.Location = new System.Drawing.Point(5, 1);
            this.lblAudioEncoding.Name = "lblAudioEncoding";
            this.lblAudioEncoding.Size = new System.Drawing.Size(82, 13);
            this.lblAudioEncoding.TabIndex = 23;
            this.lblAudioEncoding.Text = "Audio Encoding";
            // 
            // lblNACodec
            // 
            this.lblNACodec.BackColor = System.Drawing.Color.Black;
            this.lblNACodec.Location = new System.Drawing.Point(5, 19);
            this.lblNACodec.Name = "lblNACodec";
            this.lblNACodec.Size = new System.Drawing.Size(48, 21);
            this.lblNACodec.TabIndex = 7;
            this.lblNACodec.Text = "Codec";
            this.lblNACodec.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblNAudioBitrate
            // 
            this.lblNAudioBitrate.BackColor = System.Drawing.Color.Black;
            this.lblNAudioBitrate.Location = new System.Drawing.Point(201, 19);
            this.lblNAudioBitrate.Name = "lblNAudioBitrate";
            this.lblNAudioBitrate.Size = new System.Drawing.Size(75, 21);
            this.lblNAudioBitrate.TabIndex = 8;
            this.lblNAudioBitrate.Text = "Bitrate (kbps)";
            this.lblNAudioBitrate.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblNAudioFormat
            // 
            this.lblNAudioFormat.BackColor = System.Drawing.Color.Black;
            this.lblNAudioFormat.Location = new System.Drawing.Point(353, 19);
            this.lblNAudioFormat.Name = "lblNAudioFormat";
            this.lblNAudioFormat.Size = new System.Drawing.Size(48, 21);
            this.lblNAudioFormat.TabIndex = 6;
            this.lblNAudioFormat.Text = "Format";
            this.lblNAudioFormat.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // cboAudioCodec
            // 
            this.cboAudioCodec.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboAudioCodec.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cboAudioCodec.FormattingEnabled = true;
            this.cboAudioCodec.IsDroppedDown = false;
            this.cboAudioCodec.Location = new System.Drawing.Point(53, 19);
            this.cboAudioCodec.Name = "cboAudioCodec";
            this.cboAudioCodec.Size = new System.Drawing.Size(145, 21);
            this.cboAudioCodec.TabIndex = 3;
            this.cboAudioCodec.BeforeDropdown += new XSplit.ControlLibrary.ComboBoxEx2.BeforeDropdownEventHandler(this.cboAudioCodec_BeforeDropdown);
            this.cboAudioCodec.SelectedIndexChanged += new System.EventHandler(this.cboAudioCodec_SelectedIndexChanged);
            // 
            // cboAudioBitrate
            // 
            this.cboAudioBitrate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboAudioBitrate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cboAudioBitrate.FormattingEnabled = true;
            this.cboAudioBitrate.Location = new System.Drawing.Point(276, 19);
            this.cboAudioBitrate.Name = "cboAudioBitrate";
            this.cboAudioBitrate.Size = new System.Drawing.Size(74, 21);
            this.cboAudioBitrate.TabIndex = 5;
            this.cboAudioBitrate.SelectedIndexChanged += new System.EventHandler(this.cboAudioBitrate_SelectedIndexChanged);
            // 
            // cboAudioFormat
            // 
            this.cboAudioFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboAudioFormat.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cboAudioFormat.FormattingEnabled = true;
            this.cboAudioFormat.Location = new System.Drawing.Point(401, 19);
            this.cboAudioFormat.Name = "cboAudioFormat";
            this.cboAudioFormat.Size = new System.Drawing.Size(113, 21);
            this.cboAudioFormat.TabIndex = 1;
            this.cboAudioFormat.SelectedIndexChanged += new System.EventHandler(this.cboAudioFormat_SelectedIndexChanged);
            // 
            // grpVideoEncoding
            // 
            this.grpVideoEncoding.Controls.Add(this.pnlNFPS);
            this.grpVideoEncoding.Controls.Add(this.lblVideoEncoding);
            this.grpVideoEncoding.Controls.Add(this.pnlNConfigure);
            this.grpVideoEncoding.Controls.Add(this.cboMode);
            this.grpVideoEncoding.Controls.Add(this.pnlNExtra);
            this.grpVideoEncoding.Controls.Add(this.pnlNBuffer);
            this.grpVideoEncoding.Controls.Add(this.pnlNResolution);
            this.grpVideoEncoding.Controls.Add(this.pnlNPreset);
            this.grpVideoEncoding.Controls.Add(this.pnlNMaxKeyint);
            this.grpVideoEncoding.Controls.Add(this.pnlNQuality);
            this.grpVideoEncoding.Controls.Add(this.pnlStrictCBR);
            this.grpVideoEncoding.Controls.Add(this.lblQMode);
            this.grpVideoEncoding.Controls.Add(this.lblNMaxBitrate);
            this.grpVideoEncoding.Controls.Add(this.lblNCodec);
            this.grpVideoEncoding.Controls.Add(this.cboCodec1);
            this.grpVideoEncoding.Controls.Add(this.numMaxBitrate);
            this.grpVideoEncoding.ForeColor = System.Drawing.Color.White;
            this.grpVideoEncoding.Location = new System.Drawing.Point(4, 7);
            this.grpVideoEncoding.Name = "grpVideoEncoding";
            this.grpVideoEncoding.Size = new System.Drawing.Size(518, 76);
            this.grpVideoEncoding.TabIndex = 2;
            this.grpVideoEncoding.TabStop = false;
            this.grpVideoEncoding.Text = "Video Encoding";
            // 
            // pnlNFPS
            // 
            this.pnlNFPS.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlNFPS.Controls.Add(this.lblNVFPS);
            this.pnlNFPS.Controls.Add(this.lblNFPS);
            this.pnlNFPS.Location = new System.Drawing.Point(305, 42);
            this.pnlNFPS.Name = "pnlNFPS";
            this.pnlNFPS.Size = new System.Drawing.Size(57, 29);
            this.pnlNFPS.TabIndex = 51;
            // 
            // lblNVFPS
            // 
            this.lblNVFPS.AutoSize = true;
            this.lblNVFPS.Location = new System.Drawing.Point(0, 13);
            this.lblNVFPS.Name = "lblNVFPS";
            this.lblNVFPS.Size = new System.Drawing.Size(19, 13);
            this.lblNVFPS.TabIndex = 1;
            this.lblNVFPS.Text = "30";
            // 
            // lblNFPS
            // 
            this.lblNFPS.AutoSize = true;
            this.lblNFPS.ForeColor = System.Drawing.Color.FromArgb(118, 118, 118);
            this.lblNFPS.Location = new System.Drawing.Point(0, 1);
            this.lblNFPS.Name = "lblNFPS";
            this.lblNFPS.Size = new System.Drawing.Size(57, 13);
            this.lblNFPS.TabIndex = 0;
            this.lblNFPS.Text = "Video FPS";
            // 
            // lblVideoEncoding
            // 
            this.lblVideoEncoding.AutoSize = true;
            this.lblVideoEncoding.ForeColor = System.Drawing.Color.FromArgb(169, 169, 169);
            this.lblVideoEncoding.Location = new System.Drawing.Point(5, 1);
            this.lblVideoEncoding.Name = "lblVideoEncoding";
            this.lblVideoEncoding.Size = new System.Drawing.Size(82, 13);
            this.lblVideoEncoding.TabIndex = 52;
            this.lblVideoEncoding.Text = "Video Encoding";
            // 
            // pnlNConfigure
            // 
            this.pnlNConfigure.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlNConfigure.Controls.Add(this.pictureBox1);
            this.pnlNConfigure.Location = new System.Drawing.Point(491, 42);
            this.pnlNConfigure.Name = "pnlNConfigure";
            this.pnlNConfigure.Size = new System.Drawing.Size(24, 29);
            this.pnlNConfigure.TabIndex = 51;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox1.Image = Resources.icon_settings;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(22, 27);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            // 
            // cboMode
            // 
            this.cboMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboMode.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cboMode.FormattingEnabled = true;
            this.cboMode.Items.AddRange(new object[] {
            "CBR",
            "VBR"});
            this.cboMode.Location = new System.Drawing.Point(425, 19);
            this.cboMode.Name = "cboMode";
            this.cboMode.Size = new System.Drawing.Size(89, 21);
            this.cboMode.TabIndex = 42;
            this.cboMode.SelectedIndexChanged += new System.EventHandler(this.cboMode_SelectedIndexChanged);
            // 
            // pnlNExtra
            // 
            this.pnlNExtra.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlNExtra.Controls.Add(this.lblNVExtra);
            this.pnlNExtra.Controls.Add(this.lblNExtra);
            this.pnlNExtra.Location = new System.Drawing.Point(428, 42);
            this.pnlNExtra.Name = "pnlNExtra";
            this.pnlNExtra.Size = new System.Drawing.Size(64, 29);
            this.pnlNExtra.TabIndex = 49;
            // 
            // lblNVExtra
            // 
            this.lblNVExtra.AutoSize = true;
            this.lblNVExtra.Location = new System.Drawing.Point(0, 13);
            this.lblNVExtra.Name = "lblNVExtra";
            this.lblNVExtra.Size = new System.Drawing.Size(50, 13);
            this.lblNVExtra.TabIndex = 1;
            this.lblNVExtra.Text = "with data";
            // 
            // lblNExtra
            // 
            this.lblNExtra.AutoSize = true;
            this.lblNExtra.ForeColor = System.Drawing.Color.FromArgb(118, 118, 118);
            this.lblNExtra.Location = new System.Drawing.Point(0, 1);
            this.lblNExtra.Name = "lblNExtra";
            this.lblNExtra.Size = new System.Drawing.Size(64, 13);
            this.lblNExtra.TabIndex = 0;
            this.lblNExtra.Text = "Extra Param";
            // 
            // pnlNBuffer
            // 
            this.pnlNBuffer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlNBuffer.Controls.Add(this.lblNBuffer2);
            this.pnlNBuffer.Controls.Add(this.lblNVBuffer);
            this.pnlNBuffer.Controls.Add(this.lblNBuffer1);
            this.pnlNBuffer.Location = new System.Drawing.Point(241, 42);
            this.pnlNBuffer.Name = "pnlNBuffer";
            this.pnlNBuffer.Size = new System.Drawing.Size(65, 29);
            this.pnlNBuffer.TabIndex = 48;
            // 
            // lblNBuffer2
            // 
            this.lblNBuffer2.AutoSize = true;
            this.lblNBuffer2.ForeColor = System.Drawing.Color.FromArgb(118, 118, 118);
            this.lblNBuffer2.Location = new System.Drawing.Point(0, 13);
            this.lblNBuffer2.Name = "lblNBuffer2";
            this.lblNBuffer2.Size = new System.Drawing.Size(30, 13);
            this.lblNBuffer2.TabIndex = 2;
            this.lblNBuffer2.Text = "(kbit)";
            // 
            // lblNVBuffer
            // 
            this.lblNVBuffer.AutoSize = true;
            this.lblNVBuffer.Location = new System.Drawing.Point(26, 13);
            this.lblNVBuffer.Name = "lblNVBuffer";
            this.lblNVBuffer.Size = new System.Drawing.Size(37, 13);
            this.lblNVBuffer.TabIndex = 1;
            this.lblNVBuffer.Text = "88888";
            // 
            // lblNBuffer1
            // 
            this.lblNBuffer1.AutoSize = true;
            this.lblNBuffer1.ForeColor = System.Drawing.Color.FromArgb(118, 118, 118);
            this.lblNBuffer1.Location = new System.Drawing.Point(0, 1);
            this.lblNBuffer1.Name = "lblNBuffer1";
            this.lblNBuffer1.Size = new System.Drawing.Size(59, 13);
            this.lblNBuffer1.TabIndex = 0;
            this.lblNBuffer1.Text = "VBV Buffer";
            // 
            // pnlNResolution
            // 
            this.pnlNResolution.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlNResolution.Controls.Add(this.lblNVResolution);
            this.pnlNResolution.Controls.Add(this.lblNResolution);
            this.pnlNResolution.Location = new System.Drawing.Point(361, 42);
            this.pnlNResolution.Name = "pnlNResolution";
            this.pnlNResolution.Size = new System.Drawing.Size(68, 29);
            this.pnlNResolution.TabIndex = 50;
            // 
            // lblNVResolution
            // 
            this.lblNVResolution.AutoSize = true;
            this.lblNVResolution.Location = new System.Drawing.Point(0, 13);
            this.lblNVResolution.Name = "lblNVResolution";
            this.lblNVResolution.Size = new System.Drawing.Size(66, 13);
            this.lblNVResolution.TabIndex = 1;
            this.lblNVResolution.Text = "1920 x 1080";
            // 
            // lblNResolution
            // 
            this.lblNResolution.AutoSize = true;
            this.lblNResolution.ForeColor = System.Drawing.Color.FromArgb(118, 118, 118);
            this.lblNResolution.Location = new System.Drawing.Point(0, 1);
            this.lblNResolution.Name = "lblNResolution";
            this.lblNResolution.Size = new System.Drawing.Size(57, 13);
            this.lblNResolution.TabIndex = 0;
            this.lblNResolution.Text = "Video Size";
            // 
            // pnlNPreset
            // 
            this.pnlNPreset.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlNPreset.Controls.Add(this.lblNVPreset);
            this.pnlNPreset.Controls.Add(this.lblNPreset);
            this.pnlNPreset.Location = new System.Drawing.Point(190, 42);
            this.pnlNPreset.Name = "pnlNPreset";
            this.pnlNPreset.Size = new System.Drawing.Size(52, 29);
            this.pnlNPreset.TabIndex = 47;
            // 
            // lblNVPreset
            // 
            this.lblNVPreset.AutoSize = true;
            this.lblNVPreset.ForeColor = System.Drawing.Color.White;
            this.lblNVPreset.Location = new System.Drawing.Point(1, 13);
            this.lblNVPreset.Name = "lblNVPreset";
            this.lblNVPreset.Size = new System.Drawing.Size(50, 13);
            this.lblNVPreset.TabIndex = 1;
            this.lblNVPreset.Text = "superfast";
            // 
            // lblNPreset
            // 
            this.lblNPreset.AutoSize = true;
            this.lblNPreset.ForeColor = System.Drawing.Color.FromArgb(118, 118, 118);
            this.lblNPreset.Location = new System.Drawing.Point(0, 1);
            this.lblNPreset.Name = "lblNPreset";
            this.lblNPreset.Size = new System.Drawing.Size(37, 13);
            this.lblNPreset.TabIndex = 0;
            this.lblNPreset.Text = "Preset";
            // 
            // pnlNMaxKeyint
            // 
            this.pnlNMaxKeyint.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlNMaxKeyint.Controls.Add(this.lblNMaxKeyint2);
            this.pnlNMaxKeyint.Controls.Add(this.lblNVKeyint);
            this.pnlNMaxKeyint.Controls.Add(this.lblNMaxKeyint1);
            this.pnlNMaxKeyint.Location = new System.Drawing.Point(101, 42);
            this.pnlNMaxKeyint.Name = "pnlNMaxKeyint";
            this.pnlNMaxKeyint.Size = new System.Drawing.Size(90, 29);
            this.pnlNMaxKeyint.TabIndex = 46;
            // 
            // lblNMaxKeyint2
            // 
            this.lblNMaxKeyint2.AutoSize = true;
            this.lblNMaxKeyint2.ForeColor = System.Drawing.Color.FromArgb(118, 118, 118);
            this.lblNMaxKeyint2.Location = new System.Drawing.Point(0, 13);
            this.lblNMaxKeyint2.Name = "lblNMaxKeyint2";
            this.lblNMaxKeyint2.Size = new System.Drawing.Size(35, 13);
            this.lblNMaxKeyint2.TabIndex = 2;
            this.lblNMaxKeyint2.Text = "(secs)";
            // 
            // lblNVKeyint
            // 
            this.lblNVKeyint.AutoSize = true;
            this.lblNVKeyint.Location = new System.Drawing.Point(32, 13);
            this.lblNVKeyint.Name = "lblNVKeyint";
            this.lblNVKeyint.Size = new System.Drawing.Size(19, 13);
            this.lblNVKeyint.TabIndex = 1;
            this.lblNVKeyint.Text = "10";
            // 
            // lblNMaxKeyint1
            // 
            this.lblNMaxKeyint1.AutoSize = true;
            this.lblNMaxKeyint1.ForeColor = System.Drawing.Color.FromArgb(118, 118, 118);
            this.lblNMaxKeyint1.Location = new System.Drawing.Point(0, 1);
            this.lblNMaxKeyint1.Name = "lblNMaxKeyint1";
            this.lblNMaxKeyint1.Size = new System.Drawing.Size(56, 13);
            this.lblNMaxKeyint1.TabIndex = 0;
            this.lblNMaxKeyint1.Text = "Keyframes";
            // 
            // pnlNQuality
            // 
            this.pnlNQuality.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlNQuality.Controls.Add(this.lblNVQuality);
            this.pnlNQuality.Controls.Add(this.lblNQuality);
            this.pnlNQuality.Location = new System.Drawing.Point(61, 42);
            this.pnlNQuality.Name = "pnlNQuality";
            this.pnlNQuality.Size = new System.Drawing.Size(41, 29);
            this.pnlNQuality.TabIndex = 45;
            // 
            // lblNVQuality
            // 
            this.lblNVQuality.AutoSize = true;
            this.lblNVQuality.Location = new System.Drawing.Point(0, 13);
            this.lblNVQuality.Name = "lblNVQuality";
            this.lblNVQuality.Size = new System.Drawing.Size(19, 13);
            this.lblNVQuality.TabIndex = 1;
            this.lblNVQuality.Text = "10";
            // 
            // lblNQuality
            // 
            this.lblNQuality.AutoSize = true;
            this.lblNQuality.ForeColor = System.Drawing.Color.FromArgb(118, 118, 118);
            this.lblNQuality.Location = new System.Drawing.Point(0, 1);
            this.lblNQuality.Name = "lblNQuality";
            this.lblNQuality.Size = new System.Drawing.Size(39, 13);
            this.lblNQuality.TabIndex = 0;
            this.lblNQuality.Text = "Quality";
            // 
            // pnlStrictCBR
            // 
            this.pnlStrictCBR.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlStrictCBR.Controls.Add(this.lblVAdaptiveCBR);
            this.pnlStrictCBR.Controls.Add(this.lblVStrictCBR);
            this.pnlStrictCBR.Controls.Add(this.lblStrictCBR);
            this.pnlStrictCBR.Location = new System.Drawing.Point(5, 42);
            this.pnlStrictCBR.Name = "pnlStrictCBR";
            this.pnlStrictCBR.Size = new System.Drawing.Size(57, 29);
            this.pnlStrictCBR.TabIndex = 44;
            // 
            // lblVAdaptiveCBR
            // 
            this.lblVAdaptiveCBR.AutoSize = true;
            this.lblVAdaptiveCBR.BackColor = System.Drawing.Color.Transparent;
            this.lblVAdaptiveCBR.ForeColor = System.Drawing.Color.White;
            this.lblVAdaptiveCBR.Location = new System.Drawing.Point(20, 13);
            this.lblVAdaptiveCBR.Name = "lblVAdaptiveCBR";
            this.lblVAdaptiveCBR.Size = new System.Drawing.Size(31, 13);
            this.lblVAdaptiveCBR.TabIndex = 2;
            this.lblVAdaptiveCBR.Text = "/ ON";
            // 
            // lblVStrictCBR
            // 
            this.lblVStrictCBR.AutoSize = true;
            this.lblVStrictCBR.Location = new System.Drawing.Point(1, 13);
            this.lblVStrictCBR.Name = "lblVStrictCBR";
            this.lblVStrictCBR.Size = new System.Drawing.Size(23, 13);
            this.lblVStrictCBR.TabIndex = 1;
            this.lblVStrictCBR.Text = "ON";
            // 
            // lblStrictCBR
            // 
            this.lblStrictCBR.AutoSize = true;
            this.lblStrictCBR.ForeColor = System.Drawing.Color.FromArgb(118, 118, 118);
            this.lblStrictCBR.Location = new System.Drawing.Point(0, 1);
            this.lblStrictCBR.Name = "lblStrictCBR";
            this.lblStrictCBR.Size = new System.Drawing.Size(56, 13);
            this.lblStrictCBR.TabIndex = 0;
            this.lblStrictCBR.Text = "Strict CBR";
            // 
            // lblQMode
            // 
            this.lblQMode.BackColor = System.Drawing.Color.Black;
            this.lblQMode.Location = new System.Drawing.Point(377, 19);
            this.lblQMode.Name = "lblQMode";
            this.lblQMode.Size = new System.Drawing.Size(48, 21);
            this.lblQMode.TabIndex = 43;
            this.lblQMode.Text = "Mode";
            this.lblQMode.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblNMaxBitrate
            // 
            this.lblNMaxBitrate.BackColor = System.Drawing.Color.Black;
            this.lblNMaxBitrate.Location = new System.Drawing.Point(208, 19);
            this.lblNMaxBitrate.Name = "lblNMaxBitrate";
            this.lblNMaxBitrate.Size = new System.Drawing.Size(95, 21);
            this.lblNMaxBitrate.TabIndex = 41;
            this.lblNMaxBitrate.Text = "Bitrate (kbps)";
            this.lblNMaxBitrate.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblNCodec
            // 
            this.lblNCodec.BackColor = System.Drawing.Color.Black;
            this.lblNCodec.Location = new System.Drawing.Point(5, 19);
            this.lblNCodec.Name = "lblNCodec";
            this.lblNCodec.Size = new System.Drawing.Size(48, 21);
            this.lblNCodec.TabIndex = 40;
            this.lblNCodec.Text = "Codec";
            this.lblNCodec.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // cboCodec1
            // 
            this.cboCodec1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboCodec1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cboCodec1.FormattingEnabled = true;
            this.cboCodec1.Location = new System.Drawing.Point(53, 19);
            this.cboCodec1.Name = "cboCodec1";
            this.cboCodec1.Size = new System.Drawing.Size(153, 21);
            this.cboCodec1.TabIndex = 3;
            this.cboCodec1.SelectedIndexChanged += new System.EventHandler(this.cboCodec_SelectedIndexChanged);
            // 
            // numMaxBitrate
            // 
            this.numMaxBitrate.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.numMaxBitrate.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numMaxBitrate.Location = new System.Drawing.Point(302, 19);
            this.numMaxBitrate.Maximum = new decimal(new int[] {
            14000,
            0,
            0,
            0});
            this.numMaxBitrate.Minimum2 = new decimal(new int[] {
            190,
            0,
            0,
            0});
            this.numMaxBitrate.Name = "numMaxBitrate";
            this.numMaxBitrate.Size = new System.Drawing.Size(72, 20);
            this.numMaxBitrate.TabIndex = 7;
            this.numMaxBitrate.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numMaxBitrate.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numMaxBitrate.BeforeUpdateEditText += new XSplit.ControlLibrary.NumericUpDownEx.BeforeUpdateEditTextHandler(this.numMaxBitrate_BeforeUpdateEditText);
            this.numMaxBitrate.ValueChanged += new System.EventHandler(this.numMaxBitrate_ValueChanged);
            this.numMaxBitrate.Validated += new System.EventHandler(this.numMaxBitrate_Validated);
            // 
            // lblVersion
            // 
            this.lblVersion.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblVersion.ForeColor = System.Drawing.Color.FromArgb(169, 169, 169);
            this.lblVersion.Location = new System.Drawing.Point(415, 199);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(115, 13);
            this.lblVersion.TabIndex = 30;
            this.lblVersion.Text = "v. 1.0.0.0";
            this.lblVersion.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // flpStreamDelay
            // 
            this.flpStreamDelay.AutoSize = true;
            this.flpStreamDelay.BackColor = System.Drawing.Color.Transparent;
            this.flpStreamDelay.Controls.Add(this.chkStreamDelay);
            this.flpStreamDelay.Controls.Add(this.numStreamDelay);
            this.flpStreamDelay.Controls.Add(this.lblStreamDelay);
            this.flpStreamDelay.Location = new System.Drawing.Point(5, 261);
            this.flpStreamDelay.Margin = new System.Windows.Forms.Padding(0);
            this.flpStreamDelay.Name = "flpStreamDelay";
            this.flpStreamDelay.Size = new System.Drawing.Size(322, 26);
            this.flpStreamDelay.TabIndex = 5;
            // 
            // chkStreamDelay
            // 
            this.chkStreamDelay.AutoSize = true;
            this.chkStreamDelay.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.chkStreamDelay.Location = new System.Drawing.Point(3, 6);
            this.chkStreamDelay.Name = "chkStreamDelay";
            this.chkStreamDelay.Size = new System.Drawing.Size(125, 17);
            this.chkStreamDelay.TabIndex = 0;
            this.chkStreamDelay.Text = "Enable Stream Delay";
            this.chkStreamDelay.UseVisualStyleBackColor = true;
            this.chkStreamDelay.CheckedChanged += new System.EventHandler(this.chkStreamDelay_CheckedChanged);
            // 
            // numStreamDelay
            // 
            this.numStreamDelay.Location = new System.Drawing.Point(134, 3);
            this.numStreamDelay.Maximum = new decimal(new int[] {
            1999,
            0,
            0,
            0});
            this.numStreamDelay.Minimum2 = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.numStreamDelay.Name = "numStreamDelay";
            this.numStreamDelay.Size = new System.Drawing.Size(49, 20);
            this.numStreamDelay.TabIndex = 1;
            // 
            // lblStreamDelay
            // 
            this.lblStreamDelay.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblStreamDelay.ForeColor = System.Drawing.Color.FromArgb(169, 169, 169);
            this.lblStreamDelay.Location = new System.Drawing.Point(186, 3);
            this.lblStreamDelay.Margin = new System.Windows.Forms.Padding(0, 0, 3, 3);
            this.lblStreamDelay.Name = "lblStreamDelay";
            this.lblStreamDelay.Size = new System.Drawing.Size(50, 20);
            this.lblStreamDelay.TabIndex = 2;
            this.lblStreamDelay.Text = "seconds";
            this.lblStreamDelay.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnDeleteChannel
            // 
            this.btnDeleteChannel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnDeleteChannel.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.btnDeleteChannel.ForeColor = System.Drawing.Color.White;
            this.btnDeleteChannel.Location = new System.Drawing.Point(8, 298);
            this.btnDeleteChannel.Name = "btnDeleteChannel";
            this.btnDeleteChannel.Size = new System.Drawing.Size(130, 23);
            this.btnDeleteChannel.TabIndex = 7;
            this.btnDeleteChannel.Text = "Remove this output";
            this.btnDeleteChannel.UseVisualStyleBackColor = false;
            this.btnDeleteChannel.Click += new System.EventHandler(this.btnDeleteChannel_Click);
            // 
            // flpNetworkConnection
            // 
            this.flpNetworkConnection.AutoSize = true;
            this.flpNetworkConnection.Controls.Add(this.lblNetworkConnection);
            this.flpNetworkConnection.Controls.Add(this.pbNetworkConnection);
            this.flpNetworkConnection.Location = new System.Drawing.Point(16, 144);
            this.flpNetworkConnection.Name = "flpNetworkConnection";
            this.flpNetworkConnection.Size = new System.Drawing.Size(122, 18);
            this.flpNetworkConnection.TabIndex = 50;
            // 
            // lblNetworkConnection
            // 
            this.lblNetworkConnection.AutoSize = true;
            this.lblNetworkConnection.ForeColor = System.Drawing.Color.DarkGray;
            this.lblNetworkConnection.Location = new System.Drawing.Point(0, 2);
            this.lblNetworkConnection.Margin = new System.Windows.Forms.Padding(0, 2, 0, 0);
            this.lblNetworkConnection.Name = "lblNetworkConnection";
            this.lblNetworkConnection.Size = new System.Drawing.Size(104, 13);
            this.lblNetworkConnection.TabIndex = 48;
            this.lblNetworkConnection.Text = "Network Connection";
            // 
            // pbNetworkConnection
            // 
            this.pbNetworkConnection.Image = ((System.Drawing.Image)(resources.GetObject("pbNetworkConnection.Image")));
            this.pbNetworkConnection.Location = new System.Drawing.Point(107, 3);
            this.pbNetworkConnection.Name = "pbNetworkConnection";
            this.pbNetworkConnection.Size = new System.Drawing.Size(12, 12);
            this.pbNetworkConnection.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pbNetworkConnection.TabIndex = 44;
            this.pbNetworkConnection.TabStop = false;
            // 
            // flpMultitrack
            // 
            this.flpMultitrack.AutoSize = true;
            this.flpMultitrack.BackColor = System.Drawing.Color.Transparent;
            this.flpMultitrack.Controls.Add(this.chkMultitrack);
            this.flpMultitrack.Controls.Add(this.pbMultitrack);
            this.flpMultitrack.Location = new System.Drawing.Point(26, 222);
            this.flpMultitrack.Margin = new System.Windows.Forms.Padding(0);
            this.flpMultitrack.Name = "flpMultitrack";
            this.flpMultitrack.Size = new System.Drawing.Size(331, 20);
            this.flpMultitrack.TabIndex = 52;
            // 
            // chkMultitrack
            // 
            this.chkMultitrack.AutoSize = true;
            this.chkMultitrack.Location = new System.Drawing.Point(0, 0);
            this.chkMultitrack.Margin = new System.Windows.Forms.Padding(0);
            this.chkMultitrack.Name = "chkMultitrack";
            this.chkMultitrack.Size = new System.Drawing.Size(307, 17);
            this.chkMultitrack.TabIndex = 52;
            this.chkMultitrack.Text = "Create multitrack recording of microphone and system audio";
            this.chkMultitrack.UseVisualStyleBackColor = true;
            // 
            // pbMultitrack
            // 
            this.pbMultitrack.Image = ((System.Drawing.Image)(resources.GetObject("pbMultitrack.Image")));
            this.pbMultitrack.Location = new System.Drawing.Point(307, 0);
            this.pbMultitrack.Margin = new System.Windows.Forms.Padding(0);
            this.pbMultitrack.Name = "pbMultitrack";
            this.pbMultitrack.Size = new System.Drawing.Size(12, 12);
            this.pbMultitrack.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pbMultitrack.TabIndex = 45;
            this.pbMultitrack.TabStop = false;
            this.pbMultitrack.Click += new System.EventHandler(this.pbMultitrack_Click);
            // 
            // LocalStreamingProps
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(33, 33, 33);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(542, 333);
            this.Controls.Add(this.flpMultitrack);
            this.Controls.Add(this.flpNetworkConnection);
            this.Controls.Add(this.btnDeleteChannel);
            this.Controls.Add(this.flpStreamDelay);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.pnlMainBorder);
            this.Controls.Add(this.lnkLearnMore);
            this.Controls.Add(this.chkRecordStream);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.rtmp1ch);
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Name = "LocalStreamingProps";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Local Streaming Properties";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmChannelProps_FormClosing);
            this.pnlMainBorder.ResumeLayout(false);
            this.grpNetworkConnection.ResumeLayout(false);
            this.grpAudioEncoding.ResumeLayout(false);
            this.grpAudioEncoding.PerformLayout();
            this.grpVideoEncoding.ResumeLayout(false);
            this.grpVideoEncoding.PerformLayout();
            this.pnlNFPS.ResumeLayout(false);
            this.pnlNFPS.PerformLayout();
            this.pnlNConfigure.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.pnlNExtra.ResumeLayout(false);
            this.pnlNExtra.PerformLayout();
            this.pnlNBuffer.ResumeLayout(false);
            this.pnlNBuffer.PerformLayout();
            this.pnlNResolution.ResumeLayout(false);
            this.pnlNResolution.PerformLayout();
            this.pnlNPreset.ResumeLayout(false);
            this.pnlNPreset.PerformLayout();
            this.pnlNMaxKeyint.ResumeLayout(false);
            this.pnlNMaxKeyint.PerformLayout();
            this.pnlNQuality.ResumeLayout(false);
            this.pnlNQuality.PerformLayout();
            this.pnlStrictCBR.ResumeLayout(false);
            this.pnlStrictCBR.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numMaxBitrate)).EndInit();
            this.flpStreamDelay.ResumeLayout(false);
            this.flpStreamDelay.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numStreamDelay)).EndInit();
            this.flpNetworkConnection.ResumeLayout(false);
            this.flpNetworkConnection.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbNetworkConnection)).EndInit();
            this.flpMultitrack.ResumeLayout(false);
            this.flpMultitrack.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbMultitrack)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.CheckBox chkRecordStream;
        /// <summary>
        /// Checked means rtmp_2ch is saved as "0".
        /// </summary>
        protected System.Windows.Forms.CheckBox rtmp1ch;
        private System.Windows.Forms.LinkLabel lnkLearnMore;
        private System.Windows.Forms.Panel pnlMainBorder;
        private System.Windows.Forms.GroupBox grpAudioEncoding;
        private System.Windows.Forms.Label lblAudioEncoding;
        private System.Windows.Forms.Label lblNACodec;
        private System.Windows.Forms.Label lblNAudioBitrate;
        private System.Windows.Forms.Label lblNAudioFormat;
        private XSplit.ControlLibrary.ComboBoxEx2 cboAudioCodec;
        private System.Windows.Forms.ComboBox cboAudioBitrate;
        private System.Windows.Forms.ComboBox cboAudioFormat;
        private System.Windows.Forms.GroupBox grpVideoEncoding;
        private System.Windows.Forms.Label lblVideoEncoding;
        private System.Windows.Forms.Panel pnlNConfigure;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.ComboBox cboMode;
        private System.Windows.Forms.Panel pnlNExtra;
        private System.Windows.Forms.Label lblNVExtra;
        private System.Windows.Forms.Label lblNExtra;
        private System.Windows.Forms.Panel pnlNBuffer;
        private System.Windows.Forms.Label lblNBuffer2;
        private System.Windows.Forms.Label lblNVBuffer;
        private System.Windows.Forms.Label lblNBuffer1;
        private System.Windows.Forms.Panel pnlNResolution;
        private System.Windows.Forms.Label lblNVResolution;
        private System.Windows.Forms.Label lblNResolution;
        private System.Windows.Forms.Panel pnlNPreset;
        private System.Windows.Forms.Label lblNVPreset;
        private System.Windows.Forms.Label lblNPreset;
        private System.Windows.Forms.Panel pnlNMaxKeyint;
        private System.Windows.Forms.Label lblNMaxKeyint2;
        private System.Windows.Forms.Label lblNVKeyint;
        private System.Windows.Forms.Label lblNMaxKeyint1;
        private System.Windows.Forms.Panel pnlNQuality;
        private System.Windows.Forms.Label lblNVQuality;
        private System.Windows.Forms.Label lblNQuality;
        private System.Windows.Forms.Panel pnlStrictCBR;
        private System.Windows.Forms.Label lblVStrictCBR;
        private System.Windows.Forms.Label lblStrictCBR;
        private System.Windows.Forms.Label lblQMode;
        private System.Windows.Forms.Label lblNMaxBitrate;
        private System.Windows.Forms.Label lblNCodec;
        private System.Windows.Forms.Label lblVersion;
        /// <summary>
        /// Video bitrate in kbps. Its Maximum and Minimum2 are changed at run time per codec and
        /// mode.
        /// </summary>
        private XSplit.ControlLibrary.NumericUpDownEx2 numMaxBitrate;
        /// <summary>
        /// Aliased as the base class's cboCodec in the constructor.
        /// </summary>
        private System.Windows.Forms.ComboBox cboCodec1;
        protected XSplit.ControlLibrary.FlowLayoutPanelEx flpStreamDelay;
        protected System.Windows.Forms.CheckBox chkStreamDelay;
        /// <summary>
        /// Delay in seconds, saved multiplied by 1000.
        /// </summary>
        protected XSplit.ControlLibrary.NumericUpDownEx2 numStreamDelay;
        protected System.Windows.Forms.Label lblStreamDelay;
        private System.Windows.Forms.Panel pnlNFPS;
        private System.Windows.Forms.Label lblNVFPS;
        private System.Windows.Forms.Label lblNFPS;
        protected System.Windows.Forms.Label lblVAdaptiveCBR;
        /// <summary>
        /// These network controls are disposed and set to null when ShowCustomNIC is false.
        /// </summary>
        protected System.Windows.Forms.GroupBox grpNetworkConnection;
        protected XSplit.ControlLibrary.ComboBoxEx2 cboAdapter;
        protected System.Windows.Forms.Label lblAdapter;
        protected System.Windows.Forms.Button btnDeleteChannel;
        protected System.Windows.Forms.FlowLayoutPanel flpNetworkConnection;
        private System.Windows.Forms.Label lblNetworkConnection;
        public System.Windows.Forms.PictureBox pbNetworkConnection;
        protected XSplit.ControlLibrary.FlowLayoutPanelEx flpMultitrack;
        /// <summary>
        /// Enabled only while recording is checked and shared output is enabled.
        /// </summary>
        protected System.Windows.Forms.CheckBox chkMultitrack;
        public System.Windows.Forms.PictureBox pbMultitrack;

        #endregion
    }
}
