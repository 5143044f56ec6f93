/*
 * Booking reply with the fields of a feasibility reply. It can be created empty or copied from
 * one.
 */
namespace Brarovo.Front.Api.WelneTor.Models
{
    public class BookingResponse : FleetFeasibilityResponse
    {
        public BookingResponse() : base()
        {
        }

        public BookingResponse(FleetFeasibilityResponse fleetFeasibilityResponse) : base(fleetFeasibilityResponse)
        {
        }
    }
}
