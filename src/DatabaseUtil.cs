/*
 * Static helpers around the monitoring data store: shared constants, three queries that each open
 * their own SqlConnection from MSRPBaseConfig.Instance.MSRPSdeDBConnString, and two fixed lookups
 * of compatible EnumGuiPurposeType values. Table names come from ZipClassName.GetLayerFullName, so
 * every query targets whatever full layer name that call returns. The query methods turn any
 * exception into a sentinel result (null, 0 or false) instead of throwing, so callers must check
 * what comes back. The only shared state is the set of static fields, and CErrorDate is filled by
 * the static constructor before any static member is first used.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data.SqlClient;

using IXVOTEC.MSRP.ZipName;
using IXVOTEC.MSRP.SystemConfig;
using IXVOTEC.MSRP.MetadataLib;

namespace IXVOTEC.MSRP.WFPCommon
{
    public static class DatabaseUtil
    {
        public const string CAdminGroupName = "系统管理员";
        public const string CDBAGroupName = "数据库管理员";
        public const double CFloatDifference = 0.00001;
        /// <summary>
        /// HH is the 24-hour clock, so a time of 2:05:09 pm formats its time part as 14:05:09.
        /// </summary>
        public const string CDateTimeFormat = "yyyy-MM-dd HH:mm:ss";

        public static DateTime CErrorDate;
        static DatabaseUtil()
        {
          
            CErrorDate = Convert.ToDateTime("1900-01-01");
        }
        public static string CWFPServerObjectName = "WFPServer";
        public static string CKJAServerObjectName = "KJADataServer";

        /// <summary>
        /// Reads every row of the system-code table whose TypeName equals EnumTypeName and maps
        /// ClassName to ClassCode, both taken as strings. A null type name is sent as an empty
        /// string, so it is compared with '' rather than failing. No matching rows gives an empty
        /// collection, but a connection or query error gives null, so callers must handle both.
        /// </summary>
        public static NameValueCollection GetEnumValueInfo(string EnumTypeName)
        {
            NameValueCollection retTypeValue = new NameValueCollection();
           
            string strSQL = "Select ClassName,ClassCode From " + ZipClassName.GetLayerFullName(EnumLayerName.WFPSysCode) + " Where TypeName=@TypeName";
            
            try
            {
                using (SqlConnection myConnection = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    myConnection.Open();
                    SqlCommand myCommand = new SqlCommand(strSQL, myConnection);
                    myCommand.Parameters.AddWithValue("@TypeName", EnumTypeName ?? string.Empty);
                    SqlDataReader MyDataReader = myCommand.ExecuteReader();
                    while (MyDataReader.Read())
                    {
                        // NameValueCollection.Add appends rather than replaces, so two rows with
                        // the same ClassName keep both codes, and Get returns them joined by a
                        // comma, for example "01,02".
                        retTypeValue.Add(MyDataReader[0].ToString(), MyDataReader[1].ToString());
                    }
                }
                return retTypeValue;
            }
            catch (Exception)
            {
                return null;
            }

        }


        /// <summary>
        /// Returns one more than the largest value in FieldName, for use as the next record ID; a
        /// current maximum of 41 gives 42.
        /// </summary>
        public static int GetMaxRecordID(EnumLayerName LayerName, string FieldName)
        {
            string strSQL = "SELECT MAX(" + FieldName + ")+1 From " + ZipClassName.GetLayerFullName(LayerName);
            try
            {
                using (SqlConnection myConnection = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    myConnection.Open();
                    SqlCommand myCommand = new SqlCommand(strSQL, myConnection);
                    SqlDataReader MyDataReader = myCommand.ExecuteReader();
                    if (MyDataReader.Read())
                    {
                        return Convert.ToInt32(MyDataReader[0]);
                    }
                }
                return 0;
            }
            catch (Exception)
            {
                return 0;
            }

        }

        /// <summary>
        /// Reports whether any row has FieldName equal to RecordID by checking for a first result
        /// row. Errors also return false, so a database failure reads the same as a missing record.
        /// </summary>
        public static bool CheckRecordExists(EnumLayerName LayerName, string FieldName, int RecordID)
        {
            string strSQL = "SELECT " + FieldName + " FROM " + ZipClassName.GetLayerFullName(LayerName) +
                   " WHERE " + FieldName + "=" + RecordID;          
            try
            {
                using (SqlConnection myConnection = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    myConnection.Open();
                    SqlCommand myCommand = new SqlCommand(strSQL, myConnection);
                    SqlDataReader MyDataReader = myCommand.ExecuteReader();
                    if (MyDataReader.Read())
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }

        }


        /// <summary>
        /// Maps a purpose type to the purpose types it is compatible with, listing the type itself
        /// first. WorkProgress, BoltProgress and ExcavateProgress each add three others ending with
        /// AccidentAccount; WorkProgressGas, WorkProgressRock and RoadwayCondition add only
        /// AccidentAccount; AccidentAccount yields just itself. Any other value returns an empty
        /// list.
        /// </summary>
        public static List<EnumGuiPurposeType> GetCompatiblePurposeType(EnumGuiPurposeType CurPurposeType)
        {
            List<EnumGuiPurposeType> retTypes = new List<EnumGuiPurposeType>();
            try
            {
                if (CurPurposeType == EnumGuiPurposeType.WorkProgress)
                {
                    retTypes.Add(EnumGuiPurposeType.WorkProgress);
                    retTypes.Add(EnumGuiPurposeType.WorkProgressGas);
                    retTypes.Add(EnumGuiPurposeType.WorkProgressRock);
                    retTypes.Add(EnumGuiPurposeType.AccidentAccount);

                }
                else if (CurPurposeType == EnumGuiPurposeType.BoltProgress)
                {
                    retTypes.Add(EnumGuiPurposeType.BoltProgress);
                    retTypes.Add(EnumGuiPurposeType.WorkProgressGas);
                    retTypes.Add(EnumGuiPurposeType.RoadwayCondition);
                    retTypes.Add(EnumGuiPurposeType.AccidentAccount);
                }
                else if (CurPurposeType == EnumGuiPurposeType.ExcavateProgress)
                {
                    retTypes.Add(EnumGuiPurposeType.ExcavateProgress);
                    retTypes.Add(EnumGuiPurposeType.WorkProgressRock);
                    retTypes.Add(EnumGuiPurposeType.RoadwayCondition);
                    retTypes.Add(EnumGuiPurposeType.AccidentAccount);
                }
                else if (CurPurposeType == EnumGuiPurposeType.WorkProgressGas || CurPurposeType == EnumGuiPurposeType.WorkProgressRock || CurPurposeType == EnumGuiPurposeType.RoadwayCondition)
                {
                    retTypes.Add(CurPurposeType);
                    retTypes.Add(EnumGuiPurposeType.AccidentAccount);
                }
                else if (CurPurposeType == EnumGuiPurposeType.AccidentAccount)
                {
                    retTypes.Add(CurPurposeType);
                }
                return retTypes;
            }
            catch
            {
                return retTypes;
            }
        }

        /// <summary>
        /// Gives the same lists by work face type: CoalFace yields the WorkProgress list, MineDrift
        /// the BoltProgress list and ExcavateRoadWay the ExcavateProgress list, in the same order
        /// as the other overload. Other work face types return an empty list, and the two overloads
        /// must be changed together to stay in step.
        /// </summary>
        public static List<EnumGuiPurposeType> GetCompatiblePurposeType(EnumWorkFaceType CurWorkFaceType)
        {
            List<EnumGuiPurposeType> retTypes = new List<EnumGuiPurposeType>();
            try
            {
                if (CurWorkFaceType == EnumWorkFaceType.CoalFace)
                {
                    retTypes.Add(EnumGuiPurposeType.WorkProgress);
                    retTypes.Add(EnumGuiPurposeType.WorkProgressGas);
                    retTypes.Add(EnumGuiPurposeType.WorkProgressRock);
                    retTypes.Add(EnumGuiPurposeType.AccidentAccount);

                }
                else if (CurWorkFaceType == EnumWorkFaceType.MineDrift)
                {
                    retTypes.Add(EnumGuiPurposeType.BoltProgress);
                    retTypes.Add(EnumGuiPurposeType.WorkProgressGas);
                    retTypes.Add(EnumGuiPurposeType.RoadwayCondition);
                    retTypes.Add(EnumGuiPurposeType.AccidentAccount);
                }
                else if (CurWorkFaceType == EnumWorkFaceType.ExcavateRoadWay)
                {
                    retTypes.Add(EnumGuiPurposeType.ExcavateProgress);
                    retTypes.Add(EnumGuiPurposeType.WorkProgressRock);
                    retTypes.Add(EnumGuiPurposeType.RoadwayCondition);
                    retTypes.Add(EnumGuiPurposeType.AccidentAccount);
                }
                return retTypes;
            }
            catch
            {
                return retTypes;
            }
        }
    }
}
