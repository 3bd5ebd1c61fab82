/*
 * Carries the data of one prewarning event: the sensor alarm record and the forecast record
 * captured when the anomaly was found, plus the moment these arguments were built. Both records
 * come from the constructor and are read back through get-only properties. The listener base class
 * passes the object on unchanged to its client prewarning hook.
 */
using System;

namespace IXVOTEC.MSRP.WFPCommon
{
    /// <summary>
    /// 预警事件参数
    /// </summary>
    [Serializable()]
    public class PrewarningEventArgs : EventArgs
    {
        #region Private Member

        private DateTime m_ReleaseTime;  //结果发布时间
        //发现异常时的传感器数据记录
        private WFSirenResultInfo m_SirenResultInfo = null;
        //发现异常时的预测结果数据记录
        private WFForecastResultInfo m_ForecastResultInfo = null;
        #endregion    



        #region Public Member
        /// <summary>
        /// 构造函数：触发异常事件
        /// </summary>
        /// <param name="CurSirenResultInfo">触发异常时的传感器数据记录</param>
        /// <param name="CurForecastResultInfo">触发异常时的预测结果数据记录</param>
        public PrewarningEventArgs(WFSirenResultInfo CurSirenResultInfo, WFForecastResultInfo CurForecastResultInfo)
        {
            m_SirenResultInfo = CurSirenResultInfo;
            m_ForecastResultInfo = CurForecastResultInfo;
            // The release time is read from the local clock here rather than passed in, so it
            // marks when these arguments were created, not when the sensor data was recorded.
            m_ReleaseTime = DateTime.Now;
        }
        
        /// <summary>
        /// 触发异常时的传感器数据记录
        /// </summary>
        public WFSirenResultInfo SirenResultInfo
        {
            get
            {
                return m_SirenResultInfo;
            }
        }
        /// <summary>
        /// 触发异常时的预测结果数据记录
        /// </summary>
        public WFForecastResultInfo ForecastResultInfo
        {
            get
            {
                return m_ForecastResultInfo;
            }
        }
        /// <summary>
        /// 结果发布时间
        /// </summary>
        public DateTime ReleaseTime
        {
            get
            {
                return m_ReleaseTime;
            }
        }
        #endregion
    }
}
