/*
 * Holds one row of the work-face bore table and the queries that work on that table. The
 * constructors either reserve a fresh ID, only check that an ID exists, or load every column for
 * an existing ID, and each property setter marks the object as edited. SaveToDB uses the new and
 * edited flags to choose between an INSERT and an UPDATE, then clears both flags. The static
 * helpers query the same table by face code, operation-log ID and group number, and the deletion
 * check also looks in several prediction tables. Each query shown opens its own SqlConnection from
 * MSRPBaseConfig's connection string, and most helpers catch exceptions and return a default
 * value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using IXVOTEC.MSRP.SystemConfig;
using IXVOTEC.MSRP.ZipName;
using IXVOTEC.MSRP.MetadataLib;

namespace IXVOTEC.MSRP.WFPCommon
{
    /// <summary>
    /// 工作面钻孔基础信息
    /// </summary>
    public class WorkFaceBoreInfo
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public WorkFaceBoreInfo()
        {
            // A new bore starts as not edited, and its ID comes from DatabaseUtil.GetMaxRecordID
            // on the BoreID column. SaveToDB asks for that ID again before inserting, so the value
            // read through BoreID can change after the first save.
            m_IsNewBore = true;
            m_IsUpdated = false;
            //生成新ID
            m_BoreID = DatabaseUtil.GetMaxRecordID(EnumLayerName.enumWorkFaceBore, "BoreID");
        }

        /// <summary>
        /// Marks the object as an existing bore and only checks that the ID exists. No columns are
        /// loaded, so every other field keeps its initializer default, for example BoreNum -1 and
        /// an empty BoreName.
        /// </summary>
        public WorkFaceBoreInfo(int BoreID, bool IsLoadFromDB)
        {
            m_IsNewBore = false;
            m_IsUpdated = false;

            // A missing row gives BoreID -1 instead of an exception, and the object is still
            // flagged as not new.
            if (!DatabaseUtil.CheckRecordExists(EnumLayerName.enumWorkFaceBore, "BoreID", BoreID))
            {
                m_BoreID = -1;
            }
            else
            {
                m_BoreID = BoreID;
            }
        }

        /// <summary>
        /// Loads all stored columns for one bore. First it checks that the ID exists, then it reads
        /// one row through a SqlDataReader. Any database exception passes out of the constructor to
        /// the caller.
        /// </summary>
        public WorkFaceBoreInfo(int BoreID)
        {
            //判断是否为新钻孔
            m_IsNewBore = false;
            m_IsUpdated = false;
            //判断该钻孔ID是否存在
            if (!DatabaseUtil.CheckRecordExists(EnumLayerName.enumWorkFaceBore, "BoreID", BoreID))
            {
                m_BoreID = -1;
            }
            else
            {
                m_BoreID = BoreID;
                // The column order in this SELECT fixes the reader ordinals used below, from 0 for
                // BoreName to 25 for CoalBoreDirection. Adding or moving a column means
                // renumbering every index. BoreID is an int, so it is placed straight into the
                // text.
                string strSQL = "Select BoreName,BoreDate,OperationLogID,FaceID,GroupNum,BoreNum,BoreUseType,"
                                  + "BoreAngleType,BoreFW,BoreJJ,BoreJJDirection,BoreQJ,BoreWZ1,BoreWZ2,BoreWZ3,"
                                  + "BoreWZ4,BoreDepth,OperatorID,RcdTime,ReMark,BoreD,BoreSpace,ViewPoint,Class ,MTunnDirection ,CoalBoreDirection "
                                  + "From " + ZipClassName.GetLayerFullName(EnumLayerName.enumWorkFaceBore) + " Where BoreID=" + BoreID;
                // The finally block disposes the connection even when Open or the query throws.
                SqlConnection objConn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString);
                try
                {
                    objConn.Open();
                    SqlCommand objCommand = new SqlCommand(strSQL, objConn);
                    SqlDataReader objReader = objCommand.ExecuteReader();
                    // Only the first row is read. If the row is gone by now, even though the
                    // existence check passed, every field keeps its default while BoreID keeps the
                    // requested ID.
                    if (objReader.Read())
                    {
                        // Each NULL column gets a fallback: an empty string for text, today's date
                        // for dates, -1 for most numbers, 0 for the angle type and both direction
                        // columns, and 1 for the use type.
                        m_BoreName = objReader.IsDBNull(0) ? "" : objReader[0].ToString();                                 //钻孔名称
                        m_BoreDate = objReader.IsDBNull(1) ? System.DateTime.Today : System.Convert.ToDateTime(objReader[1]); //钻孔施工时间
                        m_OperationLogID = objReader.IsDBNull(2) ? -1 : System.Convert.ToInt32(objReader[2]);                 //钻孔施工记录流水号
                        m_ToWorkFaceID = objReader.IsDBNull(3) ? "" : objReader[3].ToString();                                //当前钻孔所属的工作面编号
                        m_GroupNum = objReader.IsDBNull(4) ? -1 : System.Convert.ToInt32(objReader[4]);                       //孔组编号
                        m_BoreNum = objReader.IsDBNull(5) ? -1 : System.Convert.ToInt32(objReader[5]);                        //破岩迎头孔号
                        // A NULL use type becomes the enum value whose underlying number is 1. The
                        // number is cast without checking that it is a defined member.
                        m_UseType = (EnumBoreUseType)(objReader.IsDBNull(6) ? 1 : System.Convert.ToInt32(objReader[6]));      //钻孔施工类型：开孔，破岩迎头孔
                        m_BoreAngleType = objReader.IsDBNull(7) ? 0 : System.Convert.ToInt32(objReader[7]);                   //孔俯仰类型
                        m_BoreFW = objReader.IsDBNull(8) ? -1 : System.Convert.ToDouble(objReader[8]);                         //钻孔方位
                        m_BoreJJ = objReader.IsDBNull(9) ? -1 : System.Convert.ToDouble(objReader[9]);                         //钻孔倾角
                        // The BoreJJDirection column fills m_Direction, which the Direction
                        // property exposes. SaveToDB writes m_Direction back to that same column.
                        m_Direction = objReader.IsDBNull(10) ? 0 : System.Convert.ToInt32(objReader[10]);
                        m_BoreQJ = objReader.IsDBNull(11) ? -1 : System.Convert.ToDouble(objReader[11]);                       //钻孔倾角
                        m_BoreWZ1 = objReader.IsDBNull(12) ? -1 : System.Convert.ToDouble(objReader[12]);                       //煤巷钻孔经度1
                        m_BoreWZ2 = objReader.IsDBNull(13) ? -1 : System.Convert.ToDouble(objReader[13]);        //煤巷钻孔纬度1
                        m_BoreWZ3 = objReader.IsDBNull(14) ? -1 : System.Convert.ToDouble(objReader[14]);        //煤巷钻孔经度2
                        m_BoreWZ4 = objReader.IsDBNull(15) ? -1 : System.Convert.ToDouble(objReader[15]);        //煤巷钻孔纬度2
                        m_BoreDepth = objReader.IsDBNull(16) ? -1 : System.Convert.ToDouble(objReader[16]);                   //钻孔施工深度
                        m_OperatorID = objReader.IsDBNull(17) ? "" : objReader[17].ToString();                               //钻孔施工操作员
                        m_RcdTime = objReader.IsDBNull(18) ? System.DateTime.Today : System.Convert.ToDateTime(objReader[18]); //钻孔施工录入时间
                        m_Remark = objReader.IsDBNull(19) ? "" : objReader[19].ToString();                                   //钻孔施工备注
                        // The BoreD column fills m_BoreR, exposed as BoreR, and SaveToDB writes
                        // BoreR back to BoreD. The column name and the field name differ.
                        m_BoreR = objReader.IsDBNull(20) ? -1 : System.Convert.ToDouble(objReader[20]);                        //钻孔直径
                        m_BoreSpace = objReader.IsDBNull(21) ? -1 : System.Convert.ToDouble(objReader[21]);                    //钻孔间距
                        m_BoreViewPoint = objReader.IsDBNull(22) ? -1 : System.Convert.ToDouble(objReader[22]);                //钻孔视线角度
                        m_Class = objReader.IsDBNull(23) ? "" : objReader[23].ToString();                                     //施工方编号
                        // These two columns use GetInt32 instead of Convert, so they must come
                        // back as SQL int. Any other type throws InvalidCastException, which is
                        // not caught here.
                        m_MTunnDirection = objReader.IsDBNull(24) ? 0 : objReader.GetInt32(24);
                        m_CoalBoreDirection = objReader.IsDBNull(25) ? 0 : objReader.GetInt32(25);
                    }
                    objConn.Close();
                }
                finally
                {
                    if(objConn!=null)objConn.Dispose();
                }
            }
        }
       
        /// <summary>
        /// 构造函数
        /// </summary>
        public WorkFaceBoreInfo(bool IsNewBore, int BoreID, string BoreName, System.DateTime BoreDate, string ToWorkFaceID, int GroupNum, int BoreNum, EnumBoreUseType UseType, double BoreFW, double BoreQJ, double BoreWZ1, double BoreWZ2, double BoreDepth, string OperatorID, System.DateTime RcdTime, string Remark)
        {
            // m_IsUpdated copies IsNewBore, so a new bore is ready to insert at once. An existing
            // bore stays unedited until a setter runs, and until then SaveToDB has no statement to
            // run.
            m_IsNewBore = IsNewBore;
            m_IsUpdated = IsNewBore;

            // Fields missing from this parameter list, such as BoreJJ, BoreWZ3, BoreWZ4, BoreR,
            // BoreSpace and OperationLogID, keep their initializer values (0, or an empty Class).
            m_BoreID = BoreID;                      //钻孔编号
            m_BoreName = BoreName;                  //钻孔名称
            m_BoreDate = BoreDate;                  //钻孔施工时间

            m_ToWorkFaceID = ToWorkFaceID;          //当前钻孔所属的工作面编号
            m_GroupNum = GroupNum;                  //钻孔孔组编号
            m_BoreNum = BoreNum;                    //孔号
            m_UseType = UseType;                         //钻孔施工类型：开孔，破岩迎头孔

            m_BoreFW = BoreFW;                      //钻孔方位
            m_BoreQJ = BoreQJ;                      //钻孔终孔倾角

            m_BoreWZ1 = BoreWZ1;                    //钻孔经度1
            m_BoreWZ2 = BoreWZ2;                    //钻孔纬度1
            m_BoreDepth = BoreDepth;                //钻孔终孔深度

            m_OperatorID = OperatorID;              //钻孔施工操作员
            m_RcdTime = RcdTime;                    //录入时间
            m_Remark = Remark;                      //钻孔施工备注
        }

        #region "类变量"

        /// <summary>
        /// The value -1 means the ID-checking constructors found no such record.
        /// </summary>
        private int m_BoreID = -1;                      //钻孔ID
        private string m_BoreName = "";                 //钻孔名称
        /// <summary>
        /// There is no initializer, so this stays DateTime.MinValue unless a constructor or setter
        /// assigns it. The existence-only constructor does not assign it.
        /// </summary>
        private System.DateTime m_BoreDate;             //钻孔施工时间

        private string m_ToWorkFaceID = "";             //当前钻孔所属的工作面编号
        private int m_GroupNum = -1;                    //钻孔孔组编号
        private int m_BoreNum = -1;                     //钻孔孔号
        /// <summary>
        /// There is no initializer, so this holds the enum's zero value until it is assigned.
        /// </summary>
        EnumBoreUseType m_UseType;                           //钻孔施工类型：开孔，破岩迎头孔

        private double m_BoreFW = 0;                    //钻孔方位
        private double m_BoreQJ = 0;                    //钻孔终孔倾角

        private int m_BoreAngleType = 0;                //孔俯仰类型
        /// <summary>
        /// Only the loading constructor or the Direction setter changes this. Both save statements
        /// write it to the BoreJJDirection column.
        /// </summary>
        private int m_Direction = 0;                    //孔方向 1，上仰孔；-1，下俯孔
        private double m_BoreJJ = 0;                    //钻孔倾角

        private double m_BoreWZ1 = 0;                   //钻孔经度1
        private double m_BoreViewPoint = 0;             //钻孔视线角度
        private double m_BoreWZ2 = 0;                   //钻孔纬度1
        private double m_BoreWZ3 = 0;                   //钻孔经度2
        private double m_BoreWZ4 = 0;                   //钻孔纬度2

        private double m_BoreSpace = 0;                 //钻孔间距
        private double m_BoreDepth = 0;                 //钻孔终孔深度
        private double m_BoreR = 0;                     //钻孔直径
        private string m_Class = "";                    //钻孔队编号
        private int m_MTunnDirection = 0;
        private int m_CoalBoreDirection = 0;

        //记录类字段
        private string m_OperatorID = "";               //钻孔施工操作员
        /// <summary>
        /// Nothing writes this back. Both save statements store the server's GETDATE() in RcdTime
        /// instead.
        /// </summary>
        private System.DateTime m_RcdTime;              //钻孔施工录入时间
        private string m_Remark = "";                   //钻孔施工备注

        /// <summary>
        /// Together with m_IsUpdated, this chooses the save path: a new bore is inserted, and an
        /// existing bore is updated only when m_IsUpdated is set.
        /// </summary>
        private bool m_IsNewBore = false;               //标示是否为新钻孔
        private bool m_IsUpdated = false;               //标示该钻孔信息是否已被编辑
        /// <summary>
        /// This starts at 0, while the loading constructor uses -1 for a NULL column. The two cases
        /// hold different values.
        /// </summary>
        private int m_OperationLogID = 0;               //所属钻孔施工记录ID

        #endregion

        #region "类属性定义"

        /// <summary>
        /// 钻孔ID
        /// </summary>
        public int BoreID
        {
            get
            {
                // BoreID has no setter. Only the constructors change it, plus SaveToDB, which
                // takes a fresh ID for a new bore.
                return m_BoreID;
            }
        }

        /// <summary>
        /// 钻孔名称
        /// </summary>
        public string BoreName
        {
            set
            {
                m_BoreName = value;
                // Every setter in this class raises m_IsUpdated, even when the new value equals
                // the old one. That flag is what lets SaveToDB run its UPDATE for an existing
                // bore.
                this.m_IsUpdated = true;
            }
            get
            {
                return m_BoreName;
            }
        }

        /// <summary>
        /// 钻孔施工时间
        /// </summary>
        public System.DateTime BoreDate
        {
            set
            {
                m_BoreDate = value;
                this.m_IsUpdated = true;
            }
            get
            {
                return m_BoreDate;
            }
        }

        /// <summary>
        /// 钻孔施工记录ID
        /// </summary>
        public int OperationLogID
        {
            set
            {
                // The static helpers filter bores by this log ID together with the face code.
                // Changing it moves the bore into another log's query results.
                this.m_OperationLogID = value;
                this.m_IsUpdated = true;
            }
            get
            {
                return this.m_OperationLogID;
            }
        }

        /// <summary>
        /// 当前钻孔所属的工作面编号
        /// </summary>
        public string ToWorkFaceID
        {
            set
            {
                m_ToWorkFaceID = value;
                this.m_IsUpdated = true;
            }
            get
            {
                return m_ToWorkFaceID;
            }
        }

        /// <summary>
        /// 孔组编号
        /// </summary>
        public int GroupNum
        {
            set
            {
                // GroupNum is one of the keys that GetExistsBoreInfoList, GetOrderBoreNumArray and
                // GetAllValidBoreInfo use to select bores.
                this.m_GroupNum = value;
                this.m_IsUpdated = true;
            }
            get
            {
                return m_GroupNum;
            }
        }

        /// <summary>
        /// 钻孔孔号
        /// </summary>
        public int BoreNum
        {
            set
            {
                this.m_BoreNum = value;
                this.m_IsUpdated = true;
            }
            get
            {
                return m_BoreNum;
            }
        }

        /// <summary>
        /// 破岩迎头孔类型
        /// </summary>
        public EnumBoreUseType UseType
        {
            set
            {
                // SaveToDB stores the enum as its int value in the BoreUseType column.
                this.m_UseType = value;
                this.m_IsUpdated = true;
            }
            get
            {
                return this.m_UseType;
            }
        }

        /// <summary>
        /// 钻孔施工方位
        /// </summary>
        public double BoreFW
        {
            set
            {
                m_BoreFW = value;
                this.m_IsUpdated = true;
            }
            get
            {
                return m_BoreFW;
            }
        }

        /// <summary>
        /// 钻孔施工倾角
        /// </summary>
        public double BoreQJ
        {
            set
            {
                m_BoreQJ = value;
                this.m_IsUpdated = true;
            }
            get
            {
                return m_BoreQJ;
            }
        }

        /// <summary>
        /// 孔俯角类型
        /// </summary>
        public int BoreAngleType
        {
            set
            {
                m_BoreAngleType = value;
                this.m_IsUpdated = true;
            }
            get
            {
                return m_BoreAngleType;
            }
        }

        /// <summary>
        /// 孔方向
        /// </summary>
        public int Direction
        {
            set
            {
                // This value goes to the BoreJJDirection column, not to a column named Direction.
                m_Direction = value;
                this.m_IsUpdated = true;
            }
            get
            {
                return m_Direction;
            }
        }

        /// <summary>
        /// 钻孔俯仰角
        /// </summary>
        public double BoreJJ
        {
            set
            {
                m_BoreJJ = value;
                this.m_IsUpdated = true;
            }
            get
            {
                return m_BoreJJ;
            }
        }

        /// <summary>
        /// 煤巷钻孔经度1
        /// </summary>
        public double BoreWZ1
        {
            set
            {
                m_BoreWZ1 = value;
                this.m_IsUpdated = true;
            }
            get
            {
                return m_BoreWZ1;
            }
        }


        /// <summary>
        /// 钻孔视线角度
        /// </summary>
        public double ViewPoint
        {
            set
            {
                // The property is named ViewPoint but stores into m_BoreViewPoint. It is saved to
                // the ViewPoint column.
                m_BoreViewPoint = value;
                this.m_IsUpdated = true;
            }
            get
            {
                return m_BoreViewPoint;
            }
        }

        /// <summary>
        /// 钻孔直径
        /// </summary>
        public double BoreR
        {
            set
            {
                // Saved to the BoreD column.
                m_BoreR = value;
                this.m_IsUpdated = true;
            }
            get
            {
                return m_BoreR;
            }
        }

        /// <summary>
        /// 煤巷钻孔纬度1
        /// </summary>
        public double BoreWZ2
        {
            set
            {
                m_BoreWZ2 = value;
                this.m_IsUpdated = true;
            }
            get
            {
                return m_BoreWZ2;
            }
        }

        /// <summary>
        /// 煤巷钻孔经度2
        /// </summary>
        public double BoreWZ3
        {
            set
            {
                m_BoreWZ3 = value;
                this.m_IsUpdated = true;
            }
            get
            {
                return m_BoreWZ3;
            }
        }

        /// <summary>
        /// 煤巷钻孔纬度2
        /// </summary>
        public double BoreWZ4
        {
            set
            {
                m_BoreWZ4 = value;
                this.m_IsUpdated = true;
            }
            get
            {
                return m_BoreWZ4;
            }
        }

        /// <summary>
        /// 钻孔终孔深度
        /// </summary>
        public double BoreDepth
        {
            set
            {
                m_BoreDepth = value;
                this.m_IsUpdated = true;
            }
            get
            {
                return m_BoreDepth;
            }
        }

        /// <summary>
        /// 钻孔间距
        /// </summary>
        public double BoreSpace
        {
            set
            {
                m_BoreSpace = value;
                this.m_IsUpdated = true;
            }
            get
            {
                return m_BoreSpace;
            }
        }

        /// <summary>
        /// 施工班编号
        /// </summary>
        public string Class
        {
            set
            {
                m_Class = value;
                this.m_IsUpdated = true;
            }
            get
            {
                return this.m_Class;
            }
        }

        /// <summary>
        /// 掘进机方向
        /// </summary>
        public int MTunnDirection
        {
            set
            {
                // The value 0 here takes part in the ordering rule of GetOrderBoreNumArray,
                // together with CoalBoreDirection.
                m_MTunnDirection = value;
                this.m_IsUpdated = true;
            }
            get
            {
                return m_MTunnDirection;
            }
        }

        /// <summary>
        /// 煤层钻孔方向
        /// </summary>
        public int CoalBoreDirection
        {
            set
            {
                m_CoalBoreDirection = value;
                this.m_IsUpdated = true;
            }
            get
            {
                return m_CoalBoreDirection;
            }
        }

        /// <summary>
        /// 钻孔施工操作员
        /// </summary>
        public string OperatorID
        {
            set
            {
                m_OperatorID = value;
                this.m_IsUpdated = true;
            }
            get
            {
                return m_OperatorID;
            }
        }

        /// <summary>
        /// 钻孔施工录入时间
        /// </summary>
        public System.DateTime RcdTime
        {
            get
            {
                // RcdTime has no setter. Each successful save replaces the stored value with the
                // server time, so this shows the value read at load time.
                return m_RcdTime;
            }
        }

        /// <summary>
        /// 钻孔施工备注
        /// </summary>
        public string Remark
        {
            set
            {
                m_Remark = value;
                this.m_IsUpdated = true;
            }
            get
            {
                return m_Remark;
            }
        }

        #endregion

        #region "类方法定义"

        /// <summary>
        /// 验证输入是否正确
        /// </summary>
        private bool ValidateInputData(bool IsNew)
        {
            //新建
            if (IsNew)
            {
                //验证工作面ID
                if (m_ToWorkFaceID == "")
                {
                    // Only a new bore is checked. Each check shows a MessageBox and returns at the
                    // first failure, in this order: work face, name, bore number.
                    MessageBox.Show("请先选择“工作面”!", "系统提示");
                    return false;
                }

                //验证钻孔名称
                if (m_BoreName == "")
                {
                    MessageBox.Show("请先输入“钻孔名称”!", "系统提示");
                    return false;
                }

                //验证钻孔编号
                if (m_BoreNum < 0)
                {
                    // The default BoreNum of -1 fails this check, while 0 is accepted.
                    MessageBox.Show("“孔号”项的值未输入!", "系统提示");
                    return false;
                }
            }

            // An existing bore passes without any check.
            return true;
        }

        /// <summary>
        /// 保存钻孔施工信息到数据库中
        /// </summary>
        public bool SaveToDB()
        {
            // A validation failure returns false before any database work. Any exception,
            // including a failed connection, also returns false, so the result cannot tell the two
            // cases apart.
            try
            {
                if (!ValidateInputData(m_IsNewBore)) return false;

                //新钻孔重新生成ID
                if (m_IsNewBore)
                {
                    // A new bore gets a fresh ID just before the INSERT, replacing the one
                    // reserved by the default constructor.
                    m_BoreID = DatabaseUtil.GetMaxRecordID(EnumLayerName.enumWorkFaceBore, "BoreID");
                }

                //添加记录的SQL语句
                string strSQL_I = "INSERT INTO " + ZipClassName.GetLayerFullName(EnumLayerName.enumWorkFaceBore)
                                + "(BoreID,BoreName,BoreDate,OperationLogID,FaceID,GroupNum,BoreNum,BoreUseType,"
                                + "BoreAngleType,BoreFW,BoreJJ,BoreJJDirection,BoreQJ,BoreWZ1,BoreWZ2,BoreWZ3,BoreWZ4,BoreDepth,OperatorID,RcdTime,Remark,BoreD,BoreSpace,ViewPoint,Class,MTunnDirection,CoalBoreDirection) "
                                + "Values(" + this.m_BoreID + ",@BoreName,@BoreDate,"
                                + this.m_OperationLogID + ",@FaceID," + this.m_GroupNum + "," + this.m_BoreNum + "," + Convert.ToInt32(this.m_UseType) + ","
                                + this.m_BoreAngleType + "," + this.m_BoreFW + "," + this.m_BoreJJ + "," + this.m_Direction + "," + this.m_BoreQJ + "," + this.m_BoreWZ1 + "," + this.m_BoreWZ2 + "," + this.m_BoreWZ3 + "," + this.m_BoreWZ4 + "," + this.m_BoreDepth + ","
                                + "@OperatorID,Getdate(),@Remark," + this.m_BoreR + "," + this.m_BoreSpace + "," + this.m_BoreViewPoint + ",@Class," + this.m_MTunnDirection + "," + this.m_CoalBoreDirection + ")";

                //修改记录的SQL语句
                string strSQL_U = "UPDATE " + ZipClassName.GetLayerFullName(EnumLayerName.enumWorkFaceBore)
                                  + " Set BoreName=@BoreName,BoreNum=" + this.m_BoreNum + ",BoreDate=@BoreDate,BoreAngleType=" + m_BoreAngleType + ","
                                  + "OperationLogID=@OperationLogID,FaceID=@FaceID,GroupNum=@GroupNum,BoreUseType=@BoreUseType,"
                                  + "BoreFW=" + this.m_BoreFW + ",BoreQJ= " + this.m_BoreQJ + ",BoreJJ=" + m_BoreJJ + ",BoreJJDirection=" + m_Direction + ",MTunnDirection=" + m_MTunnDirection + ",CoalBoreDirection=" + m_CoalBoreDirection + ","
                                  + "BoreWZ1=" + this.m_BoreWZ1 + ",BoreWZ2=" + m_BoreWZ2 + ",BoreWZ3=" + m_BoreWZ3 + ",BoreWZ4=" + m_BoreWZ4 + ",BoreDepth=" + this.m_BoreDepth + ",BoreD=" + m_BoreR + ",BoreSpace=" + m_BoreSpace + ",ViewPoint=" + m_BoreViewPoint + ",Class=@Class,OperatorID=@OperatorID,RcdTime=GetDate(),ReMark=@Remark"
                                  + " Where BoreID=" + this.m_BoreID;

                // Both statements are built on every call, but at most one runs. Numeric fields
                // are written into the SQL text. Strings and BoreDate, and in the UPDATE also
                // OperationLogID, GroupNum and BoreUseType, go through the parameters added below.
                // RcdTime always becomes the server's GETDATE().
                using(SqlConnection objConn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    objConn.Open();
                    SqlCommand objCommand = objConn.CreateCommand();
                    // New bores use the INSERT. Existing bores use the UPDATE only when some
                    // setter has run since the last save or load.
                    if (m_IsNewBore) objCommand.CommandText = strSQL_I;
                    else
                    {
                        // If an existing bore is unedited, CommandText stays empty.
                        // ExecuteNonQuery then throws InvalidOperationException, the catch returns
                        // false, and the flags stay as they were.
                        if (this.m_IsUpdated) objCommand.CommandText = strSQL_U;
                    }
                    // All nine parameters are always added. The INSERT uses six of them and the
                    // UPDATE uses all nine. The ?? "" turns a null string into an empty string, so
                    // these columns receive '' instead of NULL.
                    objCommand.Parameters.AddWithValue("@BoreName", this.m_BoreName ?? "");
                    objCommand.Parameters.AddWithValue("@BoreDate", this.m_BoreDate);
                    objCommand.Parameters.AddWithValue("@FaceID", this.m_ToWorkFaceID ?? "");
                    objCommand.Parameters.AddWithValue("@OperatorID", this.m_OperatorID ?? "");
                    objCommand.Parameters.AddWithValue("@Remark", this.m_Remark ?? "");
                    objCommand.Parameters.AddWithValue("@Class", this.m_Class ?? "");
                    objCommand.Parameters.AddWithValue("@OperationLogID", this.m_OperationLogID);
                    objCommand.Parameters.AddWithValue("@GroupNum", this.m_GroupNum);
                    objCommand.Parameters.AddWithValue("@BoreUseType", Convert.ToInt32(this.m_UseType));
                    int LI_AffectedRows = objCommand.ExecuteNonQuery();
                    objConn.Close();
                    // Both flags are cleared after any statement that runs, even one that affects
                    // zero rows. A further call with no edits then takes the empty-command path.
                    this.m_IsNewBore = false;
                    this.m_IsUpdated = false;

                    // The result is true only if at least one row changed. An UPDATE whose BoreID
                    // matches no row returns false, but the flags are already cleared.
                    return LI_AffectedRows > 0;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        /// <summary>
        /// 获得指定工作面钻孔孔组号
        /// </summary>
        /// <param name="IsNewGroup">如果当前取得的是最新钻孔，给这个参数赋值，没有最新钻孔时，应该为 false</param>
        public static int GetBoreGroupID(WorkFaceBaseInfo CurWorkFaceBaseInfo, bool IsNewGroup, out EnumBoreUseType BoreUseType)
        {
            // Picks the group number and bore type for the next bore on a face. It counts bores
            // per use type in the face's latest operation log, then either returns group 1 with
            // the start type or the highest group from BoreUseType 1 rows, adding 1 when
            // IsNewGroup is set. Every failure path also gives start type, group 1.
            try
            {
                string strSelectSql = "";
                string strSelectBoreNumSql = "";
                // Coal faces find their latest log as MAX(CoalLogID) in the coal-face operation
                // table. Other faces use MAX(DugLogID) in the dug-face table. Both versions read
                // results by ordinal, so the missing alias in the second MAX query does not
                // matter.
                if (CurWorkFaceBaseInfo.WorkFaceType == EnumWorkFaceType.enumCoalFace)
                {
                    strSelectSql = "Select BoreUseType, count(BoreID) as Count From " + ZipClassName.GetLayerFullName(EnumLayerName.enumWorkFaceBore)
                                    + " Where OperationLogID=(Select Max(CoalLogID) From " + ZipClassName.GetLayerFullName(EnumLayerName.enumCoalFaceOperation) + " Where CoalFaceID=@FaceID) AND FaceID=@FaceID Group By BoreUseType";

                    strSelectBoreNumSql = "Select Max(GroupNum) as GroupNum From " + ZipClassName.GetLayerFullName(EnumLayerName.enumWorkFaceBore) + " Where OperationLogID=(Select Max(CoalLogID) From " + ZipClassName.GetLayerFullName(EnumLayerName.enumCoalFaceOperation) + " Where CoalFaceID=@FaceID) and BoreUseType=1 AND FaceID=@FaceID";
                }
                else
                {
                    strSelectSql = "Select BoreUseType, count(BoreID) as Count From " + ZipClassName.GetLayerFullName(EnumLayerName.enumWorkFaceBore)
                                    + " Where OperationLogID=(Select Max(DugLogID) From " + ZipClassName.GetLayerFullName(EnumLayerName.enumDugFaceOperation) + " Where DugFaceID=@FaceID) AND FaceID=@FaceID Group By BoreUseType";

                    strSelectBoreNumSql = "Select Max(GroupNum) From " + ZipClassName.GetLayerFullName(EnumLayerName.enumWorkFaceBore) + " Where OperationLogID=(Select Max(DugLogID) From " + ZipClassName.GetLayerFullName(EnumLayerName.enumDugFaceOperation) + " Where DugFaceID=@FaceID) and BoreUseType=1 AND FaceID=@FaceID";
                }

                SqlConnection objConn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString);
                try
                {
                    objConn.Open();
                    //如果开始新的班次，就是新生成钻孔，那么一定不存在最新孔，直接取工作面施工表已填写的部分
                    int LI_iLatestWorkLogID = CurWorkFaceBaseInfo.GetLatestWorkLogID();
                    string strSql = "SELECT COUNT(*) FROM " + ZipClassName.GetLayerFullName(EnumLayerName.enumWorkFaceBore) + " WHERE OperationLogID=" + LI_iLatestWorkLogID + " AND FaceID=@FaceID";
                    SqlCommand objCommand = new SqlCommand(strSql, objConn);
                    objCommand.Parameters.AddWithValue("@FaceID", CurWorkFaceBaseInfo.WorkFaceCode ?? "");
                    object objValue = objCommand.ExecuteScalar();
                    // COUNT(*) always returns a row. If the scalar ever came back null, IsNewGroup
                    // would keep the caller's value.
                    if (objValue != null )
                    {
                        if (Convert.ToInt32(objValue) == 0)
                        {
                            IsNewGroup = false;
                        }
                    }

                    SqlCommand LO_objComd = new SqlCommand(strSelectSql, objConn);
                    LO_objComd.Parameters.AddWithValue("@FaceID", CurWorkFaceBaseInfo.WorkFaceCode ?? "");

                    // The rows are grouped by BoreUseType and have no ORDER BY. The branches below
                    // examine the first row's type and, for the start type, at most one further
                    // row.
                    SqlDataReader sqlReader = LO_objComd.ExecuteReader();
                    if (sqlReader.Read())
                    {
                        //添加的是开孔
                        if ((EnumBoreUseType)sqlReader["BoreUseType"] == EnumBoreUseType.EnmuBoreTypeStart)
                        {
                            //当前的钻孔只有开孔
                            if (Convert.ToInt32(sqlReader["Count"]) == 0)
                            {
                                // The start-type group has a zero count, so the next bore opens
                                // group 1 with the start type.
                                BoreUseType = EnumBoreUseType.EnmuBoreTypeStart;
                                return 1;
                            }
                            else
                            {
                                //继续读下一条记录
                                if (sqlReader.Read())
                                {
                                    // A second type group with a zero count also gives start type,
                                    // group 1.
                                    if (Convert.ToInt32(sqlReader["Count"]) == 0)
                                    {
                                        BoreUseType = EnumBoreUseType.EnmuBoreTypeStart;
                                        return 1;
                                    }
                                    else
                                    {
                                        //钻孔类型是迎头孔，直接在库中取最大的钻孔组别号
                                        SqlConnection LO_objConn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString);
                                        try
                                        {
                                            LO_objConn.Open();
                                            SqlCommand LO_cmd = new SqlCommand(strSelectBoreNumSql, LO_objConn);
                                            LO_cmd.Parameters.AddWithValue("@FaceID", CurWorkFaceBaseInfo.WorkFaceCode ?? "");
                                            SqlDataReader LO_reader = LO_cmd.ExecuteReader();
                                            // MAX over no rows still returns one row holding NULL.
                                            // Convert.ToInt32 of DBNull then throws, and the outer
                                            // catch turns that into start type, group 1.
                                            if (LO_reader.Read())
                                            {
                                                // For example, a highest group of 2 returns 3 when
                                                // IsNewGroup is true and 2 otherwise. Both cases
                                                // report the repair type.
                                                if (IsNewGroup)
                                                {
                                                    BoreUseType = EnumBoreUseType.EnmuBoreTypeRepair;
                                                    return Convert.ToInt32(LO_reader[0]) + 1;
                                                }
                                                else
                                                {
                                                    BoreUseType = EnumBoreUseType.EnmuBoreTypeRepair;
                                                    return Convert.ToInt32(LO_reader[0]);
                                                }
                                            }
                                        }
                                        finally
                                        {
                                            if (LO_objConn != null) LO_objConn.Dispose();
                                        }
                                    }
                                }
                                else
                                {
                                    // Only the start-type group exists, with a nonzero count. Both
                                    // branches return group 1 and differ only in the reported
                                    // type.
                                    if (IsNewGroup)
                                    {
                                        BoreUseType = EnumBoreUseType.EnmuBoreTypeRepair;
                                        return 1;
                                    }
                                    else
                                    {
                                        BoreUseType = EnumBoreUseType.EnmuBoreTypeStart;
                                        return 1;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // When the first row is not the start type, the highest repair group
                            // is used, as above. For example, a highest group of 3 gives 4 for a
                            // new group, otherwise 3.
                            sqlReader.Close();
                            // Closing the reader frees the connection, so the same command can be
                            // reused. It keeps its @FaceID parameter and only needs new SQL text.
                            LO_objComd.CommandText = strSelectBoreNumSql;
                            // If no BoreUseType 1 rows exist, the scalar is DBNull. The conversion
                            // throws, and the outer catch returns start type, group 1.
                            int LI_MaxGroupNum = Convert.ToInt32(LO_objComd.ExecuteScalar());

                            if (IsNewGroup)
                            {
                                BoreUseType = EnumBoreUseType.EnmuBoreTypeRepair;
                                return LI_MaxGroupNum + 1;
                            }
                            else
                            {
                                BoreUseType = EnumBoreUseType.EnmuBoreTypeRepair;
                                return LI_MaxGroupNum;
                            }
                        }
                    }
                    // No grouped rows means the latest log has no bores for this face, so
                    // numbering starts at group 1 with the start type.
                    objConn.Close();
                    //显示开孔
                    BoreUseType = EnumBoreUseType.EnmuBoreTypeStart;
                    return 1;
                }
                finally
                {
                    if (objConn != null) objConn.Dispose();
                }
            }
            catch (Exception)
            {
                // An exception gives the same answer as an empty log, so the caller cannot tell a
                // failure from a first bore.
                BoreUseType = EnumBoreUseType.EnmuBoreTypeStart;
                return 1;
            }
        }


        /// <summary>
        /// 按钻孔施工任务类型获得施钻施工任务的位置信息
        /// </summary>
        /// <param name="pBoreUseType">钻孔施工类型：班任务，补打孔</param>
        /// <param name="OperationLogID">工作面钻机施工的</param>
        public static ArrayList GetOrderBoreNumArray(EnumBoreUseType pBoreUseType, int OperationLogID, string WorkFaceCode, int GroupID, out bool IsLeft)
        {
            // This method has no catch, so connection and query exceptions pass to the caller.
            // IsLeft is assigned only on the success paths.
            string strSql = "";
            string strSqlBorNum = "";

            // The start type selects rows with BoreUseType 0 across the whole log. Any other type
            // selects rows with BoreUseType 1 in the given group. OperationLogID and GroupID are
            // ints, so they are placed straight into the text.
            if (pBoreUseType == EnumBoreUseType.EnmuBoreTypeStart)
            {
                //取施钻施工任务内容
                strSql = "Select TOP 1 BoreID,BoreNum,MTunnDirection,CoalBoreDirection From " + ZipClassName.GetLayerFullName(EnumLayerName.enumWorkFaceBore)
                            + " Where OperationLogID=" + OperationLogID + " And FaceID=@FaceID And BoreUseType=0 Order by BoreNum";

                // DISTINCT covers all four selected columns. Two rows with the same BoreNum but
                // different IDs both stay in the list.
                strSqlBorNum = "Select distinct(BoreID),BoreNum,MTunnDirection,CoalBoreDirection From " + ZipClassName.GetLayerFullName(EnumLayerName.enumWorkFaceBore)
                            + " Where OperationLogID=" + OperationLogID + " And FaceID=@FaceID And BoreUseType=0 Order by BoreNum";
            }
            else
            {
                //取施钻施工任务内容
                strSql = "Select TOP 1 BoreID,BoreNum,MTunnDirection,CoalBoreDirection From " + ZipClassName.GetLayerFullName(EnumLayerName.enumWorkFaceBore)
                            + " Where OperationLogID=" + OperationLogID + " And FaceID=@FaceID And BoreUseType=1 And GroupNum=" + GroupID + " Order by BoreNum";

                strSqlBorNum = "Select Distinct(BoreID),BoreNum,MTunnDirection,CoalBoreDirection From " + ZipClassName.GetLayerFullName(EnumLayerName.enumWorkFaceBore)
                            + " Where OperationLogID=" + OperationLogID + " And FaceID=@FaceID And BoreUseType=1 And GroupNum=" + GroupID + " Order by BoreNum";

            }

            SqlConnection LO_Conn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString);
            try
            {
                LO_Conn.Open();
                SqlCommand LO_comd = new SqlCommand(strSql, LO_Conn);
                LO_comd.Parameters.AddWithValue("@FaceID", WorkFaceCode ?? "");

                SqlDataReader LO_Reader = LO_comd.ExecuteReader();
                ArrayList LO_Array = new ArrayList();
                ArrayList LO_ArrayReturn = new ArrayList();
                int LI_MTunnDirection = 0;
                int LI_CoalBoreDirction = 0;

                // The TOP 1 row has the lowest BoreNum, and its two direction values decide the
                // order of the whole list. With no rows both stay 0, which gives ascending order
                // with IsLeft true.
                if (LO_Reader.Read())
                {
                    LI_MTunnDirection = LO_Reader.IsDBNull(2) ? 0 : LO_Reader.GetInt32(2);

                    LI_CoalBoreDirction = LO_Reader.IsDBNull(3) ? 0 : LO_Reader.GetInt32(3);
                }

                LO_Reader.Close();

                //正序
                LO_comd = new SqlCommand(strSqlBorNum, LO_Conn);
                LO_comd.Parameters.AddWithValue("@FaceID", WorkFaceCode ?? "");

                LO_Reader = LO_comd.ExecuteReader();

                while (LO_Reader.Read())
                {
                    // Only BoreNum goes into the list. GetInt32 requires that column to be SQL
                    // int.
                    LO_Array.Add(LO_Reader.GetInt32(1));
                }

                int LI_Cur = 0;

                // The list stays ascending with IsLeft true when both directions are 0 or both are
                // nonzero. Otherwise it is reversed with IsLeft false. For example, numbers 1,2,3
                // with MTunnDirection 1 and CoalBoreDirection 0 return 3,2,1 and IsLeft false.
                if (LI_MTunnDirection == 0)
                {
                    //掘进机方向为0，那么煤层钻孔方向也为零，直接按照从小到大排列
                    if (LI_CoalBoreDirction == 0)
                    {
                        IsLeft = true;
                        return LO_Array;
                    }
                    else
                    {
                        // The list is reversed by copying from the last index down to 0 into a
                        // second list. An empty list stays empty.
                        LI_Cur = LO_Array.Count - 1;
                        while (LI_Cur >= 0)
                        {
                            LO_ArrayReturn.Add(LO_Array[LI_Cur]);
                            LI_Cur--;
                        }
                        IsLeft = false;
                        return LO_ArrayReturn;
                    }
                }
                else
                {
                    //掘进方向有意义，只生成一个方向的孔组，由施工人员决定补打方向
                    if (LI_CoalBoreDirction == 0)
                    {
                        LI_Cur = LO_Array.Count - 1;
                        while (LI_Cur >= 0)
                        {
                            LO_ArrayReturn.Add(LO_Array[LI_Cur]);
                            LI_Cur--;
                        }
                        IsLeft = false;
                        return LO_ArrayReturn;
                    }
                    else
                    {
                        IsLeft = true;
                        return LO_Array;
                    }
                }
            }
            finally
            {
                if(LO_Conn!=null)LO_Conn.Dispose();
            }
        }

        /// <summary>
        /// 获得指定工作面钻孔布置表中钻孔的数量（包括当前工作面所有施工的钻孔数）
        /// </summary>
        public static int GetWorkFaceBoreCount(WorkFaceBaseInfo CurWorkFaceInfo)
        {
            // Counts every bore stored for the face, across all logs and groups. The result is 0
            // on any exception.
            int LI_Result = 0;
            try
            {
                using (SqlConnection LO_Conn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    string LS_DrillBoreLayerName = ZipClassName.GetLayerFullName(EnumLayerName.enumWorkFaceBore);
                    string LS_Sql = "SELECT COUNT(*) FROM " + LS_DrillBoreLayerName + " WHERE FaceID=@FaceID";
                    SqlCommand LO_Command = new SqlCommand(LS_Sql, LO_Conn);
                    LO_Command.Parameters.AddWithValue("@FaceID", CurWorkFaceInfo.WorkFaceCode ?? "");
                    LO_Conn.Open();
                    object LO_Rev = LO_Command.ExecuteScalar();
                    // COUNT(*) always returns a value. The null and empty check only guards the
                    // conversion.
                    if ((LO_Rev != null) && (!string.IsNullOrEmpty(LO_Rev.ToString())))
                        LI_Result = Convert.ToInt32(LO_Rev);
                    LO_Conn.Close();
                }
                return LI_Result;
            }
            catch (Exception)
            {
                return LI_Result;
            }
        }

        /// <summary>
        /// 检测钻孔是否能被删除
        /// </summary>
        public static bool CheckBoreInfoCanDelete(WorkFaceBoreInfo CurBoreInfo)
        {
            try
            {
                // Checks five tables for references to this bore and collects a message for each
                // hit. Any hit shows one warning listing them all and returns false.
                bool LB_result = false;
                string LS_Result = String.Empty;
                using (SqlConnection LO_Conn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    // ExecuteScalar returns the first column of the first row, or null when no row
                    // matches, so finding any single row counts as a reference.
                    string LS_Sql = "SELECT BoreID FROM " + ZipClassName.GetLayerFullName(EnumLayerName.enumPrediction) + " WHERE BoreID=" + CurBoreInfo.BoreID.ToString();
                    SqlCommand LO_Command = new SqlCommand(LS_Sql, LO_Conn);
                    LO_Conn.Open();
                    object LO_Rev = LO_Command.ExecuteScalar();
                    if ((LO_Rev != null) && (!string.IsNullOrEmpty(LO_Rev.ToString())))
                    {
                        LS_Result += "工作面预警钻孔指标数据表中有此钻孔,";
                        LB_result = true;
                    }

                    LS_Sql = "SELECT BoreID FROM " + ZipClassName.GetLayerFullName(EnumLayerName.enumPredictionH) + " WHERE BoreID=" + CurBoreInfo.BoreID.ToString();
                    // One command object is reused for all five lookups, with only the SQL text
                    // changing.
                    LO_Command.CommandText = LS_Sql;
                    LO_Rev = LO_Command.ExecuteScalar();
                    if ((LO_Rev != null) && (!string.IsNullOrEmpty(LO_Rev.ToString())))
                    {
                        LS_Result += "工作面预警孔深指标数据表中有此钻孔,";
                        LB_result = true;
                    }

                    // These ID lists are comma lists matched as text, so the ID must be a whole
                    // item: alone, first, last or between two commas. Bore 12 does not match 112.
                    string LS_ID = CurBoreInfo.BoreID.ToString();
                    LS_Sql = "SELECT SheetRID FROM " + ZipClassName.GetLayerFullName(EnumLayerName.enumForecastSheetInfo) + " WHERE CurBoreIDList='" + LS_ID + "' OR CurBoreIDList LIKE '" + LS_ID + ",%' OR CurBoreIDList LIKE '%," + LS_ID + "' OR CurBoreIDList LIKE '%," + LS_ID + ",%'";
                    LO_Command.CommandText = LS_Sql;
                    LO_Rev = LO_Command.ExecuteScalar();
                    if ((LO_Rev != null) && (!string.IsNullOrEmpty(LO_Rev.ToString())))
                    {
                        LS_Result += "工作面突出预测表单信息表中有此钻孔,";
                        LB_result = true;
                    }

                    // This applies the same whole-item matching to the BoreIDList column of the
                    // backup table.
                    LS_Sql = "SELECT RID FROM " + ZipClassName.GetLayerFullName(EnumLayerName.enumForecastSheetBackup) + " WHERE BoreIDList='" + LS_ID + "' OR BoreIDList LIKE '" + LS_ID + ",%' OR BoreIDList LIKE '%," + LS_ID + "' OR BoreIDList LIKE '%," + LS_ID + ",%'";
                    LO_Command.CommandText = LS_Sql;
                    LO_Rev = LO_Command.ExecuteScalar();
                    if ((LO_Rev != null) && (!string.IsNullOrEmpty(LO_Rev.ToString())))
                    {
                        LS_Result += "工作面突出预测表单备份主信息表中有此钻孔,";
                        LB_result = true;
                    }

                    LS_Sql = "SELECT PreDetailID FROM " + ZipClassName.GetLayerFullName(EnumLayerName.enumPredictionDetail) + " WHERE BoreID=" + CurBoreInfo.BoreID.ToString();
                    LO_Command.CommandText = LS_Sql;
                    LO_Rev = LO_Command.ExecuteScalar();
                    if ((LO_Rev != null) && (!string.IsNullOrEmpty(LO_Rev.ToString())))
                    {
                        LS_Result += "工作面突出预测结果明细信息表中有此钻孔,";
                        LB_result = true;
                    }

                    LO_Conn.Close();
                    if (LB_result)
                    {
                        // Each message ends with a comma, and Substring removes the last one. For
                        // example, two hits "A," and "B," become "A,B".
                        LS_Result = "由于以下表中使用了当前钻孔信息，因此不能删除：\n" + LS_Result.Substring(0, LS_Result.Length - 1);
                        // The warning uses the application's product name as its title.
                        MessageBox.Show(LS_Result, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                    return true;
                }
            }
            catch (Exception)
            {
                // An exception also returns false, but without any message, so the deletion is
                // blocked silently.
                return false;
            }
        }

        /// <summary>
        /// 从数据库中取得与当前“钻孔施工记录ID”对应的，并按编号由小到大排列的“钻孔ＩＤ、钻孔编号、钻孔信息类实体”键值对
        /// </summary>
        public static SortedList<int, WorkFaceBoreInfo> GetExistsBoreInfoList(WorkFaceBaseInfo CurWorkFaceInfo, int LatelyWorkLogID, int BoreGroupNum,out DateTime LastLatelyWorkDate)
        {
            // The SortedList is keyed by BoreNum, so enumerating it gives bores in ascending bore
            // number regardless of their IDs.
            SortedList<int, WorkFaceBoreInfo> returnList = new SortedList<int, WorkFaceBoreInfo>();
            // When no earlier bore date is found, the date defaults to today at midnight.
            LastLatelyWorkDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            try
            {
                using (SqlConnection LO_Conn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    int LI_MinBoreID = 0;
                    string LS_LayerName = ZipClassName.GetLayerFullName(EnumLayerName.enumWorkFaceBore);
                    string LS_WorkFaceCode = CurWorkFaceInfo.WorkFaceCode;
                    // Selects the face's bores in one log and one group. LatelyWorkLogID and
                    // BoreGroupNum are ints placed straight into the text.
                    string LS_Sql = "SELECT BoreID,BoreNum FROM " + LS_LayerName + " WHERE FaceID=@FaceID AND OperationLogID=" + LatelyWorkLogID + " AND GroupNum=" + BoreGroupNum + " ORDER BY BoreNum ASC";
                    SqlCommand LO_Command = new SqlCommand(LS_Sql, LO_Conn);
                    LO_Command.Parameters.AddWithValue("@FaceID", LS_WorkFaceCode ?? "");
                    LO_Conn.Open();
                    //通过ExecuteReader()方法获取这个对象的返回值（返回值就是数据库执行以后返回的值） 
                    SqlDataReader LO_Reader = LO_Command.ExecuteReader();
                    while (LO_Reader.Read())
                    {
                        int LI_BoreID = LO_Reader.GetInt32(0);
                        int LI_BoreNum = LO_Reader.GetInt32(1);
                        // The value 0 marks "no ID seen yet". Each later row lowers LI_MinBoreID
                        // when its ID is smaller, so it ends as the smallest BoreID in the group.
                        if (LI_MinBoreID == 0)
                            LI_MinBoreID = LI_BoreID;
                        else
                        {
                            if (LI_MinBoreID > LI_BoreID)
                                LI_MinBoreID = LI_BoreID;
                        }
                        // Each row builds a full WorkFaceBoreInfo. That constructor opens its own
                        // connection and runs two queries per bore while this reader stays open.
                        WorkFaceBoreInfo pBoreInfo = new WorkFaceBoreInfo(LI_BoreID);
                        // When bore numbers repeat, the first row read is kept. The constructor
                        // has already run for the skipped row.
                        if (!returnList.ContainsKey(LI_BoreNum))
                            returnList.Add(LI_BoreNum, pBoreInfo);
                    }
                    LO_Reader.Close();
                    // Takes the date of the highest BoreID below the group's smallest ID for this
                    // face, across all logs. For example, IDs 40, 41 and 42 give the date of the
                    // highest ID under 40. An empty group leaves the minimum at 0 and compares
                    // against BoreID<0.
                    LS_Sql = "SELECT TOP 1 BoreDate FROM " + LS_LayerName + " WHERE FaceID=@FaceID AND BoreID<" + LI_MinBoreID + " ORDER BY BoreID DESC";
                    LO_Command.CommandText = LS_Sql;
                    object LO_Result = LO_Command.ExecuteScalar();
                    if ((LO_Result != null) && (!string.IsNullOrEmpty(LO_Result.ToString())))
                    {
                        DateTime LD_Date = Convert.ToDateTime(LO_Result);
                        // Only the date part is kept, matching the midnight default.
                        LastLatelyWorkDate = new DateTime(LD_Date.Year, LD_Date.Month, LD_Date.Day);
                    }
                    LO_Conn.Close();
                }
                return returnList;
            }
            catch (Exception)
            {
                // On an exception, the bores added before the failure are still returned.
                return returnList;
            }
        }

        /// <summary>
        /// 获得所有有效钻孔ID值列表
        /// </summary>
        public static List<int> GetAllValidBoreInfo(string WorkFaceCode, int NewestWorkLogID, EnumPrewarningStepType StepType)
        {
            try
            {
                // ResultList and LO_BoreNumList grow together, so each bore number found adds
                // exactly one BoreID.
                List<int> ResultList = new List<int>();
                List<int> LO_BoreNumList = new List<int>();

                string LS_BoreLayerName = ZipClassName.GetLayerFullName(EnumLayerName.enumWorkFaceBore);
                using (SqlConnection LO_Conn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    // Keeps the face's bores in the given log whose BoreUseType equals the int
                    // value of StepType, limited to the highest GroupNum under that same filter.
                    // This ties EnumPrewarningStepType's numbers to the codes stored in
                    // BoreUseType.
                    string LS_Sql = "SELECT A.BoreID,A.BoreNum FROM " + LS_BoreLayerName + " AS A "
                        + " WHERE A.FaceID=@FaceID AND A.OperationLogID=" + NewestWorkLogID + " AND A.BoreUseType=" + (int)StepType
                        + " AND A.GroupNum IN (SELECT MAX(B.GroupNum) FROM " + LS_BoreLayerName + " AS B "
                        + " WHERE B.FaceID=@FaceID AND B.OperationLogID=" + NewestWorkLogID + " AND B.BoreUseType=" + (int)StepType + ")";
                    SqlCommand LO_Command = new SqlCommand(LS_Sql, LO_Conn);
                    LO_Command.Parameters.AddWithValue("@FaceID", WorkFaceCode ?? "");

                    LO_Conn.Open();

                    //通过ExecuteReader()方法获取这个对象的返回值（返回值就是数据库执行以后返回的值） 
                    SqlDataReader LO_Reader = LO_Command.ExecuteReader();
                    // When bore numbers repeat, the first BoreID read wins. The query has no ORDER
                    // BY, so the server's row order decides which one that is.
                    while (LO_Reader.Read())
                    {
                        int LI_Num = LO_Reader.GetInt32(1);
                        //如果钻孔号不存在
                        if (!LO_BoreNumList.Contains(LI_Num))
                        {
                            LO_BoreNumList.Add(LI_Num);
                            ResultList.Add(LO_Reader.GetInt32(0));
                        }
                    }
                    LO_Reader.Close();
                    LO_Conn.Close();
                }

                return ResultList;
            }
            catch (Exception)
            {
                // On an exception the result is null rather than an empty list. Null marks a
                // failure, and an empty list means no matching bores.
                return null;
            }
        }

        /// <summary>
        /// 获取当采煤队的最晚钻孔时间
        /// </summary>
        public static DateTime GetAllowLatelyBoreDate(WorkFaceBaseInfo CurWorkFaceInfo)
        {
            // With no bores or on failure, the result is one year before today, at midnight.
            DateTime LD_Result = DateTime.Now.Date;
            LD_Result = LD_Result.AddYears(-1);
            try
            {
                using (SqlConnection LO_Conn = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
                {
                    string LS_LayerName = ZipClassName.GetLayerFullName(EnumLayerName.enumWorkFaceBore);
                    string LS_Sql = "SELECT MAX(BoreDate) FROM " + LS_LayerName + " WHERE FaceID=@FaceID";
                    SqlCommand LO_Command = new SqlCommand(LS_Sql, LO_Conn);
                    LO_Command.Parameters.AddWithValue("@FaceID", CurWorkFaceInfo.WorkFaceCode ?? "");
                    LO_Conn.Open();
                    object LO_Result = LO_Command.ExecuteScalar();
                    // MAX over no rows returns DBNull, whose ToString is empty, so the one-year
                    // default stays.
                    if ((LO_Result != null) && (!string.IsNullOrEmpty(LO_Result.ToString())))
                    {
                        LD_Result = Convert.ToDateTime(LO_Result);
                        // The time part is dropped, so the result is the day of the latest bore.
                        LD_Result = LD_Result.Date;
                    }
                    LO_Conn.Close();
                }
                return LD_Result;
            }
            catch (Exception)
            {
                // An exception returns the one-year default, the same value as a face with no
                // bores.
                return LD_Result;
            }
        }
    }
}
