/*
 * Reads an encrypted embedded resource of length-prefixed strings into a dictionary once, then
 * serves strings by integer key. The resource name comes from Decode, which XORs each character of
 * a stored string.
 */
using System.Collections.Generic;
using System.Reflection;
using System.IO;
internal sealed class StringResolver
{
  public static string Resolve(int a)
  {
    return StringResolver.StringTable.Instance.Find(a);
  }

  public static string Decode(int a)
  {
    char[] c = ResourceStrings2.GetString(38206).ToCharArray();
    int index = c.Length;
    while (--index >= 0)
    {
      // Each character is XORed with 137 and the argument, walking from the last index down to 0.
      char ch = (char) ((int) c[index] ^ 137 ^ a);
      c[index] = ch;
    }
    return new string(c);
  }

  private sealed class StringTable
  {
    /// <summary>
    /// Built before Instance, because the Instance constructor calls this delegate.
    /// </summary>
    private static readonly StringResolver.StringDecoder decoder = new StringResolver.StringDecoder(StringResolver.Decode);
    public static readonly StringResolver.StringTable Instance = new StringResolver.StringTable();
    private Dictionary<int, string> entries;

    static StringTable()
    {
    }

    private StringTable()
    {
      // Decode is called with 0 here, so only the 137 XOR changes the stored name.
      Stream manifestResourceStream = EncryptedStreamReader.DecryptStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(StringResolver.StringTable.decoder(0)));
      long length = manifestResourceStream.Length;
      using (BinaryReader binaryReader = new BinaryReader(manifestResourceStream))
      {
        this.entries = new Dictionary<int, string>();
        // Each key is (offset + 74) XOR 31222, so a string starting at offset 0 gets key 31164.
        while (manifestResourceStream.Position < length)
          this.entries.Add(((int) manifestResourceStream.Position + 74) ^ 31222, binaryReader.ReadString());
      }
    }

    public string Find(int a)
    {
      // Throws KeyNotFoundException for a key with no stored string.
      return this.entries[a];
    }
  }

  private delegate string StringDecoder(int a);
}
