using System.Collections.Generic;

namespace RalbeNor.Platforms.Windows
{
    public class NvidiaGpuInfo
    {
        public string Name { get; set; }
        public string DriverVersion { get; set; }
        public string CudaVersion { get; set; }
        public long MemorySize { get; set; }
        public int ComputeCapabilityMajor { get; set; }
        public int ComputeCapabilityMinor { get; set; }
        public bool IsCudaCapable { get; set; }
        public bool IsMLReady { get; set; }
        public List<string> SupportedMLFrameworks { get; set; } = new List<string>();
    }
}
