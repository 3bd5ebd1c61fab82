/*
 * Keeps an in-memory cache of timed gas sensor readings for one face in a DataTable, with each row
 * tagged by its sensor type, and answers maximum, minimum, latest-value and time-span queries over
 * it. Both add paths first drop stored rows of the same sensor type at or before a cutoff, which
 * lies one keep window before the newest reception time, and then append the new readings. The
 * query methods filter by sensor type and return 32767 when nothing is found or any step throws.
 * The batch add brackets its work with AcceptChanges and RejectChanges, so a failed batch leaves
 * the table as it was. GetSensorCodeByType maps a sensor type to the key of the matching sensor.
 */
using System;
using System.Data;
using System.Collections.Generic;

using IXVOTEC.MSRP.MetadataLib;

namespace IXVOTEC.MSRP.WFPCommon
{
    /// <summary>
    /// 工作面瓦斯监控数据()
    /// </summary>
    public class WFPDugFaceSensorInfo : DugFaceSensorBaseInfo
    {
        /// <summary>
        /// 默认保持1800秒
        /// </summary>
        public const int CDefaultKeepValueSecond = 1800;

        /// <summary>
        /// These column names are used by the schema setup, the filter and sort strings and the row
        /// writes, so a rename must stay in step across all of them.
        /// </summary>
        internal const string CRIDFieldName = "RID";
        internal const string CSensorTypeFieldName = "SensorType";
        internal const string CReceiveTimeFieldName = "ReceiveTime";
        internal const string CSensorValueFieldName = "SensorValue";

        #region 成员变量
        /// <summary>
        /// Window length in seconds. It is fixed at construction, because KeepValueSecond only has
        /// a getter.
        /// </summary>
        private int m_KeepValueSecond = CDefaultKeepValueSecond;
        /// <summary>
        /// Each instance owns its own table. The columns are added by the constructors, so the
        /// table has no schema until one of them runs.
        /// </summary>
        private DataTable m_CH4SensorValueTable = new DataTable();
        #endregion

        public WFPDugFaceSensorInfo(WorkFaceBaseInfo CurWorkFaceInfo)
            : base(CurWorkFaceInfo)
        {
            // RID auto-increments and is unique, which gives each row its own id; the add methods
            // never set it.
            DataColumn CurCol = new DataColumn(CRIDFieldName, typeof(int));
            CurCol.AutoIncrement = true;
            CurCol.Unique = true;
            m_CH4SensorValueTable.Columns.Add(CurCol);

            CurCol = new DataColumn(CSensorTypeFieldName, typeof(int));
            m_CH4SensorValueTable.Columns.Add(CurCol);

            CurCol = new DataColumn(CReceiveTimeFieldName, typeof(DateTime));
            m_CH4SensorValueTable.Columns.Add(CurCol);

            CurCol = new DataColumn(CSensorValueFieldName, typeof(double));
            m_CH4SensorValueTable.Columns.Add(CurCol);

            // Sorting the default view by receive time ascending affects only readers of
            // DefaultView; the methods here pass their own filter and sort to Select.
            m_CH4SensorValueTable.DefaultView.Sort = CReceiveTimeFieldName + " ASC";
        }

        /// <summary>
        /// Builds the same schema as the other constructor but takes the keep window from the
        /// caller; with 600, for example, rows ten minutes or more older than the newest reading
        /// are trimmed.
        /// </summary>
        public WFPDugFaceSensorInfo(WorkFaceBaseInfo CurWorkFaceInfo, int KeepValueSecond)
            : base(CurWorkFaceInfo)
        {
            // Stored before the table is built; every add reads it to size the trim window.
            this.m_KeepValueSecond = KeepValueSecond;

            DataColumn CurCol = new DataColumn(CRIDFieldName, typeof(int));
            CurCol.AutoIncrement = true;
            CurCol.Unique = true;
            m_CH4SensorValueTable.Columns.Add(CurCol);

            CurCol = new DataColumn(CSensorTypeFieldName, typeof(int));
            m_CH4SensorValueTable.Columns.Add(CurCol);

            CurCol = new DataColumn(CReceiveTimeFieldName, typeof(DateTime));
            m_CH4SensorValueTable.Columns.Add(CurCol);

            CurCol = new DataColumn(CSensorValueFieldName, typeof(double));
            m_CH4SensorValueTable.Columns.Add(CurCol);

            m_CH4SensorValueTable.DefaultView.Sort = CReceiveTimeFieldName + " ASC";
        }

