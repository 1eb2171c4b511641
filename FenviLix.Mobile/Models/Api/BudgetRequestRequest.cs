namespace FenviLix.Mobile.Models.Api
{
    /// <summary>
    /// Budget request payload sent to the API with the local user's data.
    /// </summary>
    public class BudgetRequestRequest
    {
        public int UserId { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
    }
}
