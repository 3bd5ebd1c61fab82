namespace IXVOTEC.MSRP.ServerCommon.ProClient
{
    /// <summary>
    /// Only gives the imported namespace IXVOTEC.MSRP.ServerCommon.ProClient a body (a `using` of a
    /// namespace with no type does not compile); nothing from it is used.
    /// </summary>
    internal static class ProClientNamespace
    {
    }
}
