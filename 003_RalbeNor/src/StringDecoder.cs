using System.Collections.Generic;
using System.IO;
using System.Reflection;

internal sealed class StringDecoder
{
    public static string GetString(int a)
    {
        return StringTable.Instance.Lookup(a);
    }

    /// <summary>
    /// Each char is XORed with 144 and with the argument, so applying the same argument twice gives
    /// back the input.
    /// </summary>
    public static string DecodeString(int a)
    {
        char[] chars = StringResources.GetString(15685).ToCharArray();
        int index = chars.Length;
        while ((index -= 1) >= 0)
        {
            chars[index] = (char)(chars[index] ^ 144 ^ a);
        }
        return new string(chars);
    }

    /// <summary>
    /// Unlisted values return -1.
    /// </summary>
    internal static int GetSelector(int a)
    {
        switch (a)
        {
            case 37:
                return 27;
            case 40:
                return 6;
            case 44:
                return 24;
            case 45:
                return -25;
            case 48:
                return 29;
            case 51:
                return -9;
            default:
                return -1;
        }
    }

    private sealed class StringTable
    {
        private static readonly StringResolver resolver;

        public static readonly StringTable Instance;

        private Dictionary<int, string> entries;

        /// <summary>
        /// The resolver must be set before Instance, because the constructor calls it.
        /// </summary>
        static StringTable()
        {
            resolver = new StringResolver(DecodeString);
            Instance = new StringTable();
        }

        private StringTable()
        {
            Stream stream = PayloadDecryptor.DecryptPayload(Assembly.GetExecutingAssembly().GetManifestResourceStream(resolver.Invoke(0)));
            long length = stream.Length;
            BinaryReader reader = new BinaryReader(stream);
            entries = new Dictionary<int, string>();
            // Each key is the entry's start offset plus 83, XORed with 6266. An entry at offset 0
            // gets key 6185. A repeated key makes Add throw.
            while (stream.Position < length)
            {
                entries.Add(((int)stream.Position + 83) ^ 6266, reader.ReadString());
            }
        }

        /// <summary>
        /// A number with no entry throws KeyNotFoundException.
        /// </summary>
        public string Lookup(int a)
        {
            return entries[a];
        }
    }

    private delegate string StringResolver(int a);
}
