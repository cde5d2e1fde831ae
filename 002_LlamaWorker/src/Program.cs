/*
 * Checks whether a llama native library at a given path loads for a chosen GPU backend, and
 * reports the result through console lines and the process exit code. Main validates the two
 * arguments, maps the backend name through ParseBackend, applies the NativeLibraryConfig settings,
 * and then calls DryRun to attempt the load. The exit codes are 0 for loaded, 1 for a failed load,
 * 2 for too few arguments, 3 for a missing file or a non-GPU backend, and -1 for any exception.
 */
using System;
using LLama.Native;

namespace LlamaWorker
{
    class Program
    {
        static int Main(string[] args)
        {
            try
            {
                if (args.Length < 2)
                {
                    Console.WriteLine("Usage: LlamaWorker.exe <dllPath> <backend>");
                    return 2;
                }

                string dllPath = args[0];
                // Lowercasing lets "CUDA" or "Vulkan" match the lowercase patterns in
                // ParseBackend.
                string backendArg = args[1].ToLower();

                if (!System.IO.File.Exists(dllPath))
                {
                    Console.WriteLine("[ERROR] DLL not found: " + dllPath);
                    return 3;
                }

                LlamaBackend backend = ParseBackend(backendArg);

                // Any name other than cuda or vulkan parses to CPU. So "cpu" or a typo such as
                // "vulcan" exits with 3 without printing anything, the same code as a missing DLL.
                if (backend == LlamaBackend.CPU)
                {
                    return 3;
                }

                Console.WriteLine("[INFO] DLL Path: " + dllPath);
                Console.WriteLine($"[INFO] Backend: {backend}");

                // These settings must come before DryRun, which loads using the configuration
                // built here.
                NativeLibraryConfig.LLama.WithAvx(AvxLevel.Avx2);
                NativeLibraryConfig.LLama.WithLibrary(dllPath);

                // Set backends explicitly
                switch (backend)
                {
                    // Each case sets both flags, so at most one GPU backend is enabled.
                    case LlamaBackend.CUDA:
                        NativeLibraryConfig.All.WithCuda(true);
                        NativeLibraryConfig.All.WithVulkan(false);
                        break;
                    case LlamaBackend.Vulkan:
                        NativeLibraryConfig.All.WithCuda(false);
                        NativeLibraryConfig.All.WithVulkan(true);
                        break;
                    default:
                        NativeLibraryConfig.All.WithCuda(false);
                        NativeLibraryConfig.All.WithVulkan(false);
                        break;
                }

                // Try loading
                if (NativeLibraryConfig.LLama.DryRun(out var info))
                {
                    Console.WriteLine("[SUCCESS] Backend loaded successfully.");
                    return 0;
                }

                Console.WriteLine("[FAILED] Backend failed.");
                return 1;
            }
            catch (Exception ex)
            {
                Console.WriteLine("[EXCEPTION]");
                Console.WriteLine(ex.Message);
                return -1;
            }
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so Main passes the lowercased name; any unmatched
        /// input falls back to CPU.
        /// </summary>
        private static LlamaBackend ParseBackend(string arg)
        {
            return arg switch
            {
                "cuda" => LlamaBackend.CUDA,
                "vulkan" => LlamaBackend.Vulkan,
                _ => LlamaBackend.CPU
            };
        }
    }

    public enum LlamaBackend
    {
        CPU,
        CUDA,
        Vulkan
    }
}
