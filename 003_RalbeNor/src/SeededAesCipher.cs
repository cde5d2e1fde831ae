/*
 * Implements a 128-bit symmetric algorithm that is also its own transform: each output byte is the
 * input byte XORed with a key byte chosen by the IV byte at the same position. Applying the
 * transform twice restores the input, so both factory methods return this same instance.
 */
using System;
using System.Security.Cryptography;

internal sealed class SeededAesCipher : SymmetricAlgorithm, ICryptoTransform, IDisposable
{
    private RandomNumberGenerator ex;

    public SeededAesCipher()
    {
        ex = RandomNumberGenerator.Create();
        LegalKeySizesValue = new KeySizes[] { new KeySizes(128, 128, 0) };
        KeySize = 128;
        LegalBlockSizesValue = new KeySizes[] { new KeySizes(128, 128, 0) };
        BlockSize = 128;
    }

    public override ICryptoTransform CreateEncryptor(byte[] a, byte[] b)
    {
        a.CopyTo((Array)Key, 0);
        b.CopyTo((Array)IV, 0);
        return this;
    }

    public override ICryptoTransform CreateDecryptor(byte[] a, byte[] b)
    {
        a.CopyTo((Array)Key, 0);
        b.CopyTo((Array)IV, 0);
        return this;
    }

    public override void GenerateIV() { byte[] array = new byte[16]; ex.GetBytes(array); IV = array; }

    public override void GenerateKey() { byte[] array = new byte[16]; ex.GetBytes(array); Key = array; }

    public int TransformBlock(byte[] a, int b, int c, byte[] d, int e)
    {
        int num = Key.Length, num2 = 0, num3;
        int ivLength = IV.Length;
        for (; num2 < c; )
        {
            num3 = IV[num2 % ivLength];
            // For example, with a 16-byte IV, position 17 reads IV[1], and that IV value modulo
            // the key length picks the key byte.
            d[num2 + e] = (byte)(a[num2 + b] ^ Key[num3 % num]);
            num2++;
        }
        // Output length always equals input length, so all c bytes are reported as written.
        return c;
    }

    /// <summary>
    /// Allocates a c-byte result filled from offset 0; a c of zero gives an empty array.
    /// </summary>
    public byte[] TransformFinalBlock(byte[] a, int b, int c) { byte[] array = new byte[c]; TransformBlock(a, b, c, array, 0); return array; }

    public bool CanReuseTransform => true;
    public bool CanTransformMultipleBlocks => true;
    public int InputBlockSize => 16;
    public int OutputBlockSize => 16;

    /// <summary>
    /// Maps six fixed inputs to fixed results and any other value to -1.
    /// </summary>
    internal static int ResolveSwitchValue(int value)
    {
        switch (value)
        {
            case 162:
                return -28;
            case 163:
                return 28;
            case 164:
                return -29;
            case 165:
                return 22;
            case 166:
                return 98;
            case 171:
                return 15;
            default:
                return -1;
        }
    }
}
