using System.ComponentModel.DataAnnotations;

namespace QualaNor
{
    /// <summary>
    /// Profile class to configure scan settings for scanning.
    /// </summary>
    public class Profile
    {
        /// <summary>
        /// Gets or sets Profile Id.
        /// </summary>
        [Key]
        public int ProfileId { get; set; }
        /// <summary>
        /// Gets or sets Profile name
        /// </summary>
        [Required]
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets Scan type.
        /// </summary>
        public int ScanType { get; set; }
        /// <summary>
        /// Gets or sets color type.
        /// </summary>
        public int Color { get; set; }
        /// <summary>
        /// Gets or sets destination type.
        /// </summary>
        public int Destination { get; set; }
        /// <summary>
        /// Gets or sets Page Size.
        /// </summary>
        public int PageSize { get; set; }

        /// <summary>
        /// Gets or sets DPI.
        /// </summary>
        public int DPI { get; set; }

        /// <summary>
        /// Gets or sets Value indicating whether Auto crop enabled.
        /// </summary>
        public bool IsAutoCrop { get; set; }

        /// <summary>
        /// Gets or sets a Value indicating whether to enable deskew.
        /// </summary>
        public bool IsAutoDeskew { get; set; }

        /// <summary>
        /// Gets or sets value Indicating whether enable Rotate
        /// </summary>
        public bool IsAutoRotate { get; set; }
        /// <summary>
        /// Gets or sets value Indicating whether duplex images are merged
        /// </summary>
        public bool IsMergeDuplexImages { get; set; }

        /// <summary>
        /// Gets or sets value Indicating whether blank pages are removed
        /// </summary>
        public bool IsBlankPageRemoval { get; set; }
        /// <summary>
        /// Gets or sets value Indicating whether the TWAIN interface is shown
        /// </summary>
        public bool IsShowTWAINInterface { get; set; }
        /// <summary>
        /// Gets or sets value Indicating whether both sides are scanned
        /// </summary>
        public bool IsScanBothSides { get; set; }

        /// <summary>
        /// Gets or sets a value to configure date formate.
        /// </summary>
        public int DateFormat { get; set; }

        /// <summary>
        /// Gets or sets an imageFileType property.
        /// </summary>
        public int FileType { get; set; }

        /// <summary>
        /// Gets or sets the file name properties.
        /// </summary>
        public int FileNameType { get; set; }

        /// <summary>
        /// Gets or sets Page type property.
        /// </summary>
        public int PageType { get; set; }

        /// <summary>
        /// Gets or sets a value to configure attached label for each image.
        /// </summary>
        public bool IsEnableTagging { get; set; }

        /// <summary>
        /// Gets or sets if overwrite prompt should be shown while saving file.
        /// </summary>
        public bool IsPromptOverwrite { get; set; }

        /// <summary>
        /// Gets or sets if should prompt for filename after every scan.
        /// </summary>
        public bool IsPromptForFileName { get; set; }
    }
}
