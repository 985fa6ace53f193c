// Stand-in of the host's add-in framework, for running the plug-in here: the base class of an
// output's properties dialog, with only the members the plug-in uses, each doing its plain work.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace BriviRa.Quamelix.AddinFramework
{
    public class ChannelProps : Form
    {
        protected const int DefaultMinBitrate = 200;
        protected const int DefaultMaxBitrate = 14000;
        protected const int MaxBitrateToBufferSizeMultiplier = 2;

        // The video codecs the host offers, software x264 first.
        private static readonly List<KeyValuePair<string, string>> VideoCodecs = new List<KeyValuePair<string, string>>
        {
            new KeyValuePair<string, string>("libx264ext", "x264 (Software)"),
            new KeyValuePair<string, string>("avermedia", "AVerMedia H.264 (Hardware)"),
            new KeyValuePair<string, string>("nvenc", "NVIDIA NVENC H.264"),
            new KeyValuePair<string, string>("nvenc2", "NVIDIA NVENC H.264 (new)"),
            new KeyValuePair<string, string>("nvenchevc", "NVIDIA NVENC HEVC"),
            new KeyValuePair<string, string>("nvencav1", "NVIDIA NVENC AV1"),
            new KeyValuePair<string, string>("qsv", "Intel Quick Sync H.264"),
            new KeyValuePair<string, string>("qsv2", "Intel Quick Sync H.264 (new)"),
            new KeyValuePair<string, string>("qsv2hevc", "Intel Quick Sync HEVC"),
            new KeyValuePair<string, string>("vce2", "AMD VCE H.264"),
            new KeyValuePair<string, string>("vcehevc", "AMD VCE HEVC"),
            new KeyValuePair<string, string>("amfav1", "AMD AV1"),
            new KeyValuePair<string, string>("libaomav1", "AV1 (Software)")
        };

        private static readonly string[] X264Presets = { "ultrafast", "superfast", "veryfast", "faster", "fast", "medium", "slow", "slower", "veryslow", "placebo" };
        private static readonly string[] NvencPresets = { "DEFAULT", "HQ", "HP", "LL", "LLHQ", "LLHP" };
        private static readonly string[] HardwarePresets = { "balanced", "speed", "quality" };
        private static readonly string[] Av1Presets = { "realtime", "good" };

        // Audio formats by code: sample rate and channels.
        private static readonly int[][] AudioFormats = { new[] { 1, 22050, 1 }, new[] { 2, 22050, 2 }, new[] { 3, 44100, 1 }, new[] { 4, 44100, 2 }, new[] { 5, 48000, 1 }, new[] { 6, 48000, 2 } };
        private static readonly int[] AacBitrates = { 32, 48, 64, 96, 128, 160, 192, 256, 320 };
        private static readonly int[] Mp3Bitrates = { 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320 };

        protected ComboBox cboCodec;
        protected string _codec;
        protected bool _changed;
        protected bool _averAllowed;
        protected string[] _customPreset;
        protected string _twopass;
        protected string _lookahead;
        protected string _spatialaq;
        protected string _temporalaq;
        protected string _bframes;

        public ChannelProps()
        {
            ChannelDefaults = new Channel
            {
                VCodec = "libx264ext",
                MaxBitrate = "1000k",
                BufferSize = "2000k",
                Preset = "veryfast",
                Quality = "25",
                CBR = "0",
                KeyInt = "default",
                ACodec = "aac",
                AudioFormat = "4",
                ABitRate = "128000",
                AspectMode = "0"
            };
        }

        #region Host side

        public IAddinHost Host { get; set; }

        /// <summary>The output's settings; null when the dialog was cancelled.</summary>
        public Channel Channel { get; set; }

        public bool isAdding { get; set; }

        /// <summary>The service's defaults.</summary>
        public Channel ChannelDefaults { get; set; }

        /// <summary>The defaults of the codec now selected.</summary>
        public Channel ChannelDefaults2
        {
            get
            {
                var defaults = ChannelDefaults.Clone();
                defaults.VCodec = vCodecKey;
                defaults.Preset = GetDefaultPreset2(ChannelDefaults);
                if (IsCbrLockedForCodec(vCodecKey))
                    defaults.CBR = "1";
                return defaults;
            }
        }

        /// <summary>The plug-in assembly's file version.</summary>
        public string FileVersion
        {
            get { return FileVersionInfo.GetVersionInfo(GetType().Assembly.Location).FileVersion; }
        }

        /// <summary>The account name the host reports.</summary>
        public string UserName
        {
            get { return Host != null ? Host.GetProperty("username") : null; }
        }

        public ToolTip TooltipControl { get; set; }

        public virtual LinkColors LinkColors { get; set; }

        protected internal virtual string FlashUserAgent
        {
            get { return "Mozilla/5.0 (Windows NT 10.0; Win64; x64)"; }
        }

        internal virtual IAuth OAuth
        {
            get { return null; }
        }

        public string GetLocalizedText(string key)
        {
            return HostTexts.Get(key);
        }

        /// <summary>Gives each control the host's tooltip text for it, "name.ToolTip".</summary>
        protected void ApplyCulture()
        {
            ApplyToolTips(this);
        }

        private void ApplyToolTips(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                var tip = GetLocalizedText(control.Name + ".ToolTip");
                if (tip.Length > 0 && TooltipControl != null)
                    TooltipControl.SetToolTip(control, tip);
                ApplyToolTips(control);
            }
        }

        protected void ApplyTheme()
        {
            LinkColors = new LinkColors
            {
                ActiveLinkColor = Color.SteelBlue,
                DisabledLinkColor = Color.CornflowerBlue,
                LinkColor = Color.SteelBlue,
                VisitedLinkColor = Color.LightSteelBlue
            };
            if (TooltipControl != null)
            {
                TooltipControl.BackColor = Color.FromArgb(33, 33, 33);
                TooltipControl.ForeColor = Color.White;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            TrackChanges(this);

            // Under Mono a modal dialog closes as soon as a button sets its result, before the
            // button's Click handlers run; on Windows it closes after them. The Cancel button
            // sets the result after its handlers, as on Windows.
            var cancel = CancelButton as Button;
            if (cancel != null && cancel.DialogResult != DialogResult.None)
            {
                var result = cancel.DialogResult;
                cancel.DialogResult = DialogResult.None;
                cancel.Click += (s, a) => DialogResult = result;
            }

            base.OnLoad(e);
        }

        // Every input the user changes marks the dialog as changed.
        private void TrackChanges(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                if (control is ComboBox)
                    ((ComboBox)control).SelectedIndexChanged += MarkChanged;
                else if (control is NumericUpDown)
                    ((NumericUpDown)control).ValueChanged += MarkChanged;
                else if (control is CheckBox)
                    ((CheckBox)control).CheckedChanged += MarkChanged;
                else if (control is TextBox)
                    control.TextChanged += MarkChanged;
                TrackChanges(control);
            }
        }

        private void MarkChanged(object sender, EventArgs e)
        {
            _changed = true;
        }

        #endregion

        #region Profile data

        protected string ProfileId
        {
            get { return GetType().Name; }
        }

        protected string ProfileId2
        {
            get { return GetType().Name + "/2"; }
        }

        private Dictionary<string, object> ProfileStore
        {
            get
            {
                var host = Host as AddinHost;
                return host != null ? host.ProfileData : null;
            }
        }

        protected T GetProfileData<T>(string id, string name)
        {
            object value;
            return ProfileStore != null && ProfileStore.TryGetValue(id + ":" + name, out value) && value is T ? (T)value : default(T);
        }

        protected void SetProfileData(string id, string name, object value)
        {
            if (ProfileStore == null)
                return;
            if (value == null)
                ProfileStore.Remove(id + ":" + name);
            else
                ProfileStore[id + ":" + name] = value;
        }

        /// <summary>Reads the extra encoder parameters kept for each codec, once per dialog.</summary>
        protected void GetCustomProfileData()
        {
            if (_customPreset == null)
                _customPreset = VideoCodecs.Select(c => GetProfileData<string>(ProfileId, "customPreset_" + c.Key)).ToArray();
        }

        protected void SetCustomProfileData()
        {
            GetCustomProfileData();
            for (var i = 0; i < VideoCodecs.Count; i++)
                SetProfileData(ProfileId, "customPreset_" + VideoCodecs[i].Key, string.IsNullOrEmpty(_customPreset[i]) ? null : _customPreset[i]);
        }

        #endregion

        #region Video codec

        protected void InitializeCodecs()
        {
            BindPairs(cboCodec, VideoCodecs.ToList());
            var index = VideoCodecs.FindIndex(c => c.Key == Channel.VCodec);
            cboCodec.SelectedIndex = Math.Max(index, 0);
        }

        protected string cboCodecValue
        {
            get { return cboCodec != null ? cboCodec.SelectedValue as string : null; }
        }

        protected string vCodecKey
        {
            get { return cboCodecValue; }
        }

        protected bool isHw { get { return _codec == "avermedia"; } }
        protected bool isNV { get { return _codec == "nvenc"; } }
        protected bool isNV2 { get { return _codec == "nvenc2"; } }
        protected bool isNVHevc { get { return _codec == "nvenchevc"; } }
        protected bool isAV1NV { get { return _codec == "nvencav1"; } }
        protected bool isQS { get { return _codec == "qsv"; } }
        protected bool isQS2 { get { return _codec == "qsv2"; } }
        protected bool isQS2Hevc { get { return _codec == "qsv2hevc"; } }
        protected bool isVCE2 { get { return _codec == "vce2"; } }
        protected bool isVceHevc { get { return _codec == "vcehevc"; } }
        protected bool isAV1AMD { get { return _codec == "amfav1"; } }
        protected bool isAV1 { get { return _codec == "libaomav1"; } }

        /// <summary>Hardware encoders other than the first generation of NVENC and Quick Sync stream CBR only.</summary>
        protected bool IsCbrLockedForCodec(string codec)
        {
            return codec != "libx264ext" && codec != "nvenc" && codec != "qsv" && codec != "libaomav1";
        }

        protected void PromptLicenseOfferForAvermedia()
        {
            PromptLicenseOffer("AVerMedia hardware encoding", null);
        }

        /// <summary>Shows the offer of a paid feature; nothing can be bought here.</summary>
        protected void PromptLicenseOffer(string feature, string source)
        {
            if (Host != null)
                Host.ShowPrompt(Utils.CoreAssemblyTitle, string.Format(GetLocalizedText("msgLicenseOffer"), feature));
        }

        #endregion

        #region Presets

        private string[] CodecPresets
        {
            get
            {
                if (_codec == "libx264ext")
                    return X264Presets;
                if (isNV || isNV2 || isNVHevc || isAV1NV)
                    return NvencPresets;
                if (isAV1)
                    return Av1Presets;
                return isHw ? new string[0] : HardwarePresets;
            }
        }

        /// <summary>Whether the codec takes any preset typed in, besides its listed ones.</summary>
        protected bool isAdvanced
        {
            get { return _codec == "libx264ext"; }
        }

        /// <summary>The channel's preset with its extra parameters, "preset&amp;extra".</summary>
        protected string CombinePresetsAndCommandsFiles(Channel channel)
        {
            return channel.Preset ?? "";
        }

        /// <summary>Stores "preset&amp;extra" in the channel, without an empty extra part.</summary>
        protected void SplitPresetsAndCommandsFiles(string text, Channel channel)
        {
            var parts = (text ?? "").Split(new[] { '&' }, 2);
            var extra = parts.Length > 1 ? parts[1].Trim() : "";
            channel.Preset = extra.Length > 0 ? parts[0].Trim() + "&" + extra : parts[0].Trim();
        }

        /// <summary>Accepts a preset of the selected codec followed by extra name=value parameters.</summary>
        protected bool CheckPresetsInput(string text, out string errmsg)
        {
            var parts = text.Split(new[] { '&' }, 2);
            var preset = parts[0].Trim();
            if (preset.Length > 0 && !CodecPresets.Contains(preset, StringComparer.OrdinalIgnoreCase))
            {
                errmsg = string.Format("\"{0}\" is not a preset of the selected codec.", preset);
                return false;
            }

            var extra = parts.Length > 1 ? parts[1] : "";
            foreach (var parameter in extra.Split(new[] { ' ', ':', '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (!Regex.IsMatch(parameter, @"^[A-Za-z0-9_\-]+=[^=]+$"))
                {
                    errmsg = string.Format("\"{0}\" is not an extra parameter of the form name=value.", parameter);
                    return false;
                }
            }

            errmsg = null;
            return true;
        }

        /// <summary>
        /// Keeps a preset of the selected codec, or puts the codec's default in its place; false
        /// when the codec has no preset.
        /// </summary>
        protected bool GetDefaultPreset(ref string preset, Channel defaults)
        {
            if (!CodecPresets.Contains(preset, StringComparer.OrdinalIgnoreCase))
                preset = GetDefaultPreset2(defaults);
            return preset.Length > 0;
        }

        /// <summary>The defaults' preset when the selected codec has it, else the codec's first.</summary>
        protected string GetDefaultPreset2(Channel defaults)
        {
            var presets = CodecPresets;
            var preset = presets.FirstOrDefault(p => string.Equals(p, defaults.Preset, StringComparison.OrdinalIgnoreCase));
            return preset ?? (presets == X264Presets ? "veryfast" : presets.FirstOrDefault() ?? "");
        }

        protected void FillPresetList(ComboBox cbo)
        {
            cbo.Items.Clear();
            cbo.Items.AddRange(CodecPresets);
        }

        protected void PresetComboBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            var cbo = (ComboBox)sender;
            e.DrawBackground();
            if (e.Index >= 0)
                TextRenderer.DrawText(e.Graphics, cbo.GetItemText(cbo.Items[e.Index]), e.Font, e.Bounds, e.ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
            e.DrawFocusRectangle();
        }

        protected void PresetComboBox_DropDownClosed(object sender, EventArgs e)
        {
            // The owner-drawn box shows the item picked in the list.
            ((ComboBox)sender).Invalidate();
        }

        #endregion

        #region Audio

        protected List<KeyValuePair<string, string>> AudioCodecs { get; set; }

        protected string DefaultAudioCodec
        {
            get { return "aac"; }
        }

        protected virtual bool UseKbitAudioRate
        {
            get { return false; }
        }

        protected void FillAudioCodecList(ComboBox cbo)
        {
            if (AudioCodecs == null)
            {
                AudioCodecs = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("aac", "AAC"),
                    new KeyValuePair<string, string>("libmp3lame", "MP3")
                };
            }

            var selected = cbo.SelectedValue;
            BindPairs(cbo, AudioCodecs);
            if (selected != null)
                cbo.SelectedValue = selected;
        }

        // The format with the code; 44.1 kHz stereo for an unknown code.
        private static int[] FormatOf(int code)
        {
            return AudioFormats.FirstOrDefault(f => f[0] == code) ?? AudioFormats[3];
        }

        private static IEnumerable<int[]> FormatsOf(string codec)
        {
            // MP3 has no 48 kHz formats here.
            return codec == "libmp3lame" ? AudioFormats.Where(f => f[1] != 48000) : AudioFormats;
        }

        protected void RebindAudioFormatListEx(ComboBox cbo, string codec)
        {
            var selected = cbo.SelectedItem is KeyValuePair<string, string> ? ((KeyValuePair<string, string>)cbo.SelectedItem).Key : null;
            cbo.Items.Clear();
            cbo.DisplayMember = "Value";
            foreach (var f in FormatsOf(codec))
            {
                var item = new KeyValuePair<string, string>(string.Format("{0}|{1}|{2}", f[0], f[1], f[2]), string.Format(CultureInfo.InvariantCulture, "{0} kHz {1}", f[1] / 1000.0, f[2] == 1 ? "Mono" : "Stereo"));
                cbo.Items.Add(item);
                if (item.Key == selected)
                    cbo.SelectedItem = item;
            }
            if (cbo.SelectedIndex < 0 && cbo.Items.Count > 0)
                cbo.SelectedIndex = 0;
        }

        protected void RebindAudioFormatList(ComboBox cbo, string codec)
        {
            RebindAudioFormatListEx(cbo, codec);
        }

        /// <summary>Bitrates in bits per second, shown in kbps while UseKbitAudioRate is on.</summary>
        protected void RebindAudioBitrateList(ComboBox cbo, string codec, int formatCode)
        {
            var format = FormatOf(formatCode);
            var maxKbps = format[2] * (format[1] >= 44100 ? 160 : 64);
            var selected = cbo.SelectedItem;

            cbo.Format -= AudioBitrate_Format;
            cbo.Format += AudioBitrate_Format;
            cbo.FormattingEnabled = true;
            cbo.Items.Clear();
            foreach (var kbps in (codec == "libmp3lame" ? Mp3Bitrates : AacBitrates).Where(b => b <= maxKbps))
                cbo.Items.Add(kbps * 1000);

            var index = selected != null ? cbo.Items.IndexOf(selected) : -1;
            cbo.SelectedIndex = index >= 0 ? index : cbo.Items.IndexOf(cbo.Items.Cast<int>().LastOrDefault(b => b <= 128000));
        }

        private void AudioBitrate_Format(object sender, ListControlConvertEventArgs e)
        {
            if (UseKbitAudioRate && e.ListItem is int)
                e.Value = ((int)e.ListItem / 1000).ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>The saved format code when the codec offers it, else the nearest one it offers.</summary>
        protected string GetClosestAacAudioFormatEx(string format, string codec)
        {
            int code;
            int.TryParse(format, out code);
            var wanted = FormatOf(code);
            var closest = FormatsOf(codec).OrderBy(f => Math.Abs(f[1] - wanted[1])).ThenBy(f => Math.Abs(f[2] - wanted[2])).First();
            return closest[0].ToString();
        }

        protected virtual void OnAudioCodecChanged(object sender, CancelEventArgs e)
        {
        }

        protected virtual void OnAudioFormatChanged(object sender, CancelEventArgs e)
        {
        }

        protected virtual void OnAudioBitrateChanged(object sender, CancelEventArgs e)
        {
        }

        #endregion

        #region Size, rate and network

        /// <summary>Whether the output uses the stage's size; the host keeps it until changed.</summary>
        protected bool UseDefaultStageResolution
        {
            get { return GetProfileData<string>(ProfileId, "stageResolution") != "custom"; }
            set { SetProfileData(ProfileId, "stageResolution", value ? null : "custom"); }
        }

        /// <summary>Whether the output uses the stage's frame rate; the host keeps it until changed.</summary>
        protected bool UseDefaultStageFPS
        {
            get { return GetProfileData<string>(ProfileId, "stageFPS") != "custom"; }
            set { SetProfileData(ProfileId, "stageFPS", value ? null : "custom"); }
        }

        /// <summary>The sizes the codec encodes, "Current" (0 x 0) first.</summary>
        protected List<Resolution> GetSupportedResolutions(string codec)
        {
            var sizes = new List<Resolution>
            {
                new Resolution(0, 0), new Resolution(640, 360), new Resolution(854, 480), new Resolution(960, 540),
                new Resolution(1280, 720), new Resolution(1600, 900), new Resolution(1920, 1080)
            };
            if (codec != "libx264ext" && codec != "avermedia")
            {
                sizes.Add(new Resolution(2560, 1440));
                sizes.Add(new Resolution(3840, 2160));
            }
            return sizes;
        }

        protected void FillFpsList(ComboBox cbo)
        {
            cbo.Items.Clear();
            cbo.Items.AddRange(new object[] { "Current", "10", "15", "20", "24", "25", "29.97", "30", "48", "50", "59.94", "60" });
        }

        protected List<KeyValuePair<string, string>> AspectModeList
        {
            get
            {
                return new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("0", "Letterbox"),
                    new KeyValuePair<string, string>("1", "Crop"),
                    new KeyValuePair<string, string>("2", "Stretch")
                };
            }
        }

        protected void FillAspectModeList(ComboBox cbo)
        {
            BindPairs(cbo, AspectModeList);
        }

        /// <summary>The machine's network adapters, the default (empty key) first.</summary>
        protected void FillAdapterList(ComboBox cbo)
        {
            var adapters = new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("", "Default") };
            foreach (var nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                var address = nic.GetIPProperties().UnicastAddresses.Select(a => a.Address.ToString()).FirstOrDefault();
                adapters.Add(new KeyValuePair<string, string>(nic.Id, string.Format("{0} ({1})", nic.Name, address ?? "no address")));
            }

            BindPairs(cbo, adapters);
        }

        // Binds key/value items: the value is shown, the key is the selected value.
        private static void BindPairs(ComboBox cbo, List<KeyValuePair<string, string>> items)
        {
            cbo.DisplayMember = "Value";
            cbo.ValueMember = "Key";
            cbo.DataSource = items;
        }

        #endregion

        /// <summary>Fills what the channel still lacks from the defaults.</summary>
        protected void SetChannelDefaults(bool keepSet)
        {
            foreach (var property in typeof(Channel).GetProperties().Where(p => p.PropertyType == typeof(string) && p.CanWrite))
            {
                if (!keepSet || property.GetValue(Channel, null) == null)
                    property.SetValue(Channel, property.GetValue(ChannelDefaults, null), null);
            }
        }

        protected void OnTestBwSuccess(TestBandwidthEventArgs e)
        {
            frmMessageBox.Show(this, e.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        protected void OnTestBwFailure(TestBandwidthEventArgs e)
        {
            frmMessageBox.Show(this, e.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
