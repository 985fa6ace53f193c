// Stand-in of the host's add-in framework, for running the plug-in here: the advanced video
// settings dialog that the gear icon opens. It shows the values it is given; OK writes the edited
// values back into the same fields, Cancel leaves them, Reset puts the defaults in.
using System;
using System.Drawing;
using System.Windows.Forms;
using XSplit.ControlLibrary;

namespace BriviRa.Quamelix.AddinFramework
{
    public class VideoEncodingConfig : Form
    {
        public string codec = "0";
        public string mode = "VBR";
        public string quality = "";
        public string preset = "";
        public string buffer = "";
        public string keyint = "";
        public string param = "";
        public bool cbr;
        public bool abr;
        public string twopass;
        public string lookahead;
        public string spatialaq;
        public string temporalaq;
        public string bframes;

        public string d_keyint = "";
        public string d_buffer = "";
        public string d_preset = "";
        public string d_quality = "";
        public string d_mode = "VBR";
        public bool d_cbr;

        public bool isAdvancedPreset;

        /// <summary>While false the dialog refuses to close.</summary>
        public bool allowClose = true;

        /// <summary>Called after the fields are shown; true when the user reset them.</summary>
        public Action<bool> AfterInitFields;

        public ComboBox cboPreset = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        public ComboBoxEx2 cboResolution = new ComboBoxEx2 { DropDownStyle = ComboBoxStyle.DropDownList };
        public ComboBoxEx2 cboFPS = new ComboBoxEx2 { DropDownStyle = ComboBoxStyle.DropDownList };
        public ComboBox cboAspectMode = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        public NumericUpDown numBuffer = new NumericUpDown { Maximum = 100000 };
        public NumericUpDown numBuffer2 = new NumericUpDown { Maximum = 100000 };
        public Label lblAdaptiveBitrate = new Label { Text = "Adaptive bitrate", AutoSize = true };
        public CheckBox cbAdaptiveBitrate = new CheckBox();

        public TextBox txtParam = new TextBox();
        public TextBox txtQuality = new TextBox();
        public TextBox txtKeyint = new TextBox();
        public CheckBox chkStrictCBR = new CheckBox();
        public TextBox txtTwoPass = new TextBox();
        public TextBox txtLookAhead = new TextBox();
        public TextBox txtSpatialAQ = new TextBox();
        public TextBox txtTemporalAQ = new TextBox();
        public TextBox txtBFrames = new TextBox();
        private readonly TableLayoutPanel table = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Dock = DockStyle.Fill, Padding = new Padding(8) };

        public VideoEncodingConfig()
        {
            Text = "Video Encoding Settings";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.Manual;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;

            AddRow("Preset", cboPreset);
            AddRow("Extra parameters", txtParam);
            AddRow("Quality", txtQuality);
            AddRow("Buffer (kbit)", numBuffer);
            AddRow("Buffer (kbit)", numBuffer2);
            AddRow("Keyframe interval (s)", txtKeyint);
            AddRow("Strict CBR", chkStrictCBR);
            table.Controls.Add(lblAdaptiveBitrate);
            table.Controls.Add(cbAdaptiveBitrate);
            AddRow("Resolution", cboResolution);
            AddRow("Frame rate", cboFPS);
            AddRow("Aspect mode", cboAspectMode);
            AddRow("Two pass", txtTwoPass);
            AddRow("Look ahead", txtLookAhead);
            AddRow("Spatial AQ", txtSpatialAQ);
            AddRow("Temporal AQ", txtTemporalAQ);
            AddRow("B-frames", txtBFrames);

            var btnReset = new Button { Text = "Reset" };
            var btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            btnReset.Click += (s, e) => ResetFields();
            btnOK.Click += (s, e) => ReadFields();
            var buttons = new FlowLayoutPanel { AutoSize = true, Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.AddRange(new Control[] { btnCancel, btnOK, btnReset });
            Controls.Add(table);
            Controls.Add(buttons);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }

        private void AddRow(string text, Control control)
        {
            control.Width = 160;
            control.Tag = new Label { Text = text, AutoSize = true, Anchor = AnchorStyles.Left };
            table.Controls.Add((Label)control.Tag);
            table.Controls.Add(control);
        }

        private void ShowRow(Control control, bool visible)
        {
            control.Visible = ((Label)control.Tag).Visible = visible;
        }

        public void SetFps(string fps)
        {
            var index = string.IsNullOrEmpty(fps) ? 0 : cboFPS.FindStringExact(fps);
            cboFPS.SelectedIndex = Math.Max(index, 0);
        }

        /// <summary>The frame rate picked; null for "Current".</summary>
        public string GetFps()
        {
            return cboFPS.SelectedIndex <= 0 ? null : cboFPS.Text;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            var vbr = string.Equals(mode, "VBR", StringComparison.OrdinalIgnoreCase);
            cboPreset.DropDownStyle = isAdvancedPreset ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
            txtQuality.Enabled = vbr;
            chkStrictCBR.Enabled = cbAdaptiveBitrate.Enabled = !vbr;
            ShowRow(numBuffer, codec != "3");
            ShowRow(numBuffer2, codec == "3");
            foreach (var nvenc in new Control[] { txtTwoPass, txtLookAhead, txtSpatialAQ, txtTemporalAQ, txtBFrames })
                ShowRow(nvenc, codec == "3");

            ShowFields(preset, param, quality, buffer, keyint, cbr, abr);
            txtTwoPass.Text = twopass;
            txtLookAhead.Text = lookahead;
            txtSpatialAQ.Text = spatialaq;
            txtTemporalAQ.Text = temporalaq;
            txtBFrames.Text = bframes;
            if (AfterInitFields != null)
                AfterInitFields(false);
        }

        private void ShowFields(string presetText, string paramText, string qualityText, string bufferText, string keyintText, bool strict, bool adaptive)
        {
            cboPreset.Text = presetText;
            if (cboPreset.DropDownStyle == ComboBoxStyle.DropDownList)
                cboPreset.SelectedIndex = cboPreset.FindStringExact(presetText);
            txtParam.Text = paramText;
            txtQuality.Text = qualityText;
            decimal value;
            if (decimal.TryParse(bufferText, out value) && value <= numBuffer.Maximum)
                numBuffer.Value = numBuffer2.Value = value;
            txtKeyint.Text = keyintText;
            chkStrictCBR.Checked = strict;
            cbAdaptiveBitrate.Checked = adaptive;
        }

        private void ResetFields()
        {
            var cbrDefault = string.Equals(d_mode, "CBR", StringComparison.OrdinalIgnoreCase) && d_cbr;
            ShowFields(d_preset, "", d_quality, d_buffer, d_keyint, cbrDefault, false);
            cboResolution.SelectedIndex = cboFPS.SelectedIndex = cboAspectMode.SelectedIndex = 0;
            if (AfterInitFields != null)
                AfterInitFields(true);
        }

        private void ReadFields()
        {
            preset = cboPreset.Text;
            param = txtParam.Text;
            quality = txtQuality.Text;
            buffer = (codec == "3" ? numBuffer2 : numBuffer).Value.ToString("0");
            keyint = txtKeyint.Text;
            cbr = chkStrictCBR.Checked;
            abr = cbAdaptiveBitrate.Checked;
            twopass = txtTwoPass.Text;
            lookahead = txtLookAhead.Text;
            spatialaq = txtSpatialAQ.Text;
            temporalaq = txtTemporalAQ.Text;
            bframes = txtBFrames.Text;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (!allowClose)
                e.Cancel = true;
            base.OnFormClosing(e);
        }
    }
}
