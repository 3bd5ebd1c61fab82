/*
 * Command-line host that loads one work face by code, prints it with its indicators, writes
 * bore-sketch bitmaps into an output folder and exports one prediction's report there as a PDF.
 * Main checks the argument count and stops early with exit code 2 or 1. Coal faces get one bitmap.
 * Other face types get cross and planar bitmaps drawn against a tunnel layer that
 * DesignTunnelLayer builds from the extra arguments. That same layer, null for coal faces, is
 * handed to the report form. Whether drawing or export succeeded is only printed; a finished run
 * always returns 0.
 */
using System;
using System.Globalization;
using System.IO;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using IXVOTEC.MSRP.MetadataLib;

namespace IXVOTEC.MSRP.WFPCommon.Example
{
    /// <summary>
    /// A host program's use of the library: loads a work face, prints its indicators, draws the bore
    /// sketch of its latest bores and exports the prewarning report of one prediction.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // Accepts exactly 3 arguments, or 8 and more (face, id, folder, width, height, shape
            // and at least two points); 4 to 7 are rejected.
            if (args.Length < 3 || (args.Length > 3 && args.Length < 8))
            {
                Console.WriteLine("usage: WFPExample <face code> <prediction id> <output folder> [<tunnel width> <tunnel height> <section shape> <x,y> <x,y> ...]");
                return 2;
            }
            WFPWorkFaceBaseInfo face = new WFPWorkFaceBaseInfo(args[0]);
            // A face code that matches nothing is recognised by an empty WorkFaceCode.
            if (face.WorkFaceCode == "")
            {
                Console.WriteLine("no work face " + args[0]);
                return 1;
            }
            Console.WriteLine(face.WorkFaceCode + " " + face.WorkFaceName + " (" + face.WorkFaceType + ")");
            foreach (WFPGuiBaseInfo gui in face.GetAllGuiInfo(true))
            {
                Console.WriteLine("  " + gui.GuiID + " " + gui.GuiChName + " (" + gui.GuiPropertyType + ")");
            }

            // CreateDirectory also returns an existing folder, and FullName makes every output
            // path absolute.
            string folder = Directory.CreateDirectory(args[2]).FullName;
            BoreSketchUIControl sketch = new BoreSketchUIControl();
            // Stays null for coal faces and is passed as null to the report form below.
            IFeatureLayer tunnelLayer = null;
            bool drawn;
            if (face.WorkFaceType == EnumWorkFaceType.CoalFace)
            {
                drawn = sketch.SaveCoalFaceMapToFile(face, 800, 600, Path.Combine(folder, "CoalFace.bmp"));
            }
            else
            {
                tunnelLayer = DesignTunnelLayer(new WFPDugFaceInfo(face.WorkFaceCode).DesignTunnID, args);
                drawn = sketch.SaveDugFaceMapToFile(face, tunnelLayer, 800, 600, 800, 600,
                    Path.Combine(folder, "DugFaceCross.bmp"), Path.Combine(folder, "DugFacePlanar.bmp"));
            }
            Console.WriteLine(drawn ? "bore sketch written to " + folder : "bore sketch not drawn");

            // Parsed only after the sketch is written, so a non-numeric id throws FormatException
            // once the bitmaps already exist.
            int preMasterID = int.Parse(args[1]);
            WFSirenResultInfo prediction = new WFSirenResultInfo(preMasterID);
            string reportPath = Path.Combine(folder, "Report.pdf");
            new frmCrystalReport(face, tunnelLayer, preMasterID, prediction.LatestWorkLogID, prediction.SerialNumber).FunExportPdf(reportPath);
            // Export success is judged only by whether the PDF file exists afterwards.
            Console.WriteLine(File.Exists(reportPath) ? "report written to " + reportPath : "report not written");
            return 0;
        }

        /// <summary>
        /// The design tunnel layer of a dug face: its feature (OBJECTID = the face's design tunnel ID)
        /// with the width, height, section shape and line given on the command line.
        /// </summary>
        private static IFeatureLayer DesignTunnelLayer(int designTunnelID, string[] args)
        {
            // Creates features until one has an OID of at least designTunnelID, so the tunnel
            // feature's OID lines up with the face's design tunnel ID.
            FeatureClass tunnels = new FeatureClass("DesignTunnel", "TUNNWITH", "TUNNHIGH", "CROSHAPE");
            IFeature tunnel;
            do
            {
                tunnel = tunnels.CreateFeature();
            } while (tunnel.OID < designTunnelID);
            // Width, height and shape go to field indexes 1, 2 and 3, in the order the field names
            // were passed above; InvariantCulture makes "3.5" parse the same under any locale.
            tunnel.set_Value(1, float.Parse(args[3], CultureInfo.InvariantCulture));
            tunnel.set_Value(2, float.Parse(args[4], CultureInfo.InvariantCulture));
            tunnel.set_Value(3, int.Parse(args[5]));
            IPointCollection line = new PolylineClass();
            object missing = Type.Missing;
            for (int i = 6; i < args.Length; i++)
            {
                // "12.5,30" splits into x 12.5 and y 30; each argument adds one vertex, in
                // command-line order.
                string[] xy = args[i].Split(',');
                IPoint point = new PointClass();
                point.PutCoords(double.Parse(xy[0], CultureInfo.InvariantCulture), double.Parse(xy[1], CultureInfo.InvariantCulture));
                // Type.Missing for both before and after appends the point at the end of the line.
                line.AddPoint(point, ref missing, ref missing);
            }
            tunnel.Shape = (IGeometry)line;
            return new FeatureLayerClass { FeatureClass = tunnels };
        }
    }
}
