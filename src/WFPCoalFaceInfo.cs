/*
 * Reads one coal face row, matched by its code, from the coal face table into a read-only object
 * built on the shared work face base type. The constructor does all the work: it opens a
 * connection, runs a parameterised SELECT, and copies columns by position into its own fields and
 * into fields inherited from the base. A missing row or any exception leaves the inherited work
 * face code empty, which is how a caller can tell the load failed, and exceptions are also written
 * to the event log. Every property only returns what the constructor stored.
 */
using System;
using System.Text;
using IXVOTEC.MSRP.MetadataLib;
using System.Data.SqlClient;
using IXVOTEC.MSRP.ZipName;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using IXVOTEC.MSRP.SubSystemManager;
using IXVOTEC.MSRP.SystemConfig;
namespace IXVOTEC.MSRP.WFPCommon
{
    /// <summary>
    /// 突出危险工作面信息类
    /// </summary>
    [Serializable]
    public class WFPCoalFaceInfo : WFPWorkFaceBaseInfo
    {

        #region Variables
        //进风道ID
        private int m_CoalTeamID = -1;
        //开采日期
        private DateTime m_CoalDate;
        //机头地址
        private string m_MachineTunID = "";
        //机尾地址
        private string m_WindTunID = "";
        //进风道断面形状
        private Int16 m_CrossShape = (Int16)0;
        //进风道断面面积
        private double m_CrossArea = 0;
        //进风道断面高度
        private double m_FaceHeight = 0;
        //进风道断面宽度
        private double m_FaceWidth = 0;
        //支护方式
        private Int16 m_WallType = (Int16)0;
        //支护材料
        private Int16 m_SupportType = (Int16)0;
        //通风方式
        private Int16 m_ExvMethod = (Int16)0;
        //开采煤层
        private string m_ToCoalSeamCode = "";
        //工作面矢量ID
        private int m_GolfFeatureOID = -1;
        private int m_FaceFeatureOID = -1;
        //我们专门为开采工作面建立了外网的两个关于开采工作面的属性
        private int m_FaceOID = -1;
        private int m_GolfOID = -1;
        //上述基本属性的设置和定义
        private string m_MachineTunName = "";
        //机头端点
        private IPolyline m_MachineTunPolyline = null;
        //机尾端点
        private IPolyline m_WindTunPolyline = null;
        //风巷名字
        private string m_WindTunName = "";
        //定义备注
        private string m_Remark = "";
        //工作面是否采空
        private Int16 m_IsDesert = (Int16)0;
        //开采工作面记录集对象是否是新建的
        private bool m_IsNew = false;
        //是否更新
        private bool m_IsUpDate = false;
        #endregion

