/*
 * Checks phone and email strings against regular expressions after trimming spaces at both ends.
 * Any exception, including a null argument, is logged and reported as false.
 */
using System.Text.RegularExpressions;

namespace WeltaTra.Services
{
    public class FormValidation
    {
        public static bool IsValidPhoneNumber(string phoneNumber)
        {
            try
            {
                // Only checks length and allowed characters, not their order: "+1 (555) 123-4567"
                // passes, but so does "++--".
                Regex regex = new Regex("^[0-9 ()+-]{3,25}$");
                return regex.IsMatch(phoneNumber.Trim(' '));
            }
            catch (Exception ex)
            {
                LanreviaLogHandler.LogHandler.LogError(ex);
            }
            return false;
        }
        public static bool IsValidEmail(string emailAddress)
        {
            try
            {
                Regex regex = new Regex(@"^[a-zA-Z_\-\.0-9]+@[a-zA-Z0-9_\-]+(\.[a-zA-Z0-9_\-]+)*\.[a-zA-Z]{2,}$", RegexOptions.IgnoreCase);
                return regex.IsMatch(emailAddress.Trim(' '));
            }
            catch (Exception ex)
            {
                LanreviaLogHandler.LogHandler.LogError(ex);
            }
            return false;
        }
    }
}
