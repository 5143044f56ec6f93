/*
 * Lists the service modes for transaction data, numbered from 1; only dine_in carries an
 * EnumMember value, dine-in, which its ToString result does not use.
 */
using System.Runtime.Serialization;

namespace Brarovo.Front.Api.JalnoFen.CALVAVEX.Enums
{
#pragma warning disable CA1720 // Identifier contains type name
#pragma warning disable CA1027 // Mark enums with FlagsAttribute
    public enum ServiceMode
#pragma warning restore CA1027 // Mark enums with FlagsAttribute
#pragma warning restore CA1720 // Identifier contains type name
    {
        delivery = 1,
        carryout = 2,
        [EnumMember(Value = "dine-in")]
        dine_in = 3
    }
}
