internal class PayloadDecoder2
{
    public static global::System.IO.Stream DecodePayload(global::System.IO.Stream input)
    {
        var reader = new global::System.IO.BinaryReader(input);
        int headerLength = reader.ReadUInt16();
        var header = new byte[headerLength];
        reader.Read(header, 0, headerLength);
        int ivLength = reader.ReadByte();
        var iv = new byte[ivLength];
        reader.Read(iv, 0, iv.Length);
        for (var i = 0; i < headerLength; i++)
            header[i] = (byte)(header[i] ^ iv[i % ivLength]);

        byte flags = 0;
        global::System.Security.Cryptography.SymmetricAlgorithm cipher = null;
        var headerReader = new global::System.IO.BinaryReader(new global::System.IO.MemoryStream(header, false));
        try
        {
            headerReader.ReadString();
            flags = headerReader.ReadByte();
            var algorithm = headerReader.ReadByte();
            var keyOffset = headerReader.ReadByte();
            var keyLength = headerReader.ReadByte();
            var key = new byte[keyLength];
            headerReader.Read(key, 0, keyLength);
            if (keyOffset < 64)
            {
                headerReader.Read(key, 0, keyLength);
            }
            else
            {
                var publicKey = global::System.Reflection.Assembly.GetExecutingAssembly().GetName().GetPublicKey();
                if (publicKey == null)
                    throw new global::System.InvalidOperationException();
                global::System.Buffer.BlockCopy(publicKey, keyOffset + 12, key, 0, keyLength);
            }

            cipher = CreateCipher(algorithm);
            cipher.IV = iv;
            cipher.Key = key;
        }
        finally
        {
            if (headerReader != null)
                headerReader.Dispose();
        }

        var output = new global::System.IO.MemoryStream();
        if ((flags & 2) != 0)
        {
            var cryptoStream = new global::System.Security.Cryptography.CryptoStream(reader.BaseStream, cipher.CreateDecryptor(), global::System.Security.Cryptography.CryptoStreamMode.Read);
            try
            {
                CopyStream(cryptoStream, output);
            }
            finally
            {
                if (cryptoStream != null) cryptoStream.Dispose();
            }

            if ((flags & 1) != 0)
            {
                output.Position = 0;
                var inflated = new global::System.IO.MemoryStream();
                Inflater2.Decompress(output, inflated);
                output = inflated;
            }
        }
        else if (flags == 1)
        {
            Inflater2.Decompress(reader.BaseStream, output);
        }
        else
        {
            CopyStream(reader.BaseStream, output);
        }

        output.Position = 0;
        return output;
    }
    public static global::System.Security.Cryptography.SymmetricAlgorithm CreateCipher(byte algorithm)
    {
        switch (algorithm)
        {
            default:
                throw new global::System.NotSupportedException(global::System.String.Format(StringTable.Get(16884), algorithm));
            case 1:
                return global::System.Security.Cryptography.DES.Create();
            case 2:
                return global::System.Security.Cryptography.Aes.Create();
            case 3:
                return global::System.Security.Cryptography.TripleDES.Create();
            case 4:
                return global::System.Security.Cryptography.Rijndael.Create();
            case 5:
                return global::System.Security.Cryptography.RC2.Create();
            case 6:
                return new XorCipher3();
        }
    }
    public static void CopyStream(global::System.IO.Stream source, global::System.IO.Stream destination)
    {
        var buffer = new byte[4096];
        while (true)
        {
            var read = source.Read(buffer, 0, buffer.Length);
            if (read <= 0)
                break;
            destination.Write(buffer, 0, read);
        }
    }
}
