/*
 * Checks the bore sketches on screen and in saved files. Each test seeds faces, logs and bores
 * into the test database, draws them through BoreSketchUIControl or frmBoreSketch, and probes the
 * pictures for dark pixels where bores are expected. Expected pixel positions are recomputed from
 * each picture's size by helpers that mirror the layout of each view, so a change of margins or
 * scale in the drawing code must be repeated here. Tables start empty for every test, so the seed
 * helpers must run before any control is built from the face.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using IXVOTEC.MSRP.MetadataLib;
using Xunit;

namespace IXVOTEC.MSRP.WFPCommon.Tests
{
    public class BoreSketchTests : BoreTestData
    {
        /// <summary>
        /// Folder under the temp path shared by the save tests; each test creates it and deletes
        /// its own files.
        /// </summary>
        private static readonly string s_Folder = Path.Combine(Path.GetTempPath(), "BoreSketchTests");

        /// <summary>
        /// Heading face J0000001 in a 4 m square tunnel: bores 1# (1 m left, 1 m up) and 2# (1 m right, 3 m up) in
        /// log 5, 3# (1 m right, 1 m up) in the older log 4.
        /// </summary>
        private static WorkFaceBaseInfo SeedDugBores()
        {
            // The face gets logs 4 and 5; bore 3# sits in log 4, so the default sketch, which
            // shows log 5, must leave it out.
            WorkFaceBaseInfo face = SeedDugFace("J0000001", 4, 5);
            SeedBore(1, "J0000001", 5, EnumBoreUseType.EnmuBoreTypeStart, 1, 1, -1, 1);
            SeedBore(2, "J0000001", 5, EnumBoreUseType.EnmuBoreTypeStart, 1, 2, 1, 3);
            SeedBore(3, "J0000001", 4, EnumBoreUseType.EnmuBoreTypeStart, 1, 3, 1, 1);
            return face;
        }

        /// <summary>
        /// Coal face C1, 100 m wide and 5 m high: bores 1#, 2#, 3# at 10, 30, 50 m and 1, 2, 3 m up in log 2, and one at
        /// 90 m in the older log 1; heading face J0000009 has a repair group in its own log 2.
        /// </summary>
        private static WorkFaceBaseInfo SeedCoalBores()
        {
            WorkFaceBaseInfo face = SeedCoalFace("C1", 100, 5, 1, 2);
            for (int boreNum = 1; boreNum <= 3; boreNum++)
                SeedBore(boreNum, "C1", 2, EnumBoreUseType.EnmuBoreTypeStart, 1, boreNum, 0, boreNum);
            SeedBore(4, "C1", 1, EnumBoreUseType.EnmuBoreTypeStart, 1, 1, 0, 1);
            // SeedBore writes 10 as BoreWZ4 for every bore, and positions along the face add the
            // 20 m BoreSpace per bore number after the first, giving 10, 30, 50 m for 1#–3#;
            // raising bore 4's BoreWZ4 puts it at 90 m, where the log 2 sketch must show nothing.
            Sql("UPDATE WFP_BoreUseMagement SET BoreWZ4 = 90 WHERE BoreID = 4");
            // Another face with its own log 2 and a repair bore, so the coal sketch has to select
            // by face as well as by log number.
            SeedDugFace("J0000009", 2);
            SeedBore(5, "J0000009", 2, EnumBoreUseType.EnmuBoreTypeRepair, 1, 1, 0, 1);
            return face;
        }

        /// <summary>
        /// Asserts that each point (in pixels) of the image is (or is not) next to a drawn line.
        /// </summary>
        private static void AssertInk(Image image, bool drawn, params PointF[] points)
        {
            // Probes a 9 × 9 px box around the rounded point, clipped to the image by Ink, so a
            // line passing within 4 px counts; the message names the point that failed.
            foreach (PointF point in points)
                Assert.True(drawn == Ink(image, Rectangle.Round(new RectangleF(point.X - 4, point.Y - 4, 9, 9))) > 0, (drawn ? "no ink at " : "ink at ") + point);
        }

        /// <summary>
        /// The control's sketch of a coal face: a 100 m face over the width less 10 px margins, 5 m over 3/4 of the height, floor 1/8 up.
        /// </summary>
        private static PointF CoalBore(Image image, double along, double up)
        {
            // Example for an 800 × 200 picture: bore 1# at 10 m and 1 m up gives x = 10 + 7.8 × 10
            // = 88 and y = 175 − 30 × 1 = 145.
            return new PointF((float)(10 + (image.Width - 20) / 100.0 * along), (float)(image.Height * 7 / 8.0 - image.Height * 0.75 / 5 * up));
        }

        /// <summary>
        /// The control's section of the 4 m square tunnel: as wide as the smaller side less 20 px, centred.
        /// </summary>
        private static PointF SectionBore(Image image, double wz1, double wz3)
        {
            // For a 300 × 300 picture the scale is 70 px per metre, so bore 1# at (−1, 1) maps to
            // (80, 220) and bore 2# at (1, 3) to (220, 80); the 2 − wz3 term puts height 0 on the
            // bottom edge of the centred square.
            double scale = (Math.Min(image.Width, image.Height) - 20) / 4.0;
            return new PointF((float)(image.Width / 2.0 + scale * wz1), (float)(image.Height / 2.0 + scale * (2 - wz3)));
        }

        /// <summary>
        /// The end of a bore (5 m at 30°) in the control's plan: the tunnel's 4 m are half the height, the face 1/5 in.
        /// </summary>
        private static PointF PlanBoreEnd(Image image, double wz1)
        {
            // H/8 px per metre; x adds the 5 m run along the tunnel (5 cos 30°), y the 2.5 m
            // sideways (5 sin 30°) plus the bore's offset, on the side given by the sign of wz1.
            // For 600 × 300 the scale is 37.5, x ≈ 282.4, and wz1 = 1 gives y = 150 − 131.25 =
            // 18.75.
            double scale = image.Height / 8.0;
            return new PointF((float)(image.Width / 5.0 + scale * 5 * Math.Cos(Math.PI / 6)), (float)(image.Height / 2.0 - Math.Sign(wz1) * scale * (2.5 + Math.Abs(wz1))));
        }

        private static Image Picture(Control control, string name)
        {
            // Searches nested controls and takes the first match; an unknown name throws, while a
            // box with no picture gives null.
            return ((PictureBox)control.Controls.Find(name, true)[0]).Image;
        }

        [Fact]
        public void ControlDrawsTheCoalFaceBoresOfTheLatestLog()
        {
            WorkFaceBaseInfo face = SeedCoalBores();
            Directory.CreateDirectory(s_Folder);
            string file = Path.Combine(s_Folder, "coal.png");
            // File.Delete ignores a missing file; clearing it keeps a file from an earlier run
            // from passing the checks below.
            File.Delete(file);
            using (Form host = new Form())
            {
                BoreSketchUIControl control = new BoreSketchUIControl { Dock = DockStyle.Fill };
                host.Controls.Add(control);
                // Showing the host lays out the docked control, so the picture boxes have a size
                // when the sketch is drawn, which the size check below relies on.
                host.Show();
                control.InitBoreSketchUIControl(face, null);
                Image sketch = Picture(control, "picCrossMap");
                Assert.Equal(control.Controls.Find("picCrossMap", true)[0].Size, sketch.Size);
                AssertInk(sketch, true, CoalBore(sketch, 10, 1), CoalBore(sketch, 30, 2), CoalBore(sketch, 50, 3));
                // 90 m holds the log 1 bore and 70 m is where 2# would sit if mirrored, so both
                // must be blank in the default log 2 sketch.
                AssertInk(sketch, false, CoalBore(sketch, 90, 1), CoalBore(sketch, 70, 2));
                DateTime lastDate;
                // Redraws from the bores of log 1 alone, replacing the default sketch; the date
                // output is not checked.
                control.ReDrawMap(WorkFaceBoreInfo.GetExistsBoreInfoList(face, 1, 1, out lastDate));
                sketch = Picture(control, "picCrossMap");
                AssertInk(sketch, true, CoalBore(sketch, 90, 1));
                AssertInk(sketch, false, CoalBore(sketch, 10, 1));

                // Saving draws at the requested size with the same layout, so the helper positions
                // still hold at 800 × 200.
                Assert.True(control.SaveCoalFaceMapToFile(face, 800, 200, file));
                using (Image saved = Image.FromFile(file))
                {
                    Assert.Equal(new Size(800, 200), saved.Size);
                    AssertInk(saved, true, CoalBore(saved, 10, 1), CoalBore(saved, 30, 2), CoalBore(saved, 50, 3));
                }

                // The haulage roadway on the right mirrors the bores.
                Sql("UPDATE WFP_BoreUseMagement SET MTunnDirection = 1 WHERE BoreID = 1");
                // Re-initialising reloads the bores; the direction stored on bore 1 alone flips
                // all three, so 10, 30, 50 m become 90, 70, 50 m (100 − along).
                control.InitBoreSketchUIControl(face, null);
                sketch = Picture(control, "picCrossMap");
                AssertInk(sketch, true, CoalBore(sketch, 90, 1), CoalBore(sketch, 70, 2), CoalBore(sketch, 50, 3));
                AssertInk(sketch, false, CoalBore(sketch, 10, 1), CoalBore(sketch, 30, 2));
            }

            File.Delete(file);
            // With a face height of zero the save returns false and writes no file, even from a
            // control never shown or initialised.
            Sql("UPDATE T_WFP_CoalFaceInfo SET FaceHeight = 0");
            Assert.False(new BoreSketchUIControl().SaveCoalFaceMapToFile(face, 800, 200, file));
            Assert.False(File.Exists(file));
        }

        [Fact]
        public void ControlDrawsTheSectionAndPlanOfADugFace()
        {
            WorkFaceBaseInfo face = SeedDugBores();
            // A 4 × 4 m rectangular section matches the 4 m square that the section and plan
            // helpers assume.
            IFeatureLayer tunnels = TunnelLayer(4, 4, enumCroshape.Rectangle);
            Directory.CreateDirectory(s_Folder);
            string crossFile = Path.Combine(s_Folder, "cross.png"), planFile = Path.Combine(s_Folder, "plan.png");
            using (Form host = new Form())
            {
                BoreSketchUIControl control = new BoreSketchUIControl { Dock = DockStyle.Fill };
                host.Controls.Add(control);
                host.Show();
                control.InitBoreSketchUIControl(face, tunnels);
                Image section = Picture(control, "picCrossMap"), plan = Picture(control, "picPlanarMap");
                Assert.Equal(control.Controls.Find("picPlanarMap", true)[0].Size, plan.Size);
                AssertInk(section, true, SectionBore(section, -1, 1), SectionBore(section, 1, 3));
                // (1, 1) is bore 3# of log 4, so it must be absent from the default section.
                AssertInk(section, false, SectionBore(section, 1, 1));
                // The two bores lie on opposite sides of the centre line, so the plan needs an end
                // above and below it.
                AssertInk(plan, true, PlanBoreEnd(plan, -1), PlanBoreEnd(plan, 1));

                // Section and plan are saved at separate sizes, 300 × 300 and 600 × 300, each with
                // its own scale.
                Assert.True(control.SaveDugFaceMapToFile(face, tunnels, 300, 300, 600, 300, crossFile, planFile));
                using (Image savedSection = Image.FromFile(crossFile))
                using (Image savedPlan = Image.FromFile(planFile))
                {
                    Assert.Equal(new[] { new Size(300, 300), new Size(600, 300) }, new[] { savedSection.Size, savedPlan.Size });
                    AssertInk(savedSection, true, SectionBore(savedSection, -1, 1), SectionBore(savedSection, 1, 3));
                    AssertInk(savedPlan, true, PlanBoreEnd(savedPlan, -1), PlanBoreEnd(savedPlan, 1));
                }

                // Redrawn at a new size, from the bores of the older log.
                host.Size = new Size(900, 400);
                DateTime lastDate;
                // Log 4 holds only bore 3# at wz1 = 1, so the section shows (1, 1) alone and the
                // plan has no end below the centre line.
                control.ReDrawMap(WorkFaceBoreInfo.GetExistsBoreInfoList(face, 4, 1, out lastDate));
                section = Picture(control, "picCrossMap");
                // The picture is rebuilt to the resized box, not scaled from the old one.
                Assert.Equal(control.Controls.Find("picCrossMap", true)[0].Size, section.Size);
                AssertInk(section, true, SectionBore(section, 1, 1));
                AssertInk(section, false, SectionBore(section, -1, 1), SectionBore(section, 1, 3));
                AssertInk(Picture(control, "picPlanarMap"), false, PlanBoreEnd(Picture(control, "picPlanarMap"), -1));

                // A repair group in the latest log is drawn in place of the start bores.
                SeedBore(6, "J0000001", 5, EnumBoreUseType.EnmuBoreTypeRepair, 1, 1, 1, 1);
                SeedBore(7, "J0000001", 5, EnumBoreUseType.EnmuBoreTypeRepair, 2, 1, -1, 3);
                // After reloading, only group 2's bore 7 at (−1, 3) is drawn; start bore 1# at
                // (−1, 1) and group 1's bore 6 at (1, 1) are both left out.
                control.InitBoreSketchUIControl(face, tunnels);
                section = Picture(control, "picCrossMap");
                AssertInk(section, true, SectionBore(section, -1, 3));
                AssertInk(section, false, SectionBore(section, -1, 1), SectionBore(section, 1, 1));
                // A latest log of grouped bores alone, both in group 1.
                Sql("DELETE FROM WFP_BoreUseMagement WHERE BoreUseType = 0");
                // Moving bore 7 into group 1 puts both remaining repair bores in one group, and
                // the section then shows both.
                Sql("UPDATE WFP_BoreUseMagement SET GroupNum = 1 WHERE BoreID = 7");
                control.InitBoreSketchUIControl(face, tunnels);
                section = Picture(control, "picCrossMap");
                AssertInk(section, true, SectionBore(section, 1, 1), SectionBore(section, -1, 3));

                control.ClearBoreSketchMap();
                // After clearing, a redraw with no bore list leaves both picture boxes without an
                // image.
                control.ReDrawMap();
                Assert.Null(Picture(control, "picCrossMap"));
                Assert.Null(Picture(control, "picPlanarMap"));
            }

            File.Delete(crossFile);
            // A tunnel height of 0 makes the dug face save return false, and no section file is
            // written.
            Assert.False(new BoreSketchUIControl().SaveDugFaceMapToFile(face, TunnelLayer(4, 0, enumCroshape.Rectangle), 300, 300, 600, 300, crossFile, planFile));
            Assert.False(File.Exists(crossFile));
        }

        [Fact]
        public void WindowShowsTheLatestBoresOfADugFace()
        {
            WorkFaceBaseInfo face = SeedDugBores();
            // A repair bore at (−1, 3) in group 1 of log 5, plus a measures row for the same face,
            // log and group with use type 1, whose text the window shows.
            SeedBore(6, "J0000001", 5, EnumBoreUseType.EnmuBoreTypeRepair, 1, 1, -1, 3);
            Sql("INSERT INTO BOREPARAMETER (FaceID, OperationLogID, GroupID, BoreUseType, Measures) VALUES ('J0000001', 5, 1, 1, @p0)", "排放钻孔");
            IFeatureLayer tunnels = TunnelLayer(4, 4, enumCroshape.Rectangle);
            // Front view: the 4 m width over 200 px from (25, 225) up; bore circles hang from their point.
            Func<double, double, PointF> front = (wz1, wz3) => new PointF((float)(125 + 50 * wz1), (float)(223 - 50 * wz3));
            // Top view: every 5 m bore at 30° ends 86.6 px ahead of the face (x 170) and 43.75 px off the centre (y 125).
            PointF boreEnd = new PointF(256.6f, 81.25f);
            using (Form owner = new Form())
            {
                owner.Show();
                frmBoreSketch.CreateBoreSketch(face, owner, tunnels);
                // The window is found as the owner's first owned form, so it must be created with
                // that owner.
                Form window = owner.OwnedForms[0];
                Assert.True(window.Visible);
                Assert.Equal("钻孔草图", window.Text);
                Assert.Equal("排放钻孔", window.Controls.Find("richTxtboxMeasure", true)[0].Text);
                Image sketch = Picture(window, "picBoreSketch");
                Assert.Equal(new Size(250, 250), sketch.Size);
                // front(−1, 3) = (75, 73) is the repair bore; the window draws that group of log 5
                // instead of the start bores, so (−1, 1) and (1, 3) stay blank.
                AssertInk(sketch, true, front(-1, 3));
                AssertInk(sketch, false, front(-1, 1), front(1, 3));
                AssertInk(Picture(window, "picAngle"), true, boreEnd);
                window.Close();
            }

            // Rebuilds the front view for a chosen group, use type and log: group 1 with
            // enumFaceApplied in log 5 gives start bores 1# and 2#, not the repair bore or log 4's
            // bore 3#.
            Bitmap start = frmBoreSketch.ReCreateBoreSketch(face, tunnels, 1, EnumBoreUseType.enumFaceApplied, 5);
            Assert.Equal(new Size(250, 250), start.Size);
            AssertInk(start, true, front(-1, 1), front(1, 3));
            AssertInk(start, false, front(-1, 3), front(1, 1));
            // The top view is twice as wide as the front view; log 4's only bore ends at boreEnd.
            Bitmap top = frmBoreSketch.ReCreateBoreAngleSketch(face, tunnels, 1, EnumBoreUseType.enumFaceApplied, 4);
            Assert.Equal(new Size(500, 250), top.Size);
            AssertInk(top, true, boreEnd);
            // Log 5 has no group 2 bore, so this top view stays free of ink at that point.
            AssertInk(frmBoreSketch.ReCreateBoreAngleSketch(face, tunnels, 2, EnumBoreUseType.enumBored, 5), false, boreEnd);
            // A section shape of Error makes the top view return null instead of a bitmap.
            Assert.Null(frmBoreSketch.ReCreateBoreAngleSketch(face, TunnelLayer(4, 4, enumCroshape.Error), 1, EnumBoreUseType.enumFaceApplied, 4));

            // A latest log of bored holes alone, both in group 1, shows that group and its measures.
            Sql("DELETE FROM WFP_BoreUseMagement WHERE BoreUseType = 0");
            // Bore 7 joins repair group 1 at (1, 1), so the reopened window draws it beside bore
            // 6.
            SeedBore(7, "J0000001", 5, EnumBoreUseType.EnmuBoreTypeRepair, 1, 2, 1, 1);
            using (Form owner = new Form())
            {
                owner.Show();
                frmBoreSketch.CreateBoreSketch(face, owner, tunnels);
                Form window = owner.OwnedForms[0];
                Assert.Equal("排放钻孔", window.Controls.Find("richTxtboxMeasure", true)[0].Text);
                AssertInk(Picture(window, "picBoreSketch"), true, front(-1, 3), front(1, 1));
                window.Close();
            }
        }

        [Fact]
        public void WindowShowsACoalFaceOnlyWithItsSize()
        {
            WorkFaceBaseInfo face = SeedCoalBores();
            // 450 px over the 100 m face from x 25, 100 px over the 5 m height from y 175 up.
            Func<double, double, PointF> coal = (along, up) => new PointF((float)(27 + 4.5 * along), (float)(173 - 20 * up));
            using (Form owner = new Form())
            {
                owner.Show();
                frmBoreSketch.CreateBoreSketch(face, owner, null);
                Form window = owner.OwnedForms[0];
                // A coal face has no top view, so picAngle is hidden and the sketch is 600 × 250
                // rather than square.
                Assert.False(window.Controls.Find("picAngle", true)[0].Visible);
                Image sketch = Picture(window, "picBoreSketch");
                Assert.Equal(new Size(600, 250), sketch.Size);
                // coal(10, 1) = (72, 153); only log 2 bores are drawn, so log 1's bore at 90 m
                // stays blank.
                AssertInk(sketch, true, coal(10, 1), coal(30, 2), coal(50, 3));
                AssertInk(sketch, false, coal(90, 1));
                window.Close();
            }
            // Rebuilt for group 1 and log 1, the sketch shows the 90 m bore left out above.
            AssertInk(frmBoreSketch.ReCreateBoreSketch(face, null, 1, EnumBoreUseType.enumFaceApplied, 1), true, coal(90, 1));

            Sql("UPDATE T_WFP_CoalFaceInfo SET FaceHeight = 0");
            using (Form owner = new Form())
            {
                frmBoreSketch.CreateBoreSketch(face, owner, null);
                // With a zero face height no window is created, even for an owner that was never
                // shown.
                Assert.Empty(owner.OwnedForms);
            }
        }
    }
}
