/*
 * Implements a 128-bit symmetric algorithm that acts as its own transform. Each output byte is the
 * input byte XORed with a key byte, and the IV byte at the same position picks which key byte.
 * Because XOR undoes itself, encryptor and decryptor run the same code.
 */
using System.Security.Cryptography;

#nullable enable

internal sealed class XorSymmetricCipher : SymmetricAlgorithm, ICryptoTransform
{
    public XorSymmetricCipher()
    {
        // KeySizes(128, 128, 0) allows exactly one size, so only 16-byte keys are legal.
        LegalKeySizesValue = new[] { new KeySizes(128, 128, 0) };
        KeySize = 128;
        LegalBlockSizesValue = new[] { new KeySizes(128, 128, 0) };
        BlockSize = 128;
    }

    public override ICryptoTransform CreateEncryptor(byte[] rgbKey, byte[]? rgbIV)
    {
        rgbKey.CopyTo(Key, 0);
        rgbIV!.CopyTo(IV, 0);
        return this;
    }

    public override ICryptoTransform CreateDecryptor(byte[] rgbKey, byte[]? rgbIV)
    {
        rgbKey.CopyTo(Key, 0);
        rgbIV!.CopyTo(IV, 0);
        return this;
    }

    public override void GenerateIV()
    {
        var rbIv = new byte[16];
        RandomNumberGenerator.Fill(rbIv);
        IV = rbIv;
    }

    public override void GenerateKey()
    {
        var rbKey = new byte[16];
        RandomNumberGenerator.Fill(rbKey);
        Key = rbKey;
    }

    public int TransformBlock(byte[] input, int iOffset, int iLen, byte[] output, int oOffset)
    {
        var kLength = Key.Length;
        var ivLength = IV.Length;
        // The IV position restarts at zero on every call.
        for (var i = 0; i < iLen; ++i)
        {
            var iv = IV[i % ivLength];
            // Example: at i = 17 with a 16-byte IV, IV[1] is used; if it is 200, the key index is
            // 200 % 16 = 8.
            output[i + oOffset] = (byte)(input[i + iOffset] ^ Key[iv % kLength]);
        }
        return iLen;
    }

    public byte[] TransformFinalBlock(byte[] input, int iOffset, int iLen)
    {
        // Zero length gives an empty array.
        byte[] bOut = new byte[iLen];
        TransformBlock(input, iOffset, iLen, bOut, 0);
        return bOut;
    }

    public bool CanReuseTransform => true;

    public bool CanTransformMultipleBlocks => true;

    public int InputBlockSize => 16;

    public int OutputBlockSize => 16;
}
