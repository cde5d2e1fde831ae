using System.ComponentModel.DataAnnotations;

namespace QualaNor
{
    /// <summary>
    /// ProfileSettings Entity
    /// </summary>
    public class ProfileSettings
    {
        /// <summary>
        /// Gets or sets ID
        /// </summary>
        [Key]
        public int Id { get; set; }
        /// <summary>
        /// Gets or sets Profile Key Name
        /// </summary>
        [Required]
        public string Key { get; set; }
        /// <summary>
        /// Gets or sets Value
        /// </summary>
        [Required]
        public string Value { get; set; }
        /// <summary>
        /// Gets or sets ProfileId
        /// </summary>
        public int? ProfileId { get; set; }
    }
}
