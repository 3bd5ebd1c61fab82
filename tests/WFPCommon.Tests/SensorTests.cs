/*
 * Checks the methane sensor bookkeeping of coal and dug faces. Each role's sensor code is read
 * from the WFP_WorkFaceSensor rows of the face. Readings are stored per type and cut back to a
 * time window measured from the newest reading. Single readings and batches are added and then
 * read as maximum, latest and minimum, where the minimum can also give the span in minutes of the
 * kept readings. Types with no readings answer 32767, and a batch that throws stores none of its
 * readings.
 */
using System;
using System.Collections.Generic;
using IXVOTEC.MSRP.MetadataLib;
using Xunit;

namespace IXVOTEC.MSRP.WFPCommon.Tests
{
    public class SensorTests : DatabaseTest
    {
        /// <summary>
        /// Every reading time is an offset from this start.
        /// </summary>
        private static readonly DateTime s_Start = new DateTime(2024, 3, 1, 10, 0, 0);

        private static WFPWorkFaceBaseInfo Face(string code)
        {
            return new WFPWorkFaceBaseInfo(code, EnumWorkFaceType.CoalFace, "", "", DateTime.Now, "", "", EnumWorkFaceState.Working, "", DateTime.Now);
        }

        [Fact]
        public void EachRoleGivesTheSensorBoundToTheFace()
        {
            // The C2 row belongs to another face and must not show up for C1, while C1 and J1 each
            // leave some roles without a row.
            Sql("INSERT INTO WFP_WorkFaceSensor (FaceID, SensorType, SensorCode, SensorName) VALUES ('C1', 0, '001A01', '上隅角'), ('C1', 10, '001A09', NULL), " +
                "('J1', 0, '002A01', NULL), ('J1', 5, '002F01', '局扇'), ('C2', 1, '009A01', NULL), " +
                "('C1', 11, '001A21', NULL), ('C1', 11, '001A22', NULL), ('J1', 6, '002A31', NULL)");

            WFPCoalFaceSensorInfo coal = new WFPCoalFaceSensorInfo(Face("C1"));
            // Type-0 and type-10 rows fill their roles; CH4_T1 has no row and gives an empty
            // string.
            Assert.Equal(new[] { "001A01", "001A09", "" }, new[] { coal.GetSensorCodeByType(EnumCoalFaceSensorType.CH4_T0),
                coal.GetSensorCodeByType(EnumCoalFaceSensorType.CH4_Sensor2), coal.GetSensorCodeByType(EnumCoalFaceSensorType.CH4_T1) });
            // The two type-11 rows are joined with a comma.
            Assert.Equal("001A21,001A22", coal.GetSensorCodeByType(EnumCoalFaceSensorType.Other_Sensor));
            WFPDugFaceSensorInfo dug = new WFPDugFaceSensorInfo(Face("J1"));
            // The single type-5 row answers both fan roles.
            Assert.Equal(new[] { "002A01", "002F01", "002F01", "" }, new[] { dug.GetSensorCodeByType(EnumDugFaceSensorType.T1CH4),
                dug.GetSensorCodeByType(EnumDugFaceSensorType.PrimaryFanStop), dug.GetSensorCodeByType(EnumDugFaceSensorType.PrimaryFanStart),
                dug.GetSensorCodeByType(EnumDugFaceSensorType.T2CH4) });
            Assert.Equal("002A31", dug.GetSensorCodeByType(EnumDugFaceSensorType.Other));
        }

        [Fact]
        public void CoalFaceReadingsOlderThanTheWindowOfTheirTypeAreDropped()
        {
            // Window of 600 seconds, ten minutes.
            WFPCoalFaceSensorInfo coal = new WFPCoalFaceSensorInfo(Face("C1"), 600);
            // Each type keeps its own readings, so this early T1 reading survives the pruning of
            // T0.
            coal.AddCH4SensorValue(EnumCoalFaceSensorType.CH4_T1, s_Start, 2.0);
            coal.AddCH4SensorValue(EnumCoalFaceSensorType.CH4_T0, s_Start, 0.5);
            coal.AddCH4SensorValue(EnumCoalFaceSensorType.CH4_T0, s_Start.AddMinutes(4), 0.9);
            coal.AddCH4SensorValue(EnumCoalFaceSensorType.CH4_T0, s_Start.AddMinutes(8), 0.3);
            // This reading is 11 minutes after the first, so the 0.5 at the start drops out; 0.9,
            // 0.3 and 0.6 remain.
            coal.AddCH4SensorValue(EnumCoalFaceSensorType.CH4_T0, s_Start.AddMinutes(11), 0.6);
            int minutes;
            Assert.Equal(new[] { 0.9, 0.6, 0.3 }, new[] { coal.GetMaxSensorValue(EnumCoalFaceSensorType.CH4_T0),
                coal.GetLatelySensorValue(EnumCoalFaceSensorType.CH4_T0), coal.GetMinSensorValue(EnumCoalFaceSensorType.CH4_T0, out minutes) });
            // Minutes is the span of the kept readings: 11 minus 4.
            Assert.Equal(7, minutes);
            Assert.Equal(2.0, coal.GetMaxSensorValue(EnumCoalFaceSensorType.CH4_T1));
            // A type without readings answers 32767 to each query, and 0 minutes.
            Assert.Equal(new[] { 32767.0, 32767, 32767 }, new[] { coal.GetMaxSensorValue(EnumCoalFaceSensorType.CH4_T2),
                coal.GetLatelySensorValue(EnumCoalFaceSensorType.CH4_T2), coal.GetMinSensorValue(EnumCoalFaceSensorType.CH4_T2, out minutes) });
            Assert.Equal(0, minutes);

            // A batch prunes back from its newest reading, then adds all of its readings.
            coal.AddCH4SensorValue(new SortedList<EnumCoalFaceSensorType, SortedList<DateTime, double>> { { EnumCoalFaceSensorType.CH4_T0,
                new SortedList<DateTime, double> { { s_Start.AddMinutes(21), 0.7 }, { s_Start.AddMinutes(20), 0.4 } } } });
            // The batch's newest reading at 21 minutes prunes the 4- and 8-minute readings, so the
            // maximum and latest are 0.7 and the minimum is 0.4.
            Assert.Equal(new[] { 0.7, 0.7, 0.4 }, new[] { coal.GetMaxSensorValue(EnumCoalFaceSensorType.CH4_T0),
                coal.GetLatelySensorValue(EnumCoalFaceSensorType.CH4_T0), coal.GetMinSensorValue(EnumCoalFaceSensorType.CH4_T0) });
        }

