/*
 * Stores reports in the database and loads them back. WFPReportBuilder publishes a built report
 * into WFPREDREPORT and reloads it by RID. WFPReportTableToDB stores an uploaded file with its
 * dates in ReportTable.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

namespace IXVOTEC.MSRP.WFPCommon.Tests
{
    public class ReportStoreTests : ReportTestData
    {
        [Fact]
        public void PublishedReportLoadsBackWithItsFile()
        {
            int siren = SeedReport();
            WFPReportBuilder published = new WFPReportBuilder(new WFPDugFaceInfo(FaceID), TunnelLayer(), siren, WorkLogID, SerialNum);

            Assert.True(published.SaveReportToDB());
            // The published row is found by face with IsCheck 0, then reloaded by its RID alone.
            WFPReportBuilder loaded = new WFPReportBuilder(Convert.ToInt32(Scalar("SELECT RID FROM WFPREDREPORT WHERE FaceID=@p0 AND IsCheck=0", FaceID)));
            Assert.Equal(FaceID, loaded.WorkFaceCode);
            // The build time survives the round trip to within one second.
            Assert.InRange((loaded.BuildDatetime - published.BuildDatetime).TotalSeconds, -1, 1);
            Assert.Equal(published.ReportFileContent, loaded.ReportFileContent);
            Assert.Contains("parameter: m_MineCodeCn = A矿1201", Encoding.UTF8.GetString(loaded.ReportFileContent));
            Assert.Equal("", loaded.PrePersonID);
        }

        [Fact]
        public void AReportThatCannotBeBuiltIsNotPublished()
        {
            // A builder with no face cannot build, so it returns false and writes no row.
            Assert.False(new WFPReportBuilder(null, null, 1, WorkLogID, SerialNum).SaveReportToDB());
            Assert.Equal(0, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM WFPREDREPORT")));
            // Loading a RID with no row leaves the content null.
            Assert.Null(new WFPReportBuilder(1).ReportFileContent);
        }

        [Fact]
        public void UploadedReportFileIsStoredInReportTable()
        {
            string file = Path.GetTempFileName();
            byte[] content = new byte[1200000];
            // The seeded Random gives the same 1,200,000 bytes on every run.
            new Random(1).NextBytes(content);
            File.WriteAllBytes(file, content);
            WFPReportTableToDB upload = new WFPReportTableToDB { FaceID = FaceID, BuildDateTime = new DateTime(2024, 3, 10), InDateTime = new DateTime(2024, 3, 11), DepMasterID = "u3", ReMark = "周报" };
            // ReportFile is a path; SaveToDB stores the bytes of that file.
            upload.ReportFile = file;
            Assert.True(upload.SaveToDB());
            // Without its dates the row cannot be stored, and the caller is told so.
            Assert.False(new WFPReportTableToDB { FaceID = FaceID, ReportFile = file }.SaveToDB());
            File.Delete(file);

            // DepMasterID and ReMark land in the DepMaster and PRemark columns.
            Assert.Equal(content, (byte[])Scalar("SELECT ReportFile FROM ReportTable WHERE FaceID=@p0 AND DepMaster='u3' AND PRemark=@p1", FaceID, "周报"));
            // No WHERE clause is needed, because the rejected save left just the one row.
            Assert.Equal(new DateTime(2024, 3, 10), Convert.ToDateTime(Scalar("SELECT BuildDateTime FROM ReportTable")));
        }
    }
}
