/*
 * Declares a two-valued status enumeration whose members are OK and ERROR, numbered 0 and 1 by
 * default.
 */
namespace Brarovo.Front.Api.JalnoFen.CALVAVEX.Enums
{
#pragma warning disable CA1712 // Do not prefix enum values with type name
    public enum ResponseStatus
#pragma warning restore CA1712 // Do not prefix enum values with type name
    {
        OK,
        ERROR
    }
}
