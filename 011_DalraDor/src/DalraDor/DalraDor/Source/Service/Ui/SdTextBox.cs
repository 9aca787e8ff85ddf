using Eto.Forms;

namespace DalraDor.Service.Ui
{
    /// <summary>
    /// Extends a regular Eto.Forms.TextBox by additional features, such as validation.
    /// </summary>
    public class SdTextBox : TextBox
    {
        public SdTextBox() : base()
        {
            this.TextChanging += (s, e) =>
            {
                // Only prevent typing from user-side that exceed max length
                if (e.FromUser && e.NewText.Length > this.TextLengthMax)
                    e.Cancel = true;
            };

            // Enforce minimum textlength constraint by appending "-" chars to string if necessary.
            this.LostFocus += (s, e) =>
            {
                this.Text = this.EnforceTextLengthBounds(this.Text);
            };
        }

        /// <summary>
        /// Default value is 0.
        /// </summary>
        public int TextLengthMin { get; set; } = 0;

        /// <summary>
        /// Default value is int.MaxValue.
        /// </summary>
        public int TextLengthMax { get; set; } = int.MaxValue;

        /// <summary>
        /// Default value is "-"
        /// </summary>
        public string PaddingChar { get; set; } = "-";

        #region Event Callbacks

        private string EnforceTextLengthBounds(string text)
        {
            if (text.Length < this.TextLengthMin)
            {
                text = text.PadRight(this.TextLengthMin, '-');
            }

            if (text.Length > this.TextLengthMax)
            {
                text = text.Substring(0, this.TextLengthMax);
            }

            return text;
        }

        #endregion Event Callbacks
    }
}
