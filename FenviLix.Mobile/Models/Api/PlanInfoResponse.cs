/*
 * Plan record from the API. Both dates are nullable, and IsActive is stored rather than computed
 * from them.
 */
using System;
namespace FenviLix.Mobile.Models.Api
{
    public class PlanInfoResponse
    {
        public int Id { get; set; }
        public DateTimeOffset? InitialDate { get; set; }
        public DateTimeOffset? EndDate { get; set; }
        public bool IsActive { get; set; }
    }
}
