/*
 * Draws bore-layout sketches for a warning work face, either into the two picture boxes of the
 * split container or into image files at sizes the caller gives. A coal face gets one
 * cross-section with bore dots placed along the face. A dug or tangent-eye face gets a tunnel
 * cross-section in the left panel and a plan view of bore angles and depths in the right panel.
 * Each entry point first stores the face info, then reads the latest operation log number and bore
 * group from the database, then sets shared pixel-size fields that every drawing method scales by.
 * The drawing methods come in pairs: one reads bore rows from the bore compute table, the other
 * draws a caller-supplied sorted bore list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Carto;
using KJACommon;
using IXVOTEC.MSRP.ServerCommon;
using IXVOTEC.MSRP.SubSystemManager;
using IXVOTEC.MSRP.MetadataLib;
using IXVOTEC.MSRP.ZipName;
using IXVOTEC.MSRP.SystemConfig;

namespace IXVOTEC.MSRP.WFPCommon
{
    /// <summary>
    /// MSRP区域冲击危险预警工作中涉及到的钻孔草图绘制通用类库，提供了在采煤工作面、掘进面工作面的钻孔草图绘制功能
    /// </summary>
    public partial class BoreSketchUIControl : UserControl
    {
        #region Const Variables
        /// <summary>
        /// 两个地图绘制区域的宽度比，中间有1个像素的分割宽度
        /// </summary>
        private const double CTwoMapWidthRatio = 0.5;
        /// <summary>
        /// 巷道布置示意图的高度与宽度比
        /// </summary>
        private const double CCrossMapHeightWidthRatio = 1.0;
        /// <summary>
        /// 钻孔俯视投影图的高度与绘制区域高度的比
        /// </summary>
        private const double CPlanarMapHeightRatio = 0.5;
        /// <summary>
        /// 煤层钻孔布置示意图的高度与宽度比
        /// </summary>
        private const double CCoalCrossMapHeightWidthRatio = 0.4166666666666667;
        /// <summary>
        /// 煤层钻孔布置示意图的高度与绘制区域高度的比
        /// </summary>
        private const double CCoalCrossMapHeightRatio = 0.75;

        /// <summary>
        /// 巷道界面布置示意图上钻孔Dot直径与绘制区域宽度的比
        /// </summary>
        private const double CCrossMapBoreDWidthRatio = 0.032;
        /// <summary>
        /// 钻孔投影图上钻孔Dot直径与绘制区域高度的比
        /// </summary>
        private const double CPlanarMapBoreDHeightRatio = 0.064;
        /// <summary>
        /// 煤层钻孔布置示意图上钻孔Dot直径与绘制区域宽度的比
        /// </summary>
        private const double CCoalCrossMapBoreDWidthRatio = 0.008;
        /// <summary>
        /// 边距为10
        /// </summary>
        private const double CMarginWidth = 10.0;

        /// <summary>
        /// 钻孔俯视投影图中巷道迎头宽度占本图宽度的比
        /// </summary>
        private const double CPlanarMapTunnForepartWidthRatio = 0.2;
        #endregion

        #region Variables
        /// <summary>
        /// 用于设定在钻孔草图绘制过程中绘制的是普通钻孔还是钻孔分组
        /// </summary>
        private EnumBoreUseType m_eEnumBoreUseType;
        #endregion

        #region E定义
        /// <summary>
        /// Only builds the designer controls. Nothing can be drawn until InitBoreSketchUIControl
        /// supplies a work face, because every drawing path reads m_pWorkFaceBaseInfo and the map
        /// size fields, which start as null and zero.
        /// </summary>
        public BoreSketchUIControl()
        {
            this.InitializeComponent();
        }
        #endregion

        #region Public Functions
        /// <summary>
        /// 初始化本地图绘制类
        /// </summary>
        /// <param name="pWorkFaceBaseInfo">预警工作面的基本信息</param>
        public void InitBoreSketchUIControl(WorkFaceBaseInfo pWorkFaceBaseInfo, IFeatureLayer pTunFeatureLayer)
        {
            // Both references are stored before any query, because GetLatestOperationLogID,
            // GetGroupID and the draw methods read m_pWorkFaceBaseInfo for the face type and for
            // the @FaceCode parameter.
            m_pTunFeatureLayer = pTunFeatureLayer;
            m_pWorkFaceBaseInfo = pWorkFaceBaseInfo;

            // Placeholder 1000 by 1000 images. The draw calls below replace them with bitmaps
            // sized to the panels, so these remain only on the paths where nothing gets drawn.
            picCrossMap.Image = new Bitmap(1000, 1000);
            picPlanarMap.Image = new Bitmap(1000, 1000);

            // Sizes must be computed before drawing. For a coal face this widens Panel1 to almost
            // the whole control; for a dug face it splits the width one third to two thirds.
            // Either way it fills the map size fields the draw methods scale with.
            this.GetControlSizeAndMapSize(pWorkFaceBaseInfo.WorkFaceType);

            // These two reads decide which bores are drawn. The log number limits rows to the
            // newest operation, and the use type plus group number choose between single bores
            // (BoreUseType 0) and one bore group (BoreUseType 1). Passing false asks for the
            // current group rather than the next one.
            m_nLatestOperationLogID = this.GetLatestOperationLogID();
            EnumBoreUseType eBoreUseType;
            m_nGroupID=this.GetGroupID(out eBoreUseType, false);
            m_eEnumBoreUseType = eBoreUseType;

            //判定预警面类型
            if (pWorkFaceBaseInfo.WorkFaceType == EnumWorkFaceType.EnumCoalFace)
            {
                //初始化当前采煤面信息
                WFPCoalFaceInfo pWFPCoalFaceInfo = new WFPCoalFaceInfo(pWorkFaceBaseInfo.WorkFaceCode);
                // Kept so ReDrawMap can redraw from this stored object instead of loading it
                // again.
                m_pWFPCoalFaceInfo = pWFPCoalFaceInfo;
                //判断基础信息中宽度与高度是否为空
                if (pWFPCoalFaceInfo.FaceHeight == 0 || pWFPCoalFaceInfo.FaceWidth == 0)
                {
                    //对模型不足的处理
                    m_bCanDrawMap = false;
                    // The coal sketch scales positions by dividing by FaceHeight and FaceWidth, so
                    // a zero gives no usable layout. Drawing is refused, and m_bCanDrawMap stays
                    // false so ReDrawMap does nothing.
                    string s = "数据不足，无法进行钻孔草图的绘制";
                    // In the main MSRP application run model the user sees a message box; in any
                    // other run model the text only goes to the first event logger.
                    if (EventLoggerFactory.GetLoggerFactory().AppRunModel == EnumAppRunModel.EnumMsrpApp)
                        MessageBox.Show(s, Application.ProductName);
                    else
                        EventLoggerFactory.GetLoggerFactory().FirstEventLogger.LogEvent(s);
                    
                }
                else
                {
                    // Setting the flag lets later ReDrawMap calls redraw this face.
                    m_bCanDrawMap = true;
                    DrawCoalFaceBoreSketch(pWFPCoalFaceInfo,false);
                }
            }
            else
            {
                //如果是掘进面或者切眼
                if (pWorkFaceBaseInfo.WorkFaceType == EnumWorkFaceType.EnumDugFace ||
                    pWorkFaceBaseInfo.WorkFaceType == EnumWorkFaceType.EnumTangentEyeFace)
                {
                    //初始化当前掘进面信息
                    WFPDugFaceInfo pDugFaceInfo = new WFPDugFaceInfo(pWorkFaceBaseInfo.WorkFaceCode);
                    // Stored for ReDrawMap. The shape lookup next also overwrites TunnWidth and
                    // TunnHeight on this object from the design tunnel feature, so the zero check
                    // has to come after that call.
                    m_pDugFaceInfo = pDugFaceInfo;
                    //基于设计图层取得巷道断面
                    enumCroshape pEnumCroshape = this.GetCroshapeBaseOnWorkFace(pDugFaceInfo, pTunFeatureLayer);
                    m_eEnumCroshape = pEnumCroshape;
                    //判断基础信息中巷道的高度和宽度是否为空
                    if (pDugFaceInfo.TunnHeight == 0 || pDugFaceInfo.TunnWidth == 0 || pEnumCroshape == enumCroshape.Error)
                    {
                        //对模型不足的处理
                        m_bCanDrawMap = false;
                        // An Error shape, or a zero tunnel width or height (the divisor of every
                        // pixel scale in both dug-face sketches), stops drawing here.
                        string s = "数据不足，无法进行钻孔草图的绘制";
                        if (EventLoggerFactory.GetLoggerFactory().AppRunModel == EnumAppRunModel.EnumMsrpApp)
                            MessageBox.Show(s, Application.ProductName);
                        else
                            EventLoggerFactory.GetLoggerFactory().FirstEventLogger.LogEvent(s);
                    }
                    else
                    {
                        // The cross-section goes to the left panel and the angle plan view to the
                        // right. Both select bores with the same log and group fields set above.
                        m_bCanDrawMap = true;
                        DrawDugFaceBoreSketch(pDugFaceInfo, pEnumCroshape,false);
                        DrawBoreAngleSketch(pDugFaceInfo,false);
                    }
                }
            }
        }

        /// <summary>
        /// 将当前的掘进工作面地图以指定的地图大小分别输出到制定的文件中
        /// </summary>
        /// <param name="pWorkFaceBaseInfo">预警工作面的基本信息</param>
        /// <param name="pTunFeatureLayer">巷道要素图层</param>
        /// <param name="dblCrossMapWidth">巷道界面部署图宽度</param>
        /// <param name="dblCrossMapHeight">巷道界面部署图高度</param>
        /// <param name="dblPlanarMapWidth">钻孔投影图宽度</param>
        /// <param name="dblPlanarMapHeight">钻孔投影图高度</param>
        /// <param name="strCrossMapFileName">巷道界面部署图保存的文件位置</param>
        /// <param name="strPlanarMapFileName">钻孔投影图保存的文件位置</param>
        public bool SaveDugFaceMapToFile(WorkFaceBaseInfo pWorkFaceBaseInfo, IFeatureLayer pTunFeatureLayer,
            double dblCrossMapWidth, double dblCrossMapHeight, double dblPlanarMapWidth, double dblPlanarMapHeight,
            string strCrossMapFileName, string strPlanarMapFileName)
        {
            // Draws both dug-face sketches straight to files and reports whether that succeeded.
            // Any exception, whether from the database, the layer or Bitmap.Save, ends in false
            // with no message. The stored face, shape, log and group fields are replaced, so a
            // later ReDrawMap (when the flag allows) redraws from these new values.
            try
            {
                // Kept in fields because DrawDugFaceBoreSketch and DrawBoreAngleSketch take no
                // path argument and save to these names when bSaveToFile is true.
                m_strDugFaceCrossMapFileName = strCrossMapFileName;
                m_strDugFacePlanarMapFileName = strPlanarMapFileName;
                m_pTunFeatureLayer = pTunFeatureLayer;
                m_pWorkFaceBaseInfo = pWorkFaceBaseInfo;
                //获取最近的地质动态预测预警日志号
                m_nLatestOperationLogID = this.GetLatestOperationLogID();
                EnumBoreUseType  eBoreUseType;
                m_nGroupID = this.GetGroupID(out eBoreUseType, false);
                m_eEnumBoreUseType = eBoreUseType;
                //初始化掘进面信息
                WFPDugFaceInfo pDugFaceInfo = new WFPDugFaceInfo(pWorkFaceBaseInfo.WorkFaceCode);
                m_pDugFaceInfo = pDugFaceInfo;

                //基于设计图层取得巷道断面
                enumCroshape pEnumCroshape = this.GetCroshapeBaseOnWorkFace(pDugFaceInfo, pTunFeatureLayer);
                m_eEnumCroshape = pEnumCroshape;
                //判断基础信息中巷道的高度、宽度、断面形状是否齐全
                if (pDugFaceInfo.TunnHeight == 0 || pDugFaceInfo.TunnWidth == 0 || pEnumCroshape == enumCroshape.Error)
                {
                    // Same refusal as in InitBoreSketchUIControl, but reported through the false
                    // return; m_bCanDrawMap is left as it was.
                    string s = "数据不足，无法进行钻孔草图的绘制";
                    if (EventLoggerFactory.GetLoggerFactory().AppRunModel == EnumAppRunModel.EnumMsrpApp)
                        MessageBox.Show(s, Application.ProductName);
                    else
                        EventLoggerFactory.GetLoggerFactory().FirstEventLogger.LogEvent(s);
                    return false;
                }
                else
                {
                    // The Save sizes fix the bitmap dimensions, while the map fields below set the
                    // figure drawn inside that bitmap.
                    m_dblSaveCrossMapHeight = dblCrossMapHeight;
                    m_dblSaveCrossMapWidth= dblCrossMapWidth;
                    m_dblSavePlanarMapWidth = dblPlanarMapWidth;
                    m_dblSavePlanarMapHeight = dblPlanarMapHeight;
                    // Fits the cross-section inside a 10-pixel margin. Example: 300 by 200 gives
                    // width 280 and a first height of 300, which exceeds 200, so height becomes
                    // 180 and width 180. With 200 by 400 the width is 180 and the height stays
                    // 200. Only the width carries into drawing; the figure height there comes from
                    // the tunnel's own height-to-width ratio.
                    m_dblCrossMapWidth = dblCrossMapWidth- CMarginWidth * 2;
                    m_dblCrossMapHeight = dblCrossMapWidth * CCrossMapHeightWidthRatio;
                    if (m_dblCrossMapHeight > dblCrossMapHeight)
                    {
                        m_dblCrossMapHeight = dblCrossMapHeight - CMarginWidth * 2;
                        m_dblCrossMapWidth = m_dblCrossMapHeight / CCrossMapHeightWidthRatio;
                    }
                    // The plan view uses the full given width, and half the given height as the
                    // tunnel band, centred vertically in the saved bitmap. Example: 600 by 300
                    // gives a 150-pixel band from device y 75 to 225.
                    m_dblPlanarMapWidth = dblPlanarMapWidth;
                    m_dblPlanarMapHeight = dblPlanarMapHeight * CPlanarMapHeightRatio;
                    DrawDugFaceBoreSketch(pDugFaceInfo, pEnumCroshape,true);
                    DrawBoreAngleSketch(pDugFaceInfo,true);
                    return true;
                }
            }
            catch (System.Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// 将当前的采煤工作面地图以指定的地图大小输出到指定的文件中
        /// </summary>
        /// <param name="pWorkFaceBaseInfo">预警工作面的基本信息</param>
        /// <param name="dblCrossMapWidth">巷道界面部署图宽度</param>
        /// <param name="dblCrossMapHeight">巷道界面部署图高度</param>
        /// <param name="strCoalFaceMapFileName">巷道界面部署图输出的文件位置</param>
        public bool SaveCoalFaceMapToFile(WorkFaceBaseInfo pWorkFaceBaseInfo, double dblCrossMapWidth, double dblCrossMapHeight, string strCoalFaceMapFileName)
        {
            // Coal-face counterpart of SaveDugFaceMapToFile. It writes one bitmap of the given
            // size to strCoalFaceMapFileName, and returns false on a zero face height or width or
            // on any exception.
            try
            {
                // Stored for DrawCoalFaceBoreSketch, which saves to this field when bSaveToFile is
                // true.
                m_strCoalFaceCrossMapFileName = strCoalFaceMapFileName;
                m_pWorkFaceBaseInfo = pWorkFaceBaseInfo;
                //获取最近的地质动态预测预警日志号
                m_nLatestOperationLogID = this.GetLatestOperationLogID();
                EnumBoreUseType eBoreUseType;
                m_nGroupID = this.GetGroupID(out eBoreUseType, false);
                m_eEnumBoreUseType = eBoreUseType;

                WFPCoalFaceInfo pWFPCoalFaceInfo = new WFPCoalFaceInfo(pWorkFaceBaseInfo.WorkFaceCode);
                m_pWFPCoalFaceInfo = pWFPCoalFaceInfo;
                //判断基础信息中宽度与高度是否为空
                if (pWFPCoalFaceInfo.FaceHeight == 0 || pWFPCoalFaceInfo.FaceWidth == 0)
                {
                    //对模型不足的处理
                    string s = "数据不足，无法进行钻孔草图的绘制";
                    if (EventLoggerFactory.GetLoggerFactory().AppRunModel == EnumAppRunModel.EnumMsrpApp)
                        MessageBox.Show(s, Application.ProductName);
                    else
                        EventLoggerFactory.GetLoggerFactory().FirstEventLogger.LogEvent(s);
                    return false;
                }
                else
                {
                    m_dblSaveCrossMapHeight = dblCrossMapHeight;
                    m_dblSaveCrossMapWidth = dblCrossMapWidth;
                    // The face rectangle spans the width less two 10-pixel margins and three
                    // quarters of the height, centred both ways. Example: 800 by 400 gives a 780
                    // by 300 rectangle, with 50 pixels left above and below.
                    m_dblCoalCrossMapWidth = dblCrossMapWidth- CMarginWidth * 2;
                    m_dblCoalCrossMapHeight = dblCrossMapHeight * CCoalCrossMapHeightRatio;
                    DrawCoalFaceBoreSketch(pWFPCoalFaceInfo,true);
                    return true;
                }
            }
            catch (System.Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// 重绘预警钻孔草图
        /// </summary>
        public void ReDrawMap()
        {
            // Redraws on screen from the face, shape, log and group stored by the last Init or
            // Save call. The log and group numbers are not queried again, so a newer operation log
            // appears only after InitBoreSketchUIControl runs again. The flag check also stops
            // this method after ClearBoreSketchMap has set m_pWorkFaceBaseInfo to null.
            if (!m_bCanDrawMap) return;
            // Sizes are recomputed from the current control size first. This also replaces any
            // sizes left by a Save call, since both write the same map size fields.
            this.GetControlSizeAndMapSize(m_pWorkFaceBaseInfo.WorkFaceType);
            if (m_pWorkFaceBaseInfo.WorkFaceType == EnumWorkFaceType.EnumCoalFace)
            {
                DrawCoalFaceBoreSketch(m_pWFPCoalFaceInfo, false);
            }
            else
            {
                if (m_pWorkFaceBaseInfo.WorkFaceType == EnumWorkFaceType.EnumDugFace ||
                    m_pWorkFaceBaseInfo.WorkFaceType == EnumWorkFaceType.EnumTangentEyeFace)
                {
                    DrawDugFaceBoreSketch(m_pDugFaceInfo, m_eEnumCroshape, false);
                    DrawBoreAngleSketch(m_pDugFaceInfo,false);
                }
            }
        }
        /// <summary>
        /// 重绘钻孔草图
        /// </summary>
        /// <param name="lstBoreInfo">钻孔信息</param>
        public void ReDrawMap(SortedList<int, WorkFaceBoreInfo> lstBoreInfo)
        {
            // Same as ReDrawMap, but draws the caller's bores instead of querying the database.
            // SortedList enumerates in ascending key order, and the coal-face sketch places each
            // bore relative to the previous one, so there the keys fix the positions.
            if (!m_bCanDrawMap) return;
            this.GetControlSizeAndMapSize(m_pWorkFaceBaseInfo.WorkFaceType);
            if (m_pWorkFaceBaseInfo.WorkFaceType == EnumWorkFaceType.EnumCoalFace)
            {
                DrawCoalFaceBoreSketch(m_pWFPCoalFaceInfo, false,lstBoreInfo);
            }
            else
            {
                if (m_pWorkFaceBaseInfo.WorkFaceType == EnumWorkFaceType.EnumDugFace ||
                    m_pWorkFaceBaseInfo.WorkFaceType == EnumWorkFaceType.EnumTangentEyeFace)
                {
                    DrawDugFaceBoreSketch(m_pDugFaceInfo, m_eEnumCroshape, false, lstBoreInfo);
                    DrawBoreAngleSketch(m_pDugFaceInfo, false,lstBoreInfo);
                }
            }
        }
        /// <summary>
        /// 清空当前的钻孔草图
        /// </summary>
        public void ClearBoreSketchMap()
        {
            // Clearing the flag first makes both ReDrawMap overloads return before touching the
            // now null m_pWorkFaceBaseInfo. Nothing redraws until InitBoreSketchUIControl runs
            // again.
            m_bCanDrawMap = false;
            picCrossMap.Image = null;
            picPlanarMap.Image = null;          
            m_pWorkFaceBaseInfo = null;
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// 基于已经设定的预警工作面编号GetLatestOperationLogID
        /// 得到当前的最后预警日志号
        /// </summary>
        private int GetLatestOperationLogID()
        {
                // Returns the highest log number recorded for the current face. Dug and
                // tangent-eye faces read the dug log, and every other face type reads the coal
                // log. m_pWorkFaceBaseInfo must already be set.
                string strSql = "";
                if (m_pWorkFaceBaseInfo.WorkFaceType == EnumWorkFaceType.EnumDugFace ||
                    m_pWorkFaceBaseInfo.WorkFaceType == EnumWorkFaceType.EnumTangentEyeFace)
                {
                    strSql = "Select Max(DugLogID) From " + ZipClassName.GetLayerFullName(EnumLayerName.EnumDugLog)
                                             + " Where DugFaceID=@FaceCode";
                }
                else
                {
                    strSql = "Select Max(CoalLogID) From " + ZipClassName.GetLayerFullName(EnumLayerName.EnumCoalLog)
                                             + " Where CoalFaceID=@FaceCode";
                }

                using (SqlConnection myConn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    myConn.Open();
                    SqlCommand myCmd = new SqlCommand(strSql, myConn);
                    // A null face code is sent as an empty string, so the query then looks for an
                    // empty face ID.
                    myCmd.Parameters.AddWithValue("@FaceCode", m_pWorkFaceBaseInfo.WorkFaceCode ?? "");
                    SqlDataReader myReader = myCmd.ExecuteReader();
                    if (myReader.Read())
                    {
                        // MAX over no matching rows still returns one row holding NULL, so this
                        // branch is the usual "no log yet" case and gives 0, as does a missing
                        // row.
                        if (myReader.IsDBNull(0))
                        {
                            return 0;
                        }
                        else
                        {
                            return Convert.ToInt32(myReader[0]);
                        }
                    }
                    else
                    {
                        return 0;
                    }
                }
        }
        /// <summary>
        /// 获取钻孔组信息
        /// </summary>
        /// <param name="BoreUseType">钻孔的用途类型</param>
        /// <param name="IsNewGroup">是否是新组</param>
        private int GetGroupID(out EnumBoreUseType BoreUseType, bool IsNewGroup)
        {
            // Decides whether the sketches show single bores or a bore group, and which group
            // number, for the latest log of the current face. strSql1 counts bores per
            // BoreUseType; strSql2 gets the highest GroupNum among grouped bores (BoreUseType 1).
            // Both repeat the Max log lookup inside a subquery.
            string strSql1 = "";
            string strSql2 = "";
            if (m_pWorkFaceBaseInfo.WorkFaceType == EnumWorkFaceType.EnumCoalFace)
            {
                strSql1 = "Select BoreUseType, count(BoreID) as Count From "
                    + ZipClassName.GetLayerFullName(EnumLayerName.EnumBoreComputeInfo)
                    + " Where OperationLogID=(Select Max(CoalLogID) From "
                    + ZipClassName.GetLayerFullName(EnumLayerName.EnumCoalLog)
                    + " Where CoalFaceID=@FaceCode) And FaceID=@FaceCode "
                    + "Group By BoreUseType";
                strSql2 = "Select Max(GroupNum) as GroupNum From " + ZipClassName.GetLayerFullName(EnumLayerName.EnumBoreComputeInfo)
                    + " Where OperationLogID=(Select Max(CoalLogID) From "
                    + ZipClassName.GetLayerFullName(EnumLayerName.EnumCoalLog)
                    + " Where CoalFaceID=@FaceCode) and BoreUseType=1 And FaceID=@FaceCode";
            }
            else
            {
                strSql1 = "Select BoreUseType, count(BoreID) as Count From " + ZipClassName.GetLayerFullName(EnumLayerName.EnumBoreComputeInfo)
                    + " Where OperationLogID=(Select Max(DugLogID) From "
                    + ZipClassName.GetLayerFullName(EnumLayerName.EnumDugLog)
                    + " Where DugFaceID=@FaceCode) And FaceID=@FaceCode Group By BoreUseType";
                strSql2 = "Select Max(GroupNum) From " + ZipClassName.GetLayerFullName(EnumLayerName.EnumBoreComputeInfo)
                    + " Where OperationLogID=(Select Max(DugLogID) From "
                    + ZipClassName.GetLayerFullName(EnumLayerName.EnumDugLog)
                    + " Where DugFaceID=@FaceCode) and BoreUseType=1 And FaceID=@FaceCode";
            }

            using (SqlConnection myConn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
            {
                myConn.Open();
                SqlCommand myCmd = new SqlCommand(strSql1, myConn);
                myCmd.Parameters.AddWithValue("@FaceCode", m_pWorkFaceBaseInfo.WorkFaceCode ?? "");
                SqlDataReader myReader = myCmd.ExecuteReader();
                // With no rows at all, control skips to the end, which picks single bores and
                // group 1.
                if (myReader.Read())
                {
                    //文件中如果有普通钻孔
                    if ((EnumBoreUseType)myReader["BoreUseType"] == EnumBoreUseType.EnumSingleBore)
                    {
                        // The first row is the single-bore type; a zero count there selects single
                        // bores with group 1.
                        if (Convert.ToInt32(myReader["Count"]) == 0)
                        {
                            BoreUseType = EnumBoreUseType.EnumSingleBore;

                            return 1;
                        }
                        else
                            if (myReader.Read())
                            {
                                // A second row holds the other use type. If it counts no bores,
                                // single bores are used.
                                if (Convert.ToInt32(myReader["Count"]) == 0)
                                {
                                    BoreUseType = EnumBoreUseType.EnumSingleBore;
                                    return 1;
                                }
                                else
                                {
                                    // Both types have bores here. strSql2 runs on a second
                                    // connection because myReader still holds the first one open.
                                    // Group mode is chosen, and the result is the highest group
                                    // number, or one more when IsNewGroup is true. Example: rows
                                    // (0, 5) and (1, 8) with highest GroupNum 3 give group mode
                                    // and 3.
                                    using (SqlConnection newConn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                                    {
                                        newConn.Open();
                                        SqlCommand newCmd = new SqlCommand(strSql2, newConn);
                                        newCmd.Parameters.AddWithValue("@FaceCode", m_pWorkFaceBaseInfo.WorkFaceCode ?? "");
                                        SqlDataReader newReader = newCmd.ExecuteReader();
                                        if (newReader.Read())
                                        {
                                            if (IsNewGroup)
                                            {
                                                BoreUseType = EnumBoreUseType.EnumBoreGroup;
                                                return Convert.ToInt32(newReader[0]) + 1;
                                            }
                                            else
                                            {
                                                BoreUseType = EnumBoreUseType.EnumBoreGroup;
                                                return Convert.ToInt32(newReader[0]);
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Only the single-bore row exists. A request for a new group
                                // starts group 1; otherwise single bores are shown.
                                if (IsNewGroup)
                                {
                                    BoreUseType = EnumBoreUseType.EnumBoreGroup;
                                    return 1;
                                }
                                else
                                {
                                    BoreUseType = EnumBoreUseType.EnumSingleBore;
                                    return 1;
                                }
                            }
                    }
                    else
                    {
                        // If the first row is not single bores, the latest group number of the
                        // grouped bores is used, as above.
                        myReader.Close();
                        // The reader must be closed before the same command and connection can run
                        // strSql2, whose scalar result is the highest GroupNum.
                        myCmd.CommandText = strSql2;
                        int nResult = Convert.ToInt32(myCmd.ExecuteScalar());
                        if (IsNewGroup)
                        {
                            BoreUseType = EnumBoreUseType.EnumBoreGroup;
                            return nResult + 1;
                        }
                        else
                        {
                            BoreUseType = EnumBoreUseType.EnumBoreGroup;
                            return nResult;
                        }
                    }

                }
                // Reached when the first query returns no rows or the second reader yields no row.
                // Both cases fall back to single bores and group 1.
                myConn.Close();
                BoreUseType = EnumBoreUseType.EnumSingleBore;
                return 1;

            }
        }
        /// <summary>
        /// 基于预警工作面取得相应的巷道断面形EnumCroshape
        /// </summary>
        private enumCroshape GetCroshapeBaseOnWorkFace(WFPDugFaceInfo pDugFaceInfo, IFeatureLayer pTunFeatureLayer)
        {
            // Finds the design tunnel feature whose OBJECTID equals DesignTunnID and copies its
            // TUNNWITH and TUNNHIGH values into pDugFaceInfo, replacing what that object held. A
            // missing field or an empty value sets that dimension to 0, which the callers treat as
            // insufficient data. When no feature matches, the dimensions are left untouched and
            // Error is returned.
            try
            {
                IQueryFilter pQueryFilter = new QueryFilterClass();
                // DesignTunnID is concatenated into the where clause, so it must render as a plain
                // number for the filter to parse.
                pQueryFilter.WhereClause = "OBJECTID=" + pDugFaceInfo.DesignTunnID;
                // Only the first matching feature is read. The cursor is non-recycling (false), so
                // the returned feature object stays valid while its fields are read.
                IFeatureCursor pCursor = pTunFeatureLayer.FeatureClass.Search(pQueryFilter, false);
                IFeature pFeature = pCursor.NextFeature();
                if (pFeature != null)
                {
                    int nFieldIndex = pFeature.Fields.FindField("TUNNWITH");
                    object pValueObj = null;
                    if (nFieldIndex != -1)
                    {
                        pValueObj = pFeature.get_Value(nFieldIndex);
                        if (pValueObj != null && !string.IsNullOrEmpty(pValueObj.ToString()))
                            pDugFaceInfo.TunnWidth = Convert.ToSingle(pValueObj);
                        else
                            pDugFaceInfo.TunnWidth = 0;
                    }
                    else
                    {
                        pDugFaceInfo.TunnWidth = 0;
                    }
                    nFieldIndex = pFeature.Fields.FindField("TUNNHIGH");
                    if (nFieldIndex != -1)
                    {
                        pValueObj = pFeature.get_Value(nFieldIndex);
                        if (pValueObj != null && !string.IsNullOrEmpty(pValueObj.ToString()))
                            pDugFaceInfo.TunnHeight = Convert.ToSingle(pValueObj);
                        else
                            pDugFaceInfo.TunnHeight = 0;
                    }
                    else
                    {
                        pDugFaceInfo.TunnHeight = 0;
                    }
                    nFieldIndex = pFeature.Fields.FindField("CROSHAPE");
                    if (nFieldIndex != -1)
                    {
                        pValueObj = pFeature.get_Value(nFieldIndex);
                        // A present CROSHAPE field with an empty value defaults to Rectangle. A
                        // non-empty value is cast by number straight to enumCroshape, so a number
                        // matching no case in the draw switch leaves only the dashed axes and the
                        // bores.
                        enumCroshape pEnumCroshape = enumCroshape.Rectangle;
                        if (pValueObj != null && !string.IsNullOrEmpty(pValueObj.ToString()))
                            pEnumCroshape = (enumCroshape)Convert.ToInt32(pValueObj);
                        return pEnumCroshape;
                    }
                    else
                    {
                        // Without a CROSHAPE field, Error makes the callers refuse to draw even
                        // when width and height were found.
                        return enumCroshape.Error;
                    }
                }
                else
                {
                    return enumCroshape.Error;
                }
            }
            catch (System.Exception ex)
            {
                // Any ArcObjects or conversion failure, including a null layer, is reported to the
                // user or log and returns Error, which stops drawing.
                string s = "在生成预警结果报表的钻孔草图时没有取得所需要的图层";
                if (EventLoggerFactory.GetLoggerFactory().AppRunModel == EnumAppRunModel.EnumMsrpApp)
                    MessageBox.Show(s, Application.ProductName);
                else
                    EventLoggerFactory.GetLoggerFactory().FirstEventLogger.LogEvent(s);
                return enumCroshape.Error;
            }
        }
        /// <summary>
        /// 采煤工作面钻孔布置示意图绘制，含在界面空间画布绘制或者空间输出绘制
        /// </summary>
        private Bitmap DrawCoalFaceBoreSketch(WFPCoalFaceInfo pCoalFaceInfo, Boolean bSaveToFile)
        {
            // Draws the coal face as a rectangle and each selected bore as a small circle with its
            // name. Bores follow query order: the first sits BoreWZ4 in from its starting side,
            // each later one BoreSpace beyond the previous, scaled by map width / FaceWidth.
            // Heights use BoreWZ3 scaled by map height / FaceHeight. On screen the bitmap replaces
            // picCrossMap's image; otherwise it is saved to m_strCoalFaceCrossMapFileName.
            Bitmap bm = null;
            // The on-screen size is Panel1, which GetControlSizeAndMapSize widens to all but one
            // pixel of the control for coal faces.
            if (!bSaveToFile)
                bm = new Bitmap(scMap.Panel1.Width, scMap.Panel1.Height );
            else
                bm = new Bitmap((int) m_dblSaveCrossMapWidth, (int) m_dblSaveCrossMapHeight );
            Graphics g = Graphics.FromImage(bm);
            g.SmoothingMode = SmoothingMode.HighQuality;
            g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            g.Clear(Color.White);

            Pen pen = new Pen(Color.Black);
            // Flips the y axis so map y grows upward, matching the positive heights computed
            // below.
            Matrix mtrx = new System.Drawing.Drawing2D.Matrix(1, 0, 0, -1, 0, 0);
            g.Transform = mtrx;
            float faceHeight = (float)pCoalFaceInfo.FaceHeight;
            float faceWidth = (float)pCoalFaceInfo.FaceWidth;
            // TranslateTransform prepends, so world (x, y) lands at device (x + tx, H − (H − h)/2
            // − y). That puts y = 0 at the bottom of a band of height h centred in the bitmap of
            // height H. Example: H 277 and h 207.75 put the face bottom at 242.4 and its top at
            // 34.6.
            g.TranslateTransform((float)((bm.Width - m_dblCoalCrossMapWidth) / 2), -1 * (float)(bm.Height - (bm.Height - m_dblCoalCrossMapHeight) / 2));

            g.DrawRectangle(pen, 0, 0, (float)(m_dblCoalCrossMapWidth), (float)(m_dblCoalCrossMapHeight));

            string strSql = "";
            pen.Color = Color.Black;
            if (m_eEnumBoreUseType == EnumBoreUseType.EnumSingleBore)
            {
                // Rows come from the latest log only, filtered by use type and, for groups, by
                // m_nGroupID. Ordering by BoreNum makes the running distance below follow bore
                // numbering.
                strSql = "Select Distinct(BoreID),BoreNum,BoreWZ3,BoreWZ4,BoreSpace,MTunnDirection,CoalBoreDirection,BoreName From "
                    + ZipClassName.GetLayerFullName(EnumLayerName.EnumBoreComputeInfo)
                    + " Where OperationLogID=" + m_nLatestOperationLogID
                    + " And FaceID=@FaceCode"
                    + " And BoreUseType=0 Order by BoreNum";
            }
            else
            {
                strSql = "Select Distinct(BoreID),BoreNum,BoreWZ3,BoreWZ4 ,BoreSpace,MTunnDirection,CoalBoreDirection,BoreName From "
                     + ZipClassName.GetLayerFullName(EnumLayerName.EnumBoreComputeInfo)
                     + " Where OperationLogID=" + m_nLatestOperationLogID
                     + " And FaceID=@FaceCode"
                     + " And BoreUseType=1 And GroupNum=" + m_nGroupID + " Order by BoreNum";
            }

            using (SqlConnection myConn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
            {
                myConn.Open();
                SqlCommand myCmd = new SqlCommand(strSql, myConn);
                myCmd.Parameters.AddWithValue("@FaceCode", m_pWorkFaceBaseInfo.WorkFaceCode ?? "");
                SqlDataReader myReader = myCmd.ExecuteReader();
                FontFamily fontFamily = new FontFamily("宋体");
                Brush brush = pen.Brush;
                //记录加第一个钻孔
                Boolean bFirstBore = true;
                // xdist is the running distance in pixels of the last bore from the side where
                // placement started; it carries from row to row.
                float xdist = 0;

                int nMTunnDirection = 0;
                int nCoalBoreDirection = 0;
                try
                {
                    while (myReader.Read())
                    {
                        // NULL positions and spacing count as 0, so a bore with no spacing is
                        // drawn on top of the previous one.
                        float wz3 = myReader.IsDBNull(2) ? 0 : (float)myReader.GetDouble(2);
                        float wz4 = myReader.IsDBNull(3) ? 0 : (float)myReader.GetDouble(3);
                        float boreSpace = myReader.IsDBNull(4) ? 0 : (float)myReader.GetDouble(4);
                        float drawStartPosX = 0;
                        // Height above the face's bottom edge. Example: map height 207.75 and
                        // FaceHeight 3 give 69.25 pixels per unit, so BoreWZ3 = 1.5 sits at 103.9.
                        float mapPosWZ3 = (float)m_dblCoalCrossMapHeight / faceHeight * wz3;

                        if (bFirstBore)
                        {
                            // The two direction flags are read from the first bore only and then
                            // apply to every bore. Bores start from the left when both flags are 0
                            // or both are non-zero, and from the right when exactly one is 0. The
                            // two roadway labels follow MTunnDirection alone.
                            nMTunnDirection = myReader.IsDBNull(5) ? 0 : myReader.GetInt32(5);
                            nCoalBoreDirection = myReader.IsDBNull(6) ? 0 : myReader.GetInt32(6);
                            //避免计算多次，将运回风巷标志的PointF先合成
                            PointF p1, p2;
                            //确定运巷回风巷标志的图形坐标
                            if (nMTunnDirection == 0)
                            {
                                //运巷在左边，回风巷在右边
                                p1 = new PointF(0, (float)m_dblCoalCrossMapHeight / -2 );
                                p2 = new PointF((float)(m_dblCoalCrossMapWidth) - 30,
                                    (float)m_dblCoalCrossMapHeight / -2 );
                                //绘图的起点还是从左边开始
                                if (nCoalBoreDirection == 0)
                                {
                                    // Example: map width 635 and FaceWidth 150 give 4.233 pixels
                                    // per unit, so BoreWZ4 = 10 puts the first bore at x 42.3.
                                    // Counting from the right it lands at 635 − 42.3 = 592.7, and
                                    // xdist keeps 42.3 either way.
                                    drawStartPosX = (float)((m_dblCoalCrossMapWidth) / faceWidth * wz4);
                                    xdist = drawStartPosX;
                                }
                                else
                                {
                                    drawStartPosX =
                                        (float)((m_dblCoalCrossMapWidth) - (m_dblCoalCrossMapWidth) /
                                                faceWidth * wz4);
                                    xdist = (float)((m_dblCoalCrossMapWidth) / faceWidth * wz4);
                                }
                            }
                            else
                            {
                                //运巷在右边，回风巷在左边
                                p1 = new PointF((float)(m_dblCoalCrossMapWidth) - 30,
                                    (float)m_dblCoalCrossMapHeight / -2 );
                                p2 = new PointF(0, (float)m_dblCoalCrossMapHeight / -2 );
                                if (nCoalBoreDirection == 0)
                                {
                                    drawStartPosX =
                                        (float)((m_dblCoalCrossMapWidth) - (m_dblCoalCrossMapWidth) /
                                                faceWidth * wz4);
                                    xdist = (float)(m_dblCoalCrossMapWidth) / faceWidth * wz4;
                                }
                                else
                                {
                                    drawStartPosX = (float)(m_dblCoalCrossMapWidth) / faceWidth * wz4;
                                    xdist = drawStartPosX;
                                }
                            }
                            //绘制运巷回风巷标示
                            GraphicsPath mPath = new GraphicsPath();
                            // Text is added at (x, −y) and then flipped, which cancels the
                            // Graphics flip. The label reads upright with its top-left corner at
                            // world (x, y): both labels sit at mid-height, one at the left edge
                            // and one 30 pixels in from the right edge.
                            mPath.AddString("运巷", fontFamily, Convert.ToInt32(FontStyle.Regular),
                                12f, p1, new StringFormat());
                            Matrix mtrx1 = new System.Drawing.Drawing2D.Matrix(1, 0, 0, -1, 0, 0);
                            mPath.Transform(mtrx1);
                            g.DrawPath(pen, mPath);
                            mPath = new GraphicsPath();
                            mPath.AddString("回风巷", fontFamily, Convert.ToInt32(FontStyle.Regular),
                                12f, p2, new StringFormat());
                            mtrx1 = new System.Drawing.Drawing2D.Matrix(1, 0, 0, -1, 0, 0);
                            mPath.Transform(mtrx1);
                            g.DrawPath(pen, mPath);
                            bFirstBore = false;
                        }
                        else
                        {
                            //如果不是是第一个钻孔
                            if (nMTunnDirection == 0)
                            {
                                if (nCoalBoreDirection == 0)
                                {
                                    // Each later bore adds its scaled BoreSpace to xdist.
                                    // Continuing the example above, BoreSpace 20 adds 84.7, giving
                                    // x 127.0 from the left or 635 − 127.0 = 508.0 from the right.
                                    drawStartPosX = (float)(xdist + (m_dblCoalCrossMapWidth) / faceWidth * boreSpace);
                                    xdist = (float)(xdist + (m_dblCoalCrossMapWidth) / faceWidth * boreSpace);
                                }
                                    //布孔位置与运巷类型不同
                                else
                                {
                                    drawStartPosX =
                                        (float)((m_dblCoalCrossMapWidth) -
                                                (xdist + (m_dblCoalCrossMapWidth) / faceWidth * boreSpace));
                                    xdist = (float)(xdist + (m_dblCoalCrossMapWidth) / faceWidth * boreSpace);
                                }
                            }
                            else
                            {
                                if (nCoalBoreDirection == 0)
                                {
                                    drawStartPosX =
                                        (float)((m_dblCoalCrossMapWidth) -
                                                (xdist + (m_dblCoalCrossMapWidth) / faceWidth * boreSpace));
                                    xdist = (float)(xdist + (m_dblCoalCrossMapWidth) / faceWidth * boreSpace);
                                }
                                else
                                {
                                    drawStartPosX =
                                        (float)(xdist + (m_dblCoalCrossMapWidth) / faceWidth * boreSpace);
                                    xdist = (float)(xdist + (m_dblCoalCrossMapWidth) / faceWidth * boreSpace);
                                }
                            }
                        }
                        //绘制铁锚孔
                        g.DrawEllipse(pen, drawStartPosX - (float)(m_dblCoalCrossMapWidth *
                            CCoalCrossMapBoreDWidthRatio) / 2, mapPosWZ3 - (float)(m_dblCoalCrossMapWidth *
                            CCoalCrossMapBoreDWidthRatio) / 2, (float)(m_dblCoalCrossMapWidth *
                            CCoalCrossMapBoreDWidthRatio), (float)(m_dblCoalCrossMapWidth *
                            CCoalCrossMapBoreDWidthRatio));
                        
                        // The circle drawn above has a diameter of 0.8% of the map width (5.1
                        // pixels for 635), centred on the bore. The name uses the same flip step
                        // as the roadway labels, with its top-left corner at the bore centre.
                        // mapPosWZ3 is negated only for this text, after the circle has used it.
                        string strName=myReader["BoreName"].ToString();
                        GraphicsPath path = new GraphicsPath();
                        mapPosWZ3 = -1 * mapPosWZ3;
                        PointF pf = new PointF(drawStartPosX, mapPosWZ3);                  
                        path.AddString(strName, fontFamily, Convert.ToInt32(FontStyle.Regular), 10.0F, pf, new StringFormat());
                        mtrx = new System.Drawing.Drawing2D.Matrix(1.0F, 0.0F, 0.0F, -1.0F, 0.0F, 0.0F);
                        path.Transform(mtrx);
                        g.DrawPath(pen, path);
                    }
                }
                catch (System.Exception ex)
                {
                    // A read or cast failure is logged and ends the loop; the bores already drawn
                    // are still shown or saved below.
                    EventLoggerFactory.GetLoggerFactory().FirstEventLogger.LogEvent(ex);
                }
            }
            // On screen the new bitmap becomes picCrossMap's image. With bSaveToFile it is written
            // to the stored coal-face file name instead, and picCrossMap keeps its current image.
            if (!bSaveToFile)
                picCrossMap.Image = bm;
            else
            {
                bm.Save(m_strCoalFaceCrossMapFileName);
            }
            return bm;
        }
        /// <summary>
        /// 采煤工作面钻孔布置示意图
        /// </summary>
        /// <param name="BoreInfoList">钻孔信息</param>
        private Bitmap DrawCoalFaceBoreSketch(WFPCoalFaceInfo pCoalFaceInfo, Boolean bSaveToFile,SortedList<int,WorkFaceBoreInfo> BoreInfoList)
        {
            // Same drawing as the query-based overload, but positions, spacing, names and the two
            // direction flags come from the caller's WorkFaceBoreInfo values, visited in ascending
            // key order. A null list or any exception returns the partly drawn bitmap early, so
            // the picture box is not updated and no file is written.
            Bitmap bm = null;
            if (!bSaveToFile)
                bm = new Bitmap(scMap.Panel1.Width, scMap.Panel1.Height);
            else
                bm = new Bitmap((int)m_dblSaveCrossMapWidth, (int)m_dblSaveCrossMapHeight);
            Graphics g = Graphics.FromImage(bm);
            g.SmoothingMode = SmoothingMode.HighQuality ;
            g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit ;
            g.Clear(Color.White);

            Pen pen = new Pen(Color.Black);
            Matrix mtrx = new System.Drawing.Drawing2D.Matrix(1, 0, 0, -1, 0, 0);
            g.Transform = mtrx;
            float faceHeight = (float)pCoalFaceInfo.FaceHeight;
            float faceWidth = (float)pCoalFaceInfo.FaceWidth;
            g.TranslateTransform((float)((bm.Width - m_dblCoalCrossMapWidth) / 2), -1 * (float)(bm.Height - (bm.Height - m_dblCoalCrossMapHeight) / 2));

            g.DrawRectangle(pen, 0, 0, (float)(m_dblCoalCrossMapWidth), (float)(m_dblCoalCrossMapHeight));

            pen.Color = Color.Black;
            FontFamily fontFamily = new FontFamily("宋体");
            Brush brush = pen.Brush;
            //记录加第一个钻孔
            Boolean bFirstBore = true;
            float xdist = 0;
            int nMTunnDirection = 0;
            int nCoalBoreDirection = 0;
            try
            {
                foreach (KeyValuePair<int, WorkFaceBoreInfo> pair in BoreInfoList)
                {
                    WorkFaceBoreInfo pWorkFaceBoreInfo = pair.Value;
                    float wz3 = (float)pWorkFaceBoreInfo.BoreWZ3;
                    float wz4 = (float)pWorkFaceBoreInfo.BoreWZ4;
                    float boreSpace = (float)pWorkFaceBoreInfo.BoreSpace;
                    float drawStartPosX = 0;
                    float mapPosWZ3 = (float)m_dblCoalCrossMapHeight / faceHeight * wz3;

                    if (bFirstBore)
                    {
                        // As in the query-based overload, the first entry's flags govern the side
                        // and label placement for every later entry.
                        nMTunnDirection = pWorkFaceBoreInfo.MTunnDirection;
                        nCoalBoreDirection = pWorkFaceBoreInfo.CoalBoreDirection;
                        //避免计算多次，将运回风巷标志的PointF先合成
                        PointF p1, p2;
                        //确定运巷回风巷标志的图形坐标
                        if (nMTunnDirection == 0)
                        {
                            //运巷在左边，回风巷在右边
                            p1 = new PointF(0, (float)m_dblCoalCrossMapHeight / (-2));
                            p2 = new PointF((float)(m_dblCoalCrossMapWidth) - 30, (float)m_dblCoalCrossMapHeight / (-2));
                            //绘图的起点还是从左边开始
                            if (nCoalBoreDirection == 0)
                            {
                                //钻孔开口位置也是的左边
                                drawStartPosX = (float)((m_dblCoalCrossMapWidth) / faceWidth * wz4);
                                xdist = drawStartPosX;
                            }
                            else
                            {
                                //钻孔开口位置在右边
                                drawStartPosX = (float)((m_dblCoalCrossMapWidth) - (m_dblCoalCrossMapWidth) / faceWidth * wz4);
                                xdist = (float)((m_dblCoalCrossMapWidth) / faceWidth * wz4);
                            }
                        }
                        else
                        {
                            //运巷在右边，回风巷在左边
                            p1 = new PointF((float)(m_dblCoalCrossMapWidth) - 30, (float)m_dblCoalCrossMapHeight / (-2));
                            p2 = new PointF(0, (float)m_dblCoalCrossMapHeight / (-2));
                            if (nCoalBoreDirection == 0)
                            {
                                //钻孔开口位置在右边
                                drawStartPosX = (float)((m_dblCoalCrossMapWidth) - (m_dblCoalCrossMapWidth) / faceWidth * wz4);
                                xdist = (float)(m_dblCoalCrossMapWidth) / faceWidth * wz4;

                            }
                            else
                            {
                                //钻孔开口位置在左边
                                drawStartPosX = (float)(m_dblCoalCrossMapWidth) / faceWidth * wz4;
                                xdist = drawStartPosX;
                            }
                        }

                        //绘制运巷回风巷标示
                        GraphicsPath mPath = new GraphicsPath();
                        mPath.AddString("运巷", fontFamily, Convert.ToInt32(FontStyle.Regular),
                            12f, p1, new StringFormat());
                        Matrix mtrx1 = new System.Drawing.Drawing2D.Matrix(1, 0, 0, -1, 0, 0);
                        mPath.Transform(mtrx1);
                        g.DrawPath(pen, mPath);
                        mPath = new GraphicsPath();
                        mPath.AddString("回风巷", fontFamily, Convert.ToInt32(FontStyle.Regular),
                            12f, p2, new StringFormat());
                        mtrx1 = new System.Drawing.Drawing2D.Matrix(1, 0, 0, -1, 0, 0);
                        mPath.Transform(mtrx1);
                        g.DrawPath(pen, mPath);
                        bFirstBore = false;
                    }
                    else
                    {
                        //如果不是是第一个钻孔
                        if (nMTunnDirection == 0)
                        {
                            //运巷在左边
                            if (nCoalBoreDirection == 0)
                            {
                                //钻孔开口位置也是的左边
                                drawStartPosX = (float)(xdist + (m_dblCoalCrossMapWidth) / faceWidth * boreSpace);
                                xdist = (float)(xdist + (m_dblCoalCrossMapWidth) / faceWidth * boreSpace);
                            }
                            else
                            {
                                //布孔位置与运巷类型不同
                                drawStartPosX = (float)((m_dblCoalCrossMapWidth) - (xdist + (m_dblCoalCrossMapWidth) / faceWidth * boreSpace));
                                xdist = (float)(xdist + (m_dblCoalCrossMapWidth) / faceWidth * boreSpace);
                            }
                        }
                        else
                        {
                            //运巷在右边
                            if (nCoalBoreDirection == 0)
                            {
                                //钻孔开口位置在右边
                                drawStartPosX = (float)((m_dblCoalCrossMapWidth) - (xdist + (m_dblCoalCrossMapWidth) / faceWidth * boreSpace));
                                xdist = (float)(xdist + (m_dblCoalCrossMapWidth) / faceWidth * boreSpace);

                            }
                            else
                            {
                                drawStartPosX = (float)(xdist + (m_dblCoalCrossMapWidth) / faceWidth * boreSpace);
                                xdist = (float)(xdist + (m_dblCoalCrossMapWidth) / faceWidth * boreSpace);
                            }
                        }
                    }
                    //绘制铁锚孔
                    g.DrawEllipse(pen, drawStartPosX - (float)(m_dblCoalCrossMapWidth *
                        CCoalCrossMapBoreDWidthRatio) / 2, mapPosWZ3 - (float)(m_dblCoalCrossMapWidth *
                        CCoalCrossMapBoreDWidthRatio) / 2, (float)(m_dblCoalCrossMapWidth *CCoalCrossMapBoreDWidthRatio),
                        (float)(m_dblCoalCrossMapWidth * CCoalCrossMapBoreDWidthRatio));

                    string strName = pWorkFaceBoreInfo.BoreName ;
                    GraphicsPath path = new GraphicsPath();
                    mapPosWZ3 = -1 * mapPosWZ3;
                    PointF pf = new PointF(drawStartPosX, mapPosWZ3);
                    path.AddString(strName, fontFamily, Convert.ToInt32(FontStyle.Regular), 10.0F, pf, new StringFormat());
                    mtrx = new System.Drawing.Drawing2D.Matrix(1.0F, 0.0F, 0.0F, -1.0F, 0.0F, 0.0F);
                    path.Transform(mtrx);
                    g.DrawPath(pen, path);
                }

            }
            catch (System.Exception ex)
            {
                return bm;
            }
            if (!bSaveToFile)
                picCrossMap.Image = bm;
            else
            {
                bm.Save(m_strCoalFaceCrossMapFileName);
            }
            return bm;
        }
        /// <summary>
        /// 掘进工作面钻孔布置示意图,包括在界面空间画布绘制或者空间位图输出到文件
        /// </summary>
        private void DrawDugFaceBoreSketch(WFPDugFaceInfo pDugFaceInfo, enumCroshape pEnumCroshape,Boolean bSaveToFile)
        {
            // Draws the tunnel cross-section outline for the given shape, dashed axes through its
            // centre, and each selected bore as a circle with its name. The section is scaled so
            // the tunnel width fills m_dblCrossMapWidth. BoreWZ1 is a horizontal offset from the
            // centre line and BoreWZ3 a height above the floor, both in tunnel units.
            Bitmap bm = null;
            if (!bSaveToFile)
                bm = new Bitmap(scMap.Panel1.Width, scMap.Panel1.Height);
            else
            {
                bm = new Bitmap((int) m_dblSaveCrossMapWidth, (int) m_dblSaveCrossMapHeight);
            }
            Graphics g = Graphics.FromImage(bm);
            g.Clear(Color.White);
            g.SmoothingMode = SmoothingMode.HighQuality;
            g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            Matrix mtrx = new System.Drawing.Drawing2D.Matrix(1, 0, 0, -1, 0, 0);
            g.Transform = mtrx;

            Pen pen = new Pen(Color.Black);
            // The figure height keeps the tunnel's proportions. Example: map width 196.67,
            // TunnWidth 4 and TunnHeight 3 give 147.5 pixels, a scale of 49.17 pixels per unit. A
            // zero width gives height 0 instead of dividing.
            double dblCrossMapHeight = pDugFaceInfo.TunnWidth == 0
                                           ? 0
                                           : m_dblCrossMapWidth/pDugFaceInfo.TunnWidth*pDugFaceInfo.TunnHeight;
            // Same centring as the coal sketch: (0, 0) is the bottom-left corner of the section,
            // which is centred in the bitmap, and y runs upward.
            g.TranslateTransform((float) ((bm.Width - m_dblCrossMapWidth)/2), -1*
                (float) (bm.Height - (bm.Height - dblCrossMapHeight)/2));
            switch (pEnumCroshape)
            {
                case enumCroshape.Trapeziform:
                    //梯形巷道
                    PointF[] points = new PointF[4];
                    PointF pf = new PointF(0, 0);
                    points[0] = pf;
                    pf = new PointF((float) m_dblCrossMapWidth, 0);
                    points[1] = pf;
                    // The top edge is inset on each side by the figure height divided by 3.732.
                    // Example: height 147.5 gives an inset of 39.5, so the top runs from x 39.5 to
                    // 157.2 on a 196.67-pixel base.
                    pf = new PointF((float) (m_dblCrossMapWidth - dblCrossMapHeight/3.732f), (float) dblCrossMapHeight);
                    points[2] = pf;
                    pf = new PointF((float) (dblCrossMapHeight/3.732f), (float) dblCrossMapHeight);
                    points[3] = pf;
                    g.DrawPolygon(pen, points);
                    break;
                // The ellipse fills the whole bounding box, so it is a circle only when the
                // tunnel's width and height scale to the same size.
                case enumCroshape.Circular:
                    //绘制圆形巷道
                    g.DrawEllipse(pen, 0, 0, (float) m_dblCrossMapWidth,
                        (float) dblCrossMapHeight);
                    break;
                case enumCroshape.SkewTrapeziform:
                case enumCroshape.Rectangle:
                    //绘制矩形（斜）梯形巷道
                    //绘制矩形巷道
                    g.DrawRectangle(pen, 0, 0, (float) m_dblCrossMapWidth, (float) dblCrossMapHeight);
                    break;
                case enumCroshape.CircinalArched:
                case enumCroshape.ThreeArched:
                    //绘制半圆拱形巷道和三心拱形巷道
                    float h = (float) (dblCrossMapHeight - dblCrossMapHeight/2);
                    Pen whitePen = new Pen(Color.White, 2);
                    Brush whiteBrush = whitePen.Brush;
                    g.DrawEllipse(pen, 0, 0, (float) m_dblCrossMapWidth,
                        (float) dblCrossMapHeight);
                    g.DrawRectangle(pen, 0, 0, (float) m_dblCrossMapWidth, h);
                    g.FillRectangle(whiteBrush, 0.5f, 0.5f, (float) m_dblCrossMapWidth - 0.5f, h);
                    g.DrawLine(whitePen, 0.5f, h, (float) m_dblCrossMapWidth - 0.5f, h);
                    break;
            }
            pen.DashStyle = DashStyle.Dash;

            pen.Color = Color.Black;
            // The dashed axes pass through the section's centre (width/2, height/2) and run far
            // past the bitmap in both directions, so they always cross the whole image.
            g.DrawLine(pen, (float) m_dblCrossMapWidth/2, 100000, (float) m_dblCrossMapWidth/2, -100000);
            g.DrawLine(pen, 100000, (float) dblCrossMapHeight/2, -100000, (float) dblCrossMapHeight/2);
            pen.DashStyle = DashStyle.Solid;

            string strSql = "";
            pen.Color = Color.Black;
            if (m_eEnumBoreUseType == EnumBoreUseType.EnumSingleBore)
            {
                // Same row selection as the coal sketch. Columns 2 and 3 are the BoreWZ1 and
                // BoreWZ3 pair used below.
                strSql = "Select Distinct(BoreID),BoreNum,BoreWZ1,BoreWZ3,BoreName From "
                    + ZipClassName.GetLayerFullName(EnumLayerName.EnumBoreComputeInfo)
                    + " Where OperationLogID=" + m_nLatestOperationLogID
                    + " And FaceID=@FaceCode"
                    + " And BoreUseType=0"
                    + " Order by BoreNum";
            }
            else
            {
                strSql = "Select Distinct(BoreID),BoreNum,BoreWZ1,BoreWZ3,BoreName From "
                + ZipClassName.GetLayerFullName(EnumLayerName.EnumBoreComputeInfo)
                     + " Where OperationLogID=" + m_nLatestOperationLogID
                    + " And FaceID=@FaceCode"
                    + " And BoreUseType=1 And GroupNum=" + m_nGroupID
                    + " Order by BoreNum";
            }
            using (SqlConnection myConn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
            {
                myConn.Open();
                SqlCommand myCmd = new SqlCommand(strSql, myConn);
                myCmd.Parameters.AddWithValue("@FaceCode", m_pWorkFaceBaseInfo.WorkFaceCode ?? "");
                SqlDataReader myReader = myCmd.ExecuteReader();
                FontFamily fontFamily = new FontFamily("宋体");
                Font font = new Font(fontFamily, 10.0F);
                Brush brush = pen.Brush;

                float xdist = 0;
                //记录加第一个钻孔
                Boolean bFirstBore = true;
                try
                {
                    while (myReader.Read())
                    {
                        // There is no NULL check here: a NULL position makes GetDouble throw, and
                        // the catch logs it, ending the loop after the bores drawn so far.
                        float bx = (float)myReader.GetDouble(2);
                        float by = (float)myReader.GetDouble(3);
                        // Example with scale 49.17 and width 196.67: BoreWZ1 = −1 and BoreWZ3 =
                        // 1.5 put the bore at (49.2, 73.8), one unit left of the centre line and
                        // halfway up a 3-unit tunnel. The circle diameter is 3.2% of the map
                        // width, 6.3 pixels here.
                        float tempX = (float)m_dblCrossMapWidth / pDugFaceInfo.TunnWidth * bx + (float)m_dblCrossMapWidth / 2;
                        float tempY = (float)m_dblCrossMapWidth / pDugFaceInfo.TunnWidth * by;

                        g.DrawEllipse(pen, (float)(tempX - CCrossMapBoreDWidthRatio * (m_dblCrossMapWidth) / 2), (float)(tempY - CCrossMapBoreDWidthRatio * (m_dblCrossMapWidth) / 2), (float)(CCrossMapBoreDWidthRatio * (m_dblCrossMapWidth)), (float)(CCrossMapBoreDWidthRatio * (m_dblCrossMapWidth)));

                        string strName = myReader["BoreName"].ToString();
                        
                        GraphicsPath path = new GraphicsPath();
                        // Negated only to place the name upright with the flip step; the circle
                        // above already used the positive value.
                        tempY = -1 * tempY;
                        PointF p = new PointF(tempX,tempY);
                        path.AddString(strName, fontFamily, Convert.ToInt32(FontStyle.Regular), 10.0F, p, new StringFormat());
                        mtrx = new System.Drawing.Drawing2D.Matrix(1.0F, 0.0F, 0.0F, -1.0F, 0.0F, 0.0F);
                        path.Transform(mtrx);
                        g.DrawPath(pen, path);
                    }
                }
                catch (System.Exception ex)
                {
                    // Failures are logged, and the partly drawn bitmap is still shown or saved
                    // below.
                    EventLoggerFactory.GetLoggerFactory().FirstEventLogger.LogEvent(ex);
                }
            }
            // With bSaveToFile the bitmap goes to the stored dug-face cross-section file name, and
            // picCrossMap is left as it was.
            if (!bSaveToFile)
                picCrossMap.Image = bm;
            else
            {
                bm.Save(m_strDugFaceCrossMapFileName);
            }
        }
        /// <summary>
        /// 掘进工作面钻孔布置示意图
        /// </summary>
        /// <param name="BoreInfoList">钻孔信息</param>
        private Bitmap DrawDugFaceBoreSketch(WFPDugFaceInfo pDugFaceInfo, enumCroshape pEnumCroshape,Boolean bSaveToFile, SortedList<int,WorkFaceBoreInfo> BoreInfoList)
        {
            // Same figure as the query-based overload, but bore positions and names come from the
            // caller's list in ascending key order; here order does not change positions. A null
            // list or a failure returns early without updating picCrossMap or writing the file.
            Bitmap bm = null;
            if (!bSaveToFile)
                bm = new Bitmap(scMap.Panel1.Width, scMap.Panel1.Height);
            else
                bm = new Bitmap((int)m_dblSaveCrossMapWidth, (int)m_dblSaveCrossMapHeight );
            Graphics g = Graphics.FromImage(bm);
            g.Clear(Color.White);
            g.SmoothingMode =SmoothingMode.HighQuality ;
            g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit ;
            Matrix mtrx = new System.Drawing.Drawing2D.Matrix(1, 0, 0, -1, 0, 0);
            g.Transform = mtrx;

            
            Pen pen = new Pen(Color.Black);
            Brush brush = null;
            double dblCrossMapHeight = pDugFaceInfo.TunnWidth == 0 ? 0 : m_dblCrossMapWidth / pDugFaceInfo.TunnWidth * pDugFaceInfo.TunnHeight;
            
            g.TranslateTransform((float)((bm.Width - m_dblCrossMapWidth ) / 2), -1 * (float)(bm.Height - (bm.Height - dblCrossMapHeight) / 2));
            switch (pEnumCroshape)
            {
                case enumCroshape.Trapeziform:
                    //梯形巷道
                    PointF[] points = new PointF[4];
                    PointF pf = new PointF(0, 0);
                    points[0] = pf;
                    pf = new PointF((float)m_dblCrossMapWidth, 0);
                    points[1] = pf;
                    pf = new PointF((float)(m_dblCrossMapWidth - dblCrossMapHeight / 3.732f), (float)dblCrossMapHeight);
                    points[2] = pf;
                    pf = new PointF((float)(dblCrossMapHeight / 3.732f), (float)dblCrossMapHeight);
                    points[3] = pf;
                    g.DrawPolygon(pen, points);
                    break;
                case enumCroshape.Circular:
                    //绘制圆形巷道
                    g.DrawEllipse(pen, 0, 0, (float)(m_dblCrossMapWidth), (float)dblCrossMapHeight);
                    break;
                case enumCroshape.SkewTrapeziform:
                case enumCroshape.Rectangle:
                    //绘制矩形（斜）梯形巷道
                    //绘制矩形巷道
                    g.DrawRectangle(pen, 0, 0, (float)(m_dblCrossMapWidth), (float)dblCrossMapHeight);
                    break;
                case enumCroshape.CircinalArched:
                case enumCroshape.ThreeArched:
                    //绘制半圆拱形巷道和三心拱形巷道
                    float h = (float)(dblCrossMapHeight - dblCrossMapHeight / 2);
                    Pen whitePen = new Pen(Color.White, 2);
                    Brush whiteBrush = whitePen.Brush;
                    g.DrawEllipse(pen, 0, 0, (float)(m_dblCrossMapWidth), (float)dblCrossMapHeight);
                    g.DrawRectangle(pen, 0, 0, (float)(m_dblCrossMapWidth), h);
                    g.FillRectangle(whiteBrush, 0.5f, 0.5f, (float)(m_dblCrossMapWidth) - 0.5f, h);
                    g.DrawLine(whitePen, 0.5f, h, (float)(m_dblCrossMapWidth) - 0.5f, h);
                    break;
            }
            pen.DashStyle = DashStyle.Dash;

            pen.Color = Color.Black;
            g.DrawLine(pen, (float)m_dblCrossMapWidth / 2, 100000, (float)(m_dblCrossMapWidth / 2), -100000);
            g.DrawLine(pen, 100000, (float)(dblCrossMapHeight / 2), -100000, (float)(dblCrossMapHeight / 2));
            pen.DashStyle = DashStyle.Solid;


            //绘制钻孔
            pen.Color = Color.Black;
            FontFamily fontFamily = new FontFamily("宋体");
            Font font = new Font(fontFamily, 10.0F);
            brush = pen.Brush;


            //记录加第一个钻孔
            Boolean bFirstBore = true;
            float xdist = 0;
            try
            {
                foreach (KeyValuePair<int, WorkFaceBoreInfo> pair in BoreInfoList)
                {
                    WorkFaceBoreInfo pWorkFaceBoreInfo = pair.Value;
                    float bx = (float)pWorkFaceBoreInfo.BoreWZ1;
                    float by = (float)pWorkFaceBoreInfo.BoreWZ3;
                    float tempX = (float)m_dblCrossMapWidth / pDugFaceInfo.TunnWidth * bx + (float)(m_dblCrossMapWidth) / 2;
                    float tempY = (float)m_dblCrossMapWidth / pDugFaceInfo.TunnWidth * by;

                    g.DrawEllipse(pen, (float)(tempX - CCrossMapBoreDWidthRatio * (m_dblCrossMapWidth) / 2), (float)(tempY - CCrossMapBoreDWidthRatio * (m_dblCrossMapWidth) / 2), (float)(CCrossMapBoreDWidthRatio * (m_dblCrossMapWidth)), (float)(CCrossMapBoreDWidthRatio * (m_dblCrossMapWidth)));
                    string strName = pWorkFaceBoreInfo.BoreName;

                    GraphicsPath path = new GraphicsPath();
                    tempY = -1 * tempY;
                    PointF p = new PointF(tempX, tempY);
                    path.AddString(strName, fontFamily, Convert.ToInt32(FontStyle.Regular), 10.0F, p, new StringFormat());
                    mtrx = new System.Drawing.Drawing2D.Matrix(1.0F, 0.0F, 0.0F, -1.0F, 0.0F, 0.0F);
                    path.Transform(mtrx);
                    g.DrawPath(pen, path);
                }
            }
            catch (System.Exception ex)
            {
                return bm;
            }
            if (!bSaveToFile)
                picCrossMap.Image = bm;
            else
            {
                bm.Save(m_strDugFaceCrossMapFileName);
            }
            
            return bm;
        }
        /// <summary>
        /// 绘制钻孔夹角度示意图
        /// </summary>
        private Bitmap DrawBoreAngleSketch(WFPDugFaceInfo pDugFaceInfo,Boolean bSaveToFile)
        {
            // Draws a plan view of the tunnel end: the tunnel band up to the face, then for each
            // bore a circle at its lateral position on the face and a line whose direction and
            // length show BoreJJ and BoreDepth. The band height stands for the tunnel width, so
            // every distance scales by m_dblPlanarMapHeight / TunnWidth. The first bore also adds
            // the back-sight label and a dashed sight line.
            Bitmap bm = null;
            if(!bSaveToFile)
                bm = new Bitmap(scMap.Panel2.Width, scMap.Panel2.Height);
            else
                bm = new Bitmap((int)m_dblSavePlanarMapWidth, (int)m_dblSavePlanarMapHeight);
            Graphics g = Graphics.FromImage(bm);
            g.SmoothingMode = SmoothingMode.HighQuality;
            g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            g.Clear(Color.White);
            Matrix mtrx = new System.Drawing.Drawing2D.Matrix(1, 0, 0, -1, 0, 0);
            g.Transform = mtrx;
            // There is no horizontal translation, so x = 0 is the bitmap's left edge. The band is
            // centred vertically with y upward, as in the cross-section.
            g.TranslateTransform(0, -1 * (float)(bm.Height - (bm.Height - m_dblPlanarMapHeight) / 2));
            //绘制钻孔布置俯视图
            //绘制巷道框架
            double wqxddk = m_dblPlanarMapWidth * CPlanarMapTunnForepartWidthRatio;
            Pen pen = new Pen(Color.Black);
            // The face sits at 20% of the plan width (86.7 pixels for 433.3). The rectangle starts
            // far off the left edge, so only the face on its right and the two sidewalls at top
            // and bottom show.
            g.DrawRectangle(pen, -10000, 0, (float)(wqxddk) + 10000, (float)(m_dblPlanarMapHeight));
            //绘制辅助线
            pen.Color = Color.Black;
            pen.DashStyle = DashStyle.Dash;
            pen.Width = 1;
            // Dashed lines mark the tunnel centre line across the whole image and the two
            // sidewalls continued beyond the face.
            g.DrawLine(pen, -10000, (float)m_dblPlanarMapHeight / 2, 10000, (float)m_dblPlanarMapHeight / 2);
            g.DrawLine(pen, (float)(wqxddk), 0, 10000, 0);
            g.DrawLine(pen, (float)(wqxddk), (float)(m_dblPlanarMapHeight), 10000, (float)(m_dblPlanarMapHeight));
            pen.DashStyle = DashStyle.Solid;


            string strSql = "";
            pen.Color = Color.Black;
            //根据是不是显示钻孔分组，生成读取钻孔信息的过略语句
            if (m_eEnumBoreUseType == EnumBoreUseType.EnumSingleBore)
            {
                // Columns by position: 2 BoreWZ1, 4 BoreJJ, 5 BoreJJDirection, 6 BoreDepth, 7
                // ViewPoint; none are checked for NULL before the reads below.
                strSql = "Select Distinct(BoreID),BoreNum,BoreWZ1,BoreWZ3,BoreJJ,"
                    + "BoreJJDirection,BoreDepth,ViewPoint,BoreName From " + ZipClassName.GetLayerFullName(EnumLayerName.EnumBoreComputeInfo)
                    + " Where OperationLogID=" + m_nLatestOperationLogID
                    + " And FaceID=@FaceCode And BoreUseType=0"
                    + " Order by BoreNum";
            }
            else
            {
                strSql = "Select Distinct(BoreID),BoreNum,BoreWZ1,BoreWZ3,BoreJJ,"
                    + "BoreJJDirection,BoreDepth,ViewPoint,BoreName From " + ZipClassName.GetLayerFullName(EnumLayerName.EnumBoreComputeInfo)
                    + " Where OperationLogID=" + m_nLatestOperationLogID
                    + " And FaceID=@FaceCode And BoreUseType=1 And GroupNum=" + m_nGroupID
                    + " Order by BoreNum";
            }
            //读取钻孔信息
            using (SqlConnection myConn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
            {
                myConn.Open();
                SqlCommand myCmd = new SqlCommand(strSql, myConn);
                myCmd.Parameters.AddWithValue("@FaceCode", m_pWorkFaceBaseInfo.WorkFaceCode ?? "");
                SqlDataReader myReader = myCmd.ExecuteReader();
                FontFamily fontFamily = new FontFamily("宋体");
                Brush brush = pen.Brush;
                GraphicsPath path = null;
                try
                    //取孔信息
                {
                    while (myReader.Read())
                    {
                        // Only the angle's magnitude is used. The side the line bends toward comes
                        // from the sign of BoreWZ1 further down.
                        float jj = Math.Abs((float)myReader.GetDouble(4));
                        int jjDirection = myReader.GetInt32(5);
                        float wz = (float)myReader.GetDouble(2);
                        float cdz = (float)myReader.GetDouble(6);
                        float xfd = (float)myReader.GetDouble(7);
                        // The back-sight point lies on the centre line, ViewPoint tunnel units
                        // behind the face.
                        float tempFirstPointX = (float)(wqxddk - m_dblPlanarMapHeight / pDugFaceInfo.TunnWidth * xfd);
                        // The bore collar on the face is BoreWZ1 scaled from the centre line.
                        // Example: band 138.5 and TunnWidth 4 give 34.6 pixels per unit, so
                        // BoreWZ1 = 1 puts the collar at y 103.9.
                        float tempY = (float)(m_dblPlanarMapHeight / pDugFaceInfo.TunnWidth * wz + m_dblPlanarMapHeight / 2);

                        float tempSecondPointX = (float)wqxddk;
                        double tempj = jj / 180 * Math.PI;
                        // The far end goes BoreDepth along the angle from the tunnel axis: forward
                        // by cos, and sideways by sin plus the collar's distance from the centre
                        // line. That offset is mirrored below the centre line when BoreWZ1 is
                        // negative. Example: depth 10 at 30 degrees ends at x 86.7 + 299.9 = 386.6
                        // and y 69.25 + 173.1 + 34.6 = 277.0, past the band's top at 138.5.
                        float tempSecondPointDx = (float)(cdz * Math.Cos(tempj) * m_dblPlanarMapHeight / pDugFaceInfo.TunnWidth + wqxddk);
                        float tempSecondPointDy = (float)(cdz * Math.Sin(tempj) * m_dblPlanarMapHeight / pDugFaceInfo.TunnWidth + Math.Abs((m_dblPlanarMapHeight / pDugFaceInfo.TunnWidth) * wz));

                        if (wz < 0)
                        {
                            tempSecondPointDy = -1 * tempSecondPointDy;
                        }
                        tempSecondPointDy = (float)m_dblPlanarMapHeight / 2 + tempSecondPointDy;
                        // The collar circle's diameter is 6.4% of the band height, 8.9 pixels for
                        // 138.5.
                        g.DrawEllipse(pen, tempSecondPointX - (float)(CPlanarMapBoreDHeightRatio * m_dblPlanarMapHeight) / 2,
                            tempY - (float)(CPlanarMapBoreDHeightRatio * m_dblPlanarMapHeight) / 2, (float)(CPlanarMapBoreDHeightRatio
                            * m_dblPlanarMapHeight), (float)(CPlanarMapBoreDHeightRatio * m_dblPlanarMapHeight));
                        g.DrawLine(pen, tempSecondPointX, tempY, tempSecondPointDx, tempSecondPointDy);

                        string strName = myReader["BoreName"].ToString();
                        GraphicsPath mpath = new GraphicsPath();
                        tempY = -1 * tempY;
                        PointF pf = new PointF(tempSecondPointX, tempY);
                        mpath.AddString(strName, fontFamily, Convert.ToInt32(FontStyle.Regular), 10.0F, pf, new StringFormat());
                        mtrx = new System.Drawing.Drawing2D.Matrix(1.0F, 0.0F, 0.0F, -1.0F, 0.0F, 0.0F);
                        mpath.Transform(mtrx);
                        g.DrawPath(pen, mpath);
                        // path stays null until the first bore, so the back-sight label and the
                        // dashed sight line are drawn once, from the first row's ViewPoint. The
                        // label sits at the left edge on the centre line. The line runs from the
                        // back-sight point to that bore's collar, undoing the earlier negation of
                        // tempY.
                        if (path == null)
                        {
                            path = new GraphicsPath();
                            pf = new PointF(0, (float)(-1 * m_dblPlanarMapHeight / 2));
                            path.AddString("后视点" + xfd + "米", fontFamily, Convert.ToInt32(FontStyle.Regular), 10.0F, pf, new StringFormat());
                            path.Transform(mtrx);
                            g.DrawPath(pen, path);

                            pen.DashStyle = DashStyle.Dash;
                            g.DrawLine(pen, tempFirstPointX, (float)m_dblPlanarMapHeight / 2, tempSecondPointX, -1 * tempY);
                            pen.DashStyle = DashStyle.Solid;
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    // Failures are logged, and the partly drawn plan view is still shown or saved
                    // below.
                    EventLoggerFactory.GetLoggerFactory().FirstEventLogger.LogEvent(ex);
                }
            }

            // With bSaveToFile the bitmap goes to the stored plan-view file name, and picPlanarMap
            // is left as it was.
            if (!bSaveToFile)
                picPlanarMap.Image = bm;
            else
            {
                bm.Save(m_strDugFacePlanarMapFileName);
            }
            return bm;
        }
        /// <summary>
        /// 绘制钻孔夹角度示意图
        /// </summary>
        /// <param name="BoreInfoList">钻孔信息</param>
        private Bitmap DrawBoreAngleSketch(WFPDugFaceInfo pDugFaceInfo,Boolean bSaveToFile, SortedList<int,WorkFaceBoreInfo> BoreInfoList)
        {
            // Same plan view, with angle, lateral position, depth, view point and name taken from
            // the caller's entries in ascending key order, so the first entry's ViewPoint sets the
            // back-sight label. A null list or a failure returns early without updating
            // picPlanarMap or writing the file.
            Bitmap bm = null;
            
            if(!bSaveToFile)
            bm = new Bitmap(scMap.Panel2.Width, scMap.Panel2.Height);
            else
            {
                bm = new Bitmap((int)m_dblSavePlanarMapWidth, (int)m_dblSavePlanarMapHeight);
            }
            Graphics g = Graphics.FromImage(bm);
            g.SmoothingMode = SmoothingMode.HighQuality;
            g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            g.Clear(Color.White);
            Matrix mtrx = new System.Drawing.Drawing2D.Matrix(1, 0, 0, -1, 0, 0);
            g.Transform = mtrx;
            g.TranslateTransform(0, -1 * (float)(bm.Height - (bm.Height - m_dblPlanarMapHeight) / 2));
            //绘制钻孔布置俯视图
            //绘制巷道框架
            double wqxdks = m_dblPlanarMapWidth* CPlanarMapTunnForepartWidthRatio;
            Pen pen = new Pen(Color.Black);
            g.DrawRectangle(pen, -10000, 0, (float)(wqxdks) + 10000, (float)(m_dblPlanarMapHeight));
            //绘制辅助线
            pen.Color = Color.Black;
            pen.DashStyle = DashStyle.Dash;
            pen.Width = 1;
            g.DrawLine(pen, -10000, (float)m_dblPlanarMapHeight / 2, 10000, (float)m_dblPlanarMapHeight / 2);
            g.DrawLine(pen, (float)(wqxdks), 0, 10000, 0);
            g.DrawLine(pen, (float)(wqxdks), (float)(m_dblPlanarMapHeight), 10000, (float)(m_dblPlanarMapHeight));
            pen.DashStyle = DashStyle.Solid;

            //绘制钻孔
            pen.Color = Color.Black;
            FontFamily fontFamily = new FontFamily("宋体");
            Brush brush = pen.Brush;
            GraphicsPath path = null;
            try
            {

                foreach (KeyValuePair<int, WorkFaceBoreInfo> pair in BoreInfoList)
                {
                    WorkFaceBoreInfo pWorkFaceBoreInfo = pair.Value;

                    float jj = Math.Abs((float)pWorkFaceBoreInfo.BoreJJ );
                    int jjDirection = pWorkFaceBoreInfo.Direction ;
                    float wz = (float)pWorkFaceBoreInfo.BoreWZ1;
                    float cdz = (float)pWorkFaceBoreInfo.BoreDepth;
                    float xfd = (float)pWorkFaceBoreInfo.ViewPoint;
                    float tempFirstPointX = (float)(wqxdks - m_dblPlanarMapHeight / pDugFaceInfo.TunnWidth * xfd);
                    float tempY = (float)(m_dblPlanarMapHeight / pDugFaceInfo.TunnWidth * wz + m_dblPlanarMapHeight / 2);
                    float tempSecondPointX = (float)wqxdks;
                    double tempj = jj / 180 * Math.PI;
                    float tempSecondPointDx = (float)(cdz * Math.Cos(tempj) * m_dblPlanarMapHeight / pDugFaceInfo.TunnWidth
                        + wqxdks);
                    float tempSecondPointDy = (float)(cdz * Math.Sin(tempj) * m_dblPlanarMapHeight / pDugFaceInfo.TunnWidth
                        + Math.Abs((m_dblPlanarMapHeight / pDugFaceInfo.TunnWidth) * wz));
                    if (wz < 0)
                    {
                        tempSecondPointDy = -1 * tempSecondPointDy;
                    }
                    tempSecondPointDy = (float)m_dblPlanarMapHeight / 2 + tempSecondPointDy;
                    g.DrawEllipse(pen, tempSecondPointX - (float)(CPlanarMapBoreDHeightRatio * m_dblPlanarMapHeight) / 2,
                        tempY - (float)(CPlanarMapBoreDHeightRatio * m_dblPlanarMapHeight) / 2, (float)(CPlanarMapBoreDHeightRatio * m_dblPlanarMapHeight)
                        , (float)(CPlanarMapBoreDHeightRatio * m_dblPlanarMapHeight));
                    g.DrawLine(pen, tempSecondPointX, tempY, tempSecondPointDx, tempSecondPointDy);
                    string strName = pWorkFaceBoreInfo.BoreName;
                    GraphicsPath mpath = new GraphicsPath();
                    tempY = -1 * tempY;
                    PointF pf = new PointF(tempSecondPointX, tempY);
                    mpath.AddString(strName, fontFamily, Convert.ToInt32(FontStyle.Regular), 10.0F, pf, new StringFormat());
                    mtrx = new System.Drawing.Drawing2D.Matrix(1.0F, 0.0F, 0.0F, -1.0F, 0.0F, 0.0F);
                    mpath.Transform(mtrx);
                    g.DrawPath(pen, mpath);
                    if (path == null)
                    {
                        path = new GraphicsPath();
                        pf = new PointF(0, (float)(-1 * m_dblPlanarMapHeight / 2));
                        path.AddString("后视点" + xfd + "米", fontFamily, Convert.ToInt32(FontStyle.Regular), 10.0F, pf, new StringFormat());
                        path.Transform(mtrx);
                        g.DrawPath(pen, path);
                        pen.DashStyle = DashStyle.Dash;
                        g.DrawLine(pen, tempFirstPointX, (float)(m_dblPlanarMapHeight) / 2, tempSecondPointX, -1 * tempY);
                        pen.DashStyle = DashStyle.Solid;
                    }
                }
            }
            catch (System.Exception ex)
            {
                return bm;
            }

            if (!bSaveToFile)
                picPlanarMap.Image = bm;
            else
            {
                bm.Save(m_strDugFacePlanarMapFileName);
            }
            return bm;
        }
        /// <summary>
        /// 基于地图绘制区域进行大小的计算
        /// </summary>
        private void GetControlSizeAndMapSize(EnumWorkFaceType eEnumWorkFaceType)
        {
            // Lays out the split container for the face type and derives the on-screen figure
            // sizes the draw methods scale by. Other face types leave both layout and sizes
            // untouched.
            switch (eEnumWorkFaceType)
            {
                case EnumWorkFaceType.EnumDugFace:
                case EnumWorkFaceType.EnumTangentEyeFace:
                    scMap.SplitterWidth = 5;
                    // Dug and tangent-eye faces give Panel1 one third of the width left after the
                    // splitter. Example: a 655-pixel control gives 650 / 3 = 216.67, so
                    // SplitterDistance is 216 and the cross-section width is 196.67 after the
                    // margins.
                    double dSplitterDistance = (scMap.Width - scMap.SplitterWidth) / 3.0;
                    scMap.SplitterDistance = (int)dSplitterDistance;
                    m_dblCrossMapWidth = (scMap.Width - scMap.SplitterWidth) / 3.0 - CMarginWidth * 2;
                    m_dblCrossMapHeight = m_dblCrossMapWidth * CCrossMapHeightWidthRatio;
                    // If the square figure would be taller than Panel1, it shrinks to Panel1's
                    // height less the margins and stays square. Example: a 1000 by 200 control
                    // gives 311.67, which exceeds 200, so both sides become 180.
                    if (m_dblCrossMapHeight > scMap.Panel1.Height)
                    {
                        m_dblCrossMapHeight = scMap.Panel1.Height - CMarginWidth * 2;
                        m_dblCrossMapWidth = m_dblCrossMapHeight ;
                    }
                    // The plan view takes the remaining two thirds of the width (433.3 for 655)
                    // and half of Panel2's height as the tunnel band (138.5 for 277).
                    m_dblPlanarMapWidth = (scMap.Width - scMap.SplitterWidth) / 1.5;
                    m_dblPlanarMapHeight = scMap.Panel2.Height * CPlanarMapHeightRatio;
                    break;
                case EnumWorkFaceType.EnumCoalFace:
                    // A coal face uses one panel: the 1-pixel splitter moves to the far right and
                    // Panel2MinSize is 0, so Panel1 gets all but one pixel. Example: 655 by 277
                    // gives a 634 by 207.75 face rectangle.
                    scMap.SplitterWidth = 1;
                    scMap.SplitterDistance = scMap.Width - scMap.SplitterWidth;
                    m_dblCoalCrossMapWidth = scMap.Width - scMap.SplitterWidth - CMarginWidth *2; 
                    m_dblCoalCrossMapHeight = scMap.Panel1.Height * CCoalCrossMapHeightRatio;       
                    break;
                default:
                    break;
            }
            
        }
        #endregion

        #region Variables
        /// <summary>
        /// 当前掘进工作面
        /// </summary>
        private WFPDugFaceInfo m_pDugFaceInfo = null;
        /// <summary>
        /// 当前采煤工作面
        /// </summary>
        private WFPCoalFaceInfo m_pWFPCoalFaceInfo = null;
        /// <summary>
        /// 用来绘制预警结果报表中掘进工作面预警钻孔布置的巷道断面
        /// </summary>
        private IFeatureLayer m_pTunFeatureLayer = null;//地质动态预测预警系统巷道断面图层
        /// <summary>
        /// 预警工作面信息
        /// </summary>
        private WorkFaceBaseInfo m_pWorkFaceBaseInfo = null;//预警工作面
        /// <summary>
        /// 钻孔分组号
        /// </summary>
        private int m_nGroupID = 0;
        /// <summary>
        /// 最大日志号
        /// </summary>
        private int m_nLatestOperationLogID = 0; //最大日志号
        /// <summary>
        /// 放在绘制钻孔示意图的巷道界面。
        /// </summary>
        private enumCroshape m_eEnumCroshape = enumCroshape.Error;       //放在绘制钻孔示意图的巷道界面。
        /// <summary>
        /// 指示地图是否可以进行重新绘制
        /// </summary>
        private Boolean m_bCanDrawMap=false;
        /// <summary>
        /// Target files for drawing to disk. The Save methods set them, and the draw methods read
        /// them when bSaveToFile is true.
        /// </summary>
        private string m_strDugFaceCrossMapFileName = "";
        private string m_strDugFacePlanarMapFileName = "";
        private string m_strCoalFaceCrossMapFileName = "";
        /// <summary>
        /// Bitmap sizes from the last Save call, used only when drawing to a file.
        /// </summary>
        private double m_dblSaveCrossMapWidth = 0;
        private double m_dblSaveCrossMapHeight = 0;
        private double m_dblSavePlanarMapWidth = 0;
        private double m_dblSavePlanarMapHeight = 0;

        /// <summary>
        /// Figure sizes in pixels. GetControlSizeAndMapSize sets them from the control and the Save
        /// methods set them from their arguments, so whichever ran last scales the next drawing.
        /// </summary>
        private double m_dblCrossMapHeight = 0;
        private double m_dblCrossMapWidth = 0;
        private double m_dblPlanarMapHeight = 0;
        private double m_dblPlanarMapWidth = 0;
        /// <summary>
        /// Coal-face rectangle size; the coal sketch reads these and none of the dug-face sizes
        /// above.
        /// </summary>
        private double m_dblCoalCrossMapHeight = 0;
        private double m_dblCoalCrossMapWidth = 0;
        #endregion


    }
}
