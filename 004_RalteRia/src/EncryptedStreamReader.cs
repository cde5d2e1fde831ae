/*
 * Reads a stream made of a length-prefixed header, a mask and a payload, and returns a new
 * MemoryStream holding the payload after decryption, decompression or a plain copy. The header is
 * unmasked by XOR, then gives the flags, the cipher byte and the key. The input is read forward
 * only once, so the payload must follow the mask directly.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;

internal class EncryptedStreamReader
{
	public static Stream DecryptStream(Stream input)
	{
		BinaryReader binaryReader = new BinaryReader(input);
		// The header length is a UInt16, so it is at most 65535 bytes, while the mask length is a
		// single byte.
		int headerLength = binaryReader.ReadUInt16();
		byte[] header = new byte[headerLength];
		binaryReader.Read(header, 0, headerLength);
		int maskLength = binaryReader.ReadByte();
		byte[] mask = new byte[maskLength];
		binaryReader.Read(mask, 0, mask.Length);
		// The mask repeats over the header, e.g. with a 4-byte mask header[5] uses mask[1]; a
		// zero-length mask with a non-empty header throws DivideByZeroException.
		for (int i = 0; i < headerLength; i++)
		{
			header[i] = (byte)(header[i] ^ mask[i % maskLength]);
		}
		byte flags = 0;
		SymmetricAlgorithm symmetricAlgorithm = null;
		BinaryReader headerReader = new BinaryReader(new MemoryStream(header, writable: false));
		try
		{
			headerReader.ReadString();
			flags = headerReader.ReadByte();
			byte algorithm = headerReader.ReadByte();
			int keyOffset = headerReader.ReadByte();
			int keyLength = headerReader.ReadByte();
			byte[] key = new byte[keyLength];
			headerReader.Read(key, 0, keyLength);
			// An offset of 64 or more takes the key from the assembly's public key at offset+12,
			// e.g. offset 64 and length 16 copy bytes 76 to 91.
			if (keyOffset < 64)
			{
				headerReader.Read(key, 0, keyLength);
			}
			else
			{
				byte[] publicKey = Assembly.GetExecutingAssembly().GetName().GetPublicKey();
				if (publicKey == null)
				{
					throw new InvalidOperationException();
				}
				Buffer.BlockCopy(publicKey, keyOffset + 12, key, 0, keyLength);
			}
			symmetricAlgorithm = CreateAlgorithm(algorithm);
			// The mask doubles as the IV, so its length must suit the cipher's block size or this
			// setter throws.
			symmetricAlgorithm.IV = mask;
			symmetricAlgorithm.Key = key;
		}
		finally
		{
			if (headerReader != null)
			{
				((IDisposable)headerReader).Dispose();
			}
		}
		MemoryStream output = new MemoryStream();
		// Bit 2 means encrypted and bit 1 means compressed after decryption; unencrypted input is
		// inflated only when flags is exactly 1.
		if ((flags & 2) != 0)
		{
			CryptoStream cryptoStream = new CryptoStream(binaryReader.BaseStream, symmetricAlgorithm.CreateDecryptor(), CryptoStreamMode.Read);
			try
			{
				CopyStream(cryptoStream, output);
			}
			finally
			{
				if (cryptoStream != null)
				{
					((IDisposable)cryptoStream).Dispose();
				}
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
			Inflater.Decompress(binaryReader.BaseStream, output);
		}
		else
		{
			CopyStream(binaryReader.BaseStream, output);
		}
		// Rewinds so the caller reads from the start.
		output.Position = 0L;
		return output;
	}

	public static SymmetricAlgorithm CreateAlgorithm(byte algorithm)
	{
		return algorithm switch
		{
			1 => DES.Create(), 
			2 => Aes.Create(), 
			3 => TripleDES.Create(), 
			4 => Rijndael.Create(), 
			5 => RC2.Create(), 
			6 => new RandomKeyCipher(), 
			_ => throw new NotSupportedException(string.Format(ResourceStrings2.GetString(38147), algorithm)), 
		};
	}

	public static void CopyStream(Stream source, Stream destination)
	{
		byte[] array = new byte[4096];
		while (true)
		{
			int num = source.Read(array, 0, array.Length);
			if (num <= 0)
			{
				break;
			}
			destination.Write(array, 0, num);
		}
	}
}
