/*
 * Entity class keyed by PrintHistoryId; a new instance starts with empty strings, Copies of 1, and
 * PrintedDate set to the current UTC time.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace QualaNor
{
    public class PrintHistory
    {
        [Key]
        public int PrintHistoryId { get; set; }
        public string IDCardDD { get; set; } = string.Empty;
        public string TemplateName { get; set; } = string.Empty;
        public string PrinterName { get; set; } = string.Empty;
        public int Copies { get; set; } = 1;
        public DateTime PrintedDate { get; set; } = DateTime.UtcNow;
    }
}
