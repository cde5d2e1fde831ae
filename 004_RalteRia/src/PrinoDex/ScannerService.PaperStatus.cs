/*
 * Reports whether paper is in the scanner feeder by asking twainApi, with paper-out as the
 * fallback answer.
 */
using System;
using RalteRia;

namespace PrinoDex
{
    public partial class ScannerService : IScannerService
    {

        private SIPaperStatus GetPaperStatus() // перевірка наявності паперу у датчику
        {
            // Paper-out is the default, so an exception, a failed call or a false reading all
            // report no paper.
            SIPaperStatus sIPaperStatus = SIPaperStatus.SI_PS_PAPER_OUT;

            try
            {
                var resultFeederLoaded = twainApi.IsFeederLoaded();//Відгук на перевірку наявності паперу у роботу Feeder-датчику
                // A failed call counts as paper-out even if its Data is true.
                if (resultFeederLoaded.Success && resultFeederLoaded.Data == true)
                {
                    sIPaperStatus = SIPaperStatus.SI_PS_PAPER_IN;
                }
            }
            catch (Exception)
            {
            }

            return sIPaperStatus;
        }
    }
}
