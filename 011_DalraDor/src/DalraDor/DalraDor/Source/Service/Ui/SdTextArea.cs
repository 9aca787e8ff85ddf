/*
 * Text area that cuts its text to TextLengthMax on every change. When it loses focus, it pads
 * short text with hyphens up to TextLengthMin and trims long text to TextLengthMax.
 */
using Eto.Forms;

namespace DalraDor.Service.Ui
{
    /// <summary>
    /// Extends a regular Eto.Forms.TextArea by additional features, such as validation.
    /// </summary>
    public class SdTextArea : TextArea
    {
        public SdTextArea() : base()
        {
            this.TextChanged += (s, e) =>
            {
                // Truncates after the change instead of cancelling it, so with a maximum of 5 a
                // pasted "abcdefgh" becomes "abcde".
                if (this.Text.Length > this.TextLengthMax)
                    this.Text = this.Text.Substring(0, this.TextLengthMax);
            };

            this.LostFocus += (s, e) =>
            {
                this.Text = this.EnforceTextLengthBounds(this.Text);
            };
        }

        public int TextLengthMin { get; set; } = 0;
        public int TextLengthMax { get; set; } = int.MaxValue;
        public string PaddingChar { get; set; } = "-";

        #region Event Callbacks

        private string EnforceTextLengthBounds(string text)
        {
            if (text.Length < this.TextLengthMin)
            {
                // Pads with hyphens: with a minimum of 4, "ab" becomes "ab--".
                text = text.PadRight(this.TextLengthMin, '-');
            }

            // If the minimum exceeds the maximum, padding runs first and this step then cuts the
            // text back to the maximum.
            if (text.Length > this.TextLengthMax)
            {
                text = text.Substring(0, this.TextLengthMax);
            }

            return text;
        }

        #endregion Event Callbacks
    }
}
