using System;
using System.Diagnostics;

namespace IXVOTEC.MSRP.SubSystemManager
{
    /// <summary>
    /// 事件日志: writes each event as one time-stamped line to System.Diagnostics.Trace; never throws.
    /// </summary>
    public class EventLogger
    {
        /// <summary>
        /// 记录异常
        /// </summary>
        public void LogEvent(Exception ex)
        {
            LogEvent(ex == null ? "" : ex.ToString());
        }

        /// <summary>
        /// 记录消息
        /// </summary>
        public void LogEvent(string message)
        {
            try
            {
                Trace.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message);
            }
            catch (Exception)
            {
                // A failing trace listener must not break the caller's catch block.
            }
        }
    }
}
