/*
 * Launches card reading as an async state machine over the text and field dictionary, and adds
 * array values to that dictionary only when non-empty.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace RalbeNor
{
    public partial class BusinessCardReader
    {
        private Task ReadCardAsync(string text, Dictionary<string, string> fields)
        {
            CardReadState state = default;
            state.Builder = AsyncTaskMethodBuilder.Create();
            state.Reader = this;
            state.Text = text;
            state.Fields = fields;
            state.State = -1;
            // Start runs the machine until its first await, so the returned Task may already be
            // complete.
            state.Builder.Start(ref state);
            return state.Builder.Task;
        }

        private void AddIfPresent(ref Dictionary<string, string> fields, string[] values, int index, string key)
        {
            if (values[index] != null)
            {
                // Null and empty strings are skipped; a duplicate key makes Add throw.
                if (values[index] != "")
                {
                    string value = values[index];
                    fields.Add(key, value);
                }
            }
        }
    }
}
