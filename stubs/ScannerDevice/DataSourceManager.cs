// Stands in for the TWAIN Data Source Manager (Valnodor.TwainDSM.Net): it knows the one scanner of the device stand-in.
using System.Collections.Generic;
using Valnodor.TwainDotNet.TwainNative;

namespace Valnodor.TwainDSM.Net
{
    public static class DataSourceManager
    {
        private static bool open;

        public static TWRC Open(TW_IDENTITY application)
        {
            open = true;
            return TWRC.SUCCESS;
        }

        /// <summary>Product names of the sources the manager can open: the scanner while it is attached.</summary>
        public static List<string> GetSources()
        {
            var sources = new List<string>();
            if (open && ScannerDevice.Dtwain.IsAttached())
            {
                sources.Add(ScannerDevice.Dtwain.ProductName);
            }
            return sources;
        }

        /// <summary>The selection dialog: with no one to choose here, the only attached source is taken; none cancels.</summary>
        public static TWRC UserSelect(TW_IDENTITY source)
        {
            List<string> sources = GetSources();
            if (sources.Count == 0)
            {
                return TWRC.CANCEL;
            }
            source.ProductName = sources[0];
            return TWRC.SUCCESS;
        }

        public static TWRC OpenDS(TW_IDENTITY source)
        {
            return GetSources().Contains(source.ProductName) ? TWRC.SUCCESS : TWRC.FAILURE;
        }

        public static TWRC CloseDS(TW_IDENTITY source)
        {
            return TWRC.SUCCESS;
        }
    }
}
