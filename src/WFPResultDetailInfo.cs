/*
 * Carries one detail line of a prewarning result: an indicator ID, its measured and predicted
 * values, the dimension it was judged on (working face, borehole, or borehole depth), whether it
 * is a forecast or siren result, and the grade reached. Objects are built in memory, where the
 * chosen constructor overload fixes both the dimension and the use type, or loaded by detail ID
 * from the detail table joined to its master table. A grade is set only when it matches the use
 * type and only when the line counts as an actual prewarning; every other grade stays at
 * SYN0_Normal. Apart from ToResultMasterID, the state cannot be changed after construction.
 */
using System;

namespace IXVOTEC.MSRP.WFPCommon
{
    /// <summary>
    /// Marked serializable, so every field, including the enums and the timestamp, travels with the
    /// object.
    /// </summary>
    [Serializable()]
    public class WFPResultDetailInfo
    {
        private int m_GuiID;
        private IXVOTEC.MSRP.MetadataLib.EnumGuiDimensionType m_CurDetailType;
        /// <summary>
        /// BoreID and Depth stay -1 when the dimension does not use them: both for working-face
        /// lines, and Depth alone for plain borehole lines.
        /// </summary>
        private int m_BoreID = -1;
        private int m_Depth = -1;

        private double m_GuiSrcValue;

        private double m_GuiDestValue;
        /// <summary>
        /// Both grades start at SYN0_Normal, and at most one of them is changed, chosen by
        /// m_PrewarningUseType.
        /// </summary>
        private IXVOTEC.MSRP.MetadataLib.EnumForecastSynGrade m_ForecastSynGrade = IXVOTEC.MSRP.MetadataLib.EnumForecastSynGrade.SYN0_Normal;
        private IXVOTEC.MSRP.MetadataLib.EnumSirenSynGrade m_SirenSynGrade = IXVOTEC.MSRP.MetadataLib.EnumSirenSynGrade.SYN0_Normal;
        private bool m_IsActPrewarning = false;//是否判定实际预警

        private IXVOTEC.MSRP.MetadataLib.EnumPrewarningUseType m_PrewarningUseType;
        private DateTime m_PrewarningTime;
        /// <summary>
        /// Stays 0 for in-memory objects until the setter assigns it. Loaded objects take it from
        /// the PreMasterID column.
        /// </summary>
        private int m_ToResultMasterID;

