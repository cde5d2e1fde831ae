namespace WeltaTra.Models
{
    /// <summary>The file types the CSV import pickers offer; the member names, lowercased, are the extensions.</summary>
    public enum ImportFileFormat { CSV }

    /// <summary>The image types the contact image picker offers; the member names, lowercased, are the extensions.</summary>
    public enum ImageFileFormat { JPG, JPEG, PNG, BMP, TIFF }
}
