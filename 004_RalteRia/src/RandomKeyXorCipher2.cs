using System;
using System.Security.Cryptography;

internal sealed class RandomKeyXorCipher2 : System.Security.Cryptography.SymmetricAlgorithm, System.Security.Cryptography.ICryptoTransform
{
    public RandomKeyXorCipher2()
    {
        LegalKeySizesValue = new System.Security.Cryptography.KeySizes[] {new System.Security.Cryptography.KeySizes(128, 128, 0)};
        KeySize = 128;
        LegalBlockSizesValue = new System.Security.Cryptography.KeySizes[] {new System.Security.Cryptography.KeySizes(128, 128, 0)};
        BlockSize = 128;
    }
    public override System.Security.Cryptography.ICryptoTransform CreateEncryptor(byte[] key, byte[] initializationVector)
    {
        key.CopyTo(Key, 0);
        initializationVector.CopyTo(IV, 0);
        return this;
    }
    public override System.Security.Cryptography.ICryptoTransform CreateDecryptor(byte[] key, byte[] initializationVector)
    {
        key.CopyTo(Key, 0);
        initializationVector.CopyTo(IV, 0);
        return this;
    }
    public override void GenerateIV()
    {
        byte[] c = new byte[16];
        System.Security.Cryptography.RandomNumberGenerator.Fill(c);
        IV = c;
    }
    public override void GenerateKey()
    {
        byte[] c = new byte[16];
        System.Security.Cryptography.RandomNumberGenerator.Fill(c);
        Key = c;
    }
    public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
    {
        int l = Key.Length;
        int k = IV.Length;
        for (int i = 0; i < inputCount; i++)
        {
            int h = IV[i % k];
            outputBuffer[i + outputOffset] = (byte)(inputBuffer[i + inputOffset] ^ Key[h % l]);
        }
        return inputCount;
    }
    public byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
    {
        byte[] b = new byte[inputCount];
        TransformBlock(inputBuffer, inputOffset, inputCount, b, 0);
        return b;
    }
    public bool CanReuseTransform
    {
        get { return true; }
    }
    public bool CanTransformMultipleBlocks
    {
        get { return true; }
    }
    public int InputBlockSize
    {
        get { return 16; }
    }
    public int OutputBlockSize
    {
        get { return 16; }
    }
}
