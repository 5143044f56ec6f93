/*
 * Booking body with the same JSON fields as a feasibility request, copied from one.
 */
namespace Brarovo.Front.Api.WelneTor.Models
{
    public class BookingRequest : FleetFeasibilityRequest
    {
        public BookingRequest(FleetFeasibilityRequest fleetFeasibilityRequest) : base(fleetFeasibilityRequest)
        {
        }
    }
}
