/*
 * Delivery order states matched to the integer status codes in responses; the codes skip values,
 * and Unknown (-1) means no response is recorded yet.
 */
namespace Brarovo.Front.Api.WelneTor.Models
{
	public enum ObdetraOrderStatus
	{
		Unknown = -1,
		OrderBooked = 0,
		EnrouteToPickup = 2,
		ReachedPickupLocation = 3,
		WaitingPickup = 4,
		OrderPickedUp = 5,
		EnrouteToDropoff = 6,
		ReachedDropoffLocation = 7,
		WaitingDropoff = 8,
		OrderDelivered = 9,
		OrderCancelled = 10,
		CustomerDidNotPickup = 14,
		RetailerDidNotFullfilled = 15
	}
}
