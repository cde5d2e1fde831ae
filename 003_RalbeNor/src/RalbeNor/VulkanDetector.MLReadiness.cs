using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace RalbeNor
{
    /// <summary>
    /// VulkanDetector: Vulkan 런타임 및 GPU 장치 정보를 탐지합니다.
    /// </summary>
    public partial class VulkanDetector
    {
        #region Win32 API 및 Native Interop 선언

        #endregion


        #region Vulkan 오류 안내 문구 선택 메서드

        /// <summary>
        /// [메서드 설명]: Vulkan 런타임 로딩 오류 메시지를 바탕으로 안내 문구를 선택합니다.
        /// </summary>
        /// <param name="strErrorMessage">[Input param]: 오류 메시지</param>
        /// <returns>[Output]: (string) 안내 문구</returns>
        private static string GetVulkanGuidanceMessage(string strErrorMessage)
        {
            // A null or empty message never reaches ToLower and gets the generic guidance text.
            if (string.IsNullOrEmpty(strErrorMessage))
            {
                return global::StringTable.Get(21284);
            }

            // Lower-cases the message so the keyword checks below match regardless of the case the
            // loader reports; the table keywords are compared as they are, so they must already be
            // lower-case.
            string strException = strErrorMessage.ToLower();

            // Checks run in this order and the first match wins, so a message containing keywords
            // of several groups gets the earliest group's text.
            if (strException.Contains(global::StringTable.Get(21298)) ||
                strException.Contains(global::StringTable.Get(21307)) ||
                strException.Contains(global::StringTable.Get(21322)))
            {
                return global::StringTable.Get(18677);
            }

            if (strException.Contains(global::StringTable.Get(18455)) ||
                strException.Contains(global::StringTable.Get(18457)))
            {
                return global::StringTable.Get(18479);
            }

            if (strException.Contains(global::StringTable.Get(18483)))
            {
                return global::StringTable.Get(18485);
            }

            // A message that matches no keyword group falls back to the same generic text as an
            // empty message.
            return global::StringTable.Get(21284);
        }
        #endregion


        #region ML 가속 준비 상태 갱신

        /// <summary>
        /// [메서드 설명]: VkPhysicalDevice 정보를 기반으로 ML 가속 준비 상태(IsMLReady) 등을 재연산합니다.
        /// </summary>
        private static void UpdateMLReadinessStatus(List<VulkanDeviceInfo> lstDevices)
        {
            // Recomputes readiness for every device on each call, overwriting any earlier
            // IsMLReady value.
            foreach (VulkanDeviceInfo currentDevice in lstDevices)
            {
                // VRAM 하한(1GiB = 1,073,741,824 byte) 이상이며 CPU 장치가 아닌 경우
                currentDevice.IsMLReady = currentDevice.IsComputeCapable &&
                                        currentDevice.VramSize >= 0x40000000 &&
                                        currentDevice.DeviceType != VulkanDeviceType.Cpu;

                // 큐 정보가 없으면 기본 큐를 추가
                if (!currentDevice.SupportedQueues.Any())
                {
                    currentDevice.SupportedQueues.Add(global::StringTable.Get(18502));
                    // The second default queue is added only for compute-capable devices; a device
                    // without compute gets just the first one.
                    if (currentDevice.IsComputeCapable)
                    {
                        currentDevice.SupportedQueues.Add(global::StringTable.Get(18511));
                    }
                }

                // API 버전이 없으면 기본 버전 배정
                if (string.IsNullOrEmpty(currentDevice.VulkanVersion))
                {
                    // Only a null or empty version is replaced; any non-empty value is kept as
                    // reported.
                    currentDevice.VulkanVersion = global::StringTable.Get(18519);
                }
            }
        }
        #endregion
    }
}
