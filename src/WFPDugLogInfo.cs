/*
 * Turns a dig log entry into geometry by laying its total dug length along the design tunnel of
 * the dig face it belongs to. GetDugedTunnelLine loads the dig face, finds how far along the
 * design line the face started, adds or subtracts the log's total length according to the face's
 * direction, and copies the design vertices between the two positions into a new polyline.
 * GetDugFaceCurPos takes the end of that line as the current face position, and GetNearDugLogInfo
 * finds the log with the highest ID for a face. Failures are logged and surface as null.
 */
using System;
using IXVOTEC.MSRP.MetadataLib;
using IXVOTEC.MSRP.ZipName;
using System.Data.SqlClient;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using IXVOTEC.MSRP.SystemConfig;
using IXVOTEC.MSRP.SubSystemManager;
namespace IXVOTEC.MSRP.WFPCommon
{
    /// <summary>
    /// 掘进日志类
    /// </summary>
    public class WFPDugLogInfo:DugLogBaseInfo
    {
       
        /// <summary>
        /// 掘进日志构造函数
        /// </summary>
        /// <param name="DugLogID">日志ID</param>
        public WFPDugLogInfo(int DugLogID)
            :base(DugLogID)
        { }

        /// <summary>
        /// 通过掘进日志对象获取与之关联的设计巷道和掘进已揭露巷道
        /// </summary>
        /// <param name="pDesignTunnLayer">设计巷道Funclayer</param>
        /// <returns></returns>
        public IPolyline GetDugedTunnelLine(IFeatureLayer pDesignTunnLayer)
        {
            try
            {
                WFPDugFaceInfo pWFPDugInfo = new WFPDugFaceInfo(m_DugFaceID);
                IFeature pDesignTunlFeature = pDesignTunnLayer.FeatureClass.GetFeature(pWFPDugInfo.DesignTunnID);
                // ShapeCopy gives a separate geometry, so the splits below add vertices to this
                // copy and not to the stored design feature.
                IPolyline pDesignTun = (IPolyline)pDesignTunlFeature.ShapeCopy;
                IPointCollection pDesignTunPoints = (IPointCollection)pDesignTun;

                IPoint pStartPoint = new PointClass();
                IPoint pOldDugFacePoint = pWFPDugInfo.StartPoint;
                IPoint pCurDugFacePoint = new PointClass();
                double dOldDugLogTotalLength = 0;

                int nSplitPartAfterDistance = 0;
                int nSplitPartAfterPart = 0;

                bool bIsHitAtGivenPart = false;
                // The face's start point is projected onto the design line and split there without
                // creating a new part; the last out value is then used as the vertex index of that
                // start, and the loop sums segment lengths from vertex 0 up to it.
                pDesignTun.SplitAtPoint(pOldDugFacePoint, true, false, out bIsHitAtGivenPart, out nSplitPartAfterDistance, out nSplitPartAfterPart);
                pStartPoint = pDesignTunPoints.get_Point(0);
                for (int i = 1; i <= nSplitPartAfterPart; i++)
                {
                    IPoint pTempPoint = pDesignTunPoints.get_Point(i);
                    dOldDugLogTotalLength += WFPAOMapUtil.GetDistance(pStartPoint, pTempPoint);
                    pStartPoint = pTempPoint;
                }//for (int i = 1;i<=nSplitPartAfterPart;i++)
                double dCurDugeLogDistance = 0;
                // Example: a start 40 along the line and a logged total of 15 give 55 when the
                // face digs in the line's direction and 25 when it digs against it.
                if (pWFPDugInfo.IsRightDirect)
                    dCurDugeLogDistance = dOldDugLogTotalLength + m_TotalLength;
                else
                    dCurDugeLogDistance = dOldDugLogTotalLength - m_TotalLength;

                int nSplitCurDugeLogCurAfterPart = 0;
                bool bIsOnEnd = false;
                bIsHitAtGivenPart = false;
                double dResiualLength = 0;
                // Inside the design line the end position is split into a vertex; beyond either
                // end the end index is clamped to the last vertex or vertex 0, and bIsOnEnd marks
                // that the remaining length must be extrapolated.
                if (dCurDugeLogDistance >= 0 && dCurDugeLogDistance <= pDesignTun.Length)
                    pDesignTun.SplitAtDistance(dCurDugeLogDistance, false, false, out bIsHitAtGivenPart, out nSplitPartAfterDistance, out nSplitCurDugeLogCurAfterPart);
                else
                {
                    bIsOnEnd = true;
                    if (pWFPDugInfo.IsRightDirect)//如果巷道的设计方向和开掘单元一致  则直接掘进到设计线的终点
                        nSplitCurDugeLogCurAfterPart = pDesignTunPoints.PointCount - 1;
                    else
                        nSplitCurDugeLogCurAfterPart = 0;
                }
                IPolyline pDugTun = new PolylineClass();
                IPointCollection pDugTunPoints = (IPointCollection)pDugTun;
                //添加巷道点
                object objBefore = System.Reflection.Missing.Value;
                object objAfter = System.Reflection.Missing.Value;
                if (pWFPDugInfo.IsRightDirect)
                {
                    for (int i = nSplitPartAfterPart; i <= nSplitCurDugeLogCurAfterPart; i++)
                    {
                        // Each vertex is cloned so the dug line owns its points instead of sharing
                        // the design polyline's point objects.
                        IClone pTempClone = (IClone)pDesignTunPoints.get_Point(i);
                        IPoint pPoint2Add = (IPoint)pTempClone.Clone();
                        pDugTunPoints.AddPoint(pPoint2Add, ref objBefore, ref objAfter);
                    }
                    if (bIsOnEnd)
                    {
                        dResiualLength = m_TotalLength;
                        IPoint pPointAtDist = new PointClass();
                        // QueryPoint measures m_TotalLength from the dug line's start and, when
                        // the line is shorter, extends past its end along the tangent, so the
                        // appended point lies the full logged length from the start.
                        pDugTun.QueryPoint(esriSegmentExtension.esriExtendTangentAtTo, dResiualLength, false, pPointAtDist);
                        pDugTunPoints.AddPoint(pPointAtDist, ref objBefore, ref objAfter);
                    }
                }
                else
                {
                    // Against the direction, the end split lies before the start, so a vertex
                    // inserted there moves the start vertex one index higher; the walk then runs
                    // down to the end index.
                    if (bIsHitAtGivenPart == true)
                        nSplitPartAfterPart++;
                    for (int j = nSplitPartAfterPart; j >= nSplitCurDugeLogCurAfterPart; j--)
                    {
                        IClone pTempClone = (IClone)pDesignTunPoints.get_Point(j);
                        IPoint pPoint2Add = (IPoint)pTempClone.Clone();
                        pDugTunPoints.AddPoint(pPoint2Add, ref objBefore, ref objAfter);
                    }
                    if (bIsOnEnd)
                    {
                        dResiualLength = m_TotalLength;
                        IPoint pPointAtDist = new PointClass();
                        pDugTun.QueryPoint(esriSegmentExtension.esriExtendTangentAtTo, dResiualLength, false, pPointAtDist);
                        pDugTunPoints.AddPoint(pPointAtDist, ref objBefore, ref objAfter);
                    }

                }
                IZAware pDugTunIZaware = (IZAware)pDugTun;
                pDugTunIZaware.ZAware = true;
                return pDugTun;
            }
            catch (System.Exception ex)
            {
                EventLoggerFactory.GetLoggerFactory().FirstEventLogger.LogEvent(ex);
                return null;
            }
        }
        /// <summary>
        /// 获取掘进日志对象的终点点坐标
        /// </summary>
        /// <param name="pDesignTunnLayer"></param>
        /// <returns></returns>
        public IPoint GetDugFaceCurPos(IFeatureLayer pDesignTunnLayer)
        {
            // Null whenever the line could not be built; otherwise the line's ToPoint, its last
            // appended point.
            IPolyline pDugedTunnLine = GetDugedTunnelLine(pDesignTunnLayer);
            if (pDugedTunnLine == null)
                return null;
            return pDugedTunnLine.ToPoint;
        }
        /// <summary>
        /// 获取离当前掘进面最近的掘进日志
        /// </summary>
        /// <param name="DugFaceID"></param>
        /// <returns></returns>
        public static WFPDugLogInfo GetNearDugLogInfo(string DugFaceID)
        {
            try
            {
                string strLayerName = ZipClassName.GetLayerFullName(EnumLayerName.T_WFP_DugFeatuerLogInfo);

                using (SqlConnection pSqlConn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    // MAX(DugLogID) picks the log with the highest ID; it returns one row even
                    // when the face has no logs, holding NULL.
                    string strQuerySQL = "SELECT MAX(DugLogID) FROM " + strLayerName + " WHERE DugFaceID=@DugFaceID";
                    SqlCommand pSqlCommand = new SqlCommand(strQuerySQL, pSqlConn);
                    pSqlCommand.Parameters.AddWithValue("@DugFaceID", DugFaceID ?? "");
                    pSqlConn.Open();
                    object obj = pSqlCommand.ExecuteScalar();
                    pSqlConn.Close();
                    // A NULL maximum comes back as DBNull, whose string form is empty, so a face
                    // without logs falls through to the final null.
                    if (obj.ToString() != "")
                    {
                        int nLogID = Convert.ToInt32(obj);
                        return new WFPDugLogInfo(nLogID);
                    }
                }//using
            }//try
            catch (System.Exception ex)
            {
                EventLoggerFactory.GetLoggerFactory().FirstEventLogger.LogEvent(ex);
                return null;
            }//catch (System.Exception ex)
            return null;
        }

    }
}
