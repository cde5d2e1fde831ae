// Stands in for the raw TWAIN DSM port's native types (Valnodor.TwainDotNet.TwainNative): only the members RalteRiaAPI names.
namespace Valnodor.TwainDotNet.TwainNative
{
    /// <summary>Return code of a DSM operation.</summary>
    public enum TWRC
    {
        SUCCESS = 0,
        FAILURE = 1,
        CANCEL = 3
    }

    /// <summary>Condition code that tells why an operation failed.</summary>
    public enum Condition
    {
        SUCCESS = 0,
        NOSOURCE = 3,
        OPERATIONERROR = 5
    }

    /// <summary>Data groups an application or source supports.</summary>
    [System.Flags]
    public enum DG : uint
    {
        CONTROL = 1,
        IMAGE = 2
    }

    /// <summary>Session state: B2 the manager is loaded, B3 it is open.</summary>
    public enum DSMState
    {
        B2 = 2,
        B3 = 3
    }

    /// <summary>Identity of the application or of a source.</summary>
    public class TW_IDENTITY
    {
        public uint Id;
        public ushort ProtocolMajor;
        public ushort ProtocolMinor;
        public uint SupportedGroups;
        public string ProductName;
    }
}
