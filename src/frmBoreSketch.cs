/*
 * Draws hole-layout sketches for a work face into bitmaps, taking tunnel geometry from an ArcGIS
 * feature layer and hole rows from SQL Server. Two static methods build a hidden form instance,
 * fill its face, log, group and hole-use fields from their arguments, and return one drawn image.
 * CreateBoreSketch instead looks those values up itself, loads any saved measures text and shows
 * the form modelessly. For tunnelling faces GetCroshapeBaseOnWorkFace must run before the size
 * check and the drawing, because it writes the tunnel width and height that both depend on. Each
 * drawing method flips the Y axis so sketch coordinates grow upward, reads holes in BoreNum order
 * and places them with scale factors derived from the face size.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;

using IXVOTEC.MSRP.MetadataLib;
using IXVOTEC.MSRP.SubSystemManager;
using IXVOTEC.MSRP.SystemConfig;
using IXVOTEC.MSRP.ZipName;

namespace IXVOTEC.MSRP.WFPCommon
{
    public partial class frmBoreSketch : System.Windows.Forms.Form
    {
        /// <summary>
        /// Target pixel width for the tunnel cross-section; every dug-face coordinate is multiplied
        /// by constSketchWidth / TunnWidth, so a 4-unit-wide tunnel scales at 50 pixels per unit
        /// and a 5-unit one at 40.
        /// </summary>
        const float constSketchWidth = 200;                 //掘进面草图的宽度
        /// <summary>
        /// Also serves as the horizontal centre of the cross-section sketch (half of
        /// constSketchWidth), where the vertical dashed line sits and hole offsets are measured
        /// from, and as the rectangle height of the coal face sketch.
        /// </summary>
        const float constCoalSketchWidth = 100;             //顶煤高度
        /// <summary>
        /// Height in pixels of the band in the angle view; lateral positions there scale by this
        /// value over TunnWidth, with 35, its half, as the centre line.
        /// </summary>
        const float constAngleSketchWidth = 70;            //角度视图的宽度
        const float constAngleSketchDepth = 450 ;            //角度视图的深度（同时也是煤面回采线的长度）
        /// <summary>
        /// Pixel length of the coal face rectangle; hole positions along the face scale by
        /// constCoalFaceWidth / FaceWidth, e.g. 3 pixels per unit for a face 150 units wide.
        /// </summary>
        const float constCoalFaceWidth = 450;                 //回采工作面草图的宽度

        private WorkFaceBaseInfo m_pWorkFaceBaseInfo;
        /// <summary>
        /// Selects the hole rows: enumFaceApplied reads BoreUseType=0 rows of any group, any other
        /// value reads BoreUseType=1 rows of m_GroupID; only enumBored lets measures be loaded and
        /// saved.
        /// </summary>
        private EnumBoreUseType m_BoreUseType;
        /// <summary>
        /// GroupNum filter for the BoreUseType=1 queries and the GroupID key of the measures table;
        /// it is concatenated into the SQL text as a number.
        /// </summary>
        private int m_GroupID;
        /// <summary>
        /// OperationLogID that every hole and measures query is bound to; 0 when the face has no
        /// log rows (see GetLatestOperationLogID).
        /// </summary>
        private int m_LatestOperationLogID;
        /// <summary>
        /// Set by ReadMeasuresFromSqlDB and after a successful save; btnSave_Click inserts while it
        /// is false and updates once it is true.
        /// </summary>
        private bool m_IsRecordExist = false;
        private string m_strFileName = "";
       
        //---------------------------------------------------------------
        public frmBoreSketch()
        {
            // Builds only the designer controls; the static entry points then set the private
            // fields directly on the new instance before any drawing, since every query reads
            // them.
            InitializeComponent();
        }

        #region 再生钻孔草图部分

        /// <summary>
        /// Draws the front-view sketch for a coal face or a tunnelling face without showing the
        /// form and returns the PictureBox bitmap. The log ID, group and hole-use type come from
        /// the arguments instead of database look-ups. The result is null when the info is null,
        /// when the face type is neither kind, when a coal face has a non-positive width or height,
        /// or when a step throws.
        /// </summary>
        public static Bitmap ReCreateBoreSketch(WorkFaceBaseInfo pWorkFaceBaseInfo, IFeatureLayer pTunFeatureLayer, int GroupID, EnumBoreUseType BoreUseType, int WorkLogID)
        {
            try
            {
                // The form is never shown; it only holds the fields and the PictureBox that the
                // drawing methods write into.
                frmBoreSketch pfrmBoreSketch = new frmBoreSketch();
                if (pWorkFaceBaseInfo != null)
                {
                    pfrmBoreSketch.m_pWorkFaceBaseInfo = pWorkFaceBaseInfo;
                    pfrmBoreSketch.m_LatestOperationLogID = WorkLogID;
                    pfrmBoreSketch.m_GroupID = GroupID;
                    pfrmBoreSketch.m_BoreUseType = BoreUseType;

                    //绘制回采工作面
                    if (pWorkFaceBaseInfo.WorkFaceType == EnumWorkFaceType.enumCoalFace)
                    {
                        //获取回采工作面信息
                        WFPCoalFaceInfo pCoalFaceInfo = new WFPCoalFaceInfo(pWorkFaceBaseInfo.WorkFaceCode);

                        //绘制回采工作面钻孔草图
                        if (pCoalFaceInfo.FaceWidth > 0 && pCoalFaceInfo.FaceHeight > 0)
                        {
                            // Drawn only when both sizes are positive, since the sketch divides by
                            // FaceWidth and FaceHeight; otherwise Image stays unset and the return
                            // yields null.
                            pfrmBoreSketch.DrawCoalFaceBoreSketch(pCoalFaceInfo);
                        }

                        // The drawing method stored its bitmap in picBoreSketch.Image; the as-cast
                        // hands it back typed as Bitmap.
                        return (pfrmBoreSketch.picBoreSketch.Image as Bitmap);
                    }

                    //绘制掘进工作面
                    if (pWorkFaceBaseInfo.WorkFaceType == EnumWorkFaceType.enumHeading 
                        || pWorkFaceBaseInfo.WorkFaceType == EnumWorkFaceType.enumPicking)
                    {
                        //获取掘进工作面信息
                        WFPDugFaceInfo pDugFaceInfo = new WFPDugFaceInfo(pWorkFaceBaseInfo.WorkFaceCode);

                        //取得工作面断面形状
                        enumCroshape pCroshape = pfrmBoreSketch.GetCroshapeBaseOnWorkFace(pDugFaceInfo, pTunFeatureLayer);

                        // GetCroshapeBaseOnWorkFace has just overwritten TunnWidth and TunnHeight
                        // from the feature, so this check sees the layer's values; Error covers a
                        // missing feature, a missing CROSHAPE field or a failed query.
                        if (pDugFaceInfo.TunnHeight == 0 || pDugFaceInfo.TunnWidth == 0 || pCroshape == enumCroshape.Error)
                        {
                            // Thrown rather than returned so the catch below reports it according
                            // to the run mode and the method yields null.
                            throw new Exception("工作面\"" + pDugFaceInfo.WorkFaceName + "\"巷道高度或宽度为0,不能绘制钻孔布置草图");
                        }

                        //绘制掘进工作面钻孔布置草图(主视图)
                        pfrmBoreSketch.DrawDugFaceBoreSketch(pDugFaceInfo, pCroshape);

                        // Only the front view is drawn here; the top view comes from
                        // ReCreateBoreAngleSketch.
                        return (pfrmBoreSketch.picBoreSketch.Image as Bitmap);
                    }
                    // Reached for face types other than coal and tunnelling faces, where nothing
                    // was drawn, so the result is null.
                    return (pfrmBoreSketch.picBoreSketch.Image as Bitmap);
                }
                return (pfrmBoreSketch.picBoreSketch.Image as Bitmap);
            }
            catch (System.Exception ex)
            {
                // In client run mode the error goes to the event log; any other mode shows a modal
                // warning box carrying the message.
                if (EventLoggerFactory.GetLoggerFactory().AppRunModel == EnumAppRunModel.Client)
                {
                    EventLoggerFactory.GetLoggerFactory().FirstEventLogger.LogEvent(ex);
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("在生成掘进面钻孔布置草图过程中发生错误:\n" + ex.Message,
                     System.Windows.Forms.Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                // Callers receive null for every failure, including a connection that fails to
                // open inside a drawing method.
                return null;
            }

        }

        /// <summary>
        /// Top-view counterpart of ReCreateBoreSketch with the same field setup and error handling,
        /// but it draws only for heading and picking faces and returns picAngle's bitmap, so a coal
        /// face or null info yields null.
        /// </summary>
        public static Bitmap ReCreateBoreAngleSketch(WorkFaceBaseInfo pWorkFaceBaseInfo, IFeatureLayer pTunFeatureLayer, 
            int GroupID, EnumBoreUseType BoreUseType, int WorkLogID)
        { 
            try
            {
                frmBoreSketch pfrmBoreSketch = new frmBoreSketch();
                if (pWorkFaceBaseInfo != null)
                {
                    pfrmBoreSketch.m_pWorkFaceBaseInfo = pWorkFaceBaseInfo;
                    pfrmBoreSketch.m_LatestOperationLogID = WorkLogID;
                    pfrmBoreSketch.m_GroupID = GroupID;
                    pfrmBoreSketch.m_BoreUseType = BoreUseType;                    

                    //绘制掘进工作面
                    if (pWorkFaceBaseInfo.WorkFaceType == EnumWorkFaceType.enumHeading
                        || pWorkFaceBaseInfo.WorkFaceType == EnumWorkFaceType.enumPicking)
                    {
                        //获取掘进工作面信息
                        WFPDugFaceInfo pDugFaceInfo = new WFPDugFaceInfo(pWorkFaceBaseInfo.WorkFaceCode);

                        //取得工作面断面形状
                        enumCroshape pCroshape = pfrmBoreSketch.GetCroshapeBaseOnWorkFace(pDugFaceInfo, pTunFeatureLayer);

                        // Same guard as the front view; DrawBoreAngleSketch divides by TunnWidth,
                        // so a zero width must not reach it.
                        if (pDugFaceInfo.TunnHeight == 0 || pDugFaceInfo.TunnWidth == 0 || pCroshape == enumCroshape.Error)
                        {
                            throw new Exception("工作面\"" + pDugFaceInfo.WorkFaceName + "\"巷道高度或宽度为0,不能绘制钻孔布置草图");
                        }
                        
                        //绘制掘进工作面钻孔布置草图(俯视图)
                        pfrmBoreSketch.DrawBoreAngleSketch(pDugFaceInfo);

                        // DrawBoreAngleSketch assigns picAngle.Image before it draws the holes;
                        // the PictureBox holds that same Bitmap object, so the later drawing is
                        // already part of the returned image.
                        return (pfrmBoreSketch.picAngle.Image as Bitmap);
                    }
                    return (pfrmBoreSketch.picAngle.Image as Bitmap);
                }
                return (pfrmBoreSketch.picAngle.Image as Bitmap);
            }
            catch (System.Exception ex)
            {
                if (EventLoggerFactory.GetLoggerFactory().AppRunModel == EnumAppRunModel.Client)
                {
                    EventLoggerFactory.GetLoggerFactory().FirstEventLogger.LogEvent(ex);
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("在生成掘进面钻孔布置草图过程中发生错误:\n" + ex.Message, 
                        System.Windows.Forms.Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                return null;
            }

        }
        #endregion 再生钻孔草图部分

        #region 给前台调用钻孔草图部分

        /// <summary>
        /// Interactive entry point: looks up the latest log ID, the group and the hole-use type,
        /// loads saved measures, draws, and shows the form owned by ParentForm. It returns without
        /// showing anything when the info is null, the face type is unsupported or the geometry is
        /// incomplete.
        /// </summary>
        public static void CreateBoreSketch(WorkFaceBaseInfo pWorkFaceBaseInfo,
            System.Windows.Forms.IWin32Window ParentForm, IFeatureLayer pTunFeatureLayer)
        {            
            frmBoreSketch pfrmBoreSketch = new frmBoreSketch();
            if (pWorkFaceBaseInfo != null)
            {
                pfrmBoreSketch.m_pWorkFaceBaseInfo = pWorkFaceBaseInfo;
                // Must precede ReadMeasuresFromSqlDB and the drawing calls, which all filter on
                // this log ID.
                pfrmBoreSketch.m_LatestOperationLogID = pfrmBoreSketch.GetLatestOperationLogID();
                // Passing false asks for the current group rather than the next one; the hole-use
                // type comes back through the out parameter straight into the field.
                pfrmBoreSketch.m_GroupID = pfrmBoreSketch.GetGroupID(out pfrmBoreSketch.m_BoreUseType, false);
                // Runs after the log, group and type fields are set, because its queries and the
                // enabled state of the measures controls depend on all three.
                pfrmBoreSketch.ReadMeasuresFromSqlDB();

                //绘制回采工作面
                if (pWorkFaceBaseInfo.WorkFaceType == EnumWorkFaceType.enumCoalFace)
                {
                    //隐藏路由视图图形控件；
                    pfrmBoreSketch.picAngle.Visible = false;
                    //设置钻孔模型视图宽度；
                    pfrmBoreSketch.picBoreSketch.Width = 600;
                    //获取回采工作面信息
                    WFPCoalFaceInfo pCoalFaceInfo = new WFPCoalFaceInfo(pWorkFaceBaseInfo.WorkFaceCode);

                    // The coal sketch's scale factors divide by these sizes, so a zero in either
                    // abandons the form instead of drawing.
                    if (pCoalFaceInfo.FaceHeight == 0 || pCoalFaceInfo.FaceWidth == 0)
                    {
                        string msg = "数据不足，无法进行钻孔草图的绘制";

                        // The mode test is the reverse of the static methods: server mode shows
                        // the message, any other mode logs it.
                        if (EventLoggerFactory.GetLoggerFactory().AppRunModel == EnumAppRunModel.Server)
                        {
                            MessageBox.Show(msg, System.Windows.Forms.Application.ProductName);
                        }
                        else
                        {
                            EventLoggerFactory.GetLoggerFactory().FirstEventLogger.LogEvent(msg);
                        }
                        
                        // The form was created but is not shown in this case.
                        return;
                    }

                    //绘制回采工作面钻孔草图
                    pfrmBoreSketch.DrawCoalFaceBoreSketch(pCoalFaceInfo);
                }
                //绘制掘进工作面
                else if (pWorkFaceBaseInfo.WorkFaceType == EnumWorkFaceType.enumHeading
                        || pWorkFaceBaseInfo.WorkFaceType == EnumWorkFaceType.enumPicking)
                {
                    //获取掘进工作面信息
                    WFPDugFaceInfo pDugFaceInfo = new WFPDugFaceInfo(pWorkFaceBaseInfo.WorkFaceCode);

                    //取得工作面断面形状
                    enumCroshape pCroshape = pfrmBoreSketch.GetCroshapeBaseOnWorkFace(pDugFaceInfo, pTunFeatureLayer);

                    // Checked after GetCroshapeBaseOnWorkFace, which writes the width and height
                    // this test reads.
                    if (pDugFaceInfo.TunnHeight == 0 || pDugFaceInfo.TunnWidth == 0 || pCroshape == enumCroshape.Error)
                    {
                        string msg = "数据不足，无法进行钻孔草图的绘制";
                        if (EventLoggerFactory.GetLoggerFactory().AppRunModel == EnumAppRunModel.Server)
                        {
                            MessageBox.Show(msg, System.Windows.Forms.Application.ProductName);
                        }
                        else
                        {
                            EventLoggerFactory.GetLoggerFactory().FirstEventLogger.LogEvent(msg);
                        }
                        return;
                    }

                    //绘制掘进工作面钻孔布置草图(主视图)
                    pfrmBoreSketch.DrawDugFaceBoreSketch(pDugFaceInfo, pCroshape);

                    //绘制掘进工作面钻孔布置草图(俯视图)
                    pfrmBoreSketch.DrawBoreAngleSketch(pDugFaceInfo);
                }
                else
                {
                    // Other face types get no sketch and the form stays hidden.
                    return;
                }
                // Show with an owner is modeless: the call returns at once and the owner stays
                // usable while the sketch window is open.
                pfrmBoreSketch.Show(ParentForm);
            }
        }
        #endregion 给前台调用钻孔草图部分

        #region 钻孔草图的绘制方法部分

        /// <summary>
        /// 根据工作面的巷道断面形状，迎头尺寸计算系数
        /// </summary>
        /// <param name="pDugFaceInfo">掘进面信息</param>
        /// <param name="pTunFeatureLayer">巷道图层</param>
        /// <returns>巷道断面枚举</returns>
        private enumCroshape GetCroshapeBaseOnWorkFace(WFPDugFaceInfo pDugFaceInfo, IFeatureLayer pTunFeatureLayer)
        {

            // Looks up the designed tunnel feature by OBJECTID, copies its width and height into
            // pDugFaceInfo as a side effect, then maps CROSHAPE to the enum. Missing or empty size
            // fields become 0; an empty CROSHAPE defaults to Rectangle; a missing CROSHAPE field
            // or a missing feature gives Error.
            try
            {
                IQueryFilter pQueryFilter = new QueryFilterClass();

                pQueryFilter.WhereClause = "OBJECTID=" + pDugFaceInfo.DesignTunnID; ;
                IFeatureCursor pFeatCursor = pTunFeatureLayer.FeatureClass.Search(pQueryFilter, false);
                // Only the first feature is read; OBJECTID is unique within a feature class, so at
                // most one can match.
                IFeature pFeat = pFeatCursor.NextFeature();

                if (pFeat!=null)
                {
                    int intFieldIndex;
                    object objValue;

                    // FindField returns -1 for an absent field, which sets the width to 0 so the
                    // callers' zero check rejects the face.
                    intFieldIndex = pFeat.Fields.FindField("TUNNWITH");
                    objValue = null;
                    if (intFieldIndex != -1)
                    {
                        objValue = pFeat.get_Value(intFieldIndex);
                        // A null and a value with empty text both count as missing; DBNull's
                        // ToString is empty, so a null column lands in the else branch as well.
                        if (objValue != null && !string.IsNullOrEmpty(objValue.ToString()))
                            pDugFaceInfo.TunnWidth = Convert.ToSingle(objValue);
                        else
                            pDugFaceInfo.TunnWidth = 0;
                    }
                    else
                    {
                        pDugFaceInfo.TunnWidth = 0;
                    }

                    // Height is read the same way as width; a height of 0 likewise makes the
                    // callers refuse to draw.
                    intFieldIndex = pFeat.Fields.FindField("TUNNHIGH");
                    if (intFieldIndex != -1)
                    {
                        objValue = pFeat.get_Value(intFieldIndex);
                        if (objValue != null && !string.IsNullOrEmpty(objValue.ToString()))
                            pDugFaceInfo.TunnHeight = Convert.ToSingle(objValue);
                        else
                            pDugFaceInfo.TunnHeight = 0;
                    }
                    else
                    {
                        pDugFaceInfo.TunnHeight = 0;
                    }

                    intFieldIndex = pFeat.Fields.FindField("CROSHAPE");
                    if (intFieldIndex != -1)
                    {
                        objValue = pFeat.get_Value(intFieldIndex);

                        // Rectangle is the fallback when the field exists but holds no value; the
                        // stored integer is cast to the enum as it is, so a code the switch does
                        // not list falls to its default branch and only the crosshair and holes
                        // are drawn.
                        enumCroshape pCroshape = enumCroshape.Rectangle;
                        if (objValue != null && !string.IsNullOrEmpty(objValue.ToString()))
                            pCroshape = (enumCroshape)Convert.ToInt32(objValue);
                        return pCroshape;
                    }
                    else
                    {
                        // A layer without a CROSHAPE field yields Error even when width and height
                        // were read, which makes every caller refuse to draw.
                        return enumCroshape.Error;
                    }
                }
                else
                {
                    // No feature with that ObjectID also yields Error.
                    return enumCroshape.Error;
                }
            }
            catch (System.Exception )
            {
                // Any exception, such as a null layer or a failed search, is reported here and
                // turned into Error instead of propagating.
                string msg = "在生成预警结果报表的钻孔草图时没有取得所需要的图层";
                if (EventLoggerFactory.GetLoggerFactory().AppRunModel == EnumAppRunModel.Server)
                {
                    MessageBox.Show(msg, System.Windows.Forms.Application.ProductName);
                }
                else
                {
                    EventLoggerFactory.GetLoggerFactory().FirstEventLogger.LogEvent(msg);
                }
                return enumCroshape.Error;
            }

        }

        /// <summary>
        /// 绘制回采工作面钻孔布置图形
        /// </summary>
        private void DrawCoalFaceBoreSketch(WFPCoalFaceInfo pCoalFaceInfo)
        {
            // 600 x 250 bitmap, matching the 600-pixel width CreateBoreSketch gives picBoreSketch
            // for coal faces.
            Bitmap pSketchImg = new Bitmap(600, 250);
            Graphics pGraphic = Graphics.FromImage(pSketchImg);
            pGraphic.Clear(Color.White);
            Pen pPen = new Pen(Color.Black);

            //图形坐标系转换

            Matrix delta = new Matrix(1, 0, 0, -1, 0, 0);
            // Mirrors Y so that positive sketch Y points up; the later TranslateTransform(25,
            // -175) is prepended, so sketch point (x, y) lands on pixel (x + 25, 175 − y) and the
            // 450 x 100 face rectangle spans pixels 25–475 across and 75–175 down.
            pGraphic.Transform = delta;

            //计算草图中的尺寸（等比例缩放系数）
            float fSketchFaceHeight, fSketchFaceWidth, fSketchCoalHeight,fFaceDis;
            // Scale factors come straight from the face size: X scales by constCoalFaceWidth /
            // FaceWidth, Y by constCoalSketchWidth / FaceHeight.
            fSketchFaceHeight = (float)pCoalFaceInfo.FaceHeight;
            fSketchFaceWidth = (float)pCoalFaceInfo.FaceWidth;
            fSketchCoalHeight = constCoalSketchWidth / fSketchFaceWidth * fSketchFaceHeight;

            //设置坐标系位置
            pGraphic.TranslateTransform(25, -175);

            //绘制回采工作面轮廓矩形
            pGraphic.DrawRectangle(pPen, 0, 0, constCoalFaceWidth, constCoalSketchWidth);

            //查询钻孔数据，并绘制钻孔位置
            string strSql = "";
            pPen.Color = Color.Black;

            // Face-applied holes are read from the log regardless of group; otherwise only the
            // current group's BoreUseType=1 holes are read. Both queries return the columns the
            // reader indexes below: 2 BoreWZ3, 3 BoreWZ4, 4 BoreSpace, 5 MTunnDirection, 6
            // CoalBoreDirection.
            if (m_BoreUseType == EnumBoreUseType.enumFaceApplied)
            {
                strSql = "Select Distinct(BoreID),BoreNum,BoreWZ3,BoreWZ4,BoreSpace,MTunnDirection,CoalBoreDirection,BoreName From "
                         + ZipClassName.GetLayerFullName(EnumLayerName.enumBoreInfo) + " Where OperationLogID="
                         + m_LatestOperationLogID + " And FaceID=@FaceID And BoreUseType=0 Order by BoreNum";
            }
            else
            {
                strSql = "Select Distinct(BoreID),BoreNum,BoreWZ3,BoreWZ4 ,BoreSpace,MTunnDirection,CoalBoreDirection,BoreName From "
                         + ZipClassName.GetLayerFullName(EnumLayerName.enumBoreInfo) + " Where OperationLogID="
                         + m_LatestOperationLogID + " And FaceID=@FaceID And BoreUseType=1 And GroupNum=" +
                         m_GroupID + " Order by BoreNum";
            }

            // One connection per drawing call, disposed in the finally whether or not the read
            // succeeds.
            SqlConnection pConnnection = new SqlConnection(SystemConfig.MSRPBaseConfig.Instance.MSRPSdeDBConnString);

            try
            {
                pConnnection.Open();
                SqlCommand pCmd = new SqlCommand(strSql, pConnnection);
                // Only the face code is a parameter; the log and group IDs are integers already
                // written into the SQL text.
                pCmd.Parameters.AddWithValue("@FaceID", m_pWorkFaceBaseInfo.WorkFaceCode ?? "");
                SqlDataReader pReader = pCmd.ExecuteReader();

                System.Drawing.FontFamily fontfamily = new System.Drawing.FontFamily("宋体");
                Brush brText = pPen.Brush;

                // True until the first row is handled; the first row fixes both direction flags
                // and the starting X, and later rows step from it by BoreSpace.
                bool bDrawZFace = true;
                // Running distance in pixels from the end of the face the holes start from; each
                // later row adds its scaled BoreSpace.
                fFaceDis = 0;
                int intMTunnDirection = 0, intCoalBoreDirection = 0;//运输巷1，回风巷0;迎面向左是0，迎面向右是1；
                float fDisToPipe, fDisCoalTop, fBoreSpace;

                try
                {
                    while (pReader.Read())
                    {
                        // Null distances count as 0, so a hole with no values sits at the starting
                        // corner of the face.
                        fDisToPipe = pReader.IsDBNull(2) ? 0 : (float)pReader.GetDouble(2);
                        fDisCoalTop = pReader.IsDBNull(3) ? 0 : (float)pReader.GetDouble(3);
                        fBoreSpace = pReader.IsDBNull(4) ? 0 : (float)pReader.GetDouble(4);

                        float fSketchXCoor = 0, fSketchYCoor;

                        // Height above the face's base line, e.g. FaceHeight 5 and BoreWZ3 2 give
                        // 100 / 5 * 2 = 40 pixels.
                        fSketchYCoor = constCoalSketchWidth / fSketchFaceHeight * fDisToPipe;

                        //分别绘制已经打了的钻孔数量，注意绘制方向的变化；
                        if (bDrawZFace)
                        {
                            //读取附加信息中有没有表明变化的参数
                            intMTunnDirection = pReader.IsDBNull(5) ? 0 : pReader.GetInt32(5);
                            // The direction flags are read from the first row only and reused for
                            // every later row.
                            intCoalBoreDirection = pReader.IsDBNull(6) ? 0 : pReader.GetInt32(6);
                            // With MTunnDirection 0 and CoalBoreDirection 0 the first hole is
                            // measured from the left end; otherwise it is mirrored from the right
                            // end, while fFaceDis keeps the unmirrored distance either way.
                            if (intMTunnDirection == 0)//运输巷建在左边（这个是按实际比例尺绘制的画板上的距离，而不是实际距离，下面的计算一样）
                            {
                                PointF pStartPoint = new PointF(0, -25);
                                PointF pEndPoint = new PointF(constCoalFaceWidth, -25);

                                //左边的面，以及左边的文子
                                if (intCoalBoreDirection == 0)//迎面的钻孔是从左边施工的
                                {
                                    // E.g. FaceWidth 150 and BoreWZ4 10 give 450 / 150 * 10 = 30
                                    // pixels from the left end.
                                    fSketchXCoor = constCoalFaceWidth / fSketchFaceWidth * fDisCoalTop;
                                    fFaceDis = fSketchXCoor;
                                }
                                else
                                {
                                    // The same distance mirrored from the right end: 450 − 30 =
                                    // 420 for the values above, while fFaceDis stays 30.
                                    fSketchXCoor = constCoalFaceWidth - constCoalFaceWidth / fSketchFaceWidth * fDisCoalTop;
                                    fFaceDis = constCoalFaceWidth / fSketchFaceWidth * fDisCoalTop;
                                }

                                //将左边绘制“运输巷”，右边绘制“回风巷”的文子；
                                GraphicsPath strMTunnPath = new GraphicsPath();
                                // Labels are built at y = −25 in path space and the path is
                                // flipped, so after the graphics flip the glyphs read upright
                                // instead of mirrored. The haulage-lane label goes at the start
                                // point, the return-air-lane label at the end point.
                                strMTunnPath.AddString("运巷", fontfamily, Convert.ToInt32(System.Drawing.FontStyle.Regular), 15, pStartPoint, new StringFormat());
                                Matrix rotate = new Matrix(1, 0, 0, -1, 0, 0);
                                strMTunnPath.Transform(rotate);
                                pGraphic.DrawPath(pPen, strMTunnPath);

                                strMTunnPath = new GraphicsPath();
                                strMTunnPath.AddString("回风巷", fontfamily, Convert.ToInt32(System.Drawing.FontStyle.Regular), 15, pEndPoint, new StringFormat());
                                rotate = new Matrix(1, 0, 0, -1, 0, 0);
                                strMTunnPath.Transform(rotate);
                                pGraphic.DrawPath(pPen, strMTunnPath);

                                // Cleared after the labels so they are drawn once per sketch.
                                bDrawZFace = false;
                            }
                            else//运输巷建在右边
                            {
                                // With MTunnDirection not 0 the start and end label points swap,
                                // and the choice of end for the first hole is the reverse of the
                                // case above.
                                PointF pStartPoint = new PointF(constCoalFaceWidth, -25);
                                PointF pEndPoint = new PointF(0, -25);

                                //左边的面，以及左边的文子
                                if (intCoalBoreDirection == 0)//迎面的钻孔是从左边施工的
                                {
                                    fSketchXCoor = constCoalFaceWidth - constCoalFaceWidth / fSketchFaceWidth * fDisCoalTop;
                                    fFaceDis = constCoalFaceWidth / fSketchFaceWidth * fDisCoalTop;
                                }
                                else
                                {
                                    fSketchXCoor = constCoalFaceWidth / fSketchFaceWidth * fDisCoalTop;
                                    fFaceDis = fSketchXCoor;
                                }

                                //将左边绘制“运输巷”，右边绘制“回风巷”的文子；
                                GraphicsPath strMTunnPath = new GraphicsPath();
                                strMTunnPath.AddString("运巷", fontfamily, Convert.ToInt32(System.Drawing.FontStyle.Regular), 15, pStartPoint, new StringFormat());
                                Matrix rotate = new Matrix(1, 0, 0, -1, 0, 0);
                                strMTunnPath.Transform(rotate);
                                pGraphic.DrawPath(pPen, strMTunnPath);

                                strMTunnPath = new GraphicsPath();
                                strMTunnPath.AddString("回风巷", fontfamily, Convert.ToInt32(System.Drawing.FontStyle.Regular), 15, pEndPoint, new StringFormat());
                                rotate = new Matrix(1, 0, 0, -1, 0, 0);
                                strMTunnPath.Transform(rotate);
                                pGraphic.DrawPath(pPen, strMTunnPath);

                                bDrawZFace = false;
                            }
                        }
                        else
                        {
                            //读取附加信息中有没有表明变化的参数
                            if (intMTunnDirection == 0)//运输巷建在左边
                            {

                                if (intCoalBoreDirection == 0)//迎面的钻孔是从左边施工的
                                {
                                    // Later holes: the previous running distance plus this row's
                                    // scaled spacing, e.g. 30 + 3 * 5 = 45 pixels for BoreSpace 5,
                                    // so the hole lands 45 pixels from the left end.
                                    fSketchXCoor = fFaceDis + constCoalFaceWidth / fSketchFaceWidth * fBoreSpace;
                                    fFaceDis = fFaceDis + constCoalFaceWidth / fSketchFaceWidth * fBoreSpace;
                                }
                                else
                                {
                                    // Mirrored case: the same running total measured from the
                                    // right end, 450 − 45 = 405.
                                    fSketchXCoor = constCoalFaceWidth - (fFaceDis + constCoalFaceWidth / fSketchFaceWidth * fBoreSpace);
                                    fFaceDis = fFaceDis + constCoalFaceWidth / fSketchFaceWidth * fBoreSpace;
                                }
                            }
                            else//运输巷建在右边
                            {
                                //读取附加信息中有没有表明变化的参数
                                if (intCoalBoreDirection == 0)//迎面的钻孔是从左边施工的
                                {
                                    // With MTunnDirection not 0 and CoalBoreDirection 0 the
                                    // running total is measured from the right end, so the
                                    // sequence runs leftward.
                                    fSketchXCoor = constCoalFaceWidth - (fFaceDis + constCoalFaceWidth / fSketchFaceWidth * fBoreSpace);
                                    fFaceDis = fFaceDis + constCoalFaceWidth / fSketchFaceWidth * fBoreSpace;
                                }
                                else
                                {
                                    // With both flags set to 1 the running total is measured from
                                    // the left end, as in the first branch.
                                    fSketchXCoor = fFaceDis + constCoalFaceWidth / fSketchFaceWidth * fBoreSpace;
                                    fFaceDis = fFaceDis + constCoalFaceWidth / fSketchFaceWidth * fBoreSpace;
                                }
                            }

                        }

                        //绘制钻孔位置
                        pGraphic.DrawEllipse(pPen, fSketchXCoor, fSketchYCoor, 4, 4);
                        
                        //钻孔数值标签
                        string strBoreLabel = pReader["BoreName"].ToString();
                        // The label is built at the hole's negated Y and flipped back, so it reads
                        // upright and sits at the hole's position.
                        GraphicsPath dMeslinePath = new GraphicsPath();
                        fSketchYCoor = -1.0F * fSketchYCoor;
                        PointF pBoreLabelPoint = new System.Drawing.PointF(fSketchXCoor, fSketchYCoor);
                        dMeslinePath.AddString(strBoreLabel, fontfamily, Convert.ToInt32(System.Drawing.FontStyle.Regular), 9, pBoreLabelPoint, new StringFormat());
                        Matrix mtNew = new Matrix(1, 0, 0, -1, 0, 0);
                        dMeslinePath.Transform(mtNew);
                        pGraphic.DrawPath(pPen, dMeslinePath);
                    }
                }
                catch (Exception ex)
                {
                    // A failed read, such as a column value that is not a double, is logged and
                    // ends the loop; holes drawn before it remain in the image.
                    EventLoggerFactory.GetLoggerFactory().FirstEventLogger.LogEvent(ex);
                }
            }
            finally
            {
                if (pConnnection != null)
                    pConnnection.Dispose();
            }


            // Stored once the query completes, even when no row was read, so an empty hole set
            // gives the outline and labels alone.
            picBoreSketch.Image = pSketchImg;
        }

        /// <summary>
        /// 绘制迎头的钻孔布置图（迎向视图）
        /// </summary>
        /// <param name="pDugFaceInfo">掘进面信息</param>
        /// <param name="pEnumCroshape">巷道断面枚举</param>
        private void DrawDugFaceBoreSketch(WFPDugFaceInfo pDugFaceInfo, enumCroshape pEnumCroshape)
        {
            // 250 x 250 bitmap; with the translation prepended to the flip, sketch point (x, y)
            // maps to pixel (x + 25, 225 − y), so the 200-wide section spans pixels 25–225.
            Bitmap pSketchImg = new Bitmap(250, 250);
            Graphics pGraphic = Graphics.FromImage(pSketchImg);
            pGraphic.Clear(Color.White);
            Pen pPen = new Pen(Color.Black);

            //图形坐标系转换
            Matrix delta = new Matrix(1, 0, 0, -1, 0, 0);
            pGraphic.Transform = delta;

            //计算草图中巷道断面尺寸（等比例缩放系数）
            float fWidthRate;

            // Scaled section height: the tunnel is drawn 200 pixels wide and its height keeps the
            // tunnel's proportions, e.g. width 4 and height 3 give 150. A zero width gives height
            // 0 instead of a division by zero.
            if (pDugFaceInfo.TunnWidth == 0)
            {
                fWidthRate = 0;
            }
            else
            {
                fWidthRate = constSketchWidth / pDugFaceInfo.TunnWidth * pDugFaceInfo.TunnHeight;
            }

            //设置坐标系位置
            pGraphic.TranslateTransform(25, -225);

            //绘制巷道轮廓
            switch (pEnumCroshape)
            {
                    
                //梯形断面
                case enumCroshape.Trapeziform:
                    // Trapezoid with the full width at the floor; each top corner is inset by the
                    // height divided by 3.732, e.g. 150 / 3.732 ≈ 40.2, so the roof runs from
                    // about 40.2 to 159.8.
                    PointF[] pPoints = new PointF[4];
                    PointF pStart;
                    pStart = new PointF(0, 0);
                    pPoints[0] = pStart;
                    pStart = new PointF(constSketchWidth, 0);
                    pPoints[1] = pStart;
                    pStart = new PointF(constSketchWidth - fWidthRate / 3.732F, fWidthRate);
                    pPoints[2] = pStart;
                    pStart = new PointF(fWidthRate / 3.732F, fWidthRate);
                    pPoints[3] = pStart;
                    pGraphic.DrawPolygon(pPen, pPoints);
                    break;

                //圆形断面
                case enumCroshape.Circular:
                    // Ellipse filling the 200-wide bounding box of the scaled section.
                    pGraphic.DrawEllipse(pPen, 0, 0, constSketchWidth, fWidthRate);
                    break;

                //斜矩形断面
                case enumCroshape.SkewTrapeziform:
                //矩形断面
                case enumCroshape.Rectangle:
                    // The skewed-trapezoid case shares the plain rectangle outline.
                    pGraphic.DrawRectangle(pPen, 0, 0, constSketchWidth, fWidthRate);
                    break;

                //准圆拱断面
                case enumCroshape.CircinalArched:
                //三心拱断面
                case enumCroshape.ThreeArched:
                    // Arched shapes: an ellipse over the whole section, then a rectangle up to
                    // fWidthRate − 100 whose interior is painted white, erasing the ellipse inside
                    // it and leaving the walls with the part of the ellipse above them as the
                    // roof; height 150 gives walls 50 high.
                    float fRectHigh = fWidthRate - constCoalSketchWidth;
                    Pen pWhitePen = new Pen(Color.White);
                    Brush WhiteBrush = pWhitePen.Brush;
                    pGraphic.DrawEllipse(pPen, 0, 0, constSketchWidth, fWidthRate);
                    pGraphic.DrawRectangle(pPen, 0, 0, constSketchWidth, fRectHigh);
                    pGraphic.FillRectangle(WhiteBrush, 0.5F, 0, 199.5F, fRectHigh);
                    pPen.Color = Color.White;
                    break;
                default:
                    break;
            }


            //绘制十字辅助线
            pPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            pPen.Color = Color.Black;
            // Vertical dashed line at x = 100, the section's centre from which hole offsets are
            // measured; both lines run far past the bitmap and are clipped.
            pGraphic.DrawLine(pPen, constCoalSketchWidth, 400, constCoalSketchWidth, -400);
            // Horizontal dashed line at half the scaled height.
            pGraphic.DrawLine(pPen, -400, fWidthRate / 2, 400, fWidthRate / 2);
            pPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;



            //查询钻孔数据，并绘制钻孔位置
            string strSql = "";
            pPen.Color = Color.Black;

            // Columns read by index below: 2 BoreWZ1, placed as horizontal offset from the centre
            // line, and 3 BoreWZ3, placed as height above the floor.
            if (m_BoreUseType == EnumBoreUseType.enumFaceApplied)
            {
                strSql = "Select Distinct(BoreID),BoreNum,BoreWZ1,BoreWZ3,BoreName From "
                         + ZipClassName.GetLayerFullName(EnumLayerName.enumBoreInfo) + " Where OperationLogID="
                         + m_LatestOperationLogID + " And FaceID=@FaceID And BoreUseType=0 Order by BoreNum";
            }
            else
            {
                strSql = "Select Distinct(BoreID),BoreNum,BoreWZ1,BoreWZ3,BoreName From "
                         + ZipClassName.GetLayerFullName(EnumLayerName.enumBoreInfo) + " Where OperationLogID="
                         + m_LatestOperationLogID + " And FaceID=@FaceID And BoreUseType=1 And GroupNum=" +
                         m_GroupID + " Order by BoreNum";
            }

            SqlConnection pConnnection = new SqlConnection(SystemConfig.MSRPBaseConfig.Instance.MSRPSdeDBConnString);

            try
            {

                pConnnection.Open();
                SqlCommand pCmd = new SqlCommand(strSql, pConnnection);
                pCmd.Parameters.AddWithValue("@FaceID", m_pWorkFaceBaseInfo.WorkFaceCode ?? "");
                SqlDataReader pReader = pCmd.ExecuteReader();

                System.Drawing.FontFamily fontfamily = new System.Drawing.FontFamily("宋体");
                Brush brText = pPen.Brush;
                // BoreWZ1 of the previous hole, used to label the horizontal spacing between
                // consecutive holes in BoreNum order.
                float fPingMDistance = 0;

                // True until the first hole has been drawn; the first hole gets the height
                // dimension, the rest get spacing labels.
                bool bDrawZFace = true;

                try
                {
                    while (pReader.Read())
                    {
                        // Read without null checks: a null column throws, the catch logs it and
                        // the remaining holes are skipped.
                        float fXlen = (float)pReader.GetDouble(2);
                        float fYlen = (float)pReader.GetDouble(3);

                        // E.g. width 4, BoreWZ1 −1 and BoreWZ3 2 give x = 50 * −1 + 100 = 50 and y
                        // = 50 * 2 = 100; the 4-pixel circle is shifted 2 left to centre on x.
                        float fSketchXCoor = constSketchWidth / pDugFaceInfo.TunnWidth * fXlen + constCoalSketchWidth;
                        float fSketchYCoor = constSketchWidth / pDugFaceInfo.TunnWidth * fYlen;
                        pGraphic.DrawEllipse(pPen, fSketchXCoor - 2, fSketchYCoor, 4, 4);

                        //钻孔数值标签
                        string strBoreLabel = pReader["BoreName"].ToString();
                        GraphicsPath dMeslinePath = new GraphicsPath();
                        fSketchYCoor = -1.0F * fSketchYCoor;
                        PointF pBoreLabelPoint = new System.Drawing.PointF(fSketchXCoor, fSketchYCoor);
                        // The negated Y plus the path flip keeps the text upright at the hole
                        // after the graphics flip.
                        dMeslinePath.AddString(strBoreLabel, fontfamily, Convert.ToInt32(System.Drawing.FontStyle.Regular), 10, pBoreLabelPoint, new StringFormat());
                        Matrix mtNew = new Matrix(1, 0, 0, -1, 0, 0);
                        dMeslinePath.Transform(mtNew);
                        pGraphic.DrawPath(pPen, dMeslinePath);


                        //绘制平面距离尺寸，从第二个钻孔开始绘制；
                        if (bDrawZFace == false)
                        {
                            GraphicsPath dLabelMyPath = new GraphicsPath();
                            // The spacing label sits midway between this hole and the previous one
                            // in real units, converted with the same scale, 2 pixels left and 15
                            // above the hole once flipped. E.g. previous −1 and current 0.5 give
                            // the text 1.5 at x = −0.25 * 50 + 100 − 2 = 85.5.
                            PointF pLablePosition = new PointF(((fXlen - fPingMDistance) / 2 + fPingMDistance) * constSketchWidth / pDugFaceInfo.TunnWidth
                                + constCoalSketchWidth - 2, fSketchYCoor - 15);
                            dLabelMyPath.AddString(Convert.ToString(fXlen - fPingMDistance), fontfamily, Convert.ToInt32(System.Drawing.FontStyle.Regular),
                                10, pLablePosition, new StringFormat());
                            dLabelMyPath.Transform(mtNew);
                            pGraphic.DrawPath(pPen, dLabelMyPath);
                            // Updated after drawing so the next hole measures from this one.
                            fPingMDistance = fXlen;

                        }
                        else
                        {
                            // First hole: its BoreWZ3 value is written beside the section's right
                            // edge at half the hole's height, with two short ticks at the hole's
                            // height and at the floor marking the dimension.
                            bDrawZFace = false;
                            fPingMDistance = fXlen;

                            GraphicsPath dHeightMyPath = new GraphicsPath();
                            PointF pHeighLablePosition = new PointF(constSketchWidth, fSketchYCoor / 2);
                            dHeightMyPath.AddString(System.Convert.ToString(fYlen), fontfamily, Convert.ToInt32(System.Drawing.FontStyle.Regular),
                                 10, pHeighLablePosition, new StringFormat());
                            dHeightMyPath.Transform(mtNew);
                            pGraphic.DrawPath(pPen, dHeightMyPath);

                            // fSketchYCoor was negated for the label, so multiplying by −1
                            // restores the hole's sketch height.
                            pGraphic.DrawLine(pPen, constSketchWidth + 2, -1 * fSketchYCoor, constSketchWidth + 20, -1 * fSketchYCoor);
                            pGraphic.DrawLine(pPen, constSketchWidth + 2, 0, constSketchWidth + 20, 0);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failing row is logged and ends the loop; earlier holes stay drawn.
                    EventLoggerFactory.GetLoggerFactory().FirstEventLogger.LogEvent(ex);
                }
            }
            finally
            {
                if (pConnnection != null)
                    pConnnection.Dispose();
            }


            // Assigned only after the holes are drawn, replacing any image the PictureBox held.
            picBoreSketch.Image = pSketchImg;
        }

        /// <summary>
        /// 绘制迎头钻孔角度侧视图
        /// </summary>
        /// <param name="pDugFaceInfo">掘进面信息</param>
        private void DrawBoreAngleSketch(WFPDugFaceInfo pDugFaceInfo)
        {
            // Builds the angled top view in a 500 x 250 bitmap. The 300 x 70 band is the tunnel's
            // width carried 15 m ahead of the face at X 0, and the holes run into it toward positive
            // X; the back-sight point lies behind the face, at negative X.
            Bitmap pSketchImg = new Bitmap(500, 250);
            Graphics pGraphic = Graphics.FromImage(pSketchImg);
            pGraphic.Clear(Color.White);
            Pen pPen = new Pen(Color.Black);

            //图形坐标系转换
            Matrix delta = new Matrix(1, 0, 0, -1, 0, 0);
            pGraphic.Transform = delta;

            //计算草图中巷道断面尺寸（等比例缩放系数）
            float fWidthRate;
            // The band height is fixed at 70 pixels whatever the tunnel width; lateral values are
            // scaled into it by 70 / TunnWidth below.
            fWidthRate = constAngleSketchWidth;

            //设置坐标系位置
            pGraphic.TranslateTransform(170, -160);

            //绘制巷道轮廓
            float fBoreSketchDepth = 300;
            // With the translation prepended to the flip, sketch point (x, y) maps to pixel (x +
            // 170, 160 − y), so the 300-long band spans pixels 170–470 across and 90–160 down.
            pGraphic.DrawRectangle(pPen, 0, 0, fBoreSketchDepth, fWidthRate);
            pPen.Color = Color.White;
            // Overdraws the band's far edge in white so the band is open at that end.
            pGraphic.DrawLine(pPen, fBoreSketchDepth, 0, fBoreSketchDepth, fWidthRate);//必须变色
            pPen.Color = Color.Black;

            // The PictureBox now holds this Bitmap; later drawing through pGraphic changes the
            // same object, which is the image that is returned and displayed.
            picAngle.Image = pSketchImg;//下面的内容在picAngle上面绘制；
            //绘制辅助线
            pPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            // Dashed centre line at y = 35, extended to the left of x = 0 where negative X values
            // land.
            pGraphic.DrawLine(pPen, -200, fWidthRate / 2, 400, fWidthRate / 2);
            pPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;



            //查询钻孔数据，并绘制钻孔位置
            string strSql = "";
            pPen.Color = Color.Black;

            // Columns read by index below: 2 BoreWZ1, 4 BoreJJ, 5 BoreJJDirection, 6 BoreDepth, 7
            // ViewPoint.
            if (m_BoreUseType == EnumBoreUseType.enumFaceApplied)
            {
                strSql = "Select Distinct(BoreID),BoreNum,BoreWZ1,BoreWZ3,BoreJJ,BoreJJDirection,BoreDepth,ViewPoint,BoreName From "
                         + ZipClassName.GetLayerFullName(EnumLayerName.enumBoreInfo) + " Where OperationLogID="
                         + m_LatestOperationLogID + " And FaceID=@FaceID And BoreUseType=0 Order by BoreNum";
            }
            else
            {
                strSql = "Select Distinct(BoreID),BoreNum,BoreWZ1,BoreWZ3,BoreJJ,BoreJJDirection,BoreDepth,ViewPoint,BoreName From "
                         + ZipClassName.GetLayerFullName(EnumLayerName.enumBoreInfo) + " Where OperationLogID="
                         + m_LatestOperationLogID + " And FaceID=@FaceID And BoreUseType=1 And GroupNum=" +
                         m_GroupID + " Order by BoreNum";
            }

            SqlConnection pConnnection = new SqlConnection(SystemConfig.MSRPBaseConfig.Instance.MSRPSdeDBConnString);

            try
            {
                pConnnection.Open();
                SqlCommand pCmd = new SqlCommand(strSql, pConnnection);
                pCmd.Parameters.AddWithValue("@FaceID", m_pWorkFaceBaseInfo.WorkFaceCode ?? "");
                SqlDataReader pReader = pCmd.ExecuteReader();

                System.Drawing.FontFamily fontfamily = new System.Drawing.FontFamily("宋体");
                Brush brText = pPen.Brush;
                // Stays null until the first row has drawn the distance label and dashed measuring
                // line, so those appear only once.
                GraphicsPath pDistanceLine = null;
                try
                {
                    while (pReader.Read())
                    {

                        float fJJangleXZ, fDistanceYZ;
                        int intJJDire;

                        // No null checks: a null in any of these columns throws, is logged by the
                        // catch and ends the loop.
                        fJJangleXZ = (float)pReader.GetDouble(4);
                        intJJDire = pReader.GetInt32(5);
                        fDistanceYZ = (float)pReader.GetDouble(2);

                        float fBoreLeft = (float)pReader.GetDouble(6);
                        float fBoreLen = (float)pReader.GetDouble(7);

                        //计算钻孔深度对应的草图中长度
                        float fSketchXCoor = -1.0F * fBoreSketchDepth / 15.0F * fBoreLen;

                        //计算钻孔所在草图的Y位置对应的长度；草图是70，坐标是35；所以要作altering
                        float fSketchYCoor = -constAngleSketchWidth / pDugFaceInfo.TunnWidth * fDistanceYZ + 35;
                        // Every hole line starts at x = 0; 15 units span the 300-pixel band, i.e.
                        // 20 pixels per unit, and ViewPoint values are placed to the left at −20
                        // pixels per unit, e.g. 5 gives −100.
                        float fEndXCoor = 0;

                        //计算钻孔俯视角度对应的终点坐标
                        double dCoalBoreJJ = fJJangleXZ / 180 * Math.PI;
                        // End point from BoreDepth and BoreJJ in degrees: the along-tunnel part
                        // uses 20 pixels per unit and the lateral part stays in real units for the
                        // scaling below. E.g. depth 10 at 10° gives x ≈ 10 * 0.985 * 20 ≈ 197 and
                        // a lateral value of about 1.74.
                        float fEndSketchXCoor = (float)(fBoreLeft * Math.Cos(dCoalBoreJJ)) * fBoreSketchDepth / 15.0F;
                        float fEndSketchYCoor = (float)(fBoreLeft * Math.Sin(dCoalBoreJJ));

                        if (intJJDire == 1)//迎面向右
                        {
                            // Direction 1 mirrors the lateral offset to the other side of the
                            // centre line.
                            fEndSketchYCoor = -1.0F * fEndSketchYCoor;
                        }
                        // E.g. TunnWidth 4 and lateral 1.74 give 17.5 * 1.74 + 35 ≈ 65.4. The
                        // start point uses the opposite sign for BoreWZ1 (−17.5 * BoreWZ1 + 35),
                        // so a positive offset starts below the centre line.
                        fEndSketchYCoor = constAngleSketchWidth / pDugFaceInfo.TunnWidth * fEndSketchYCoor + 35;


                        //绘制钻孔起点
                        pGraphic.DrawEllipse(pPen, 0, fSketchYCoor, 2, 2);


                        //绘制钻孔线
                        pGraphic.DrawLine(pPen, fEndXCoor, fSketchYCoor, fEndSketchXCoor, fEndSketchYCoor);

                        //钻孔数值标签
                        string strBoreLabel = pReader["BoreName"].ToString();
                        // The label is drawn at the start point, using the same negate-and-flip as
                        // the other sketches.
                        GraphicsPath dMeslinePath = new GraphicsPath();
                        fSketchYCoor = -1.0F * fSketchYCoor;
                        PointF pBoreLabelPoint = new System.Drawing.PointF(fEndXCoor, fSketchYCoor);
                        dMeslinePath.AddString(strBoreLabel, fontfamily, Convert.ToInt32(System.Drawing.FontStyle.Regular), 10, pBoreLabelPoint, new StringFormat());
                        Matrix mtNew = new Matrix(1, 0, 0, -1, 0, 0);
                        dMeslinePath.Transform(mtNew);
                        pGraphic.DrawPath(pPen, dMeslinePath);

                        //测量线
                        if (pDistanceLine == null)
                        {
                            // First hole only: the ViewPoint distance with a metre suffix is
                            // written at the ViewPoint X, 17.5 above the band's base line once the
                            // path is flipped.
                            pDistanceLine = new GraphicsPath();
                            PointF pLablePosition = new PointF(fSketchXCoor, -1.0F * fWidthRate / 4);
                            pDistanceLine.AddString(fBoreLen + "米", fontfamily, Convert.ToInt32(System.Drawing.FontStyle.Regular),
                                12, pLablePosition, new StringFormat());
                            pDistanceLine.Transform(mtNew);
                            pGraphic.DrawPath(pPen, pDistanceLine);

                            //绘制测量度量线
                            pPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                            // Dashed line from the ViewPoint on the centre line to the first
                            // hole's start; −fSketchYCoor restores the start height negated for
                            // its label.
                            pGraphic.DrawLine(pPen, fSketchXCoor, fWidthRate / 2, 0, -1.0F * fSketchYCoor);
                            pPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                        }
                    }
                }
                catch (Exception ex)
                {
                    EventLoggerFactory.GetLoggerFactory().FirstEventLogger.LogEvent(ex);
                }
            }
            finally
            {
                if (pConnnection != null)
                    pConnnection.Dispose();
            }
        }
        #endregion 钻孔草图的绘制方法部分

        #region 钻孔评估结果及记录部分

        /// <summary>
        /// Loads the saved measures text for the current log, face, hole-use type and group, and
        /// records whether a row exists so saving knows to insert or update. Only enumBored groups
        /// have editable measures; any other type clears and disables the text box and Save.
        /// </summary>
        private void ReadMeasuresFromSqlDB()
        {
            // Existence probe; ExecuteScalar yields the first column of the first row, or null
            // when there are no rows.
            string strRecordSql = "Select * from " + ZipClassName.GetLayerFullName(EnumLayerName.enumBoreMeasure)
                    + " Where OperationLogID=" + m_LatestOperationLogID + " And FaceID=@FaceID"
                    + " And BoreUseType=" + Convert.ToInt32(m_BoreUseType) + " And GroupID=" + m_GroupID;

            string strSql = "Select Measures From " + ZipClassName.GetLayerFullName(EnumLayerName.enumBoreMeasure)
                    + " Where OperationLogID=" + m_LatestOperationLogID + " And FaceID=@FaceID"
                    + "  And GroupID=" + m_GroupID + " And BoreUseType=" + Convert.ToInt32(m_BoreUseType);

            if (m_BoreUseType == EnumBoreUseType.enumBored)
            {
                // Both statements run on one connection, disposed in the finally.
                SqlConnection pConnnection = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString);
                try
                {
                    pConnnection.Open();
                    SqlCommand pCmd = new SqlCommand(strRecordSql, pConnnection);
                    pCmd.Parameters.AddWithValue("@FaceID", m_pWorkFaceBaseInfo.WorkFaceCode ?? "");

                    // ExecuteScalar closes its own reader, which lets the next command run on the
                    // same connection.
                    if (pCmd.ExecuteScalar() != null)
                    {
                        m_IsRecordExist = true;
                    }
                    else
                    {
                        m_IsRecordExist = false;
                    }

                    pCmd = new SqlCommand(strSql, pConnnection);
                    pCmd.Parameters.AddWithValue("@FaceID", m_pWorkFaceBaseInfo.WorkFaceCode ?? "");
                    SqlDataReader pReader = pCmd.ExecuteReader();
                    if (pReader.Read())
                    {
                        // A null Measures column shows as empty text; assigning Text also raises
                        // TextChanged, whose handler enables Save.
                        richTxtboxMeasure.Text = pReader.IsDBNull(0) ? "" : pReader[0].ToString();
                        richTxtboxMeasure.Enabled = true;
                        btnSave.Enabled = true;
                    }
                    else
                    {
                        // No stored measures yet: the box starts empty but stays editable so a
                        // first row can be inserted.
                        richTxtboxMeasure.Text = "";
                        richTxtboxMeasure.Enabled = true;
                        btnSave.Enabled = true;
                    }
                }
                finally
                {
                    if (pConnnection != null)
                        pConnnection.Dispose();
                }
            }
            else
            {
                // For face-applied holes nothing is queried and m_IsRecordExist keeps its default
                // false.
                richTxtboxMeasure.Text = "";
                richTxtboxMeasure.Enabled = false;
                btnSave.Enabled = false;
            }
        }

        /// <summary>
        /// 获取最新的运行ID
        /// </summary>
        /// <returns>最新的操作ID</returns>
        private int GetLatestOperationLogID()
        {
            // Tunnelling faces take the highest DugLogID of the face, all other types the highest
            // CoalLogID; 0 comes back when the face has no log rows, because MAX over no rows
            // yields a single NULL row.
            string strSql = "";
            if (m_pWorkFaceBaseInfo.WorkFaceType == EnumWorkFaceType.enumHeading
                || m_pWorkFaceBaseInfo.WorkFaceType == EnumWorkFaceType.enumPicking)
            {
                strSql = "Select Max(DugLogID) From " + ZipClassName.GetLayerFullName(EnumLayerName.enumDugLog)
                                         + " Where DugFaceID=@FaceID";
            }
            else
            {
                strSql = "Select Max(CoalLogID) From " + ZipClassName.GetLayerFullName(EnumLayerName.enumCoalLog)
                                         + " Where CoalFaceID=@FaceID";
            }


            // Disposing in the finally also covers the early returns inside the try.
            SqlConnection pConnnection = new SqlConnection(SystemConfig.MSRPBaseConfig.Instance.MSRPSdeDBConnString);

            try
            {
                pConnnection.Open();
                SqlCommand pCmd = new SqlCommand(strSql, pConnnection);
                pCmd.Parameters.AddWithValue("@FaceID", m_pWorkFaceBaseInfo.WorkFaceCode ?? "");
                SqlDataReader pReader = pCmd.ExecuteReader();

                if (pReader.Read())
                {
                    if (pReader.IsDBNull(0))
                    {
                        return 0;
                    }
                    return Convert.ToInt32(pReader[0]);
                }
                else
                {
                    return 0;
                }
            }
            finally
            {
                if (pConnnection != null)
                    pConnnection.Dispose();
            }
        }

        /// <summary>
        /// Decides which hole set to show and which group it belongs to, from the per-type hole
        /// counts of the face's latest log. With IsNewGroup true it reports construction as the
        /// type and the number after the highest construction group.
        /// </summary>
        private int GetGroupID(out EnumBoreUseType BoreUseType, bool IsNewGroup)
        {
            string strSql1 = "";
            string strSql2 = "";
            if (m_pWorkFaceBaseInfo.WorkFaceType == EnumWorkFaceType.enumCoalFace)
            {
                // Returns one row per BoreUseType with its hole count; the branches below act on
                // the first and second rows in the order they are read.
                strSql1 = "Select BoreUseType, count(BoreID) as Count From " + ZipClassName.GetLayerFullName(EnumLayerName.enumBoreInfo)
                    + " Where OperationLogID=(Select Max(CoalLogID) From " + ZipClassName.GetLayerFullName(EnumLayerName.enumCoalLog)
                    + " Where CoalFaceID=@FaceID) And FaceID=@FaceID Group By BoreUseType";
                // Highest GroupNum among BoreUseType=1 holes of the same latest log.
                strSql2 = "Select Max(GroupNum) as GroupNum From " + ZipClassName.GetLayerFullName(EnumLayerName.enumBoreInfo)
                    + " Where OperationLogID=(Select Max(CoalLogID) From " + ZipClassName.GetLayerFullName(EnumLayerName.enumCoalLog)
                    + " Where CoalFaceID=@FaceID) and BoreUseType=1 And FaceID=@FaceID";

            }
            else
            {
                // Every non-coal type uses the dug log table for the latest log; the group value
                // is read by index, so its column needs no alias.
                strSql1 = "Select BoreUseType, count(BoreID) as Count From " + ZipClassName.GetLayerFullName(EnumLayerName.enumBoreInfo)
                    + " Where OperationLogID=(Select Max(DugLogID) From " + ZipClassName.GetLayerFullName(EnumLayerName.enumDugLog)
                    + " Where DugFaceID=@FaceID) And FaceID=@FaceID Group By BoreUseType";
                strSql2 = "Select Max(GroupNum) From " + ZipClassName.GetLayerFullName(EnumLayerName.enumBoreInfo)
                    + " Where OperationLogID=(Select Max(DugLogID) From " + ZipClassName.GetLayerFullName(EnumLayerName.enumDugLog)
                    + " Where DugFaceID=@FaceID) and BoreUseType=1 And FaceID=@FaceID";

            }


            SqlConnection pConnnection = new SqlConnection(SystemConfig.MSRPBaseConfig.Instance.MSRPSdeDBConnString);

            try
            {
                pConnnection.Open();
                SqlCommand pCmd = new SqlCommand(strSql1, pConnnection);
                pCmd.Parameters.AddWithValue("@FaceID", m_pWorkFaceBaseInfo.WorkFaceCode ?? "");
                SqlDataReader pReader = pCmd.ExecuteReader();

                // No rows at all fall through to the default of face-applied, group 1.
                if (pReader.Read())
                {
                    // The column value is unboxed straight to the enum, so the stored value must
                    // have the enum's underlying type.
                    if ((EnumBoreUseType)pReader["BoreUseType"] == EnumBoreUseType.enumFaceApplied)
                    {
                        if (Convert.ToInt32(pReader["Count"]) == 0)
                        {
                            BoreUseType = EnumBoreUseType.enumFaceApplied;
                            return 1;
                        }

                        // A second row means holes of the other type exist alongside the
                        // face-applied ones.
                        if (pReader.Read())
                        {
                            if (Convert.ToInt32(pReader["Count"]) == 0)
                            {
                                BoreUseType = EnumBoreUseType.enumFaceApplied;
                                return 1;
                            }

                            // A separate connection is opened because pReader is still open on the
                            // first, and a SqlConnection allows one open reader at a time unless
                            // MARS is enabled.
                            SqlConnection pGroupConnection = new SqlConnection(SystemConfig.MSRPBaseConfig.Instance.MSRPSdeDBConnString);
                            try
                            {
                                pGroupConnection.Open();
                                SqlCommand pGroupCmd = new SqlCommand(strSql2, pGroupConnection);
                                pGroupCmd.Parameters.AddWithValue("@FaceID", m_pWorkFaceBaseInfo.WorkFaceCode ?? "");
                                SqlDataReader pGroupReader = pGroupCmd.ExecuteReader();

                                if (pGroupReader.Read())
                                {
                                    if (IsNewGroup)
                                    {
                                        BoreUseType = EnumBoreUseType.enumBored;
                                        // E.g. a highest GroupNum of 3 gives 4 for a new group and
                                        // 3 otherwise.
                                        return Convert.ToInt32(pGroupReader[0]) + 1;
                                    }
                                    BoreUseType = EnumBoreUseType.enumBored;
                                    return Convert.ToInt32(pGroupReader[0]);
                                }
                            }
                            finally
                            {
                                if (pGroupConnection != null)
                                    pGroupConnection.Dispose();
                            }
                        }
                        else
                        {
                            // Only face-applied holes exist: a new group starts construction group
                            // 1, otherwise the face-applied set is shown.
                            if (IsNewGroup)
                            {
                                BoreUseType = EnumBoreUseType.enumBored;
                                return 1;
                            }
                            BoreUseType = EnumBoreUseType.enumFaceApplied;
                            return 1;
                        }
                    }
                    else//施工钻孔
                    {
                        // When the first row is not the face-applied type, the highest GroupNum
                        // stored for bored holes is used, as above.
                        pReader.Close();
                        // The reader was closed first so the same command and connection can run
                        // the group query.
                        pCmd.CommandText = strSql2;
                        int intGroupNum = Convert.ToInt32(pCmd.ExecuteScalar());
                        if (IsNewGroup)
                        {
                            BoreUseType = EnumBoreUseType.enumBored;
                            return intGroupNum + 1;
                        }
                        BoreUseType = EnumBoreUseType.enumBored;
                        return intGroupNum;
                    }
                }
                // Reached when no rows came back, or when the group query returned no row.
                pConnnection.Close();
                BoreUseType = EnumBoreUseType.enumFaceApplied;
                return 1;
            }
            finally
            {
                if (pConnnection != null)
                    pConnnection.Dispose();
            }
        }

        #endregion 钻孔评估结果及记录部分

        #region 画板上的事件处理

        /// <summary>
        /// Writes the text box content for the current log, face, group and hole-use type: inserts
        /// when no row was found, updates the existing row otherwise. Only enumBored gets a
        /// statement; for other types nothing is written.
        /// </summary>
        private void btnSave_Click(object sender, System.EventArgs e)
        {
            string strSql = "";

            if (m_IsRecordExist == false)
            {
                if (m_BoreUseType == EnumBoreUseType.enumBored)
                {
                    strSql = "Insert into " + ZipClassName.GetLayerFullName(EnumLayerName.enumBoreMeasure)
                        + "(OperationLogID,FaceID,GroupID,Measures,BoreUseType) Values(" + m_LatestOperationLogID
                        + ",@FaceID"
                        + "," + m_GroupID + ",@Measures," + Convert.ToInt32(m_BoreUseType) + ")";
                }
            }
            else
            {
                if (m_BoreUseType == EnumBoreUseType.enumBored)
                {
                    strSql = "UpDate " + ZipClassName.GetLayerFullName(EnumLayerName.enumBoreMeasure)
                        + " Set  Measures=@Measures Where "
                        + "OperationLogID=" + m_LatestOperationLogID
                        + " And FaceID=@FaceID And GroupID=" + m_GroupID
                        + " And BoreUseType=" + Convert.ToInt32(m_BoreUseType);
                }
            }

            if (strSql != "")
            {
                SqlConnection pConnnection = new SqlConnection(SystemConfig.MSRPBaseConfig.Instance.MSRPSdeDBConnString);

                try
                {
                    pConnnection.Open();
                    SqlCommand pCmd = new SqlCommand(strSql, pConnnection);
                    pCmd.Parameters.AddWithValue("@FaceID", m_pWorkFaceBaseInfo.WorkFaceCode ?? "");
                    // Measures and face code are parameters, so quotes in the text need no
                    // escaping; the text is trimmed before saving.
                    pCmd.Parameters.AddWithValue("@Measures", richTxtboxMeasure.Text.Trim());
                    pCmd.ExecuteNonQuery();
                    // Later clicks on this form update the row just inserted.
                    m_IsRecordExist = true;
                }
                finally
                {
                    if (pConnnection != null)
                        pConnnection.Dispose();
                }
            }
            // Disabled even when nothing was written; the next edit re-enables it.
            btnSave.Enabled = false;
        }

        /// <summary>
        /// Close on a modeless form also disposes it.
        /// </summary>
        private void btnClose_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Any change, including the Text assignment in ReadMeasuresFromSqlDB, re-enables Save.
        /// </summary>
        private void richTxtboxMeasure_TextChanged(object sender, System.EventArgs e)
        {
            btnSave.Enabled = true;
        }

        #endregion 画板上的事件处理





    }
}
