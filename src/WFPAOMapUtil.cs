/*
 * ArcObjects helpers that find a feature layer in a map by its feature class name and measure
 * planar distances between points and polylines. FindFeatureLayerByName turns a short or full name
 * into the full name and hands it to FindFeatureLayerByNameFromMap for the scan. The distance
 * methods catch errors and return a fixed value (0 or -1) instead of throwing.
 */
using System;

using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;

using IXVOTEC.MSRP.WFPCommon;
using IXVOTEC.MSRP.ZipName;

using ESRI.ArcGIS.Geometry;

namespace IXVOTEC.MSRP.WFPCommon
{
    class WFPAOMapUtil
    {
        internal static IFeatureLayer FindFeatureLayerByNameFromMap(IMap pMap, string LayerEnName)
        {
            // Only the map's top-level layers are visited; a group layer is not an IFeatureLayer,
            // so layers nested inside one are not searched.
            for (int layerIndex = 0; layerIndex < pMap.LayerCount; layerIndex++)
            {
                if (pMap.get_Layer(layerIndex) is IFeatureLayer)
                {
                    IFeatureLayer pFeatureLayer = (IFeatureLayer)pMap.get_Layer(layerIndex);
                    IDataset pDataset = (IDataset)pFeatureLayer.FeatureClass;
                    // Matches on the feature class BrowseName without regard to case, not on the
                    // layer caption. The first match wins, and a layer with no feature class
                    // (a broken data source) is passed over.
                    if (pDataset != null && pDataset.BrowseName.ToUpper() == LayerEnName.ToUpper())
                    {
                        return (IFeatureLayer)pMap.get_Layer(layerIndex);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The scan always gets the full name, because it compares against the feature class
        /// BrowseName. Any exception, including one from the name conversion, returns null, the
        /// same as finding no layer.
        /// </summary>
        internal static IFeatureLayer FindFeatureLayerByName(IMap pMainMap, string LayerEnName, bool IsShortName)
        {
            try
            {
                string strShortName;
                string strFullName;
                if (IsShortName )
                {
                    strShortName = LayerEnName;
                    strFullName = ZipClassName.GetLayerFullName(LayerEnName);
                }
                else
                {
                    strShortName = ZipClassName.GetLayerShortName(LayerEnName);
                    strFullName = LayerEnName;
                }
                return FindFeatureLayerByNameFromMap(pMainMap, strFullName);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Length of a two-vertex polyline from InPoint1 to InPoint2, so (0,0) to (3,4) gives 5. A
        /// null or empty point returns 0, which looks the same as two coincident points.
        /// </summary>
        internal static double TwoPointDistance(IPoint InPoint1, IPoint InPoint2)
        {
            if (InPoint1 == null) return 0.00;
            if (InPoint2 == null) return 0.00;
            if (InPoint2.IsEmpty) return 0.00;
            if (InPoint1.IsEmpty) return 0.00;

            IPolyline pTempLine = new PolylineClass();
            pTempLine.FromPoint = InPoint1;
            pTempLine.ToPoint = InPoint2;

            return pTempLine.Length;
        }
        /// <summary>
        /// Returns the shortest distance from pPoint to the line; the distance along the line and
        /// the side flag are computed but dropped. With esriNoExtension a point beyond either end
        /// is measured to the nearer endpoint. Any error returns 0, the same as a point lying on
        /// the line.
        /// </summary>
        internal static double GetDistance(IPolyline pSrcLine, IPoint pPoint)
        {
            try
            {
                double pDistance = 0;
                double pDistanceFromStart = 0;
                Boolean pLeft = true;
                pSrcLine.QueryPointAndDistance(
                    esriSegmentExtension.esriNoExtension,
                    pPoint, false, new PointClass(), ref pDistanceFromStart, ref pDistance, ref pLeft);
                return pDistance;
            }
            catch
            {
                return 0;
            }
        }


        /// <summary>
        /// Euclidean distance on X and Y only, so Z is ignored: (1,1) to (4,5) gives sqrt(9 + 16) =
        /// 5. A null point throws inside the try and yields 0.
        /// </summary>
        internal static double GetDistance(IPoint pFromPoint, IPoint pToPoint)
        {
            try
            {
                return Math.Sqrt((pFromPoint.X - pToPoint.X) * (pFromPoint.X - pToPoint.X) + (pFromPoint.Y - pToPoint.Y) * (pFromPoint.Y - pToPoint.Y));
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns 0 when the lines touch or cross, otherwise their minimum separation. Any
        /// failure, such as a null line, returns -1, which keeps it apart from a real 0.
        /// </summary>
        public static double GetDistance(IPolyline pFromLine, IPolyline pToLine)
        {
            try
            {    //判断是否相交
                IRelationalOperator pRelationalOperator = pFromLine as IRelationalOperator;
                if (!pRelationalOperator.Disjoint(pToLine)) return 0;

                IProximityOperator pProximityOperator = pFromLine as IProximityOperator;
                return pProximityOperator.ReturnDistance(pToLine);
            }
            catch
            {
                return -1;
            }
        }


    }
}
