/*
 * Provides a SymmetricAlgorithm that is its own ICryptoTransform. The encryptor and decryptor
 * factories load the given key and IV into this instance and return it. TransformBlock then XORs
 * each input byte with a key byte chosen through the IV. Because XOR undoes itself, the same
 * transform both encrypts and decrypts.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Maui.Storage;
namespace RalbeNor;

internal sealed class XorCipher : System.Security.Cryptography.SymmetricAlgorithm, System.Security.Cryptography.ICryptoTransform
{
    // 내부에서 사용할 난수 발생기
    private System.Security.Cryptography.RandomNumberGenerator random;

    // 생성자: 초기화 담당
    public XorCipher()
    {
        random = System.Security.Cryptography.RandomNumberGenerator.Create();
        // Allows only 128-bit keys and blocks, so the 16-byte buffers from GenerateKey and
        // GenerateIV are accepted by the base setters.
        base.LegalKeySizesValue = new System.Security.Cryptography.KeySizes[] { new System.Security.Cryptography.KeySizes(128, 128, 0) };
        base.KeySize = 128;
        base.LegalBlockSizesValue = new System.Security.Cryptography.KeySizes[] { new System.Security.Cryptography.KeySizes(128, 128, 0) };
        base.BlockSize = 128;
    }


    public override System.Security.Cryptography.ICryptoTransform CreateEncryptor(byte[] key, byte[] iv)
    {
        // Key, IV
        byte[] currentKey = this.Key;
        // Copying into the current 16-byte key makes CopyTo throw on a longer key, while a shorter
        // key leaves the trailing bytes of the earlier key in place.
        key.CopyTo(currentKey, 0);
        this.Key = currentKey;
        byte[] currentIV = this.IV;
        iv.CopyTo(currentIV, 0);
        this.IV = currentIV;
        return this;
    }
    public override System.Security.Cryptography.ICryptoTransform CreateDecryptor(byte[] key, byte[] iv)
    {
        // Key, IV
        byte[] currentKey = this.Key;
        key.CopyTo(currentKey, 0);
        this.Key = currentKey;
        byte[] currentIV = this.IV;
        iv.CopyTo(currentIV, 0);
        this.IV = currentIV;
        return this;
    }

    // IV(초기화 벡터) 생성
    public override void GenerateIV()
    {
        byte[] buffer = new byte[16];
        random.GetBytes(buffer);
        base.IV = buffer;
    }

    // key(암호화 키) 생성
    public override void GenerateKey()
    {
        byte[] buffer = new byte[16];
        random.GetBytes(buffer);
        base.Key = buffer;
    }

    // TransformBlock(블록 암호화) 구현
    public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
    {
        int keyLength = this.Key.Length;
        int ivLength = this.IV.Length;
        for (int index = 0; index < inputCount; index++)
        {
            // Position restarts at zero on every call, and each IV byte's value picks the key
            // byte; e.g. index 17 with a 16-byte IV uses IV[1], and IV[1] = 200 picks Key[200 %
            // 16] = Key[8].
            int ivByte = this.IV[index % ivLength];
            // 바이트 단위 XOR 암호화 (AES 대신 간단 XOR)
            outputBuffer[index + outputOffset] = (byte)(inputBuffer[index + inputOffset] ^ this.Key[ivByte % keyLength]);
        }
        return inputCount;
    }
    // 마지막 블록 암호화 메서드
    public byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
    {
        byte[] output = new byte[inputCount];
        // Output is exactly inputCount bytes, and no padding is added or removed.
        TransformBlock(inputBuffer, inputOffset, inputCount, output, 0);
        return output;
    }


    /// <summary>
    /// No state carries over between calls, so the transform can be reused.
    /// </summary>
    public bool CanReuseTransform { get { return true; } }
    public bool CanTransformMultipleBlocks { get { return true; } }
    public int InputBlockSize { get { return 16; } }
    public int OutputBlockSize { get { return 16; } }
}