        [Fact]
        public void DugFaceReadingsOlderThanTheDefaultHalfHourAreDropped()
        {
            // With no window given, the half-hour default applies.
            WFPDugFaceSensorInfo dug = new WFPDugFaceSensorInfo(Face("J1"));
            dug.AddCH4SensorValue(EnumDugFaceSensorType.T2CH4, s_Start, 1.5);
            dug.AddCH4SensorValue(EnumDugFaceSensorType.T1CH4, s_Start, 0.2);
            dug.AddCH4SensorValue(EnumDugFaceSensorType.T1CH4, s_Start.AddMinutes(20), 0.8);
            // This reading is 31.5 minutes after the first, so the 0.2 drops out.
            dug.AddCH4SensorValue(EnumDugFaceSensorType.T1CH4, s_Start.AddSeconds(31 * 60 + 30), 0.4);
            int minutes;
            Assert.Equal(new[] { 0.8, 0.4, 0.4 }, new[] { dug.GetMaxSensorValue(EnumDugFaceSensorType.T1CH4),
                dug.GetLatelySensorValue(EnumDugFaceSensorType.T1CH4), dug.GetMinSensorValue(EnumDugFaceSensorType.T1CH4, out minutes) });
            // The span from 20 to 31.5 minutes, 11.5, is reported as 12.
            Assert.Equal(12, minutes);
            Assert.Equal(1.5, dug.GetMinSensorValue(EnumDugFaceSensorType.T2CH4));
            Assert.Equal(new[] { 32767.0, 32767, 32767 }, new[] { dug.GetMaxSensorValue(EnumDugFaceSensorType.Breaker),
                dug.GetLatelySensorValue(EnumDugFaceSensorType.Breaker), dug.GetMinSensorValue(EnumDugFaceSensorType.Breaker) });

            // The newest reading at 65 minutes drops those at 20 and 31.5, and the null list for
            // T2CH4 leaves its stored reading untouched.
            dug.AddCH4SensorValue(new SortedList<EnumDugFaceSensorType, SortedList<DateTime, double>> { { EnumDugFaceSensorType.T1CH4,
                new SortedList<DateTime, double> { { s_Start.AddMinutes(62), 0.3 }, { s_Start.AddMinutes(65), 0.6 } } }, { EnumDugFaceSensorType.T2CH4, null } });
            Assert.Equal(0.3, dug.GetMinSensorValue(EnumDugFaceSensorType.T1CH4, out minutes));
            // The span runs from 62 to 65 minutes.
            Assert.Equal(3, minutes);
            Assert.Equal(1.5, dug.GetMaxSensorValue(EnumDugFaceSensorType.T2CH4));

            // A batch that fails on a later type (an unset reading time) stores none of its readings.
            Assert.ThrowsAny<Exception>(() => dug.AddCH4SensorValue(new SortedList<EnumDugFaceSensorType, SortedList<DateTime, double>> {
                { EnumDugFaceSensorType.T1CH4, new SortedList<DateTime, double> { { s_Start.AddMinutes(66), 0.9 } } },
                { EnumDugFaceSensorType.Breaker, new SortedList<DateTime, double> { { DateTime.MinValue, 0 } } } }));
            // T1CH4 still ends at 0.6, so the 66-minute reading of the failed batch was not kept,
            // and Breaker still has no readings.
            Assert.Equal(new[] { 0.6, 32767 }, new[] { dug.GetLatelySensorValue(EnumDugFaceSensorType.T1CH4), dug.GetMaxSensorValue(EnumDugFaceSensorType.Breaker) });
        }
    }
}
