/*
 * Keeps a rolling in-memory history of methane readings for one coal face, one DataTable row per
 * reading, with every sensor type in the same table told apart by the integer SensorType. Each add
 * first drops rows of that type that fall outside the keep window (KeepValueSecond, 1800 s unless
 * a constructor sets it) and then appends, so the queries see only recent readings. The maximum,
 * minimum and latest queries filter by type and return 32767 when nothing matches or an error
 * occurs. Sensor codes come from fields of the base class, and the table itself is handed out live
 * through CH4SensorValueTable.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using IXVOTEC.MSRP.ZipName;
using IXVOTEC.MSRP.MetadataLib;
using System.Data;



namespace IXVOTEC.MSRP.WFPCommon
{
    public class WFPCoalFaceSensorInfo : CoalFaceSensorBaseInfo
    {
        public const int CDefaultKeepValueSecond = 1800; //缺省保留的最大传感器保留历史数据的时间
        

        /// <summary>
        /// The filter strings below spell SensorType and ReceiveTime as literals, so renaming a
        /// column means changing those filters as well as these constants.
        /// </summary>
        internal const string CRIDFieldName = "RID";
        internal const string CSensorTypeFieldName = "SensorType";
        internal const string CReceiveTimeFieldName = "ReceiveTime";
        internal const string CSensorValueFieldName = "SensorValue";

        //传感器相关的信息和数据
        private int m_KeepValueSecond = CDefaultKeepValueSecond;

        private DataTable m_CH4SensorValueTable = new DataTable();

        /// <summary>
        /// Builds the reading table, where RID numbers rows by itself and must be unique. The sort
        /// set on DefaultView orders only that view; DataTable.Select ignores it, which is why the
        /// queries pass their own sort order.
        /// </summary>
        public WFPCoalFaceSensorInfo(WorkFaceBaseInfo CurWorkFaceInfo)
            : base(CurWorkFaceInfo)
        {
            DataColumn myColumn = new DataColumn(CRIDFieldName, typeof(int));
            myColumn.AutoIncrement = true;
            myColumn.Unique = true;
            m_CH4SensorValueTable.Columns.Add(myColumn);

            myColumn = new DataColumn(CSensorTypeFieldName, typeof(int));
            m_CH4SensorValueTable.Columns.Add(myColumn);

            myColumn = new DataColumn(CReceiveTimeFieldName, typeof(DateTime));
            m_CH4SensorValueTable.Columns.Add(myColumn);

            myColumn = new DataColumn(CSensorValueFieldName, typeof(double));
            m_CH4SensorValueTable.Columns.Add(myColumn);

            m_CH4SensorValueTable.DefaultView.Sort = CReceiveTimeFieldName + " ASC";
        }

        /// <summary>
        /// Builds the same schema as the first constructor, with KeepValueSecond as the window in
        /// seconds. With a value of 0, each add removes every row of that type at or before the new
        /// reading's time.
        /// </summary>
        public WFPCoalFaceSensorInfo(WorkFaceBaseInfo CurWorkFaceInfo, int KeepValueSecond)
            : base(CurWorkFaceInfo)
        {
            m_KeepValueSecond = KeepValueSecond;

            DataColumn myColumn = new DataColumn(CRIDFieldName, typeof(int));
            myColumn.AutoIncrement = true;
            myColumn.Unique = true;
            m_CH4SensorValueTable.Columns.Add(myColumn);

            myColumn = new DataColumn(CSensorTypeFieldName, typeof(int));
            m_CH4SensorValueTable.Columns.Add(myColumn);

            myColumn = new DataColumn(CReceiveTimeFieldName, typeof(DateTime));
            m_CH4SensorValueTable.Columns.Add(myColumn);

            myColumn = new DataColumn(CSensorValueFieldName, typeof(double));
            m_CH4SensorValueTable.Columns.Add(myColumn);

            m_CH4SensorValueTable.DefaultView.Sort = CReceiveTimeFieldName + " ASC";
        }

        /// <summary>
        /// Returns the code held by the base-class sensor field for the type. Other_Sensor gives
        /// all keys of m_OtherSensor joined by commas, such as "S1,S2", and a type with no case
        /// returns an empty string.
        /// </summary>
        public string GetSensorCodeByType(EnumCoalFaceSensorType SensorType)
        {
            switch (SensorType)
            {
                case EnumCoalFaceSensorType.CH4_T0:
                    {
                        return m_T0CH4Sensor.Key;
                    }
                case EnumCoalFaceSensorType.CH4_T1:
                    {
                        return m_T1CH4Sensor.Key;
                    }
                case EnumCoalFaceSensorType.CH4_T2:
                    {
                        return m_T2CH4Sensor.Key;
                    }
                case EnumCoalFaceSensorType.CH4_T3:
                    {
                        return m_T3CH4Sensor.Key;
                    }
                case EnumCoalFaceSensorType.CH4_T7:
                    {
                        return m_T7CH4Sensor.Key;
                    }
                case EnumCoalFaceSensorType.CH4_WindBreaker:
                    {
                        return m_WindBreakerSensor.Key;
                    }
                case EnumCoalFaceSensorType.CH4_WindFeedback:
                    {
                        return m_WindFeedbackSensor.Key;
                    }
                case EnumCoalFaceSensorType.CH4_MachineBreak:
                    {
                        return m_MachineBreakSensor.Key;
                    }
                case EnumCoalFaceSensorType.CH4_MachineFeedback:
                    {
                        return m_MachineFeedbackSensor.Key;
                    }
                case EnumCoalFaceSensorType.CH4_Sensor1:
                    {
                        return m_WindSensor1.Key;
                    }
                case EnumCoalFaceSensorType.CH4_Sensor2:
                    {
                        return m_WindSensor2.Key;
                    }
                case EnumCoalFaceSensorType.Other_Sensor:
                    {
                        return string.Join(",", m_OtherSensor.Keys);
                    }
                default:
                    {
                        return string.Empty;
                    }
            }
        }

        /// <summary>
        /// Before adding the reading, drops same-type rows at or older than RecieveTime minus the
        /// window. With 1800 s, a reading at 10:30:00 removes rows at or before 10:00:00. Errors
        /// reach the caller.
        /// </summary>
        public void AddCH4SensorValue(EnumCoalFaceSensorType CH4SensorType, DateTime RecieveTime, double SensorValue)
        {
            try
            {
                TimeSpan MinusTime = new TimeSpan(0, 0, m_KeepValueSecond);

                DateTime OverTime = RecieveTime - MinusTime;
                // The cutoff is measured from the incoming reading's time, not the clock, and only
                // rows of this type are trimmed; a reading that arrives out of order removes only
                // rows older than its own time minus the window.
                string strFilter = "SensorType=" + Convert.ToInt32(CH4SensorType).ToString() + " AND ReceiveTime<='" + OverTime.ToString() + "'";
                DataRow[] mydrSelects = m_CH4SensorValueTable.Select(strFilter);
                foreach (DataRow oldRecord in mydrSelects)
                {
                    // Delete removes a row outright if it was added since the last AcceptChanges
                    // and otherwise marks it Deleted; either way Select and Compute skip it.
                    oldRecord.Delete();
                }

                DataRow myNewRow = m_CH4SensorValueTable.NewRow();
                myNewRow[CSensorTypeFieldName] = Convert.ToInt32(CH4SensorType);
                myNewRow[CReceiveTimeFieldName] = RecieveTime;
                myNewRow[CSensorValueFieldName] = SensorValue;
                m_CH4SensorValueTable.Rows.Add(myNewRow);
            }
            catch (Exception)
            { throw; }
        }

        public void AddCH4SensorValue(SortedList<EnumCoalFaceSensorType, SortedList<DateTime, double>> HistoryValueList)
        {
            // A failed batch puts the table back as it was before the batch.
            m_CH4SensorValueTable.AcceptChanges();
            try
            {
                foreach (EnumCoalFaceSensorType CH4SensorType in HistoryValueList.Keys)
                {
                    SortedList<DateTime, double> ValueList = HistoryValueList[CH4SensorType];
                    if (ValueList == null ||ValueList.Count == 0) continue;

                    // SortedList keeps keys ascending, so the last key is the newest and the trim
                    // is measured from it. Every item is then added, even those older than the
                    // cutoff: with 1800 s and readings from 10:00 to 11:00, stored rows up to
                    // 10:30 go, but the new 10:00 to 10:30 readings stay until a later add trims
                    // them.
                    DateTime LastTime = ValueList.Keys[ValueList.Count - 1];
                    
                    TimeSpan MinusTime = new TimeSpan(0, 0, m_KeepValueSecond);
                    DateTime OverTime = LastTime - MinusTime;
                    string strFilter = "SensorType=" + Convert.ToInt32(CH4SensorType).ToString() + " AND ReceiveTime<='" + OverTime.ToString() + "'";
                    DataRow[] mydrSelects = m_CH4SensorValueTable.Select(strFilter);
                    foreach (DataRow oldRecord in mydrSelects)
                    {
                        oldRecord.Delete();
                    }
                    foreach (KeyValuePair<DateTime, double> oneItem in ValueList)
                    {
                        DataRow myNewRow = m_CH4SensorValueTable.NewRow();
                        myNewRow[CSensorTypeFieldName] = Convert.ToInt32(CH4SensorType);
                        myNewRow[CReceiveTimeFieldName] = oneItem.Key;
                        myNewRow[CSensorValueFieldName] = oneItem.Value;
                        m_CH4SensorValueTable.Rows.Add(myNewRow);
                    }
                }
            }
            catch (Exception)
            { m_CH4SensorValueTable.RejectChanges(); throw; }
        }

        /// <summary>
        /// Takes the largest stored value for the type through DataTable.Compute. With no matching
        /// rows Compute returns DBNull, whose string is empty, so the result is 32767; errors also
        /// give 32767.
        /// </summary>
        public double GetMaxSensorValue(EnumCoalFaceSensorType CH4SensorType)
        {
            try
            {
                string strFilter = "SensorType=" + Convert.ToInt32(CH4SensorType).ToString();
                string strExpression = "MAX(" + CSensorValueFieldName + ")";
                DataRow[] arrDataRows = m_CH4SensorValueTable.Select(strFilter);
                object objComputer = m_CH4SensorValueTable.Compute(strExpression, strFilter);
                return (objComputer != null && !string.IsNullOrEmpty(objComputer.ToString())) ? (double)objComputer : 32767;
            }
            catch (Exception)
            {
                return 32767;
            }
        }

        /// <summary>
        /// Sorting ReceiveTime descending puts the newest reading first, so readings at 10:00 and
        /// 10:05 return the 10:05 value. No rows, an empty value or an error give 32767.
        /// </summary>
        public double GetLatelySensorValue(EnumCoalFaceSensorType CH4SensorType)
        {
            try
            {
                string strFilter = "SensorType=" + Convert.ToInt32(CH4SensorType).ToString();
                string strSort = CReceiveTimeFieldName + " DESC";
                DataRow[] arrDataRows = m_CH4SensorValueTable.Select(strFilter, strSort);
                if (arrDataRows.Length > 0)
                {
                    object objComputer = arrDataRows[0][CSensorValueFieldName];
                    if (objComputer == null || string.IsNullOrEmpty(objComputer.ToString())) return 32767;
                    else return Convert.ToDouble(objComputer);
                }
                else
                    return 32767;
            }
            catch (Exception)
            {
                return 32767;
            }
        }

        /// <summary>
        /// Smallest stored value for the type; no rows or any error give 32767, a value a caller
        /// cannot tell apart from a real reading of 32767.
        /// </summary>
        public double GetMinSensorValue(EnumCoalFaceSensorType CH4SensorType)
        {
            try
            {
                string strFilter = "SensorType=" + Convert.ToInt32(CH4SensorType).ToString();
                string strExpression = "MIN(" + CSensorValueFieldName + ")";
                object objComputer = m_CH4SensorValueTable.Compute(strExpression, strFilter);
                return (objComputer != null && !string.IsNullOrEmpty(objComputer.ToString())) ? (double)objComputer : 32767;
            }
            catch (Exception)
            {
                return 32767;
            }
        }

        /// <summary>
        /// Returns the same minimum as the one-argument overload and also reports in KeepMinutes
        /// how many minutes the stored readings of that type span, oldest to newest. KeepMinutes is
        /// 0 with no rows or a single row.
        /// </summary>
        public double GetMinSensorValue(EnumCoalFaceSensorType CH4SensorType, out int KeepMinutes)
        {
            KeepMinutes = 0;
            try
            {
                string strFilter = "SensorType=" + Convert.ToInt32(CH4SensorType).ToString();
                string strSort = CReceiveTimeFieldName + " ASC";
                DataRow[] arrDataRows = m_CH4SensorValueTable.Select(strFilter, strSort);
                if (arrDataRows.Length > 0)
                {
                    DateTime BeginTime = (DateTime)arrDataRows[0][CReceiveTimeFieldName];
                    DateTime LastTime = (DateTime)arrDataRows[arrDataRows.Length - 1][CReceiveTimeFieldName];
                    TimeSpan myTimeSpan = LastTime - BeginTime;
                    // Adding 30 s before integer division rounds to the nearest minute: 89 s gives
                    // 119 / 60 = 1, while 90 s gives 120 / 60 = 2.
                    KeepMinutes = ((int)myTimeSpan.TotalSeconds + 30) / 60;
                }

                string strExpression = "MIN(" + CSensorValueFieldName + ")";
                object objComputer = m_CH4SensorValueTable.Compute(strExpression, strFilter);
                return (objComputer != null && !string.IsNullOrEmpty(objComputer.ToString())) ? (double)objComputer : 32767;
            }
            catch (Exception)
            {
                return 32767;
            }
        }

        /// <summary>
        /// Returns the live table, not a copy, so rows a caller changes or removes alter what the
        /// query methods report.
        /// </summary>
        public DataTable CH4SensorValueTable
        {
            get
            {
                return m_CH4SensorValueTable;
            }
        }

        /// <summary>
        /// The window is set only by a constructor, since the backing field is private and has no
        /// setter.
        /// </summary>
        public int KeepValueSecond
        {
            get
            {
                return m_KeepValueSecond;
            }
        }
    }
}
