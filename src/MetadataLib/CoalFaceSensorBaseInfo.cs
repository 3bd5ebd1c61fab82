/*
 * Sorts the sensor-binding rows of one coal face into fixed role slots, one (code, name) pair per
 * role, plus a code-to-name list of other sensors. The constructor does all the work, reading the
 * table from the face's GetSensorBindings and switching on each row's SensorType. When no table
 * comes back, every slot keeps its ("", "") default.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace IXVOTEC.MSRP.MetadataLib
{
    /// <summary>
    /// 回采工作面传感器配置: the sensor bound to each role (WFP_WorkFaceSensor rows of the face).
    /// Each role is a (sensor code, sensor name) pair, ("", "") when unbound.
    /// </summary>
    public class CoalFaceSensorBaseInfo
    {
        #region 成员变量

        /// <summary>
        /// Every role starts as ("", ""), so a role with no row stays unbound rather than null.
        /// </summary>
        protected KeyValuePair<string, string> m_T0CH4Sensor = new KeyValuePair<string, string>("", "");
        protected KeyValuePair<string, string> m_T1CH4Sensor = new KeyValuePair<string, string>("", "");
        protected KeyValuePair<string, string> m_T2CH4Sensor = new KeyValuePair<string, string>("", "");
        protected KeyValuePair<string, string> m_T3CH4Sensor = new KeyValuePair<string, string>("", "");
        protected KeyValuePair<string, string> m_T7CH4Sensor = new KeyValuePair<string, string>("", "");
        protected KeyValuePair<string, string> m_WindBreakerSensor = new KeyValuePair<string, string>("", "");
        protected KeyValuePair<string, string> m_WindFeedbackSensor = new KeyValuePair<string, string>("", "");
        protected KeyValuePair<string, string> m_MachineBreakSensor = new KeyValuePair<string, string>("", "");
        protected KeyValuePair<string, string> m_MachineFeedbackSensor = new KeyValuePair<string, string>("", "");
        protected KeyValuePair<string, string> m_WindSensor1 = new KeyValuePair<string, string>("", "");
        protected KeyValuePair<string, string> m_WindSensor2 = new KeyValuePair<string, string>("", "");
        /// <summary>
        /// 其他传感器: code → name
        /// </summary>
        protected SortedList<string, string> m_OtherSensor = new SortedList<string, string>();

        #endregion

        /// <summary>
        /// 构造函数：读取工作面的传感器配置. A failed load leaves every role unbound.
        /// </summary>
        /// <param name="CurWorkFaceInfo">回采工作面</param>
        public CoalFaceSensorBaseInfo(WorkFaceBaseInfo CurWorkFaceInfo)
        {
            DataTable sensorTable = CurWorkFaceInfo.GetSensorBindings();
            if (sensorTable == null)
            {
                return;
            }

            // Rows are applied in table order, so when two rows bind the same role the later one
            // wins.
            foreach (DataRow sensorRow in sensorTable.Rows)
            {
                // DBNull.ToString() gives "", so a NULL code or name becomes an empty string.
                string sensorCode = sensorRow["SensorCode"].ToString();
                KeyValuePair<string, string> sensor = new KeyValuePair<string, string>(sensorCode, sensorRow["SensorName"].ToString());
                // A SensorType outside 0..11 matches no case and the row is silently skipped; a
                // NULL SensorType makes Convert.ToInt32 throw InvalidCastException.
                switch ((EnumCoalFaceSensorType)Convert.ToInt32(sensorRow["SensorType"]))
                {
                    case EnumCoalFaceSensorType.CH4_T0: m_T0CH4Sensor = sensor; break;
                    case EnumCoalFaceSensorType.CH4_T1: m_T1CH4Sensor = sensor; break;
                    case EnumCoalFaceSensorType.CH4_T2: m_T2CH4Sensor = sensor; break;
                    case EnumCoalFaceSensorType.CH4_T3: m_T3CH4Sensor = sensor; break;
                    case EnumCoalFaceSensorType.CH4_T7: m_T7CH4Sensor = sensor; break;
                    case EnumCoalFaceSensorType.CH4_WindBreaker: m_WindBreakerSensor = sensor; break;
                    case EnumCoalFaceSensorType.CH4_WindFeedback: m_WindFeedbackSensor = sensor; break;
                    case EnumCoalFaceSensorType.CH4_MachineBreak: m_MachineBreakSensor = sensor; break;
                    case EnumCoalFaceSensorType.CH4_MachineFeedback: m_MachineFeedbackSensor = sensor; break;
                    case EnumCoalFaceSensorType.CH4_Sensor1: m_WindSensor1 = sensor; break;
                    case EnumCoalFaceSensorType.CH4_Sensor2: m_WindSensor2 = sensor; break;
                    // Keyed by sensor code, so a repeated code overwrites its name and the list
                    // stays ordered by code.
                    case EnumCoalFaceSensorType.Other_Sensor: m_OtherSensor[sensorCode] = sensor.Value; break;
                }
            }
        }
    }
}
