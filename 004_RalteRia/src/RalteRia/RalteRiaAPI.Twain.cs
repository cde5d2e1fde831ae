using System;
using System.Collections.Generic;
using System.Drawing;
using LanreviaLogHandler;
using Valnodor;
using Valnodor.TwainDotNet.TwainNative;
using Valnodor.TwainDSM.Net;

namespace RalteRia
{
    public partial class RalteRiaAPI
    {
        // State of the raw DSM session that OpenSource runs through.
        private readonly object _lockObject = new object();
        private bool _isInitialized;
        private bool _sourceOpen;
        private DSMState _dsmState;
        private Condition conditionCode;
        private TW_IDENTITY _identity = new TW_IDENTITY() { ProductName = "" };
        private TW_IDENTITY _selectedSource;
        private readonly TW_IDENTITY _defaultIdentity = new TW_IDENTITY() { ProductName = "" };
        private readonly Dictionary<int, object> _cachedCapabilities = new Dictionary<int, object>();

        private (TWRC rc, Condition cc, string msg) InitializeTwain()
        {
            var rc = DataSourceManager.Open(_identity);
            if (rc != TWRC.SUCCESS)
            {
                conditionCode = Condition.OPERATIONERROR;
                return (rc, conditionCode, "Failed to open the data source manager");
            }
            _isInitialized = true;
            _dsmState = DSMState.B3;
            return (rc, Condition.SUCCESS, string.Empty);
        }

        /// <summary>
        /// The source selection dialog; the chosen name is left in currentSourceName.
        /// </summary>
        private (TWRC rc, Condition cc, string msg) GetDataSource()
        {
            var selected = new TW_IDENTITY();
            var rc = DataSourceManager.UserSelect(selected);
            if (rc != TWRC.SUCCESS)
            {
                conditionCode = Condition.NOSOURCE;
                return (rc, conditionCode, "No data source selected");
            }
            currentSourceName = selected.ProductName;
            return (rc, Condition.SUCCESS, string.Empty);
        }

        private List<string> GetAvailableSources() => DataSourceManager.GetSources();

        private TWRC CloseDataSource() => DataSourceManager.CloseDS(_identity);

        /// <summary>
        /// Opens the named source through DTWAIN (SessionState.SelectSource sets deviceHandle) and records its identity.
        /// </summary>
        private TWRC SetSelectedSource(string source)
        {
            var selected = new SessionState() { Title = source, Owner = this }.SelectSource();
            if (!selected.Success || !selected.Data)
            {
                conditionCode = Condition.NOSOURCE;
                return TWRC.FAILURE;
            }
            _selectedSource = new TW_IDENTITY() { ProtocolMajor = 2, ProtocolMinor = 3, SupportedGroups = (int)(DG.IMAGE | DG.CONTROL), ProductName = source };
            return TWRC.SUCCESS;
        }

        /// <summary>
        /// Hands the selected source to the DSM; once it accepts, the source is the current identity.
        /// </summary>
        private TWRC TriggerEvents()
        {
            var rc = DataSourceManager.OpenDS(_selectedSource);
            if (rc != TWRC.SUCCESS)
            {
                conditionCode = Condition.OPERATIONERROR;
                return rc;
            }
            _identity = _selectedSource;
            return rc;
        }

        private static string GetTwainStatus(Condition cc) => $"TWAIN condition {cc}";

        private static void WriteLog(string message) => LogHandler.LogInfo(message);

        private static int ResolveDpi(ScanDPI dpi) => (int)dpi;

        /// <summary>
        /// Applies the scan settings to the open source and acquires every page it feeds.
        /// </summary>
        private ActionResult<List<Bitmap>> AcquireImages()
        {
            try
            {
                ClearImages();
                ApplyScanSettings();
                int status = 0;
                // -1 takes the pixel type already set and every page the feeder holds; the source stays open.
                IntPtr acquisitions = TwainAPI.DTWAIN_AcquireNative(deviceHandle, -1, -1, ShowTwainUI ? 1 : 0, 0, ref status);
                for (int i = 0; i < TwainAPI.DTWAIN_GetNumAcquisitions(acquisitions); i++)
                {
                    for (int j = 0; j < TwainAPI.DTWAIN_GetNumAcquiredImages(acquisitions, i); j++)
                    {
                        images.Add(ConvertDibHandleToBitmap(TwainAPI.DTWAIN_GetAcquiredImage(acquisitions, i, j)));
                    }
                }
            }
            catch (Exception ex)
            {
                lastErrorMessage = ex.Message;
                return new ActionResult<List<Bitmap>>(true, ex.Message);
            }
            return new ActionResult<List<Bitmap>>(images);
        }
    }
}
