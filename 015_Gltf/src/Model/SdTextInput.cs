namespace ElviDex.Public.Model
{
    public interface ISdTextInput
    {
        // The optional maximum length of text
        int MaxLength { get; }

        // The actual text input
        string Text { get; set; }

        void Expire();
    }
}