        #region Constructor
        /// <summary>
        /// 工作面信息构造函数
        /// </summary>
        /// <param name="WorkFaceCode">WorkFaceID,工作面编码</param>
        public WFPCoalFaceInfo(string WorkFaceCode)
        {
            try
            {
                // The table name is resolved at run time from the layer enum and concatenated into
                // the SQL, while the face code itself goes in as a parameter.
                string strLayerName = ZipClassName.GetLayerFullName(EnumLayerName.T_WFP_CoalFaceInfo);
                using (SqlConnection pSqlConn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    // The reader ordinals below follow this column list, so adding or reordering a
                    // column here means renumbering every Get call.
                    string strQuerySQL = "SELECT CoalFaceID,CoalFaceName,MineCode,CoalTeamID,MachineTunID,WindTunID,CoalDate,CroShape,CroArea,FaceHeight,FaceWidth,WallType,SuptType,ExvMethod,ToCoal,IsDesert,OperatorID,RcdTime,Remark,IsOutburstFace,GolfOID,FaceOID " +
                        " FROM " + strLayerName + " WHERE CoalFaceID=@CoalFaceID";
                    

                    SqlCommand pSqlCommand = new SqlCommand(strQuerySQL, pSqlConn);
                    // A null code is sent as an empty string rather than null.
                    pSqlCommand.Parameters.AddWithValue("@CoalFaceID", WorkFaceCode ?? "");

                    pSqlConn.Open();
                    SqlDataReader pSqlReader = pSqlCommand.ExecuteReader();
                    //如果查询到该工作面记录

                    if (pSqlReader.Read())
                    {
                        // Columns 0 to 5 are read without an IsDBNull check, so a NULL in any of
                        // them makes the typed Get call throw, which drops into the catch and
                        // leaves the work face code empty.
                        m_WorkFaceCode = pSqlReader.GetString(0);
                        m_WorkFaceName = pSqlReader.GetString(1);
                        m_ToMineCode = pSqlReader.GetString(2);
                        m_CoalTeamID = pSqlReader.GetInt32(3);
                        m_MachineTunID = pSqlReader.GetString(4);
                        m_WindTunID = pSqlReader.GetString(5);
                        // A NULL mining date becomes DatabaseUtil.CErrorDate, so callers compare
                        // CoalDate against that value to detect a missing date.
                        m_CoalDate = pSqlReader.IsDBNull(6) ? DatabaseUtil.CErrorDate : pSqlReader.GetDateTime(6);
                        // NULL numeric and coded columns fall back to 0, which cannot be told
                        // apart from a stored 0.
                        m_CrossShape = pSqlReader.IsDBNull(7) ? (Int16)0 : pSqlReader.GetInt16(7);
                        m_CrossArea = pSqlReader.IsDBNull(8) ? 0 : pSqlReader.GetDouble(8);
                        m_FaceHeight = pSqlReader.IsDBNull(9) ? 0 : pSqlReader.GetDouble(9);
                        m_FaceWidth = pSqlReader.IsDBNull(10) ? 0 : pSqlReader.GetDouble(10);
                        m_WallType = pSqlReader.IsDBNull(11) ? (Int16)0 : pSqlReader.GetInt16(11);
                        m_SupportType = pSqlReader.IsDBNull(12) ? (Int16)0 : pSqlReader.GetInt16(12);
                        m_ExvMethod = pSqlReader.IsDBNull(13) ? (Int16)0 : pSqlReader.GetInt16(13);
                        m_ToCoalSeamCode = pSqlReader.IsDBNull(14) ? "" : pSqlReader.GetString(14);
                        // Column 15 is IsDesert, read as a smallint and cast into the work face
                        // state enum; it has no NULL check, so a NULL here also ends in the catch.
                        m_State = (EnumWorkFaceState)Convert.ToInt32( pSqlReader.GetInt16(15));
                        //操作Operator ---定义人ID
                        m_DefineUserID = pSqlReader.IsDBNull(16) ? "" : pSqlReader.GetString(16);
                        m_DefineTime = pSqlReader.IsDBNull(17) ? DatabaseUtil.CErrorDate : pSqlReader.GetDateTime(17);
                        m_Remark = pSqlReader.IsDBNull(18) ? string.Empty : pSqlReader.GetString(18);
                        // Because of short-circuit evaluation a NULL outburst flag counts as true;
                        // only a stored false gives false.
                        m_IsOutburstFace = pSqlReader.IsDBNull(19) || pSqlReader.GetBoolean(19);
                        // GolfOID and FaceOID land in the feature OID fields, with -1 standing for
                        // a NULL column.
                        m_GolfFeatureOID = pSqlReader.IsDBNull(20) ? -1 : pSqlReader.GetInt32(20);
                        m_FaceFeatureOID = pSqlReader.IsDBNull(21) ? -1 : pSqlReader.GetInt32(21);
                    }//if (pSqlReader.Read())
                    else
                        m_WorkFaceCode = "";
                }//using
            }//try
            catch (System.Exception ex)
            {
                // Fields already assigned before the failure keep their values, but the emptied
                // code marks the object as not loaded.
                m_WorkFaceCode = "";
                EventLoggerFactory.GetLoggerFactory().FirstEventLogger.LogEvent(ex);
            }//catch (System.Exception ex)
        }
        #endregion

        #region Properties
      

        /// <summary>
        /// 进风道ID ，也就是进风道OID
        /// </summary>
        public int CoalTeamID
        {
            get { return m_CoalTeamID; }
        }

        /// <summary>
        /// 机头地址
        /// </summary>
        public string MachineTunID
        {
            get { return m_MachineTunID; }
        }

        /// <summary>
        /// 进风地址
        /// </summary>
        public string WindTunID
        {
            get
            {
                return m_WindTunID;
            }
        }

       

        /// <summary>
        /// 开采日期
        /// </summary>
        public DateTime CoalDate
        {
            // Holds DatabaseUtil.CErrorDate when the row had no mining date, and the DateTime
            // default when no row was found.
            get { return m_CoalDate; }
            
        }

        /// <summary>
        /// 进风道断面形状
        /// </summary>
        public Int16 CrossShape
        {
            get { return m_CrossShape; }
           
        }

        /// <summary>
        /// 进风道断面面积
        /// </summary>
        public double CrossArea
        {
            get { return m_CrossArea; }
           
        }

        /// <summary>
        /// 进风道高度
        /// </summary>
        public double FaceHeight
        {
            get { return m_FaceHeight; }
          
        }

        /// <summary>
        /// 进风道宽度
        /// </summary>
        public double FaceWidth
        {
            get { return m_FaceWidth; }
            
        }

        /// <summary>
        /// 支护方式
        /// </summary>
        public Int16 WallType
        {
            get { return m_WallType; }
           
        }

        /// <summary>
        /// 支护材料
        /// </summary>
        public Int16 SupportType
        {
            get { return m_SupportType; }
            
        }

        /// <summary>
        /// 通风方式
        /// </summary>
        public Int16 ExvMethod
        {
            get { return m_ExvMethod; }
            
        }

        /// <summary>
        /// 开采煤层
        /// </summary>
        public string ToCoalSeamCode
        {
            get { return m_ToCoalSeamCode; }
            
        }

        /// <summary>
        /// 开采工作面开采面矢量ID
        /// </summary>
        public int FaceFeatureOID
        {
            // Stays -1 when the FaceOID column is NULL, the row is missing or the load failed.
            get { return m_FaceFeatureOID; }
        }

        /// <summary>
        /// 开采工作面开采面矢量ID
        /// </summary>
        public int GolfFeatureOID
        {
            // Comes from the GolfOID column; -1 has the same meaning as for FaceFeatureOID.
            get { return m_GolfFeatureOID; }
        }

        #endregion
    }
}
