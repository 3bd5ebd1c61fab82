namespace IXVOTEC.MSRP.SystemConfig
{
    /// <summary>
    /// 服务器连接信息 (type of WFPListenerBase.m_ServerConnInfo; no member is read)
    /// </summary>
    public class ServerObjectInfo
    {
    }
}
