/*
 * BaseGuiInfoForDateInput loads name-to-integer option pairs for one GuiID from the database when
 * it is constructed. It keeps them in a Hashtable, which then fills a ComboBox and translates
 * between a chosen item's text and its value in both directions. GuiDateInpuType decides from the
 * property type and input type whether the item is entered in a text box or a combo box.
 * WFPReportTableToDB gathers the fields of one report record and reads the report file's bytes as
 * soon as ReportFile is assigned. SaveToDB then inserts everything as one row of ReportTable, so
 * ReportFile must be set to a readable file first.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Data;
using System.IO;

using IXVOTEC.MSRP.ZipName;
using IXVOTEC.MSRP.MetadataLib;
using IXVOTEC.MSRP.SystemConfig;


namespace IXVOTEC.MSRP.WFPCommon
{
    /// <summary>
    /// 填报页面的一些基本项。
    /// 主要是为了统一管理填报页面的单项录入类型。
    /// </summary>
    public class BaseGuiInfoForDateInput
    {
        /// <summary>
        /// 类构造函数。
        /// </summary>
        /// <param name="GuiID">项的txt文件ID。</param>
        /// <param name="strGuiChName">项名称的中文名。</param>
        /// <param name="GuiPropertyType">项属性类型。</param>
        /// <param name="GuiInputType">项录入类型。</param>
        public BaseGuiInfoForDateInput(int GuiID, string strGuiChName,  EnumGuiPropertyType GuiPropertyType, EnumGuiInputType GuiInputType)
        {
            //初始化变量。
            m_GuiID = GuiID;
            m_GuiPropertyType = GuiPropertyType;
            m_GuiInputType = GuiInputType;
            m_GuiChName = strGuiChName;
            //初始化Cbo的选项。
            string strSQL = "Select QulName,QulValue from " + ZipClassName.GetLayerFullName(EnumLayerName.E_T_QIBIAOPANLIANGODE) + " Where GuiID=" + GuiID;
            // The options query runs inside the constructor and has no try/catch. Creating an
            // instance therefore needs a working connection, and any database error propagates to
            // whoever calls new.
            using (SqlConnection Conn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
            {
                Conn.Open();
                SqlCommand Cmd = new SqlCommand(strSQL, Conn);
                SqlDataReader DataRdr = Cmd.ExecuteReader();
                while (DataRdr.Read())
                {
                    // Each name becomes a Hashtable key. If two rows share the same QulName for
                    // this GuiID, Add throws ArgumentException and construction fails. A NULL
                    // QulValue makes Convert.ToInt32 throw as well.
                    m_arrayCboItems.Add(DataRdr[0].ToString(), Convert.ToInt32(DataRdr[1]));
                }
                Conn.Close();
            }
        }
        #region 属性

        /// <summary>
        /// 项的txt文件ID。
        /// </summary>
        public int GuiID
        {
            get
            {
                return m_GuiID;
            }
        }

        /// <summary>
        /// 项名称的中文名。
        /// </summary>
        public string GuiChName
        {
            get
            {
                return m_GuiChName;
            }
        }
        /// <summary>
        /// 项名称的英文名。
        /// </summary>
        public string GuiEnName
        {
            get
            {
                return m_GuiEnName;
            }
        }
        /// <summary>
        /// 填报页面的录入类型类型。
        /// </summary>
        public EnumGuiDateInpuType GuiDateInpuType
        {
            get
            {
                // Normal always maps to TextBox. CoalBallIndex maps to TextBox only when the input
                // type is Tezheng, and otherwise to ComboBox. Every other property type maps to
                // ComboBox; for example, CoalBallIndex with a non-Tezheng input gives ComboBox.
                if (m_GuiPropertyType == EnumGuiPropertyType.Normal)
                {
                    return EnumGuiDateInpuType.TextBox;
                }
                else if (m_GuiPropertyType == EnumGuiPropertyType.CoalBallIndex)
                {
                    if (m_GuiInputType== EnumGuiInputType.Tezheng)
                    {
                        return EnumGuiDateInpuType.TextBox;
                    }
                    else
                    {
                        return EnumGuiDateInpuType.ComboBox;
                    }
                }
                else
                {
                    return EnumGuiDateInpuType.ComboBox;
                }
            }
        }
        #endregion
        #region 方法

        /// <summary>
        /// 向一个下拉列表添加
        /// </summary>
        /// <param name="Cbo">下拉列表。</param>
        public void AddCboItems(ComboBox Cbo)
        {
            // Clearing first means that calling this again on the same box replaces the items
            // instead of duplicating them. The item order follows Hashtable enumeration, not the
            // row order of the query.
            Cbo.Items.Clear();
            foreach (object obj in m_arrayCboItems.Keys)
            {
                Cbo.Items.Add(obj.ToString());
            }
        }
        /// <summary>
        /// 根据下拉列表，取得对应的数值。
        /// </summary>
        /// <param name="strItem">下拉列表项。</param>
        public int GetValueFromCboItem(string strItem)
        {
            // A text that is not a key makes the indexer return null, and Convert.ToInt32(null)
            // gives 0. An unknown item therefore reads as 0, the same as an option whose stored
            // value is 0.
            return Convert.ToInt32(m_arrayCboItems[strItem]);
        }

        /// <summary>
        /// 根据数值，取得对应的下拉列表名称。
        /// </summary>
        /// <param name="value">下拉列表。</param>
        public string GetCboItemStringFromValue(int value)
        {
            // This is a linear scan over all options. If two names share one value, the first name
            // the Hashtable happens to enumerate is returned.
            IDictionaryEnumerator emu = m_arrayCboItems.GetEnumerator();
            while (emu.MoveNext())
            {
                if (Convert.ToInt32(emu.Value) == value)
                {
                    return emu.Key.ToString();
                }
            }
            //没查到这个值，返回空串。
            return "";
        }
        #endregion
        #region 字段
        /// <summary>
        /// 项的txt文件ID。
        /// </summary>
        private int m_GuiID = -1;
        /// <summary>
        /// 项名称的中文名。
        /// </summary>
        private string m_GuiChName ="";
        /// <summary>
        /// 项名称的英文名。
        /// </summary>
        private string m_GuiEnName ="";
        /// <summary>
        /// 项属性类型。
        /// </summary>
        private EnumGuiPropertyType m_GuiPropertyType;
        /// <summary>
        /// 项录入类型。
        /// </summary>
        private EnumGuiInputType m_GuiInputType;

        /// <summary>
        /// 可用的录入方式。
        /// </summary>
        private Hashtable m_arrayCboItems = new Hashtable();

        #endregion
    }
    /// <summary>
    /// Holds one report row in memory. SaveToDB maps DepMasterID to the DepMaster column,
    /// KJMasterID to KJMaster and ReMark to PRemark.
    /// </summary>
    public class WFPReportTableToDB
    {
        #region 字段
        /// <summary>
        /// This field starts as null, and SaveToDB sends an empty string in that case.
        /// </summary>
        private string m_FaceID;
        /// <summary>
        /// If it is never set, this keeps DateTime.MinValue and is passed to the insert unchanged;
        /// the same holds for m_InDateTime.
        /// </summary>
        private DateTime m_BuildDateTime;
        private string m_MPersonID = "";
        private string m_TechMasterID = "";
        private string m_DepMasterID = "";
        private string m_KJMasterID = "";

        private bool m_IsCheck = false;

        private DateTime m_InDateTime;

        /// <summary>
        /// Holds the whole file content read by the ReportFile setter. Null means that no readable
        /// file was given, and SaveToDB refuses that case.
        /// </summary>
        private byte[] m_ReportFile;

        private string m_PreMPersonID = "";

        private string m_PRemark = "";

        #endregion

        public WFPReportTableToDB()
        {

        }

        #region 属性
        public string FaceID
        {
            get
            {
                return m_FaceID;
            }
            set
            {
                m_FaceID = value;
            }
        }

        public DateTime BuildDateTime
        {
            get
            {
                return m_BuildDateTime;
            }
            set
            {
                m_BuildDateTime = value;
            }
        }

        public DateTime InDateTime
        {
            get
            {
                return m_InDateTime;
            }
            set
            {
                m_InDateTime = value;
            }
        }


        /// <summary>
        /// 采煤工作面报表文件路径。
        /// </summary>
        public string ReportFile
        {
            set
            {
                // The file is read once, at the moment of assignment, so later changes to the file
                // on disk are not seen. A missing path or a read error quietly leaves null instead
                // of throwing.
                try
                {
                    if (File.Exists(value))
                    {
                        m_ReportFile = File.ReadAllBytes(value);
                    }
                    else
                    {
                        m_ReportFile = null;
                    }
                }
                catch (Exception)
                {
                    m_ReportFile = null;
                }
            }
        }


        public string MPersonID
        {
            get
            {
                return m_MPersonID;
            }
            set
            {
                m_MPersonID = value;
            }
        }

        public bool IsCheck
        {
            get
            {
                return m_IsCheck;
            }
            set
            {
                m_IsCheck = value;
            }

        }

        public string TechMasterID
        {
            get
            {
                return m_TechMasterID;
            }
            set
            {
                m_TechMasterID = value;
            }
        }

        public string DepMasterID
        {
            get
            {
                return m_DepMasterID;
            }
            set
            {
                m_DepMasterID = value;
            }
        }

        public string KJMasterID
        {
            get
            {
                return m_KJMasterID;
            }
            set
            {
                m_KJMasterID = value;
            }
        }

        public string PreMPersonID
        {
            get
            {
                return m_PreMPersonID;
            }
            set
            {
                m_PreMPersonID = value;
            }
        }

        public string ReMark
        {
            get
            {
                return m_PRemark;
            }
            set
            {
                m_PRemark = value;
            }
        }
        #endregion

        #region 方法

        /// <summary>
        /// Returns true when the insert affected at least one row. It returns false when no file
        /// bytes are held or when any exception occurs.
        /// </summary>
        public bool SaveToDB()
        {

            if (m_ReportFile == null)
            {
                // This case is reported to the user with a message box rather than logged, and
                // nothing is sent to the database.
                MessageBox.Show("当前选取文件为空不能保存!");
                return false;
            }

            // A database error is logged and the caller gets false.
            try
            {

                using (SqlConnection Conn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    Conn.Open();
                    string SQL = "Insert into  ReportTable(FaceID,BuildDateTime,InDateTime,MPersonID,TechMasterID,DepMaster,KJMaster,PreMPersonID,PRemark,ReportFile)"
                                + "Values(@FaceID,@BuildDateTime,@InDateTime,@MPersonID,"
                                 + "@TechMasterID,@DepMaster,@KJMaster,@PreMPersonID,@PRemark," + "@ReportFile ) ";
                    SqlCommand Cmd = new SqlCommand(SQL, Conn);

                    // A parameter whose value is null is not sent to SQL Server and the command
                    // fails. Each string field therefore goes as an empty string when null.
                    Cmd.Parameters.AddWithValue("@FaceID", m_FaceID ?? string.Empty);
                    Cmd.Parameters.AddWithValue("@BuildDateTime", m_BuildDateTime);
                    Cmd.Parameters.AddWithValue("@InDateTime", m_InDateTime);
                    Cmd.Parameters.AddWithValue("@MPersonID", m_MPersonID ?? string.Empty);
                    Cmd.Parameters.AddWithValue("@TechMasterID", m_TechMasterID ?? string.Empty);
                    Cmd.Parameters.AddWithValue("@DepMaster", m_DepMasterID ?? string.Empty);
                    Cmd.Parameters.AddWithValue("@KJMaster", m_KJMasterID ?? string.Empty);
                    Cmd.Parameters.AddWithValue("@PreMPersonID", m_PreMPersonID ?? string.Empty);
                    Cmd.Parameters.AddWithValue("@PRemark", m_PRemark ?? string.Empty);
                    // The parameter type is fixed as SqlDbType.Image instead of being inferred
                    // from the byte array.
                    Cmd.Parameters.Add("@ReportFile", SqlDbType.Image);
                    Cmd.Parameters["@ReportFile"].Value = m_ReportFile;

                    return Cmd.ExecuteNonQuery() > 0;

                }
            }
            catch (Exception error)
            {
                // Unlike the empty-file case, a database failure shows nothing to the user and
                // only goes to the first event logger.
                SubSystemManager.EventLoggerFactory.GetLoggerFactory().FirstEventLogger.LogEvent(error);
                return false;
            }
        }

        #endregion

    }
}
