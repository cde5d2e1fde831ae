/*
 * Declares the state fields of a partial class implementing IScannerService, covering native
 * handles, a progress callback, scanner source lists, scanner state and status text.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using RalteRia;
using RalteRia.CSharpPort;

namespace PrinoDex
{
    public partial class ScannerService : IScannerService
    {
        private nint deviceHandle;
        private PagesReadyHandler scanSession;
        private ProgressCallbackDelegate progressCallback;
        /// <summary>
        /// Static, so this one reference of the class's own type is shared by every instance.
        /// </summary>
        private static ScannerService defaultInstance;
        private List<ScannerSourceInfo> availableSources;

        private nint nativeHandle;
        private bool isActive;
        /// <summary>
        /// An array of native handles rather than a single one.
        /// </summary>
        private nint[] imageHandles;
        private SCANNER_STATE scannerState;
        private string statusMessage;
        private bool isBusy;
        private List<string> messages;
        private List<ScannerSourceInfo> discoveredSources;
        private RalteRia.RalteRiaAPI twainApi;
    }
}
