/*
 * Works out which dynamic display items, identified by GuiID, apply to sensor results. It maps a
 * fixed set of method names to display types and looks those names up in the user dynamic method
 * table to learn their GuiIDs. It then narrows that map to the GUIs of one working face, and
 * IsSirenResultNeedRelease uses such a map to filter results. Both database-backed methods swallow
 * any exception and return whatever they had built so far.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using IXVOTEC.MSRP.SystemConfig;

namespace IXVOTEC.MSRP.WFPCommon
{
    public static class WFPDynamicGuiProcess
    {
        /// <summary>
        /// Parallel to CKJDynamicMethodType: the name at index i maps to the display type at the
        /// same index, so both arrays must be edited together and kept the same length.
        /// </summary>
        public static string[] CKJDynamicMethodArray = 
        {
            "GetWaveCrestValue","GetWaveWidthValue","GetWorkFaceKVValue","GetWorkFaceV30Value","GetWorkFaceV60Value"
        };
        public static EnumKJDynamicGui[] CKJDynamicMethodType = 
        {
            EnumKJDynamicGui.WaveCrest,EnumKJDynamicGui.WaveWidth,EnumKJDynamicGui.KV,EnumKJDynamicGui.V30,EnumKJDynamicGui.V60
        };
        /// <summary>
        /// A result is released when its GuiID is not a dynamic GUI, or when its source value is
        /// above 0.00001. For a dynamic GUI, a value of 0 or 0.000005 is held back. A null list or
        /// result throws, and the catch turns that into false.
        /// </summary>
        public static bool IsSirenResultNeedRelease(SortedList<int,EnumKJDynamicGui> CurUserdDynamicGuiList,WFPResultDetailInfo CurResultDetailsInfo)
        {
            try
            {
                if (!CurUserdDynamicGuiList.ContainsKey(CurResultDetailsInfo.GuiID))
                    return true;
                if (CurResultDetailsInfo.GuiSrcValue > 0.00001)
                    return true;
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// 获取系统准备的所有动态显示
        /// </summary>
        /// <returns></returns>
        public static SortedList<int, EnumKJDynamicGui> GetAllKJDynamicGuiID()
        {
            SortedList<int, EnumKJDynamicGui> pKJDynamicGuilst = new SortedList<int, EnumKJDynamicGui>();
            try
            {
                string FullCKJDynamicMethodArrayStrs = string.Empty;
                int i = 0;
                for (; i < CKJDynamicMethodArray.Length; i++)
                {
                    // Builds a quoted, comma-separated list such as
                    // 'GetWaveCrestValue','GetWaveWidthValue',… and the Substring below strips the
                    // trailing comma; this relies on the array being non-empty.
                    FullCKJDynamicMethodArrayStrs = FullCKJDynamicMethodArrayStrs + "'" + CKJDynamicMethodArray[i] + "',";
                }
                FullCKJDynamicMethodArrayStrs = FullCKJDynamicMethodArrayStrs.Substring(0, FullCKJDynamicMethodArrayStrs.Length - 1);
                using (SqlConnection myConnection = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    string tableName = ZipName.ZipClassName.GetLayerFullName(ZipName.EnumLayerName.USERDYNAMICKJMETHOD);
                    string sqlText = "SELECT DISTINCT GuiID,DestineFuncName FROM " + tableName + " WHERE DestineFuncName IN " +
                        "(" + FullCKJDynamicMethodArrayStrs + ")";
                    myConnection.Open();
                    SqlDataAdapter pSqlDataAdapter = new SqlDataAdapter(sqlText, myConnection);
                    System.Data.DataTable pDataTable = new System.Data.DataTable();
                    pSqlDataAdapter.Fill(pDataTable);

                    // Walks the names in array order and keeps the GuiID of the first matching
                    // row. A name with no row is skipped. A GuiID that is already present makes
                    // Add throw, and the catch then returns the entries collected before it.
                    for (i = 0; i < CKJDynamicMethodArray.Length; i++)
                    {
                        string pFindStr = "DestineFuncName='" + CKJDynamicMethodArray[i] + "'";
                        System.Data.DataRow[] pRows = pDataTable.Select(pFindStr);
                        if (pRows.Length > 0)
                        {
                            pKJDynamicGuilst.Add((int)pRows[0]["GuiID"], CKJDynamicMethodType[i]);
                        }
                    }
                    myConnection.Close();
                }
                return pKJDynamicGuilst;
            }
            catch (Exception)
            {
                return pKJDynamicGuilst;
            }
        }
        public static SortedList<int, EnumKJDynamicGui> GetWorkFaceUsedDynamicGui(List<MetadataLib.WFPGuiBaseInfo> CurWorkFaceAllGuiInfo)
        {
            SortedList<int, EnumKJDynamicGui> pWorkFaceDynamicGuilst = new SortedList<int, EnumKJDynamicGui>();
            try
            {
                // Queries the database on every call through GetAllKJDynamicGuiID, then keeps only
                // the face GUIs found in that map. A GuiID listed twice in the input makes Add
                // throw, and the partial list is returned.
                SortedList<int, EnumKJDynamicGui> pKJDynamicGuilst = GetAllKJDynamicGuiID();
                foreach (MetadataLib.WFPGuiBaseInfo GuiInfo in CurWorkFaceAllGuiInfo)
                {
                    if (pKJDynamicGuilst.Keys.Contains(GuiInfo.GuiID))
                        pWorkFaceDynamicGuilst.Add(GuiInfo.GuiID, pKJDynamicGuilst[GuiInfo.GuiID]);
                }
                return pWorkFaceDynamicGuilst;
            }
            catch (Exception)
            {
                return pWorkFaceDynamicGuilst;
            }
        }
    }
}
