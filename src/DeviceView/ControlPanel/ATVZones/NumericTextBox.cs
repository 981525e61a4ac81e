/*
 * Text box that keeps only digits, backspace and periods typed by the user and drops every other
 * key.
 */
using System;
using System.Windows.Forms;

namespace DeviceView.ControlPanel.ATVZones
{
    public class NumericTextBox : TextBox
    {
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);

            if (Char.IsDigit(e.KeyChar)) return;

            if (e.KeyChar == (Char)Keys.Back) return;

            if (e.KeyChar == '.') return;

            // Marking the event handled stops the character from reaching the text.
            e.Handled = true;
        }
    }
}
