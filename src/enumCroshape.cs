/*
 * Shape kinds numbered 1 to 7, so the default value 0 names no member.
 */
namespace IXVOTEC.MSRP.WFPCommon
{
    public enum enumCroshape
    {
        CircinalArched = 1,
        Trapeziform = 2,
        ThreeArched = 3,
        SkewTrapeziform = 4,
        Circular = 5,
        Rectangle = 6,
        Error = 7
    }
}
