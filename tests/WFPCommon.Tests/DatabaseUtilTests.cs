/*
 * Checks DatabaseUtil against the test database: code lists looked up by type name, the next
 * record ID and record existence on the common parameter table, their fallbacks when a query names
 * a missing column, and the purpose types compatible with a purpose or a work face type.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using IXVOTEC.MSRP.MetadataLib;
using IXVOTEC.MSRP.ZipName;
using Xunit;

namespace IXVOTEC.MSRP.WFPCommon.Tests
{
    public class DatabaseUtilTests : DatabaseTest
    {
        [Fact]
        public void CodeListsMaxIDsAndRecordChecksComeFromTheTables()
        {
            // On the emptied tables the code list is empty, GetMaxRecordID gives 0 and no record
            // exists.
            Assert.Empty(DatabaseUtil.GetEnumValueInfo("煤层"));
            Assert.Equal(0, DatabaseUtil.GetMaxRecordID(EnumLayerName.QunGuiValueInfo, "QunID"));
            Assert.False(DatabaseUtil.CheckRecordExists(EnumLayerName.QunGuiValueInfo, "QunID", 7));

            Sql("INSERT INTO WFPSysCode (TypeName, ClassName, ClassCode) VALUES (@p0, @p1, @p2)", "煤层", "3号煤", "M3");
            Sql("INSERT INTO WFPSysCode (TypeName, ClassName, ClassCode) VALUES (@p0, @p1, @p2)", "煤层", "5号煤", "M5");
            Sql("INSERT INTO WFPSysCode (TypeName, ClassName, ClassCode) VALUES (@p0, @p1, @p2)", "瓦斯", "高", "H");
            Sql("INSERT INTO WFP_WorkFaceCommonParam (QunID, GuiID, QunValue, CompSign, IsUsed, DefTime) VALUES (7, 1, 6.0, '>=', 1, GETDATE())");

            NameValueCollection seams = DatabaseUtil.GetEnumValueInfo("煤层");
            // Only rows of the requested type come back, keyed by class name with the class code
            // as value; the row of the other type is left out.
            Assert.Equal(new[] { "3号煤", "5号煤" }, seams.AllKeys);
            Assert.Equal("M5", seams["5号煤"]);
            // With QunID 7 stored the result is 8, one past the largest value, while an empty
            // table gave 0.
            Assert.Equal(8, DatabaseUtil.GetMaxRecordID(EnumLayerName.QunGuiValueInfo, "QunID"));
            Assert.True(DatabaseUtil.CheckRecordExists(EnumLayerName.QunGuiValueInfo, "QunID", 7));
            Assert.False(DatabaseUtil.CheckRecordExists(EnumLayerName.QunGuiValueInfo, "QunID", 8));
        }

        [Fact]
        public void FailingQueriesGiveTheDocumentedDefaults()
        {
            Sql("INSERT INTO WFP_WorkFaceCommonParam (QunID, GuiID, QunValue, CompSign, IsUsed, DefTime) VALUES (7, 1, 6.0, '>=', 1, GETDATE())");
            // A missing column makes the query fail; the methods then return 0 and false instead
            // of throwing.
            Assert.Equal(0, DatabaseUtil.GetMaxRecordID(EnumLayerName.QunGuiValueInfo, "NoSuchColumn"));
            Assert.False(DatabaseUtil.CheckRecordExists(EnumLayerName.QunGuiValueInfo, "NoSuchColumn", 7));
        }

        [Fact]
        public void CompatiblePurposeTypesFollowProgressAndWorkFaceType()
        {
            // WorkProgressGas pairs with AccidentAccount; the face type ExcavateRoadWay gives the
            // same list as the purpose ExcavateProgress, and a digging face gives none.
            Assert.Equal(new List<EnumGuiPurposeType> { EnumGuiPurposeType.WorkProgressGas, EnumGuiPurposeType.AccidentAccount },
                DatabaseUtil.GetCompatiblePurposeType(EnumGuiPurposeType.WorkProgressGas));
            Assert.Equal(DatabaseUtil.GetCompatiblePurposeType(EnumGuiPurposeType.ExcavateProgress),
                DatabaseUtil.GetCompatiblePurposeType(EnumWorkFaceType.ExcavateRoadWay));
            Assert.Empty(DatabaseUtil.GetCompatiblePurposeType(EnumWorkFaceType.DiggingFace));
        }
    }
}