        /// <summary>
        /// The short forms, like this one, pass true for IsActPrewarning. The grade's enum type
        /// picks the use type and the number of int arguments picks the dimension. For example,
        /// (guiId, boreId, depth, src, dest, forecastGrade) gives FORECAST on DIM_BOREDEPTH, while
        /// (guiId, src, dest, sirenGrade) gives SIREN on DIM_WORKFACE.
        /// </summary>
        public WFPResultDetailInfo(int GuiID, double GuiSrcValue, double GuiDestValue, IXVOTEC.MSRP.MetadataLib.EnumForecastSynGrade SynGrade)
            : this(GuiID, GuiSrcValue, GuiDestValue, SynGrade, true) { }
        /// <summary>
        /// 构造函数： 工作面预警 
        /// </summary>
        /// <param name="GuiID">指标ID</param>
        /// <param name="GuiSrcValue">实测值</param>
        /// <param name="GuiDestValue">预测值</param>
        /// <param name="SynGrade">综合预警级别</param>
        /// <param name="IsActPrewarning">是否判定实际预警</param>
        public WFPResultDetailInfo(int GuiID, double GuiSrcValue, double GuiDestValue, IXVOTEC.MSRP.MetadataLib.EnumForecastSynGrade SynGrade, bool IsActPrewarning)
        {
            m_GuiID = GuiID;
            m_GuiSrcValue = GuiSrcValue;
            m_GuiDestValue = GuiDestValue;
            m_IsActPrewarning = IsActPrewarning;
            // When the line is not an actual prewarning, the passed grade is dropped and
            // ForecastSynGrade stays SYN0_Normal, though both values are still kept.
            if (IsActPrewarning)
                m_ForecastSynGrade = SynGrade;

            m_PrewarningUseType = IXVOTEC.MSRP.MetadataLib.EnumPrewarningUseType.FORECAST;
            m_CurDetailType = IXVOTEC.MSRP.MetadataLib.EnumGuiDimensionType.DIM_WORKFACE;
            // The timestamp is the local clock at the moment of construction.
            m_PrewarningTime = System.DateTime.Now;
        }
        /// <summary>
        /// 构造函数：钻孔面预警 
        /// </summary>
        /// <param name="GuiID">指标ID</param>
        /// <param name="BoreID">钻孔ID</param>
        /// <param name="GuiSrcValue">实测值</param>
        /// <param name="GuiDestValue">预测值</param>
        /// <param name="SynGrade">综合预警级别</param>
        public WFPResultDetailInfo(int GuiID, int BoreID, double GuiSrcValue, double GuiDestValue, IXVOTEC.MSRP.MetadataLib.EnumForecastSynGrade SynGrade)
            : this(GuiID, BoreID, GuiSrcValue, GuiDestValue, SynGrade, true) { }
        /// <summary>
        /// Borehole forecast line, with Depth left at -1.
        /// </summary>
        public WFPResultDetailInfo(int GuiID, int BoreID, double GuiSrcValue, double GuiDestValue, IXVOTEC.MSRP.MetadataLib.EnumForecastSynGrade SynGrade, bool IsActPrewarning)
        {
            m_GuiID = GuiID;
            m_BoreID = BoreID;
            m_GuiSrcValue = GuiSrcValue;
            m_GuiDestValue = GuiDestValue;
            m_IsActPrewarning = IsActPrewarning;
            if (IsActPrewarning)
                m_ForecastSynGrade = SynGrade;

            m_PrewarningUseType = IXVOTEC.MSRP.MetadataLib.EnumPrewarningUseType.FORECAST;
            m_CurDetailType = IXVOTEC.MSRP.MetadataLib.EnumGuiDimensionType.DIM_BORE;
            m_PrewarningTime = System.DateTime.Now;
        }
        /// <summary>
        /// 构造函数：钻孔不同深度面预警 
        /// </summary>
        /// <param name="GuiID">指标ID</param>
        /// <param name="BoreID">钻孔ID</param>
        /// <param name="Depth">深度</param>
        /// <param name="GuiSrcValue">实测值</param>
        /// <param name="GuiDestValue">预测值</param>
        /// <param name="SynGrade">综合预警级别</param>
        public WFPResultDetailInfo(int GuiID, int BoreID, int Depth, double GuiSrcValue, double GuiDestValue, IXVOTEC.MSRP.MetadataLib.EnumForecastSynGrade SynGrade)
            : this(GuiID, BoreID, Depth, GuiSrcValue, GuiDestValue, SynGrade, true) { }
        /// <summary>
        /// This overload and its siren counterpart are the only in-memory constructors that set
        /// Depth.
        /// </summary>
        public WFPResultDetailInfo(int GuiID, int BoreID, int Depth, double GuiSrcValue, double GuiDestValue, IXVOTEC.MSRP.MetadataLib.EnumForecastSynGrade SynGrade, bool IsActPrewarning)
        {
            m_GuiID = GuiID;
            m_BoreID = BoreID;
            m_Depth = Depth;
            m_GuiSrcValue = GuiSrcValue;
            m_GuiDestValue = GuiDestValue;
            m_IsActPrewarning = IsActPrewarning;
            if (IsActPrewarning)
                m_ForecastSynGrade = SynGrade;


            m_PrewarningUseType = IXVOTEC.MSRP.MetadataLib.EnumPrewarningUseType.FORECAST;
            m_CurDetailType = IXVOTEC.MSRP.MetadataLib.EnumGuiDimensionType.DIM_BOREDEPTH;
            m_PrewarningTime = System.DateTime.Now;
        }
        /// <summary>
        /// Siren counterparts of the three forecast overloads above. They are identical except that
        /// the grade goes to SirenSynGrade and the use type is SIREN.
        /// </summary>
        public WFPResultDetailInfo(int GuiID, double GuiSrcValue, double GuiDestValue, IXVOTEC.MSRP.MetadataLib.EnumSirenSynGrade SynGrade)
            : this(GuiID, GuiSrcValue, GuiDestValue, SynGrade, true) { }
        public WFPResultDetailInfo(int GuiID, double GuiSrcValue, double GuiDestValue, IXVOTEC.MSRP.MetadataLib.EnumSirenSynGrade SynGrade, bool IsActPrewarning)
        {
            m_GuiID = GuiID;
            m_GuiSrcValue = GuiSrcValue;
            m_GuiDestValue = GuiDestValue;
            m_IsActPrewarning = IsActPrewarning;
            if (IsActPrewarning)
                m_SirenSynGrade = SynGrade;

            m_PrewarningUseType = IXVOTEC.MSRP.MetadataLib.EnumPrewarningUseType.SIREN;
            m_CurDetailType = IXVOTEC.MSRP.MetadataLib.EnumGuiDimensionType.DIM_WORKFACE;
            m_PrewarningTime = System.DateTime.Now;
        }
        public WFPResultDetailInfo(int GuiID, int BoreID, double GuiSrcValue, double GuiDestValue, IXVOTEC.MSRP.MetadataLib.EnumSirenSynGrade SynGrade)
            : this(GuiID, BoreID, GuiSrcValue, GuiDestValue, SynGrade, true) { }
        public WFPResultDetailInfo(int GuiID, int BoreID, double GuiSrcValue, double GuiDestValue, IXVOTEC.MSRP.MetadataLib.EnumSirenSynGrade SynGrade, bool IsActPrewarning)
        {
            m_GuiID = GuiID;
            m_BoreID = BoreID;
            m_GuiSrcValue = GuiSrcValue;
            m_GuiDestValue = GuiDestValue;
            m_IsActPrewarning = IsActPrewarning;
            if (IsActPrewarning)
                m_SirenSynGrade = SynGrade;

            m_PrewarningUseType = IXVOTEC.MSRP.MetadataLib.EnumPrewarningUseType.SIREN;
            m_CurDetailType = IXVOTEC.MSRP.MetadataLib.EnumGuiDimensionType.DIM_BORE;
            m_PrewarningTime = System.DateTime.Now;
        }
        public WFPResultDetailInfo(int GuiID, int BoreID, int Depth, double GuiSrcValue, double GuiDestValue, IXVOTEC.MSRP.MetadataLib.EnumSirenSynGrade SynGrade)
            : this(GuiID, BoreID, Depth, GuiSrcValue, GuiDestValue, SynGrade, true) { }
        public WFPResultDetailInfo(int GuiID, int BoreID, int Depth, double GuiSrcValue, double GuiDestValue, IXVOTEC.MSRP.MetadataLib.EnumSirenSynGrade SynGrade, bool IsActPrewarning)
        {
            m_GuiID = GuiID;
            m_BoreID = BoreID;
            m_Depth = Depth;
            m_GuiSrcValue = GuiSrcValue;
            m_GuiDestValue = GuiDestValue;
            m_IsActPrewarning = IsActPrewarning;
            if (IsActPrewarning)
                m_SirenSynGrade = SynGrade;

            m_PrewarningUseType = IXVOTEC.MSRP.MetadataLib.EnumPrewarningUseType.SIREN;
            m_CurDetailType = IXVOTEC.MSRP.MetadataLib.EnumGuiDimensionType.DIM_BOREDEPTH;
            m_PrewarningTime = System.DateTime.Now;
        }

