/*
 * The cue is a child Label docked over the whole text area, so no native cue banner is used. Text
 * changes and focus changes each re-check whether the label should show. Font changes are copied
 * to the label so the cue matches the typed text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RenteMex
{
    // A TextBox that shows its Cue, greyed, while it is empty and unfocused. Drawn in managed code
    // only; Text never returns the cue.
    public class CueTextBox : TextBox
    {
        private readonly Label _cueLabel = new Label();

        public CueTextBox()
        {
            _cueLabel.ForeColor = SystemColors.GrayText;
            _cueLabel.BackColor = Color.Transparent;
            _cueLabel.AutoSize = false;
            _cueLabel.Dock = DockStyle.Fill;
            // A click on the label would otherwise stay with the label, so the click is passed on
            // as focus to the box, and the focus then hides the label.
            _cueLabel.Click += (sender, e) => Focus();
            Controls.Add(_cueLabel);
        }

        public string Cue
        {
            get { return _cueLabel.Text; }
            set { _cueLabel.Text = value; }
        }

        private void UpdateCue()
        {
            // Both conditions must hold: typing "a" hides the cue, and clearing the text while the
            // box keeps focus leaves it hidden until focus leaves.
            _cueLabel.Visible = TextLength == 0 && !Focused;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            UpdateCue();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            UpdateCue();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            UpdateCue();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            _cueLabel.Font = Font;
        }
    }
}
