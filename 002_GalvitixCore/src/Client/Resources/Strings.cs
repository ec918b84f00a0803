namespace Galvitix.Core.Client.Resources
{
    /// <summary>
    /// The texts of the client, see <see cref="Galvitix.Core.Utils.StringProvider"/>.
    /// </summary>
    internal enum Strings
    {
        PreviewControl_Size,
        PreviewControl_Copyright,
        PreviewControlDetails_PictureDetails,
        PreviewControlDetails_BuyImage,
        PreviewControlDetails_CopyrightNotice
    }
}
