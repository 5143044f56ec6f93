/*
 * Turns a status code string into a readable English message using a fixed table. Codes missing
 * from the table are returned unchanged.
 */
using System.Collections.Generic;

namespace Brarovo.Front.Api.WelneTor.Models
{
    internal static class ObdetraStatusCodes
    {
        /// <summary>
        /// Unknown codes come back unchanged, so the caller always gets some text; a null code
        /// comes back as null.
        /// </summary>
        internal static string GetMessage(string code)
        {
            // The null check comes first because Dictionary.TryGetValue throws
            // ArgumentNullException for a null key.
            if (code != null && StatusMessages.TryGetValue(code, out var msg))
            {
                return msg;
            }

            return code;
        }

        /// <summary>
        /// The table is built once by the static initializer, and its lookups use the default
        /// comparer, which is case-sensitive. Example: "a001" is not found and comes back as
        /// "a001". Several codes share one message, such as B004, E401 and E403.
        /// </summary>
        private static Dictionary<string, string> StatusMessages { get;} = new Dictionary<string, string>
        {
            {"A001", "Order booked"},
            {"A002", "Ottobot started traveling to pick up location"},
            {"A003", "Ottobot is approaching pick up location"},
            {"A004", "Ottobots arrived at pick up location"},
            {"A005", "Open door command received at pick up location"},
            {"A006", "Door closed at pick up location"},
            {"A007", "Order has been picked-up"},
            {"A008", "Ottobot started traveling to delivery location"},
            {"A009", "Ottobot is approaching delivery location"},
            {"A010", "Ottobot arrived at delivery location"},
            {"A011", "Open door command received at delivery location"},
            {"A012", "Door closed at delivery location"},
            {"A013", "Order is delivered"},
            {"A014", "Order is cancelled"},
            {"A015", "Order not loaded at pick up location"},
            {"A016", "Order not picked up by the customer"},
            {"A017", "Ottobot enrouter to return location"},
            {"A018", "Ottobot reached return location"},
            {"A019", "Ottobot waiting for return"},
            {"A020", "Open door command received at return location"},
            {"A021", "Door closed at return location"},
            {"A022", "Order returned to pickup location"},
            {"A200", "Order feasible by the fleet"},
            {"B001", "order unfeasible by the fleet"},
            {"B002", "invalid username or password"},
            {"B003", "malformed request syntax"},
            {"B004", "invalid token or expired token"},
            {"B005", "ottobots available"},
            {"B006", "ottobots unavailable"},
            {"B007", "overweight"},
            {"B008", "oversized"},
            {"B009", "pickup location not available"},
            {"B010", "delivery location not available"},
            {"B011", "weight capacity is not available"},
            {"B012", "volume capacity is not available"},
            {"B013", "order count limit reached"},
            {"B014", "order already exist"},
            {"B015", "order not found"},
            {"B020", "order already cancelled"},
            {"B021", "open door command sent"},
            {"B022", "order already picked/delivered"},
            {"B023", "open/close door command cannot be sent as Ottobots has not reached pickup location"},
            {"B024", "open/close door command cannot be sent as Ottobots has not reached delivery location"},
            {"B025", "close door command sent"},
            {"B027", "fleetId not found"},
            {"B028", "robot Id not found"},
            {"B029", "cabin Id not found"},
            {"B033", "webhook urls saved successfull"},
            {"B034", "unable to save webhook urls"},
            {"E400", "malformed request syntax"},
            {"E401", "invalid token or expired token"},
            {"E403", "invalid token or expired token"},
            {"E409", "order already exists"}
        };
    }
}
