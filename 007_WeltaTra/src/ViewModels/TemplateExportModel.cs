/*
 * Holds a template for export: its name, type, size in inches, printer model and field mappings as
 * JSON text, defaulting to "[]".
 */
namespace WeltaTra.ViewModels
{
    public class TemplateExportModel
    {
        public string Name { get; set; } = string.Empty;
        public int TemplateType { get; set; }
        public double WidthInches { get; set; }
        public double HeightInches { get; set; }
        public string FieldMappingsJson { get; set; } = "[]";
        public string PrinterModel { get; set; } = string.Empty;
    }
}
