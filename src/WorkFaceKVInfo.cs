/*
 * Holds a work face's gas sensitivity value with the gas sensor it was tied to, the wind speed
 * source used and the time it was calculated. The two constructors differ only in that source: one
 * records a wind speed sensor code, the other a wind speed value. Every field is read through a
 * get-only property, so instances do not change after construction.
 */
using System;
using IXVOTEC.MSRP.ZipName;
using IXVOTEC.MSRP.MetadataLib;
using System.Data.SqlClient;
namespace IXVOTEC.MSRP.WFPCommon
{
    /// <summary>
    /// 工作面瓦斯灵敏度信息
    /// </summary>
    [Serializable]
    public class WorkFaceKVInfo
    {
        /// <summary>
        /// 初始化工作面瓦斯灵敏度对象
        /// </summary>
        /// <param name="WorkFaceCode">工作面编码</param>
        /// <param name="RelCH4SensorCode">工作面关联瓦斯传感器</param>
        /// <param name="KVValue">工作面瓦斯灵敏度</param>

        public WorkFaceKVInfo(string WorkFaceCode, string RelCH4SensorCode, string RelWindSpeedSensorCode, double KVValue, DateTime CalcTime)
        {
            // No argument is checked; codes and the calculation time are stored exactly as passed,
            // nulls included.
            m_WorkFaceCode = WorkFaceCode;
            m_RelCH4SensorCode = RelCH4SensorCode;
            m_RelWindSpeedSensorCode = RelWindSpeedSensorCode;
            m_CurrentKVValue = KVValue;
            m_CalcTime = CalcTime;
        }
        //帮顶风速传感器
        public WorkFaceKVInfo(string WorkFaceCode, string RelCH4SensorCode, double UseWindSpeedValue, double KVValue, DateTime CalcTime)
        {
            // This overload has no sensor code, so RelWindSpeedSensorCode keeps its empty default;
            // the other overload leaves UseWindSpeedValue at 0.
            m_WorkFaceCode = WorkFaceCode;
            m_RelCH4SensorCode = RelCH4SensorCode;
            m_UseWindSpeedValue = UseWindSpeedValue;
            m_CurrentKVValue = KVValue;
            m_CalcTime = CalcTime;
        }
        #region 变量
        private string m_WorkFaceCode;
        private string m_RelCH4SensorCode;
        private string m_RelWindSpeedSensorCode = "";

        private double m_UseWindSpeedValue = 0;

        /// <summary>
        /// Exposed through the WorkFaceKVValue property, not under a matching name.
        /// </summary>
        private double m_CurrentKVValue;

        private DateTime m_CalcTime;


        #endregion

        #region 基本属性
        /// <summary>
        /// 工作面编码
        /// </summary>
        public string WorkFaceCode
        {
            get { return m_WorkFaceCode; }
        }

        /// <summary>
        /// 关联的瓦斯传感器编码
        /// </summary>
        public string RelCH4SensorCode
        {
            get { return m_RelCH4SensorCode; }
        }
        /// <summary>
        /// 关联的帮顶风速传感器
        /// </summary>
        public string RelWindSpeedSensorCode
        {
            get { return m_RelWindSpeedSensorCode; }
        }

        /// <summary>
        /// 帮顶风速值
        /// </summary>
        public double UseWindSpeedValue
        {
            get { return m_UseWindSpeedValue; }
        }
        /// <summary>
        /// 工作面瓦斯灵敏度
        /// </summary>
        public double WorkFaceKVValue
        {
            get { return m_CurrentKVValue; }
        }

        /// <summary>
        /// 该K值计算的时间
        /// </summary>
        public DateTime CalcTime
        {
            get { return m_CalcTime; }
        }
        #endregion
    }
}
