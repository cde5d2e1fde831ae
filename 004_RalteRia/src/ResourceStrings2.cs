using System.Collections.Generic;
using System.IO;
using System.Reflection;

internal sealed class ResourceStrings2 {
    public static string GetString(int id) {
        return ResourceStrings2.StringTable.Instance.Lookup(id);
    }
    public static string DecryptString(int key) {
        char[] array = StringTable2.GetString(17787).ToCharArray();
        int num = array.Length;
        while ((num = num - 1) >= 0) {
            // The same XOR again with the same key restores the original chars.
            array[num] = (char)(array[num] ^ 152 ^ key);
        }
        return new string(array);
    }
    private sealed class StringTable {
        private static readonly KeyResolver resolver;
        public static readonly StringTable Instance;
        private Dictionary<int, string> entries;
        static StringTable() {
            // The resolver must be assigned before Instance, because the private constructor calls
            // it.
            resolver = new KeyResolver(ResourceStrings2.DecryptString);
            Instance = new StringTable();
        }
        private StringTable() {
            using (Stream stream = PayloadDecoder.ReadPayload(Assembly.GetExecutingAssembly().GetManifestResourceStream(resolver.Invoke(0))))
            {
                long num = stream.Length;
                using (BinaryReader binaryReader = new BinaryReader(stream))
                {
                    this.entries = new Dictionary<int, string>();
                    while (stream.Position < num)
                    {
                        // Key is ((position + 5) ^ 38181), since + binds tighter than ^. The first
                        // entry, at position 0, gets 5 ^ 38181 = 38176. Positions only grow, so
                        // Add never meets a duplicate key.
                        this.entries.Add((int)stream.Position + 5 ^ 38181, binaryReader.ReadString());
                    }
                }
            }
        }
        public string Lookup(int id) {
            // An id that matches no entry position throws KeyNotFoundException.
            return this.entries[id];
        }
    }
    private delegate string KeyResolver(int key);
}
