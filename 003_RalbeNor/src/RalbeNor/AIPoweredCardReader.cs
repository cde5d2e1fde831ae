/*
 * Extracts contact fields from a business card's OCR text by running a local llama model and
 * parsing its JSON reply into a BizCardContactAI. ReadCardData calls InitializeLlm on first use.
 * InitializeLlm picks a native libllama library for the backend, may replace the base prompt from
 * a file, loads the weights and builds a stateless executor with fixed inference settings. The
 * prompt and the fenced OCR text are then streamed through that executor and deserialized. CUDA
 * and Vulkan detection results are cached per instance, and BackendTest probes a backend by
 * launching llama-server; ReadCardData and BackendTest swallow exceptions and return null or
 * false.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using LanreviaLogHandler;
using RalbeNor.Helpers;
using RalbeNor.Models;
using RalbeNor.Platforms.Windows;
using LLama;
using LLama.Common;
using LLama.Native;
using LLama.Sampling;

namespace RalbeNor;

public class AIPoweredCardReader
{
    /// <summary>
    /// Becomes true only when InitializeLlm completes without throwing; while false, every
    /// ReadCardData call tries to initialize again.
    /// </summary>
    private bool _isInitialized;
    private ModelParams _modelParams;
    private LLamaWeights _weights;
    private StatelessExecutor _executor;
    private InferenceParams _inferenceParams;
    private bool _isCudaAvailable = false;
    private  bool _isVulkanAvailable = false;
    private bool _isCudaChecked = false;
    private bool _isVulkanChecked = false;
    /// <summary>
    /// Default extraction prompt, kept unless the prompt file exists and has non-whitespace
    /// content.
    /// </summary>
    private string _basePrompt = "You are a precise data extraction engine. Task: Extract contact fields from business card text and output ONLY a valid JSON object. Rules: Output must be pure JSON with exactly these fields: {\"fullName\": \"\",\"position\": \"\",\"department\": \"\",\"email\": \"\",\"workPhone\": \"\",\"mobilePhone\": \"\",\"companyName\": \"\",\"companyWebsite\": \"\",\"address\": \"\"},  No markdown, no ```json, no explanations before/after JSON. Set empty string \"\" for missing fields. Fix common OCR errors (0 vs O, 1 vs l, etc). Output must be pure JSON with exactly these fields.";

    /// <summary>
    /// The native library configuration is done before LoadFromFile, because LLamaSharp fixes its
    /// native library on first native use. An empty modelPath returns early and leaves the reader
    /// uninitialized.
    /// </summary>
    private void InitializeLlm(string modelPath, string basePromptFile, BackendType backendType, bool isEnableInstrumentedBuild, string llmGPUFolder = "")
    {
        try
        {
            if (string.IsNullOrEmpty(modelPath))
                return;

            var libraryLlama = AppDomain.CurrentDomain.BaseDirectory;

            // CUDA takes libllama.dll straight from llmGPUFolder, Vulkan takes it from a subfolder
            // of it, and every other backend uses a nested path under the application directory.
            // If that file is missing, no library override is applied.
            if (backendType == BackendType.LLM_CUDA)
                libraryLlama = System.IO.Path.Combine(llmGPUFolder, "libllama.dll");
            else if (backendType == BackendType.LLM_VULKAN)
                libraryLlama = System.IO.Path.Combine(llmGPUFolder, "VULKAN_SUBFOLDER", "libllama.dll");
            else
                libraryLlama = System.IO.Path.Combine(libraryLlama, "CPU_SUBFOLDER_1", "CPU_SUBFOLDER_2", "CPU_SUBFOLDER_3", "libllama.dll");

            if (File.Exists(libraryLlama))
            {
                NativeLibraryConfig.LLama.WithAvx(AvxLevel.Avx2);
                NativeLibraryConfig.LLama.WithLibrary(libraryLlama);

                if (backendType == BackendType.LLM_CUDA || backendType == BackendType.LLM_VULKAN)
                {
                    // Both flags are set, so only the requested GPU backend is enabled.
                    NativeLibraryConfig.All.WithCuda(backendType == BackendType.LLM_CUDA);
                    NativeLibraryConfig.All.WithVulkan(backendType == BackendType.LLM_VULKAN);
                }
            }

            if (File.Exists(basePromptFile))
            {
                var basePromptFileContent = File.ReadAllText(basePromptFile);
                if (!string.IsNullOrWhiteSpace(basePromptFileContent))
                {
                    _basePrompt = basePromptFileContent;
                }
            }

            // The 1024-token context must hold the base prompt, the OCR text and up to 256
            // generated tokens.
            _modelParams = new ModelParams(modelPath) { ContextSize = 1024 };
            _weights = LLamaWeights.LoadFromFile(_modelParams);

            // A stateless executor starts each InferAsync call from a fresh context, so one card's
            // text does not carry into the next. ApplyTemplate wraps the prompt in the model's
            // chat template together with SystemMessage.
            _executor = new StatelessExecutor(_weights, _modelParams, null)
            {
                ApplyTemplate = true,
                SystemMessage = "You are an assistant that extracts contact information from business cards. Your task is to extract fields and return a valid JSON object only, with no additional text or explanation. Rules: Respond **only** with a valid JSON object. Always include **all fields** defined in the schema. Never omit any field. If a field is missing in the card, set it to an empty string (\"\")."
            };

            // Output is capped at 256 tokens and stops if the model emits a code fence. The fixed
            // seed makes sampling repeat for identical input.
            _inferenceParams = new InferenceParams
            {
                MaxTokens = (int)256,
                AntiPrompts = new List<string>{"```"},
                SamplingPipeline = new DefaultSamplingPipeline
                {
                    Seed = 1234,
                }
            };

            _isInitialized = true;
        }
        catch
        {
            // Any load failure leaves the flag false, so the next ReadCardData call retries.
            _isInitialized = false;
        }
    }

    /// <summary>
    /// The model path, prompt file and backend only matter until initialization succeeds, and later
    /// calls ignore them. Returns null if initialization fails, the reply is blank, or anything
    /// throws.
    /// </summary>
    public async Task<BizCardContactAI?> ReadCardData(string modelPath, string ocrText, string promptFile, BackendType backendType, bool isEnableInstrumentedBuild = false, string llmGPUFolder = "")
    {
        try
        {
            Stopwatch stopwatch = null;
            long elapsedTime = 0;

            if (isEnableInstrumentedBuild)
            {
                stopwatch = Stopwatch.StartNew();
            }

            if (!_isInitialized)
            {
                InitializeLlm(modelPath, promptFile, backendType, isEnableInstrumentedBuild, llmGPUFolder);

                if (stopwatch != null)
                {
                    // elapsedTime starts at 0, so this logs the initialization time alone.
                    elapsedTime = stopwatch.ElapsedMilliseconds - elapsedTime;
                    LogHandler.LogInfo($"Elapsed Milliseconds For InitializeLLm: {elapsedTime} ms");
                }
            }

            if (!_isInitialized || (_executor == null))
                return null;

            // The OCR text is fenced with ``` after the base prompt.
            var cardText = _basePrompt + $"\n```\n{ocrText}\n```\n";

            string fullResponse = string.Empty;

            await foreach (var line in _executor.InferAsync(cardText, _inferenceParams))
            {
                // Whitespace-only chunks are dropped and newlines become spaces, so the reply is
                // joined into one line.
                if (!string.IsNullOrWhiteSpace(line))
                {
                    var temp  = line.Replace("\n", " ");

                    fullResponse += temp;
                }
            }

            if (stopwatch != null)
            {
                stopwatch.Stop();
                // This subtracts the initialization time. For example, 800 ms of initialization
                // within 2300 ms in total logs 1500 ms of processing; when no initialization ran,
                // the total is logged.
                elapsedTime = stopwatch.ElapsedMilliseconds - elapsedTime;
                LogHandler.LogInfo($"LLM Processing time: {elapsedTime} ms");
            }

            if (!string.IsNullOrWhiteSpace(fullResponse))
            {
                return JsonHelper.DeserializeSafe<BizCardContactAI>(fullResponse);
            }
        }
        catch
        {
        }

        return null;
    }

    public bool IsGpusAvailable()
    {
        // Reads only the cached flags, so it returns false until IsCudaAvailable or
        // IsVulkanAvailable has run and found a device.
        return _isCudaAvailable || _isVulkanAvailable;
    }

    public bool IsVulkanAvailable()
    {
        if (!_isVulkanChecked)
        {
            // The flag is set before detection, so detection runs at most once per instance; if
            // detection throws, availability stays false.
            _isVulkanChecked = true;
            var devices = VulkanDetector.DetectVulkanDevices();

            var filteredDevices = devices.Where(dev => dev.IsMLReady).ToList();

            // True only when the Vulkan runtime is reported and at least one device has IsMLReady
            // set.
            _isVulkanAvailable = VulkanDetector.IsVulkanAvailable() && filteredDevices.Any();
        }

        return _isVulkanAvailable;
    }

    public bool IsCudaAvailable()
    {
        if (!_isCudaChecked)
        {
            _isCudaChecked = true;
            var gpus = CudaDetector.DetectNvidiaGpus();

            var filteredGpus = gpus.Where(gpu => gpu.IsMLReady).ToList();

            _isCudaAvailable = filteredGpus != null ? filteredGpus.Any() : false;
        }

        return _isCudaAvailable;
    }

    /// <summary>
    /// CUDA looks for libllama.dll directly in llmGPUFolder, and other backends look under its CPU
    /// subfolder. Returns true only when that library exists and llama-server lists devices with
    /// exit code 0.
    /// </summary>
    public bool BackendTest(string llmGPUFolder, BackendType backendType)
    {
        try
        {
            var libraryLlama = string.Empty;

            if (backendType == BackendType.LLM_CUDA)
                libraryLlama = System.IO.Path.Combine(llmGPUFolder, "libllama.dll");
            else
                libraryLlama = System.IO.Path.Combine(llmGPUFolder, "CPU", "libllama.dll");

            if (File.Exists(libraryLlama))
            {
                var exePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "llama-server.exe");

                var psi = new ProcessStartInfo
                {
                    FileName = exePath,
                    Arguments = $"--list-devices --library \"{libraryLlama}\" --backend " +
                                (backendType == BackendType.LLM_CUDA ? "BACKEND_CUDA_ARGS" : "BACKEND_OTHER_ARGS"),
                    RedirectStandardOutput = true,
                    UseShellExecute = false,
                    WorkingDirectory = System.IO.Path.GetDirectoryName(exePath)
                };

                using var process = new Process { StartInfo = psi };
                process.Start();

                // Stdout is read to the end before WaitForExit, so a full output pipe cannot stall
                // the child process while it is being waited on.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();

                return process.ExitCode == 0;
            }
        }
        catch
        {
        }

        return false;
    }
}
