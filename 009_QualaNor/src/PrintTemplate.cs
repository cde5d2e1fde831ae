/*
 * Entity whose initial values match the column defaults in the PrintTemplates CREATE TABLE
 * statement in DatabaseUtility: 2.0 by 3.5 inches, an empty JSON array of field mappings and empty
 * text. CreatedDate differs, starting at the current UTC time rather than that statement's fixed
 * default.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace QualaNor
{
    public class PrintTemplate
    {
        [Key]
        public int TemplateId { get; set; }
        [Required]
        public string Name { get; set; } = string.Empty;
        public int TemplateType { get; set; }
        public double WidthInches { get; set; } = 2.0;
        public double HeightInches { get; set; } = 3.5;
        public string FieldMappingsJson { get; set; } = "[]";
        public string PrinterModel { get; set; } = string.Empty;
        public bool IsBuiltIn { get; set; }
        public bool IsDefault { get; set; }
        public DateTime CreatedDate { get; set; } = DateTime.UtcNow;
    }
}
