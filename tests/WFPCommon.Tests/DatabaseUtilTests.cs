using System.Collections.Generic;
using IXVOTEC.MSRP.MetadataLib;
using Xunit;

namespace IXVOTEC.MSRP.WFPCommon.Tests
{
    public class DatabaseUtilTests
    {
        [Fact]
        public void CompatiblePurposeTypesFollowProgressAndWorkFaceType()
        {
            Assert.Equal(new List<EnumGuiPurposeType> { EnumGuiPurposeType.WorkProgressGas, EnumGuiPurposeType.AccidentAccount },
                DatabaseUtil.GetCompatiblePurposeType(EnumGuiPurposeType.WorkProgressGas));
            Assert.Equal(DatabaseUtil.GetCompatiblePurposeType(EnumGuiPurposeType.ExcavateProgress),
                DatabaseUtil.GetCompatiblePurposeType(EnumWorkFaceType.ExcavateRoadWay));
            Assert.Empty(DatabaseUtil.GetCompatiblePurposeType(EnumWorkFaceType.DiggingFace));
        }
    }
}
