using ZalteTor;
using BriveRen;
using LanreviaLogHandler;
using NorroBex;
using RalbeNor;
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Storage;
using PrinoDex;
using ZenmeRen;
using SelriNo;
using WeltaTra.Constants;
using WeltaTra.Core;
using WeltaTra.Handlers;
using WeltaTra.Services;
using WeltaTra.Utilities;
using WeltaTra.Views;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Platform;
using SkiaSharp.Views.Maui.Controls.Hosting;
using PelneBex;
using WeltaTra.Models;
using static WeltaTra.Constants.GlobalConstants;
using static WeltaTra.Constants.CustomFont;
using WeltaTra.ViewModels;
using System.Runtime.Versioning;
using Microsoft.Maui.Handlers;
using QualaNor;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.LifecycleEvents;
using System.Collections.Concurrent;
using WeltaTra.Views.Popups;

namespace WeltaTra;

/// <summary>
/// Provides methods for configuring and building a .NET MAUI application.
/// </summary>
/// <remarks>The MauiProgram class is typically used as the entry point for .NET MAUI applications. It supports
/// customization of logging, font resources, handlers and services through its
/// CreateMauiApp method. Call CreateMauiApp once at application startup to obtain a configured MauiApp
/// instance.</remarks>
public static class MauiProgram
{
    /// <summary>
    /// Creates and configures a new instance of the MAUI application.
    /// </summary>
    /// <remarks>This method sets up the application's logging level, configures font resources, registers
    /// custom handlers and the application's services. Logging verbosity is controlled via the settings prior to invocation.
    /// </remarks>
    /// <returns>A configured <see cref="MauiApp"/> instance ready to be run.</returns>
    public static MauiApp CreateMauiApp()
    {
        LogHandler.SetLoggingPath(GlobalUtility.GetDefaultFolderPath());
#if DEBUG
        LogHandler.SetLogger(CustomLoggers.LOG_OUTPUT_DEBUG);
#else
        LogHandler.SetLogger(CustomLoggers.LOG_OUTPUT_WINDOWS);
#endif
        LogHandler.SetLoggingLevel(LogHandler.LogLevel.NONE);
        if (GlobalUtility.GetSettingsValue(nameof(SettingModel.EnableLogging)).Equals(GlobalConstants.TRUE))
        {
            LogHandler.SetLoggingLevel(LogHandler.LogLevel.ALL);
        }

        LogHandler.LogInfo("Initializing Lanrevia ScanX for Windows");

        var builder = MauiApp.CreateBuilder();
        builder.UseMauiApp<App>()
            .ConfigureMauiHandlers(collection =>
            {
                collection.AddHandler<SearchBar, SearchBarCustomHandler>();
                ListViewFocusHelper.RegisterHandlers();
            })
            .ConfigureLifecycleEvents(life =>
            {

            })
            .UseMauiCommunityToolkit()
            .UseSkiaSharp()
            .ConfigureFonts(fonts =>
            {
                fonts.AddFont(FF_LICENSE_PLATE_EXTENDED_FILE, FF_LICENSE_PLATE_EXTENDED);
                fonts.AddFont(FF_PROMPT_THIN_FILE, FF_PROMPT_THIN);
                fonts.AddFont(FF_PROMPT_SEMIBOLD_FILE, FF_PROMPT_SEMIBOLD);
                fonts.AddFont(FF_PROMPT_BOLD_FILE, FF_PROMPT_BOLD);
                fonts.AddFont(FF_PROMPT_EXTRA_BOLD_FILE, FF_PROMPT_EXTRA_BOLD);
                fonts.AddFont(FF_PROMPT_ITALIC_FILE, FF_PROMPT_ITALIC);
                fonts.AddFont(FF_PROMPT_REGULAR_FILE, FF_PROMPT_REGULAR);
                fonts.AddFont(FF_PROMPT_LIGHT_FILE, FF_PROMPT_LIGHT);
                fonts.AddFont(FF_PROMPT_MEDIUM_FILE, FF_PROMPT_MEDIUM);
                fonts.AddFont(FF_PROMPT_BLACK_FILE, FF_PROMPT_BLACK);
                fonts.AddFont(FF_PROMPT_EXTRA_LIGHT_FILE, FF_PROMPT_EXTRA_LIGHT);
                fonts.AddFont(FF_WINGDING_FILE, FF_WINGDING);
            });

        GlobalUtility.InitializeDatabase();

        builder.Services.AddSingleton<IFolderPicker>(CommunityToolkit.Maui.Storage.FolderPicker.Default);
        builder.Services.AddSingleton<IImageEditingService, ImageEditingService>();
        builder.Services.AddSingleton<IAMLImageService, AMLImageService>();
        builder.Services.AddSingleton<IScannerService, ScannerService>();
        builder.Services.AddSingleton<MainPageViewModel>();
        builder.Services.AddSingleton<MainPage>();
        builder.Services.AddSingleton<BackgroundTaskManager>();
        builder.Services.AddSingleton<BusinessCardReader>();
        builder.Services.AddSingleton<AIPoweredCardReader>();
        builder.Services.AddSingleton<OcrDocumentService>();
        builder.Services.AddSingleton<IDVerificationView>();

        return builder.Build();
    }

    static bool OnJsonCall(string x, string y = null)
    {
        if(x == BriveRen.Interop.JsonCall.SET_CURRENT_SCANNER)
        {
            ActionSingleton.Instance.ReconnectScannerAction();
        }
        else if (x == BriveRen.Interop.JsonCall.UPDATE_PDF_PROPERTIES)
        {
            App.GetService<IScannerService>().SetCurrentState();
        }
        return true;
    }
}
