using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;

/// <summary>
/// The stream holds a 16-bit header length, the header, a one-byte IV length, the IV, and then the
/// body, which runs to the end of the stream.
/// </summary>
internal class StreamDecryptor
{
    public static Stream DecryptStream(Stream a)
    {
        BinaryReader reader = new BinaryReader(a);

        int headerLength = reader.ReadUInt16();
        byte[] header = new byte[headerLength];
        reader.Read(header, 0, headerLength);

        int ivLength = reader.ReadByte();
        byte[] iv = new byte[ivLength];
        reader.Read(iv, 0, iv.Length);

        // The header is masked with the IV repeated as needed. An empty IV with a non-empty header
        // throws here because of the modulo by zero.
        for (int index = 0; index < headerLength; index++)
        {
            header[index] = (byte)(header[index] ^ iv[index % ivLength]);
        }

        byte flags = 0;
        SymmetricAlgorithm algorithm = null;
        using (BinaryReader headerReader = new BinaryReader(new MemoryStream(header, false)))
        {
            headerReader.ReadString();
            flags = headerReader.ReadByte();
            byte algorithmId = headerReader.ReadByte();
            byte keyOffset = headerReader.ReadByte();
            int keySize = headerReader.ReadByte();
            byte[] key = new byte[keySize];
            headerReader.Read(key, 0, keySize);
            // At offsets of 64 and above, the key comes from the assembly public key, starting 12
            // bytes past the offset. For example, offset 64 with a 16-byte key copies bytes 76
            // through 91. An unsigned assembly throws.
            if (keyOffset < 64)
            {
                headerReader.Read(key, 0, keySize);
            }
            else
            {
                byte[] publicKey = Assembly.GetExecutingAssembly().GetName().GetPublicKey();
                if (publicKey == null)
                {
                    throw new InvalidOperationException();
                }
                Buffer.BlockCopy(publicKey, keyOffset + 12, key, 0, keySize);
            }
            algorithm = CreateAlgorithm(algorithmId);
            algorithm.IV = iv;
            algorithm.Key = key;
        }

        MemoryStream output = new MemoryStream();
        // Bit 2 marks an encrypted body and bit 1 a compressed one. Decryption must run before
        // inflating. Without encryption, inflating happens only when flags is exactly 1; any other
        // value copies the body unchanged.
        if ((flags & 2) != 0)
        {
            using (CryptoStream cryptoStream = new CryptoStream(reader.BaseStream, algorithm.CreateDecryptor(), CryptoStreamMode.Read))
            {
                CopyStream(cryptoStream, output);
            }
            if ((flags & 1) != 0)
            {
                output.Position = 0L;
                MemoryStream inflated = new MemoryStream();
                Inflater.Decompress(output, inflated);
                output = inflated;
            }
        }
        else if (flags == 1)
        {
            Inflater.Decompress(reader.BaseStream, output);
        }
        else
        {
            CopyStream(reader.BaseStream, output);
        }
        // Rewinding lets callers read from the start.
        output.Position = 0L;
        return output;
    }

    public static SymmetricAlgorithm CreateAlgorithm(byte a)
    {
        switch (a)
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
                return new XorCipher();
            default:
                throw new NotSupportedException(string.Format(StringDecoder.GetString(6160), a));
        }
    }

    /// <summary>
    /// Copying continues until Read returns zero or less. Neither stream is closed.
    /// </summary>
    public static void CopyStream(Stream a, Stream b)
    {
        byte[] buffer = new byte[4096];
        while (true)
        {
            int read = a.Read(buffer, 0, buffer.Length);
            if (read <= 0)
            {
                return;
            }
            b.Write(buffer, 0, read);
        }
    }
}
