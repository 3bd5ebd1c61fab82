using System;

namespace IXVOTEC.MSRP.WFPCommon
{
    /// <summary>
    /// 工作面状态更新事件参数 (carries no data; serializable so it can cross remoting)
    /// </summary>
    [Serializable()]
    public class WorkFaceStatusUpdateArgs : EventArgs
    {
    }
}
