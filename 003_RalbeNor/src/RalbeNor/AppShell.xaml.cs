/*
 * Declares three enumerations whose members take implicit values counting up from zero.
 */
namespace RalbeNor
{
    public enum BackendType { LLM_CUDA, LLM_VULKAN, CPU }
    public enum BCInformation { Address, Name, Title, Company, Phone, Fax, Cell, Email, URL }
    /// <summary>
    /// Other is 0 through Cpu at 4, matching Vulkan's physical device type numbering.
    /// </summary>
    public enum VulkanDeviceType { Other, IntegratedGpu, DiscreteGpu, VirtualGpu, Cpu }
}
