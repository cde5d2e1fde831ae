/*
 * Turns raw recognized card text into a BusinessCardValues record. ExtractValuesAsync raises the
 * ocrWorking flag while it runs, has ReadCardAsync fill a key-to-text dictionary from the text,
 * then copies chosen entries into the result through GetValueOrEmpty. Empty text or an empty
 * dictionary returns a result with no fields copied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace RalbeNor
{
    public partial class BusinessCardReader
    {
        private async Task<BusinessCardValues> ExtractValuesAsync( string rawText )
        {
            // Set before any check, and cleared again before each return.
            this.ocrWorking = true;
            var result = new BusinessCardValues();
            // An empty string skips reading entirely and falls through to the shared flag reset
            // below.
            if ( rawText.Length > 0 )
            {
                var fields = new Dictionary<string, string>();
                // ReadCardAsync fills the dictionary passed in; it is awaited so the entries are
                // complete before the emptiness check.
                await this.ReadCardAsync( rawText, fields );
                if ( !fields.Any() )
                {
                    this.ocrWorking = false;
                    return result;
                }
                // Each key comes from LookupString by numeric id, and the target is passed by ref,
                // so these members must be fields rather than properties.
                this.GetValueOrEmpty( fields, global::StringDecryptor.LookupString( 16650 ), ref result.Address );
                this.GetValueOrEmpty( fields, global::StringDecryptor.LookupString( 16673 ), ref result.FaxPhone );
                this.GetValueOrEmpty( fields, global::StringDecryptor.LookupString( 16850 ), ref result.Title );
                this.GetValueOrEmpty( fields, global::StringDecryptor.LookupString( 16677 ), ref result.Name );
                this.GetValueOrEmpty( fields, global::StringDecryptor.LookupString( 16680 ), ref result.LastName );
                this.GetValueOrEmpty( fields, global::StringDecryptor.LookupString( 16845 ), ref result.FirstName );
                this.GetValueOrEmpty( fields, global::StringDecryptor.LookupString( 16856 ), ref result.Company );
                this.GetValueOrEmpty( fields, global::StringDecryptor.LookupString( 16886 ), ref result.Email );
                this.GetValueOrEmpty( fields, global::StringDecryptor.LookupString( 16832 ), ref result.CellPhone );
                this.GetValueOrEmpty( fields, global::StringDecryptor.LookupString( 16892 ), ref result.URL );
                this.GetValueOrEmpty( fields, global::StringDecryptor.LookupString( 16864 ), ref result.OfficePhone );
                this.GetValueOrEmpty( fields, global::StringDecryptor.LookupString( 16839 ), ref result.Notes );
            }

            // Reached by both the empty-text path and the fully copied path.
            this.ocrWorking = false;
            return result;
        }
    }
}
