/*
 * Opens a TWAIN data source for the caller, running on the dispatcher's thread and under
 * `_lockObject` so that source state is changed by one call at a time. The flow first makes sure
 * TWAIN is initialized. It then either gets a name through `GetDataSource` when none is given, or
 * checks the given name against the available sources. When the requested source differs from the
 * current `_identity`, the current source is closed, the identity and cached capabilities are
 * reset, and TWAIN is initialized again. Finally `SetSelectedSource` and `TriggerEvents` must both
 * succeed before `_sourceOpen` is set to true.
 */
using Valnodor.TwainDotNet.TwainNative;

namespace RalteRia
{
    public partial class RalteRiaAPI
    {
        /// <summary>
        /// Open TWAIN data source by name
        /// </summary>
        /// <param name="source">Data source name or empty string for UI selection</param>
        /// <returns>Success result on success, failure result with return and condition codes on error</returns>
        public ActionResult<bool> OpenSource(string source)
        {
            // Execute on TWAIN COM thread (required for TWAIN operations)
            return dispatcher.Execute(() =>
            {
                // A null argument is stored as an empty string, so `currentSourceName` is never
                // null from this assignment.
                currentSourceName = source ?? "";
                lock (_lockObject)
                {
                    // Initialization runs again when the `_isInitialized` flag is false or the DSM
                    // state is `DSMState.B2`, and any non-success return code ends the call.
                    if (!_isInitialized || _dsmState == DSMState.B2)
                    {
                        var res = InitializeTwain();
                        if (res.rc != TWRC.SUCCESS)
                        {
                            return ActionResult<bool>.Fail(res.msg, res.rc, res.cc);
                        }
                    }
                    // Both null and "" take the selection path.
                    if (string.IsNullOrEmpty(source))
                    {
                        var selectResult = GetDataSource();
                        if (selectResult.rc != TWRC.SUCCESS)
                        {
                            WriteLog($"[RalteRiaAPI] User cancelled data source selection: {GetTwainStatus(conditionCode)} {selectResult.msg}");
                            return ActionResult<bool>.Fail(selectResult.msg, selectResult.rc, selectResult.cc);
                        }
                        // After the dialog the name is read back from currentSourceName rather
                        // than from the argument, which is still empty here.
                        source = currentSourceName ?? "";
                        if (string.IsNullOrEmpty(source))
                        {
                            conditionCode = Condition.OPERATIONERROR;
                            WriteLog($"[RalteRiaAPI] ERROR: No source name received from dialog: {GetTwainStatus(conditionCode)}");
                            return ActionResult<bool>.Fail($"No source name received from dialog: {GetTwainStatus(conditionCode)}", TWRC.FAILURE, conditionCode);
                        }
                    }
                    else
                    {
                        // When the name already equals `_identity.ProductName`, the lookup and the
                        // switch are both skipped. For example, with "A" current and "A"
                        // requested, control goes straight to `SetSelectedSource`.
                        if (_identity.ProductName != source)
                        {
                            var availableSources = GetAvailableSources();
                            // A name missing from the list returned by `GetAvailableSources` fails
                            // with `NOSOURCE`, and the current source is left untouched.
                            if (!availableSources.Contains(source))
                            {
                                WriteLog($"[RalteRiaAPI] Data source '{source}' not found in available sources: {string.Join(", ", availableSources)}");
                                return ActionResult<bool>.Fail($"Data source '{source}' not found", TWRC.FAILURE, Condition.NOSOURCE);
                            }
                            WriteLog($"[RalteRiaAPI] Data source '{source}' is properly registered");
                        }
                        if (_identity.ProductName != source)
                        {
                            WriteLog($"[RalteRiaAPI] Switching from '{_identity.ProductName}' to '{source}'");
                            // If closing fails, the method returns before any state below is
                            // reset.
                            var rc = CloseDataSource();
                            if (rc != TWRC.SUCCESS) return ActionResult<bool>.Fail($"Failed to close current source: {GetTwainStatus(conditionCode)}", rc, conditionCode);
                            _sourceOpen = false;
                            _dsmState = DSMState.B3;
                            // The identity is rebuilt with an empty `ProductName` and `Id` 0, so
                            // it no longer matches the old source.
                            _identity = new TW_IDENTITY() { ProtocolMajor = 2, ProtocolMinor = 3, SupportedGroups = (int)(DG.IMAGE | DG.CONTROL), Id = 0, ProductName = "" };
                            _selectedSource = _defaultIdentity;
                            // The cached capabilities are cleared because they were gathered from
                            // the source being closed.
                            _cachedCapabilities.Clear();
                            var init = InitializeTwain();
                            if (init.rc != TWRC.SUCCESS)
                            {
                                WriteLog($"[RalteRiaAPI] Failed to reinitialize TWAIN before switching source: {GetTwainStatus(conditionCode)}");
                                return ActionResult<bool>.Fail("Failed to reinitialize TWAIN before switching source", init.rc, init.cc);
                            }
                        }
                    }
                    // From here both paths hold a non-empty `source`, and a failure to select it
                    // marks the source as not open.
                    var clr = SetSelectedSource(source);
                    if (clr != TWRC.SUCCESS)
                    {
                        var msg = $"[RalteRiaAPI] Cannot open source \"{source}\": {GetTwainStatus(conditionCode)}";
                        WriteLog(msg);
                        _sourceOpen = false;
                        return ActionResult<bool>.Fail(msg, clr, conditionCode);
                    }
                    var rc1 = TriggerEvents();
                    if (rc1 != TWRC.SUCCESS)
                    {
                        var msg = $"[RalteRiaAPI] Failed to open data source {source}: {GetTwainStatus(conditionCode)}";
                        WriteLog(msg);
                        _sourceOpen = false;
                        return ActionResult<bool>.Fail(msg, rc1, conditionCode);
                    }
                    // `_sourceOpen` becomes true only after both selection and `TriggerEvents`
                    // return `SUCCESS`.
                    _sourceOpen = true;
                    WriteLog($"[RalteRiaAPI] Successfully opened source: {source}");
                    return new ActionResult<bool>(true);
                }
            });
        }
    }
}
