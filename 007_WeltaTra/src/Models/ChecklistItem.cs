/*
 * Holds one checklist line as editable text paired with an ItemStatus, set through either
 * constructor or the properties.
 */
namespace WeltaTra.Models
{
    public class ChecklistItem
    {
        /// <summary>
        /// Starts empty, so parameterless construction leaves Text non-null.
        /// </summary>
        private string _text = string.Empty;

        public ChecklistItem()
        {
        }

        public ChecklistItem(string text, ItemStatus status)
        {
            Text = text;
            Status = status;
        }

        public string Text
        {
            get => _text;
            set => _text = value;
        }

        public ItemStatus Status { get; set; }
    }
}
