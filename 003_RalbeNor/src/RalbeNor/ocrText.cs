/*
 * Holds one piece of recognized text with its position, a score for each field type, and values
 * read from it, with the constants giving indexes into ranks.
 */
using Microsoft.Maui.Storage;
using Microsoft.Maui.Graphics.Platform;
using System.Drawing;

namespace RalbeNor;

    public class ocrText
    {
        public const int ADDRESS = 0;
        public const int CITY_STATE_ZIP = 1;
        public const int NAME = 2;
        public const int TITLE = 3;
        public const int COMPANY = 4;
        public const int OFFICE_PHONE = 5;
        public const int FAX_PHONE = 6;
        public const int CELL_PHONE = 7;
        public const int EMAIL = 8;
        public const int URL = 9;
        public const int FIRST_NAME = 10;
        public const int LAST_NAME = 11;
        /// <summary>
        /// This second set of indexes reuses 0 to 5, so VENDOR shares a rank slot with ADDRESS,
        /// DATE with CITY_STATE_ZIP, and so on, and the twelve-slot array covers both sets.
        /// </summary>
        public const int VENDOR = 0;
        public const int DATE = 1;
        public const int PHONE = 2;
        public const int TAX = 3;
        public const int TOTAL = 4;
        public const int CARD = 5;
        public string text;
        public System.Drawing.Point coordinate;
        /// <summary>
        /// Indexed by the constants above, with length LAST_NAME + 1, which is 12.
        /// </summary>
        public int[] ranks;
        public bool Found;
        public String PhoneNumber;
        public float currencyValue;
        public String dateValue;

        public ocrText()
        {
            // One slot per field, ADDRESS through LAST_NAME.
            ranks = new int[LAST_NAME + 1];
            for (int i = 0; i < ranks.Length; i++)
            {
                ranks[i] = 0;
            }
            Found = false;
            // Starts at -1 rather than 0, so an unset value differs from a zero amount.
            currencyValue = -1;
            dateValue = "";
            PhoneNumber = "";
        }
    }
