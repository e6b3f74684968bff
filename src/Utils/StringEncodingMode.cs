namespace Ralvevex.Netcore.Utils
{
    /// <summary>
    /// The byte after a string's tag.
    /// </summary>
    public enum StringEncodingMode : byte
    {
        Ascii = 0,
        Utf8 = 1,
        Utf16 = 2,
        Utf32 = 3
    }
}
