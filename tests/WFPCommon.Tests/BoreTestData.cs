using System;
using System.Drawing;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using IXVOTEC.MSRP.MetadataLib;

namespace IXVOTEC.MSRP.WFPCommon.Tests
{
    /// <summary>
    /// Work faces with their logs and bores, the design tunnel layer, and a pixel count, for the bore
    /// and report tests.
    /// </summary>
    public abstract class BoreTestData : DatabaseTest
    {
        /// <summary>
        /// A coal face of the given width and height (E_E_WORKFACE, T_WFP_CoalFaceInfo) with one EnumCoalLog
        /// row per log ID; returns the face as a host loads it.
        /// </summary>
        public static WorkFaceBaseInfo SeedCoalFace(string faceID, double faceWidth, double faceHeight, params int[] logIDs)
        {
            SeedFace(faceID, EnumWorkFaceType.CoalFace);
            Sql("INSERT INTO T_WFP_CoalFaceInfo (CoalFaceID, CoalFaceName, MineCode, CoalTeamID, MachineTunID, WindTunID, IsDesert, FaceWidth, FaceHeight) "
                + "VALUES (@p0, @p0, 'M1', 1, 'T1', 'T2', 0, @p1, @p2)", faceID, faceWidth, faceHeight);
            foreach (int logID in logIDs)
                Sql("INSERT INTO EnumCoalLog (CoalLogID, CoalFaceID, CoalDate, CoalClassID) VALUES (@p0, @p1, GETDATE(), 1)", logID, faceID);
            return new WorkFaceBaseInfo(faceID);
        }

        /// <summary>
        /// A heading face on design tunnel 1 (E_E_WORKFACE, WFPToPlanDugWorkFace) with one WFPDugFaceLog row
        /// per log ID; returns the face as a host loads it.
        /// </summary>
        public static WorkFaceBaseInfo SeedDugFace(string faceID, params int[] logIDs)
        {
            SeedFace(faceID, EnumWorkFaceType.DiggingFace);
            Sql("INSERT INTO WFPToPlanDugWorkFace (DugFaceID, DugFaceName, MineCode, ToCoalCode, DugFaceType, DesignTunID, DesignTunName, "
                + "BasePointX, BasePointY, BasePointZ, DirectionX, DirectionY, DirectionZ, DugDirection, IsFinish, OperatorID) "
                + "VALUES (@p0, @p0, 'M1', 'C1', 1, 1, 'T1', 0, 0, 0, 1, 0, 0, 0, 0, 'op')", faceID);
            foreach (int logID in logIDs)
                Sql("INSERT INTO WFPDugFaceLog (DugLogID, DugFaceID, DugDate, DugClassID, TotalLength) VALUES (@p0, @p1, GETDATE(), 1, 10)", logID, faceID);
            return new WorkFaceBaseInfo(faceID);
        }

        private static void SeedFace(string faceID, EnumWorkFaceType faceType)
        {
            Sql("INSERT INTO E_E_WORKFACE (FaceID, FaceName, FaceType, MineCode, State, IsOutburstFace) VALUES (@p0, @p0, @p1, 'M1', 0, 1)",
                faceID, (int)faceType);
        }

        /// <summary>
        /// A bore named "{boreNum}#" at lateral offset wz1 and height wz3 (coal faces: the first bore 10 from the
        /// starting side, each next one 20 further), drilled 5 deep at 30° with a back-sight of 3, dated 2024-05-0{boreNum}.
        /// </summary>
        public static void SeedBore(int boreID, string faceID, int logID, EnumBoreUseType useType, int groupNum, int boreNum, double wz1, double wz3)
        {
            Sql("INSERT INTO WFP_BoreUseMagement (BoreID, BoreName, BoreDate, OperationLogID, FaceID, GroupNum, BoreNum, BoreUseType, BoreJJ, "
                + "BoreJJDirection, BoreWZ1, BoreWZ3, BoreWZ4, BoreSpace, BoreDepth, ViewPoint) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, 30, 0, @p8, @p9, 10, 20, 5, 3)",
                boreID, boreNum + "#", new DateTime(2024, 5, boreNum), logID, faceID, groupNum, boreNum, (int)useType, wz1, wz3);
        }

        /// <summary>
        /// The design tunnel layer: feature 1 with the given width, height and section shape.
        /// </summary>
        public static IFeatureLayer TunnelLayer(float width, float height, enumCroshape shape)
        {
            FeatureClass tunnels = new FeatureClass("DesignTunnel", "TUNNWITH", "TUNNHIGH", "CROSHAPE");
            IFeature tunnel = tunnels.CreateFeature();
            tunnel.set_Value(1, width);
            tunnel.set_Value(2, height);
            tunnel.set_Value(3, (int)shape);
            IPolyline line = new PolylineClass();
            object missing = Type.Missing;
            foreach (double x in new[] { 0.0, 100.0 })
            {
                IPoint point = new PointClass();
                point.PutCoords(x, 0);
                ((IPointCollection)line).AddPoint(point, ref missing, ref missing);
            }
            tunnel.Shape = line;
            return new FeatureLayerClass { FeatureClass = tunnels };
        }

        /// <summary>
        /// How many pixels of the image inside the rectangle are drawn dark (not white, grey or transparent).
        /// </summary>
        public static int Ink(Image image, Rectangle area)
        {
            Bitmap bitmap = (Bitmap)image;
            int count = 0;
            area.Intersect(new Rectangle(Point.Empty, bitmap.Size));
            for (int x = area.Left; x < area.Right; x++)
                for (int y = area.Top; y < area.Bottom; y++)
                    if (bitmap.GetPixel(x, y).A > 0 && bitmap.GetPixel(x, y).GetBrightness() < 0.5) count++;
            return count;
        }
    }
}
