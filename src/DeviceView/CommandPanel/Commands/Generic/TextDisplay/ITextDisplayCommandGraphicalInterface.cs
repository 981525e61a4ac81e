/*
 * Contract for a command view that shows a text value: text colors, enabled and visible flags, a
 * setter taking the caller as sender, a getter and a TextValueChanged event that carries the new
 * text.
 */
using System.Drawing;

namespace DeviceView.CommandPanel.Commands.Generic.TextDisplay
{
    /// <summary>
    /// Defines notify value modification method on text value change.
    /// </summary>
    public delegate void TextDisplayCommandTextChangedEventHandler(object sender, string text);

    public interface ITextDisplayCommandGraphicalInterface : ICommandBaseGraphicalInterface
    {
        Color TextBackColor { get;set;}
        Color TextForeColor { get;set;}

        bool TextEnabled { get;set;}
        bool TextVisible { get;set;}

        void SetTextValue(object sender, string text);
        string GetTextValue();

        event TextDisplayCommandTextChangedEventHandler TextValueChanged;
    }
}
