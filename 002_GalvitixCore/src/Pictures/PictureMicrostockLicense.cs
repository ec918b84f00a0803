/*
 * License tiers, numbered 0 to 13 in declaration order. Reordering the members changes these
 * numbers.
 */
namespace Galvitix.Core.Pictures
{
    public enum PictureMicrostockLicense
    {
        XXS,
        XS,
        S,
        M,
        L,
        XL,
        XXL,
        XXXL,
        X,
        E,
        PX,
        EX,
        CX,
        V,
    }
}
