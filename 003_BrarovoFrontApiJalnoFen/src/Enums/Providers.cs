namespace Brarovo.Front.Api.JalnoFen.Enums
{
    /// <summary>
    /// SMS providers; the SmsProvider setting names one of them, case ignored.
    /// </summary>
    public enum Providers
    {
        EngageX,
        Twillio,
        Infobip
    }
}