        /// <summary>
        /// 自数据库结果表构造对象
        /// </summary>
        public WFPResultDetailInfo(int ResultDetailID)
        {
            // Defaults are reset first, so a missing row or a failed read leaves the not-found
            // object in its default state.
            m_BoreID = -1;
            m_Depth = -1;

            m_ForecastSynGrade = IXVOTEC.MSRP.MetadataLib.EnumForecastSynGrade.SYN0_Normal;
            m_SirenSynGrade = IXVOTEC.MSRP.MetadataLib.EnumSirenSynGrade.SYN0_Normal;
            m_IsActPrewarning = false;

            try
            {
                string layerResult = IXVOTEC.MSRP.ZipName.ZipClassName.GetLayerFullName(IXVOTEC.MSRP.ZipName.EnumLayerName.T_RESULT_LAYER);
                string layerMaster = IXVOTEC.MSRP.ZipName.ZipClassName.GetLayerFullName(IXVOTEC.MSRP.ZipName.EnumLayerName.T_RESULT);
                using (System.Data.SqlClient.SqlConnection pConn = new System.Data.SqlClient.SqlConnection(MSRP.SystemConfig.MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    // The master table is joined only to get PreUseType, which decides below how
                    // the shared grade column is read.
                    string sql = "SELECT A.GuiID,A.DimensionType,A.BoreID,A.BoreDepth,A.GuiSrcValue,A.GuiDestValue,A.PreDetailGrade,A.RcdTime,A.PreMasterID,B.PreUseType,A.ActPrewarning"
                        + " FROM " + layerResult + " A," + layerMaster + " B WHERE A.PreDetailID=" + ResultDetailID.ToString() + " AND A.PreMasterID=B.PreMasterID";
                    System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(sql, pConn);
                    pConn.Open();
                    System.Data.SqlClient.SqlDataReader reader = cmd.ExecuteReader();
                    // Without a matching row GuiID becomes -1, which is the only not-found signal,
                    // and the other fields keep the defaults set above.
                    if (reader.Read())
                    {
                        m_GuiID = reader.GetInt32(0);
                        m_CurDetailType = (IXVOTEC.MSRP.MetadataLib.EnumGuiDimensionType)reader.GetInt32(1);
                        // Borehole and depth columns are read only for the dimensions that use
                        // them, so NULLs there do not matter for other rows.
                        if (m_CurDetailType == IXVOTEC.MSRP.MetadataLib.EnumGuiDimensionType.DIM_BORE)
                        {
                            m_BoreID = reader.GetInt32(2);
                            m_Depth = -1;
                        }
                        else if (m_CurDetailType == IXVOTEC.MSRP.MetadataLib.EnumGuiDimensionType.DIM_BOREDEPTH)
                        {
                            m_BoreID = reader.GetInt32(2);
                            m_Depth = reader.GetInt32(3);
                        }
                        else
                        {
                            m_BoreID = -1;
                            m_Depth = -1;
                        }
                        // A NULL measured or predicted value loads as 0.
                        m_GuiSrcValue = reader.IsDBNull(4) ? 0 : reader.GetDouble(4);
                        m_GuiDestValue = reader.IsDBNull(5) ? 0 : reader.GetDouble(5);
                        // GetInt16 expects a smallint column. The use type is read before the
                        // grade because it picks which grade enum column 6 is cast to.
                        m_PrewarningUseType = (IXVOTEC.MSRP.MetadataLib.EnumPrewarningUseType)reader.GetInt16(9);
                        bool isDetermine = true;
                        // A NULL ActPrewarning is taken as true. For example, a FORECAST row with
                        // ActPrewarning NULL and PreDetailGrade 2 loads ForecastSynGrade as
                        // (EnumForecastSynGrade)2.
                        if (!reader.IsDBNull(10))
                            isDetermine = reader.GetBoolean(10);
                        m_IsActPrewarning = isDetermine;
                        if (!isDetermine)
                        {
                            m_ForecastSynGrade = IXVOTEC.MSRP.MetadataLib.EnumForecastSynGrade.SYN0_Normal;
                            m_SirenSynGrade = IXVOTEC.MSRP.MetadataLib.EnumSirenSynGrade.SYN0_Normal;
                        }
                        else
                        {
                            // Any use type other than FORECAST stores the grade as a siren grade.
                            if (m_PrewarningUseType == MetadataLib.EnumPrewarningUseType.FORECAST)
                                m_ForecastSynGrade = (IXVOTEC.MSRP.MetadataLib.EnumForecastSynGrade)reader.GetInt32(6);
                            else
                                m_SirenSynGrade = (IXVOTEC.MSRP.MetadataLib.EnumSirenSynGrade)reader.GetInt32(6);
                        }
                        m_PrewarningTime = reader.GetDateTime(7);
                        m_ToResultMasterID = reader.GetInt32(8);
                    }
                    else
                        m_GuiID = -1;
                    reader.Close();
                    pConn.Close();
                }
            }
            catch
            {
                // Errors are not rethrown, and a partly read row still reports GuiID -1.
                m_GuiID = -1;
            }
        }

        /// <summary>
        /// 指标ID
        /// </summary>
        public int GuiID
        {
            get { return m_GuiID; }
        }
        /// <summary>
        /// 预警指标类型
        /// </summary>
        public IXVOTEC.MSRP.MetadataLib.EnumPrewarningUseType PrewarningUseType
        {
            // FORECAST or SIREN for in-memory objects, and for loaded ones whatever PreUseType
            // held.
            get { return m_PrewarningUseType; }
        }
        /// <summary>
        /// 当前上下文维度类型
        /// </summary>
        public IXVOTEC.MSRP.MetadataLib.EnumGuiDimensionType CurDimensionType
        {
            // Returns the same field as DetailType.
            get { return m_CurDetailType; }
        }
        /// <summary>
        /// 上传基预警结果ID
        /// </summary>
        public int ToResultMasterID
        {
            get { return m_ToResultMasterID; }
            // This is the only setter in the class.
            set { m_ToResultMasterID = value; }
        }

        /// <summary>
        /// 维度类型
        /// </summary>
        public IXVOTEC.MSRP.MetadataLib.EnumGuiDimensionType DetailType
        {
            get { return m_CurDetailType; }
        }
        /// <summary>
        /// 钻孔ID
        /// </summary>
        public int BoreID
        {
            get { return m_BoreID; }
        }
        /// <summary>
        /// 钻孔深度
        /// </summary>
        public int Depth
        {
            get { return m_Depth; }
        }
        /// <summary>
        /// 实测值
        /// </summary>
        public double GuiSrcValue
        {
            get { return m_GuiSrcValue; }
        }
        /// <summary>
        /// 预测值
        /// </summary>
        public double GuiDestValue
        {
            get { return m_GuiDestValue; }
        }
        /// <summary>
        /// 综合预警级别
        /// </summary>
        public IXVOTEC.MSRP.MetadataLib.EnumSirenSynGrade SirenSynGrade
        {
            // Meaningful only for SIREN lines that are actual prewarnings, and SYN0_Normal
            // otherwise.
            get
            {
                return m_SirenSynGrade;
            }
        }

        /// <summary>
        /// 综合预警级别(用于短期异动监测)
        /// </summary>
        public IXVOTEC.MSRP.MetadataLib.EnumForecastSynGrade ForecastSynGrade
        {
            // Meaningful only for FORECAST lines that are actual prewarnings, and SYN0_Normal
            // otherwise.
            get
            {
                return m_ForecastSynGrade;
            }
        }
        /// <summary>
        /// 是否判定实际预警
        /// </summary>
        public bool IsActPrewarning
        {
            get
            {
                return m_IsActPrewarning;
            }
        }

        /// <summary>
        /// 预警时间
        /// </summary>
        public DateTime PrewarningTime
        {
            // Construction time for in-memory objects, and the RcdTime column for loaded ones.
            get { return m_PrewarningTime; }
        }
    }
}
