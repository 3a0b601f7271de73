// The decoder of the company's encrypted .ec asset bundles.
public static class CryptoHelp
{
    // No working decoder is written: the company's cipher is not known, so the bytes are handed on
    // unchanged (the example bundles are plain placeholders).
    public static byte[] DecryptFile(byte[] data)
    {
        return data;
    }
}
