/*
 * Provides image cleanup, disposal, error and source-name properties, and scanner queries; listing
 * and closing sources go through dispatcher.Execute, while the connection check calls OpenSource
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;

namespace RalteRia
{
    public partial class RalteRiaAPI
    {
        #region Image Handling

        /// <summary>
        /// Disposes each non-null bitmap before emptying the list, so entries are released and not
        /// just removed; any exception is caught and ignored.
        /// </summary>
        public void ClearImages()
        {
            try
            {
                foreach (Bitmap image in images)
                    if (image != null)
                        image.Dispose();
                images.Clear();
            }
            catch (Exception) { }
        }

        #endregion

        #region Cleanup

        public void Dispose()
        {
            dispatcher.Dispose();
        }

        #endregion

        #region Properties

        public string LastError
        {
            get { return lastErrorMessage; }
            set { lastErrorMessage = value; }
        }

        public string CurrentSource
        {
            get { return currentSourceName; }
        }

        #endregion

        public ActionResult<List<TwainSourceInfo>> GetSources()
        {
            // GetSources2 is passed to dispatcher.Execute, and its result is returned unchanged.
            return dispatcher.Execute<ActionResult<List<TwainSourceInfo>>>(GetSources2);
        }

        public bool CloseSource()
        {
            return dispatcher.Execute<bool>(CloseScanner);
        }

        #region Device Info

        public ActionResult<bool> IsScannerConnected(string source)
        {
            // Connection is judged by trying to open the named source.
            return OpenSource(source);
        }

        public ActionResult<bool> IsAvailable()
        {
            return new ActionResult<bool>(IsDeviceOnline());
        }

        #endregion
    }
}
