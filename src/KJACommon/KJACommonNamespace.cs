namespace KJACommon
{
    /// <summary>
    /// Only gives the imported namespace KJACommon a body (a `using` of a namespace with no type does
    /// not compile); nothing from it is used.
    /// </summary>
    internal static class KJACommonNamespace
    {
    }
}
