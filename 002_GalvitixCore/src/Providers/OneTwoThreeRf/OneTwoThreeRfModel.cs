namespace Galvitix.Core.Providers.OneTwoThreeRf
{
    /// <summary>
    /// The models the pictures show.
    /// </summary>
    public enum OneTwoThreeRfModel
    {
        Any,
        Asian,
        Hispanic,
        Caucasian,
        AfricanAmerican,
        NoModel
    }
}
