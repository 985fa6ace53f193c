// Stand-in of the host's control library, for running the plug-in here: only the controls and
// members the plug-in uses, each doing its plain work on top of the Windows Forms control.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace XSplit.ControlLibrary
{
    public class ComboBoxEx2 : ComboBox
    {
        private const int WM_LBUTTONDOWN = 0x0201;

        public delegate void BeforeDropdownEventHandler(object sender, CancelEventArgs e);

        public event BeforeDropdownEventHandler BeforeDropdown;

        [DefaultValue(false)]
        public bool IsDroppedDown
        {
            get { return DroppedDown; }
            set { DroppedDown = value; }
        }

        protected override void WndProc(ref Message m)
        {
            // A click opens the list; a handler that cancels keeps it closed.
            if (m.Msg == WM_LBUTTONDOWN && !DroppedDown && !RaiseBeforeDropdown())
                return;

            base.WndProc(ref m);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            var opens = e.KeyCode == Keys.F4 || (e.Alt && e.KeyCode == Keys.Down);
            if (opens && !DroppedDown && !RaiseBeforeDropdown())
            {
                e.Handled = true;
                return;
            }

            base.OnKeyDown(e);
        }

        private bool RaiseBeforeDropdown()
        {
            var e = new CancelEventArgs();
            if (BeforeDropdown != null)
                BeforeDropdown(this, e);
            return !e.Cancel;
        }
    }

    public class NumericUpDownEx : NumericUpDown
    {
        public class BeforeUpdateEditTextEventArgs : EventArgs
        {
            public BeforeUpdateEditTextEventArgs(decimal value, string newText)
            {
                Value = value;
                NewText = newText;
            }

            public decimal Value { get; private set; }

            public string NewText { get; set; }
        }

        public delegate void BeforeUpdateEditTextHandler(object sender, BeforeUpdateEditTextEventArgs e);

        public event BeforeUpdateEditTextHandler BeforeUpdateEditText;

        protected override void UpdateEditText()
        {
            base.UpdateEditText();

            if (BeforeUpdateEditText == null)
                return;

            var e = new BeforeUpdateEditTextEventArgs(Value, Text);
            BeforeUpdateEditText(this, e);
            if (e.NewText != Text)
            {
                ChangingText = true;
                Text = e.NewText;
            }
        }
    }

    public class NumericUpDownEx2 : NumericUpDownEx
    {
        private decimal _minimum2;

        /// <summary>
        /// The lowest value the spin buttons, the mouse wheel and typed text reach. Minimum stays
        /// as it is, so code can still set a lower value.
        /// </summary>
        public decimal Minimum2
        {
            get { return _minimum2; }
            set { _minimum2 = value; }
        }

        [DefaultValue(false)]
        public bool AutoInput { get; set; }

        public override void UpButton()
        {
            if (Value < Minimum2)
                Value = Math.Min(Minimum2, Maximum);
            else
                base.UpButton();
        }

        public override void DownButton()
        {
            if (Value - Increment >= Minimum2)
                base.DownButton();
            else if (Value > Minimum2)
                Value = Minimum2;
        }

        protected override void ValidateEditText()
        {
            decimal typed;
            if (!string.IsNullOrEmpty(Text) && decimal.TryParse(Text, out typed) && typed < Minimum2)
                Text = Minimum2.ToString();

            base.ValidateEditText();
        }
    }

    public class FlowLayoutPanelEx : FlowLayoutPanel
    {
        public FlowLayoutPanelEx()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }
    }
}
