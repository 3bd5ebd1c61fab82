namespace IXVOTEC.MSRP.WFPCommon
{
    /// <summary>
    /// 通知类型 (carried by SimpleNotifyEventArgs)
    /// </summary>
    public enum EnumNotifyType
    {
        ChatNotify = 0,
        OperationReport = 1,
        OtherWillLogout = 2,
        ServerWillShutdown = 3
    }
}