        public string GetSensorCodeByType(EnumDugFaceSensorType SensorType)
        {
            // PrimaryFanStop and PrimaryFanStart share one fan sensor, so both return the same
            // key.
            switch (SensorType)
            {
                case EnumDugFaceSensorType.T1CH4:
                    return m_T1CH4Sensor.Key;
                case EnumDugFaceSensorType.T2CH4:
                    return m_T2CH4Sensor.Key;
                case EnumDugFaceSensorType.Breaker:
                    return m_BreakerSensor.Key;
                case EnumDugFaceSensorType.Feedback:
                    return m_FeedbackSensor.Key;
                case EnumDugFaceSensorType.PrimaryFanStop:
                    return m_PrimaryFanSensor.Key;
                case EnumDugFaceSensorType.PrimaryFanStart:
                    return m_PrimaryFanSensor.Key;
                case EnumDugFaceSensorType.Other:
                    // Other can hold several sensors, so their keys are joined with commas; when
                    // there are none, the result is an empty string.
                    return string.Join(",", m_OtherSensorList.Keys);
                default:
                    // Any type not listed yields an empty string rather than an exception.
                    return string.Empty;
            }
        } 

        #region 测量值的增、删、查（）
        /// <summary>
        /// 添加瓦斯值
        /// </summary>
        /// <param name="CH4SensorType"></param>
        /// <param name="RecieveTime"></param>
        /// <param name="SensorValue"></param>
        public void AddCH4SensorValue(EnumDugFaceSensorType CH4SensorType, DateTime RecieveTime, double SensorValue)
        {
            // Every failure reaches the caller, so a reading that cannot be stored is not taken
            // for stored.
            try
            {
                //监控值数据清理（清理 指定监控传感器类型 的数据）
                TimeSpan KeepTS = new TimeSpan(0, 0, m_KeepValueSecond);
                // Example with the 1800-second default: a reading received at 10:30:00 gives a
                // cutoff of 10:00:00. Stored rows of that type at or before 10:00:00 are removed,
                // and a row at 10:00:01 is kept.
                DateTime DeleteToTime = RecieveTime - KeepTS;
                // Only rows of the same sensor type are trimmed; each other type keeps its own
                // window, which moves only when that type is added.
                string FilterStr = WFPDugFaceSensorInfo.CSensorTypeFieldName + "="
                                    + Convert.ToInt32(CH4SensorType).ToString()
                                    + " AND " + WFPDugFaceSensorInfo.CReceiveTimeFieldName
                                    + "<='" + DeleteToTime.ToString() + "'";

                // Select skips rows already marked deleted, so earlier deletions are not picked up
                // again.
                DataRow[] InvalidRows = m_CH4SensorValueTable.Select(FilterStr);
                foreach (DataRow CurRow in InvalidRows)
                {
                    // Delete removes a row still in the Added state at once. A row that has been
                    // accepted is only marked Deleted and stays until the next AcceptChanges.
                    CurRow.Delete();
                }

                //加入的数据
                DataRow AddRow = m_CH4SensorValueTable.NewRow();
                AddRow[WFPDugFaceSensorInfo.CSensorTypeFieldName] = Convert.ToInt32(CH4SensorType);
                AddRow[WFPDugFaceSensorInfo.CReceiveTimeFieldName] = RecieveTime;
                AddRow[WFPDugFaceSensorInfo.CSensorValueFieldName] = SensorValue;
                // The new time is not compared with existing rows, so a type can hold several rows
                // with the same receive time.
                m_CH4SensorValueTable.Rows.Add(AddRow);
            }
            catch (Exception CurE)
            {
                throw;
            }
        }

