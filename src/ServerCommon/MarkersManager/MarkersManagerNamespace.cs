namespace IXVOTEC.MSRP.ServerCommon.MarkersManager
{
    /// <summary>
    /// Only gives the imported namespace IXVOTEC.MSRP.ServerCommon.MarkersManager a body (a `using`
    /// of a namespace with no type does not compile); nothing from it is used.
    /// </summary>
    internal static class MarkersManagerNamespace
    {
    }
}
