namespace IXVOTEC.MSRP.WFPCommon
{
    /// <summary>
    /// Delivers a SimpleNotifyEventArgs notification to a client.
    /// </summary>
    public delegate void SimpleNotifyEventHandler(object sender, SimpleNotifyEventArgs args);
}