        /// <summary>
        /// 添加瓦斯值
        /// </summary>
        /// <param name="HistoryValueList"></param>
        public void AddCH4SensorValue(SortedList<EnumDugFaceSensorType, SortedList<DateTime, double>> HistoryValueList)
        {
            // Like the single-value overload, any exception ends the whole batch and reaches the
            // caller; the table is then put back as it was before the batch.
            m_CH4SensorValueTable.AcceptChanges();
            // The AcceptChanges just above commits all pending adds and deletes, and that state is
            // what RejectChanges restores if the batch fails.
            try
            {
                // A null HistoryValueList throws here, inside the try, so it is rolled back and
                // rethrown like any other failure.
                foreach (EnumDugFaceSensorType CurSensorType in HistoryValueList.Keys)
                {
                    SortedList<DateTime, double> CurSensorValueList = HistoryValueList[CurSensorType];
                    // A null or empty per-type list is skipped, so the stored rows of that type
                    // are neither trimmed nor added to.
                    if (CurSensorValueList == null || CurSensorValueList.Count == 0)
                    {
                        continue;
                    }

                    //最近接收数据的时间，向前推<m_KeepValueSecond>秒以内的数据保存
                    DateTime MaxReceiveTime = CurSensorValueList.Keys[CurSensorValueList.Count - 1];
                    // SortedList keeps keys in ascending order, so the last key read above is the
                    // newest time in the batch. With the default window, a batch ending 08:45:00
                    // trims stored rows at or before 08:15:00.
                    TimeSpan KeepTS = new TimeSpan(0, 0, m_KeepValueSecond);
                    DateTime DeleteToTime = MaxReceiveTime - KeepTS;

                    //监控值数据清理（清理 指定监控传感器类型 的数据）
                    string FilterStr = WFPDugFaceSensorInfo.CSensorTypeFieldName + "="
                                        + Convert.ToInt32(CurSensorType).ToString()
                                        + " AND " + WFPDugFaceSensorInfo.CReceiveTimeFieldName
                                        + "<='" + DeleteToTime.ToString() + "'";

                    // The cutoff applies only to rows already in the table; every entry of the
                    // incoming list is then added, whatever its time.
                    DataRow[] InvalidRows = m_CH4SensorValueTable.Select(FilterStr);
                    foreach (DataRow CurRow in InvalidRows)
                    {
                        CurRow.Delete();
                    }

                    //加入的数据
                    foreach (KeyValuePair<DateTime, double> CurRecord in CurSensorValueList)
                    {
                        DataRow AddRow = m_CH4SensorValueTable.NewRow();
                        AddRow[WFPDugFaceSensorInfo.CSensorTypeFieldName] = Convert.ToInt32(CurSensorType);
                        AddRow[WFPDugFaceSensorInfo.CReceiveTimeFieldName] = CurRecord.Key;
                        AddRow[WFPDugFaceSensorInfo.CSensorValueFieldName] = CurRecord.Value;
                        m_CH4SensorValueTable.Rows.Add(AddRow);
                    }
                }           
            }
            catch (Exception CurE)
            {
                // Removes every row added since the AcceptChanges and restores every row deleted
                // since then, including rows of sensor types handled before the failure.
                m_CH4SensorValueTable.RejectChanges();
                throw;
            }
        }

        /// <summary>
        /// 获取缓存中最高值
        /// </summary>
        /// <param name="CH4SensorType"></param>
        /// <returns></returns>
        public double GetMaxSensorValue(EnumDugFaceSensorType CH4SensorType)
        {
            try
            {
                // Limits the aggregate to one sensor type; the trimming done on each add bounds
                // which readings take part.
                string FilterStr = WFPDugFaceSensorInfo.CSensorTypeFieldName + "=" + Convert.ToInt32(CH4SensorType).ToString();
                string MaxStr = "MAX(" + WFPDugFaceSensorInfo.CSensorValueFieldName + ")";
                // Compute returns DBNull when no row matches. DBNull converts to an empty string,
                // so the check below turns that case into 32767.
                object MaxValue = m_CH4SensorValueTable.Compute(MaxStr, FilterStr);

                if (MaxValue != null && !string.IsNullOrEmpty(MaxValue.ToString()))
                {
                    // The column is typed double, so MAX yields a boxed double and the unboxing
                    // cast holds.
                    return (double)MaxValue;
                }
                else
                {
                    return 32767d;
                }
            }
            catch (Exception CurE)
            {
                // Any exception, for example from the filter expression, also yields 32767 and
                // does not reach the caller.
                return 32767d;
            }
        }

        /// <summary>
        /// 获取缓存中最新有效值,无效值时返回32767
        /// </summary>
        /// <param name="CH4SensorType"></param>
        /// <returns></returns>
        public double GetLatelySensorValue(EnumDugFaceSensorType CH4SensorType)
        {
            try
            {
                string FilterStr = WFPDugFaceSensorInfo.CSensorTypeFieldName + "=" + Convert.ToInt32(CH4SensorType).ToString();
                string SortStr = WFPDugFaceSensorInfo.CReceiveTimeFieldName + " DESC";
                // Sorting by receive time descending puts the newest reading of the type first,
                // whatever order the rows were added in.
                DataRow[] LatelyValues = m_CH4SensorValueTable.Select(FilterStr, SortStr);
                if (LatelyValues.Length > 0)
                {
                    object LatelyValue = LatelyValues[0][WFPDugFaceSensorInfo.CSensorValueFieldName];
                    // A DBNull value converts to an empty string and is treated like a missing
                    // reading.
                    if (LatelyValue != null && !string.IsNullOrEmpty(LatelyValue.ToString()))
                    {
                        return Convert.ToDouble(LatelyValue);
                    }
                    else
                    {
                        return 32767d;
                    }
                }
                else
                {
                    return 32767d;
                }               
            }
            catch (Exception CurE)
            {
                return 32767d;
            }
        }

