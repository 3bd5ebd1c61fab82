using System;
using System.Collections.Generic;
using System.Data;

namespace IXVOTEC.MSRP.MetadataLib
{
    /// <summary>
    /// 掘进工作面传感器配置: the sensor bound to each role (WFP_WorkFaceSensor rows of the face).
    /// Each role is a (sensor code, sensor name) pair, ("", "") when unbound.
    /// </summary>
    public class DugFaceSensorBaseInfo
    {
        #region 成员变量

        protected KeyValuePair<string, string> m_T1CH4Sensor = new KeyValuePair<string, string>("", "");
        protected KeyValuePair<string, string> m_T2CH4Sensor = new KeyValuePair<string, string>("", "");
        protected KeyValuePair<string, string> m_BreakerSensor = new KeyValuePair<string, string>("", "");
        protected KeyValuePair<string, string> m_FeedbackSensor = new KeyValuePair<string, string>("", "");
        /// <summary>
        /// 局扇传感器 (the PrimaryFanStop or PrimaryFanStart row)
        /// </summary>
        protected KeyValuePair<string, string> m_PrimaryFanSensor = new KeyValuePair<string, string>("", "");
        /// <summary>
        /// 其他传感器: code → name
        /// </summary>
        protected SortedList<string, string> m_OtherSensorList = new SortedList<string, string>();

        #endregion

        /// <summary>
        /// 构造函数：读取工作面的传感器配置. A failed load leaves every role unbound.
        /// </summary>
        /// <param name="CurWorkFaceInfo">掘进工作面</param>
        public DugFaceSensorBaseInfo(WorkFaceBaseInfo CurWorkFaceInfo)
        {
            DataTable sensorTable = CurWorkFaceInfo.GetSensorBindings();
            if (sensorTable == null)
            {
                return;
            }

            foreach (DataRow sensorRow in sensorTable.Rows)
            {
                string sensorCode = sensorRow["SensorCode"].ToString();
                KeyValuePair<string, string> sensor = new KeyValuePair<string, string>(sensorCode, sensorRow["SensorName"].ToString());
                switch ((EnumDugFaceSensorType)Convert.ToInt32(sensorRow["SensorType"]))
                {
                    case EnumDugFaceSensorType.T1CH4: m_T1CH4Sensor = sensor; break;
                    case EnumDugFaceSensorType.T2CH4: m_T2CH4Sensor = sensor; break;
                    case EnumDugFaceSensorType.Breaker: m_BreakerSensor = sensor; break;
                    case EnumDugFaceSensorType.Feedback: m_FeedbackSensor = sensor; break;
                    case EnumDugFaceSensorType.PrimaryFanStop:
                    case EnumDugFaceSensorType.PrimaryFanStart: m_PrimaryFanSensor = sensor; break;
                    case EnumDugFaceSensorType.Other: m_OtherSensorList[sensorCode] = sensor.Value; break;
                }
            }
        }
    }
}
