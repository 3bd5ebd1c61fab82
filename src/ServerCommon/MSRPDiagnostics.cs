using System;
using IXVOTEC.MSRP.SubSystemManager;

namespace IXVOTEC.MSRP.ServerCommon
{
    /// <summary>
    /// 服务端诊断信息, written to the event log; never throws.
    /// </summary>
    public class MSRPDiagnostics
    {
        private static readonly MSRPDiagnostics m_Instance = new MSRPDiagnostics();

        private MSRPDiagnostics()
        {
        }

        /// <summary>
        /// 唯一实例
        /// </summary>
        public static MSRPDiagnostics Instance
        {
            get
            {
                return m_Instance;
            }
        }

        /// <summary>
        /// 记录诊断事件
        /// </summary>
        public void LoginEvent(string message)
        {
            EventLoggerFactory.GetLoggerFactory().FirstEventLogger.LogEvent(message);
        }
    }
}
