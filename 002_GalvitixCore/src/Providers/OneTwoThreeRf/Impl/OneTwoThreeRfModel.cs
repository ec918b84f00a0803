namespace Galvitix.Core.Providers.OneTwoThreeRf.Impl
{
    /// <summary>
    /// The model_preference parameter; its value is the lower-case name.
    /// </summary>
    internal enum OneTwoThreeRfModel
    {
        Any,
        Asian,
        Hispanic,
        Caucasian,
        African_American,
        No_Model
    }
}
