namespace RalbeNor
{
    public enum BackendType { Cuda, Vulkon, Cpu }
    /// <summary>
    /// Members follow Vulkan's physical device type numbering, so keep their order.
    /// </summary>
    public enum VulkanDeviceType { Other, IntegratedGpu, DiscreteGpu, VirtualGpu, Cpu }
}
