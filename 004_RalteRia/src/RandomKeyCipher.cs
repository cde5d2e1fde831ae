using System.Security.Cryptography;

/// <summary>
/// Mock AES.
/// </summary>
internal sealed class RandomKeyCipher : SymmetricAlgorithm, ICryptoTransform
{
    private RandomNumberGenerator random;

    /// <summary>
    /// Mock AES initializer.
    /// </summary>
    public RandomKeyCipher()
    {
        random = RandomNumberGenerator.Create();
        // Legal sizes are set before KeySize and BlockSize, because those setters check the value
        // against these tables.
        LegalKeySizesValue = new KeySizes[]
        {
            new KeySizes(128, 128, 0)
        };
        KeySize = 128;
        LegalBlockSizesValue = new KeySizes[]
        {
            new KeySizes(128, 128, 0)
        };
        BlockSize = 128;
    }

    /// <summary>
    /// Creates a symmetric encryptor object with the specified Key and initialization vector (IV).
    /// </summary>
    /// <returns>A symmetric encryptor to perform the stream transform.</returns>
    /// <param name="rgbKey">The secret key to use for the symmetric algorithm.</param>
    /// <param name="rgbIV">The initialization vector to use for the symmetric algorithm.</param>
    public override ICryptoTransform CreateEncryptor(byte[] rgbKey, byte[] rgbIV)
    {
        // The Key getter hands back a copy, so the bytes are written into it and then assigned
        // back. If rgbKey is shorter, the tail of the current key stays. If it is longer than the
        // key, CopyTo throws.
        byte[] key = Key;
        rgbKey.CopyTo(key, 0);
        Key = key;
        byte[] iv = IV;
        rgbIV.CopyTo(iv, 0);
        IV = iv;
        // The encryptor is this same instance, so a later call to CreateDecryptor or
        // CreateEncryptor also changes the key and IV of transforms already returned.
        return this;
    }

    /// <summary>
    /// Creates a symmetric decryptor object with the specified Key and initialization vector (IV).
    /// </summary>
    /// <returns>A symmetric decryptor object.</returns>
    /// <param name="rgbKey">The secret key to use for the symmetric algorithm.</param>
    /// <param name="rgbIV">The initialization vector to use for the symmetric algorithm.</param>
    public override ICryptoTransform CreateDecryptor(byte[] rgbKey, byte[] rgbIV)
    {
        // Same steps as CreateEncryptor, since the transform is identical in both directions.
        byte[] key = Key;
        rgbKey.CopyTo(key, 0);
        Key = key;
        byte[] iv = IV;
        rgbIV.CopyTo(iv, 0);
        IV = iv;
        return this;
    }

    /// <summary>
    /// Generates a random initialization vector (IV) to use for the encryption or decryption operation.
    /// </summary>
    public override void GenerateIV()
    {
        byte[] iv = new byte[16];
        random.GetBytes(iv);
        IV = iv;
    }

    /// <summary>
    /// Generates a random key (Key) to use for the encryption or decryption operation.
    /// </summary>
    public override void GenerateKey()
    {
        byte[] key = new byte[16];
        random.GetBytes(key);
        Key = key;
    }

    /// <summary>
    /// Encrypts the specified region of the specified byte array.
    /// </summary>
    /// <returns>The number of bytes written.</returns>
    /// <param name="inputBuffer">The input for which to compute the transform.</param>
    /// <param name="inputOffset">The offset into the input byte array from which to begin using the data.</param>
    /// <param name="inputCount">The number of bytes in the input byte array to use as data.</param>
    /// <param name="outputBuffer">The output to which to write the transform.</param>
    /// <param name="outputOffset">The offset into the output byte array from which to begin writing data.</param>
    public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
    {
        int keyLength = Key.Length;
        int ivLength = IV.Length;
        for (int i = 0; i < inputCount; i++)
        {
            // Each output byte XORs the input with a key byte picked by the IV byte at the same
            // position, cycling through the IV every IV length bytes. With a 16-byte key, IV byte
            // 37 selects key index 37 % 16 = 5. XOR undoes itself, so running the same key and IV
            // twice restores the input.
            int ivByte = IV[i % ivLength];
            outputBuffer[i + outputOffset] = (byte)(inputBuffer[i + inputOffset] ^ Key[ivByte % keyLength]);
        }
        // Exactly one output byte is written per input byte.
        return inputCount;
    }

    /// <summary>
    /// Encrypts the specified region of the specified byte array.
    /// </summary>
    /// <returns>The encrypted data.</returns>
    /// <param name="inputBuffer">The input for which to compute the transform.</param>
    /// <param name="inputOffset">The offset into the input byte array from which to begin using the data.</param>
    /// <param name="inputCount">The number of bytes in the input byte array to use as data.</param>
    public byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
    {
        // Output has exactly inputCount bytes, with no padding. A zero count gives an empty array.
        byte[] outputBuffer = new byte[inputCount];
        TransformBlock(inputBuffer, inputOffset, inputCount, outputBuffer, 0);
        return outputBuffer;
    }

    /// <summary>
    /// Gets whether the current transform can be reused.
    /// </summary>
    /// <returns><see langword="true" /> if the current transform can be reused; otherwise, <see langword="false" />.</returns>
    public bool CanReuseTransform
    {
        get
        {
            // No state carries over between calls, so the transform can be reused.
            return true;
        }
    }

    /// <summary>
    /// Gets whether multiple blocks can be transformed.
    /// </summary>
    /// <returns><see langword="true" /> if multiple blocks can be transformed; otherwise, <see langword="false" />.</returns>
    public bool CanTransformMultipleBlocks
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Gets the input block size.
    /// </summary>
    /// <returns>The input block size.</returns>
    public int InputBlockSize
    {
        get
        {
            // Block size is fixed at 16 bytes, matching the 128-bit BlockSize, though any count is
            // accepted.
            return 16;
        }
    }

    /// <summary>
    /// Gets the output block size.
    /// </summary>
    /// <returns>The output block size.</returns>
    public int OutputBlockSize
    {
        get
        {
            return 16;
        }
    }
}
