using System.ComponentModel.DataAnnotations;

namespace QualaNor
{
    /// <summary>
    /// SystemSettings Entity
    /// </summary>
    public class SystemSettings
    {
        /// <summary>
        /// Gets or sets ID
        /// </summary>
        [Key]
        public int Id { get; set; }
        /// <summary>
        /// Gets or sets Key Name
        /// </summary>
        [Required]
        public string Key { get; set; }
        /// <summary>
        /// Gets or sets Value
        /// </summary>
        [Required]
        public string Value { get; set; }
    }
}
