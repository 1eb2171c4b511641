namespace FenviLix.Mobile.Models
{
    /// <summary>
    /// Search hit for a question; ItemId is the question's Id.
    /// </summary>
    public class SingleSearchItem
    {
        public int ItemId { get; set; }
        public string Title { get; set; }
        public string HtmlTitle { get; set; }
        public string Summary { get; set; }
    }
}
