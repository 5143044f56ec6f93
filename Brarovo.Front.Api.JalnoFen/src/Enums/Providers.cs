namespace Brarovo.Front.Api.JalnoFen.Enums
{
    /// <summary>
    /// SMS providers; the SmsProvider setting names one of them, case ignored. No member is 0, so
    /// a setting that names none is the unknown provider.
    /// </summary>
    public enum Providers
    {
        EngageX = 1,
        Twillio = 2,
        Infobip = 3
    }
}
