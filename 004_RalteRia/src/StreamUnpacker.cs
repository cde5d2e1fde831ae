using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;

internal static class StreamUnpacker
{
    public static Stream Unpack(Stream cipherTextStream)
    {
        BinaryReader binaryReader = new BinaryReader(cipherTextStream);

        int headerLength = binaryReader.ReadUInt16();
        byte[] header = new byte[headerLength];
        binaryReader.Read(header, 0, headerLength);

        int maskLength = binaryReader.ReadByte();
        byte[] mask = new byte[maskLength];
        binaryReader.Read(mask, 0, mask.Length);

        // The mask repeats over the header, so header byte 5 with a 4-byte mask uses mask[1]. A
        // zero-length mask with a non-empty header throws DivideByZeroException.
        for (int i = 0; i < headerLength; i++)
            header[i] = (byte)(header[i] ^ mask[i % maskLength]);

        byte flags = 0;
        SymmetricAlgorithm symmetricAlgorithm = null;
        BinaryReader headerReader = new BinaryReader(new MemoryStream(header, false));
        try
        {
            // Skips a length-prefixed string the unpacker does not use.
            headerReader.ReadString();
            flags = headerReader.ReadByte();
            byte algorithmId = headerReader.ReadByte();
            byte keyOffset = headerReader.ReadByte();
            int keyLength = headerReader.ReadByte();
            byte[] key = new byte[keyLength];
            headerReader.Read(key, 0, keyLength);
            if (keyOffset < 64)
                headerReader.Read(key, 0, keyLength);
            else
            {
                // Offsets of 64 or more take the key from the assembly's public key, starting 12
                // bytes further in: offset 64 reads from byte 76. An unsigned assembly has no key,
                // so this throws.
                byte[] publicKey = Assembly.GetExecutingAssembly().GetName().GetPublicKey();
                if (publicKey == null)
                {
                    throw new InvalidOperationException();
                }

                Buffer.BlockCopy(publicKey, keyOffset + 12, key, 0, keyLength);
            }

            symmetricAlgorithm = CreateAlgorithm(algorithmId);
            // The mask doubles as the IV, so its length must match the algorithm's block size (16
            // bytes for AES); otherwise the setter throws.
            symmetricAlgorithm.IV = mask;
            symmetricAlgorithm.Key = key;
        }
        finally
        {
            if (headerReader != null)
                headerReader.Dispose();
        }

        MemoryStream memoryStream = new MemoryStream();
        // Bit 2 means the payload is encrypted. Bit 1 means it is deflated, and decryption runs
        // before inflating.
        if ((flags & 2) != 0)
        {
            CryptoStream cryptoStream = new CryptoStream(binaryReader.BaseStream, symmetricAlgorithm.CreateDecryptor(), CryptoStreamMode.Read);
            try
            {
                CopyStream(cryptoStream, memoryStream);
            }
            finally
            {
                if (cryptoStream != null)
                    cryptoStream.Dispose();
            }

            if ((flags & 1) != 0)
            {
                // Rewinds the decrypted buffer so inflating starts from its first byte.
                memoryStream.Position = 0L;
                MemoryStream inflatedStream = new MemoryStream();
                DeflateDecoder.Copy(memoryStream, inflatedStream);
                memoryStream = inflatedStream;
            }
        }
        else if (flags == 1)
        {
            DeflateDecoder.Copy(binaryReader.BaseStream, memoryStream);
        }
        else
        {
            CopyStream(binaryReader.BaseStream, memoryStream);
        }

        // Rewinds so the caller reads from the start.
        memoryStream.Position = 0L;
        return memoryStream;
    }

    /// <summary>
    /// Maps the header's algorithm id (1 to 6) to an instance. Any other id throws
    /// NotSupportedException.
    /// </summary>
    public static SymmetricAlgorithm CreateAlgorithm(byte A_0)
    {
        switch (A_0)
        {
            case 1:
                return DES.Create();
            case 2:
                return Aes.Create();
            case 3:
                return TripleDES.Create();
            case 4:
                return Rijndael.Create();
            case 5:
                return RC2.Create();
            case 6:
                return new RandomKeyXorCipher();
            default:
                throw new NotSupportedException(string.Format(StringResolver.Resolve(31123), A_0));
        }
    }

    public static void CopyStream(Stream source, Stream destination)
    {
        byte[] buffer = new byte[4096];
        while (true)
        {
            int read = source.Read(buffer, 0, buffer.Length);
            // Stops once Read returns 0, which marks the end of the source.
            if (read <= 0)
                return;
            destination.Write(buffer, 0, read);
        }
    }
}