        /// <summary>
        /// 获取缓存中最低值
        /// </summary>
        /// <param name="CH4SensorType"></param>
        /// <returns></returns>
        public double GetMinSensorValue(EnumDugFaceSensorType CH4SensorType)
        {
            try
            {
                string FilterStr = WFPDugFaceSensorInfo.CSensorTypeFieldName + "=" + Convert.ToInt32(CH4SensorType).ToString();
                string MinStr = "MIN(" + WFPDugFaceSensorInfo.CSensorValueFieldName + ")";
                // Same pattern as the maximum: when no rows match, Compute gives DBNull and the
                // method returns 32767.
                object MinValue = m_CH4SensorValueTable.Compute(MinStr, FilterStr);

                if (MinValue != null && !string.IsNullOrEmpty(MinValue.ToString()))
                {
                    return (double)MinValue;
                }
                else
                {
                    return 32767d;
                }
            }
            catch (Exception CurE)
            {
                return 32767d;
            }
        }

        /// <summary>
        /// 获取缓存中最低值及其持续时间
        /// </summary>
        /// <param name="CH4SensorType"></param>
        /// <param name="KeepMinutes">持续分钟数</param>
        /// <returns></returns>
        public double GetMinSensorValue(EnumDugFaceSensorType CH4SensorType, out int KeepMinutes)
        {
            // Set first, so the out value is 0 when there are no rows or when the query throws
            // before the span is computed.
            KeepMinutes = 0;

            try
            {
                string FilterStr = WFPDugFaceSensorInfo.CSensorTypeFieldName + "=" + Convert.ToInt32(CH4SensorType).ToString();
                
                //按“接收时间”升序排列
                string SortStr = WFPDugFaceSensorInfo.CReceiveTimeFieldName + " ASC";
                DataRow[] CurDataRows = m_CH4SensorValueTable.Select(FilterStr, SortStr);
                //持续时长
                if (CurDataRows.Length > 0)
                {
                    DateTime FirstTime = (DateTime)CurDataRows[0][CReceiveTimeFieldName];
                    DateTime LastTime = (DateTime)CurDataRows[CurDataRows.Length - 1][CReceiveTimeFieldName];
                    TimeSpan TotalTS = LastTime - FirstTime;
                    // Adding 30 before the integer division rounds to the nearest minute. 89 s
                    // gives 119/60 = 1, 90 s gives 120/60 = 2, and a single row gives 0.
                    KeepMinutes = (int)(TotalTS.TotalSeconds + 30) / 60;//四舍五入
                }

                //最小值
                string MinStr = "MIN(" + WFPDugFaceSensorInfo.CSensorValueFieldName + ")";
                // The minimum is computed separately over the same filter; if this step fails,
                // 32767 is returned but KeepMinutes keeps the value already computed.
                object MinValue = m_CH4SensorValueTable.Compute(MinStr, FilterStr);

                if (MinValue != null && !string.IsNullOrEmpty(MinValue.ToString()))
                {
                    return (double)MinValue;
                }
                else
                {
                    return 32767d;
                }
            }
            catch (Exception CurE)
            {
                return 32767d;
            }
        }
        #endregion

        #region 属性
        /// <summary>
        /// 瓦斯值等数据集（不能赋值，只能只读）
        /// </summary>
        public DataTable CH4SensorValueTable
        {
            get
            {
                // Returns the live table itself, so any change a caller makes alters the cache the
                // queries read.
                return m_CH4SensorValueTable;
            }
        }

        /// <summary>
        /// 保存监控值时间秒
        /// </summary>
        public int KeepValueSecond
        {
            get
            {
                // Returns the value fixed at construction: 1800 unless the two-argument
                // constructor set another.
                return m_KeepValueSecond;
            }           
        }
        #endregion
    }
} //end of namespace
