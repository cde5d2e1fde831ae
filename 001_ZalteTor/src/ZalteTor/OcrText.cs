/*
 * Holds a text string with integer position, size and page number.
 */
namespace ZalteTor
{
    public class OcrText
    {
        public string text = "";
        /// <summary>
        /// These five fields stay zero until a caller sets them.
        /// </summary>
        public int x, y, height, width, pageNumber;
    }
}
