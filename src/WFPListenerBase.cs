/*
 * Base class for the per-client listener object that a server hands out over .NET Remoting. It
 * holds the client's identity, login and callback channel details, and routes server events to
 * that client. Each Server* method is the entry point the server calls, and it forwards to a
 * matching virtual Client* hook whose base body is empty, so a derived class decides what reaching
 * the client means. The NotifyOtherClient overloads let one listener deliver a
 * SimpleNotifyEventArgs to another listener's ClientNotifyEventHandler. They skip the sender
 * itself and report delivery failures back to the sender's own client.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using IXVOTEC.MSRP.SystemConfig;
using IXVOTEC.MSRP.ZipName;
using IXVOTEC.MSRP.MetadataLib;

namespace IXVOTEC.MSRP.WFPCommon
{
    /// <summary>
    /// 百米突出WFP工作面预测方法类服务端监听基类
    /// </summary>
    public abstract class WFPListenerBase : MarshalByRefObject
    {
        #region 基本信息
        /// <summary>
        /// 子系统编号
        /// </summary>
        protected short m_SubSystemID;
        /// <summary>
        /// 局矿区号
        /// </summary>
        protected string m_GroupCode;
        /// <summary>
        /// 矿井编号
        /// </summary>
        protected string m_MineCode;
        /// <summary>
        /// 用户登录名
        /// </summary>
        protected string m_UserLoginID;
        /// <summary>
        /// 客户端计算机名
        /// </summary>
        protected string m_ClientName;
        /// <summary>
        /// 客户端IP
        /// </summary>
        protected string m_ClientIP;
        /// <summary>
        /// 客户端登录时间
        /// </summary>
        protected DateTime m_UserLoginTime;
        /// <summary>
        /// 客户端反向通道名
        /// </summary>
        protected string m_ClientChannelName = "";
        #endregion

        /// <summary>
        /// 当前操作的工作面编号
        /// </summary>
        protected string m_CurOpWorkFaceCode = "";

        //服务器连接信息
        protected ServerObjectInfo m_ServerConnInfo;

        #region 通讯设定
        /// <summary>
        /// 客户端反向通道端口
        /// </summary>
        protected int m_ClientChannelPort;
        /// <summary>
        /// 返回null
        /// </summary>
        /// <returns>返回null</returns>
        public override object InitializeLifetimeService()
        {
            // Returning null gives the remoting object an infinite lease, so it stays reachable
            // for as long as the hosting application domain lives. With the default lease it would
            // be disconnected after idle time, and clients' proxies would then fail.
            return null;
        }

        /// <summary>
        /// 客户端子系统编号
        /// </summary>
        public short ClientSubSystemID
        {
            // The identity properties here are read-only. Their backing fields are protected and
            // nothing in this class assigns them, so a derived class has to fill them in.
            get 
            { 
                return m_SubSystemID; 
            }
        }
        /// <summary>
        /// 局矿区号
        /// </summary>
        public string GroupCode
        {
            get
            {
                return m_GroupCode;
            }
        }
        /// <summary>
        /// 矿井编号
        /// </summary>
        public string MineCode
        {
            get
            {
                return m_MineCode;
            }
        }
        /// <summary>
        /// 用户登录名
        /// </summary>
        public string UserLoginID
        {
            get 
            { 
                return m_UserLoginID; 
            }
        }
        /// <summary>
        /// 客户端名称
        /// </summary>
        public string ClientName
        {
            get 
            { 
                return m_ClientName; 
            }
        }
        /// <summary>
        /// 客户端计算机IP
        /// </summary>
        public string ClientIP
        {
            get 
            { 
                return m_ClientIP; 
            }
        }
        /// <summary>
        /// 客户端用户登录时间
        /// </summary>
        public DateTime UserLoginTime
        {
            get 
            { 
                return m_UserLoginTime; 
            }
        }
        /// <summary>
        /// 客户端反向通道名
        /// </summary>
        public string ClientChannelName
        {
            get 
            { 
                return m_ClientChannelName; 
            }
        }
        /// <summary>
        /// 客户端反向通道端口
        /// </summary>
        public int ClientChannelPort
        {
            get 
            { 
                return m_ClientChannelPort; 
            }
        }
        /// <summary>
        /// 当前操作的工作面编号
        /// </summary> 
        public string CurOpWorkFaceCode
        {
            // Unlike the identity properties, the current working face code can be set by any
            // caller, including remote callers through the proxy; it starts as an empty string.
            set
            {
                m_CurOpWorkFaceCode = value;
            }
            get
            {
                return m_CurOpWorkFaceCode;
            }
        }
        #endregion

        /// <summary>
        /// 测试服务器能否连通
        /// </summary>
        /// <returns></returns>
        public bool TestOnline()
        {
            // Always true, so the value itself carries no information: the answer is that a remote
            // call reached this object at all, while an unreachable server shows up as an
            // exception on the caller's side.
            return true;
        }
        /// <summary>
        /// 向某个客户机发送信息
        /// </summary>
        /// <param name="DestClientInfo"></param>
        /// <param name="NotifyMessage"></param>
        public void NotifyOtherClient(WFPListenerBase DestClientInfo, string NotifyMessage)
        {
            // Chat message: skipped only when both the name and the IP match the sender, so two
            // clients on one IP or with one machine name can still message each other.
            SimpleNotifyEventArgs args;
            // A null destination throws inside this try, and the catch turns it into a failure
            // report to the sender's own client instead of an exception for the caller.
            try
            {
                //如果目标客户就是自己，则不通知
                if (DestClientInfo.ClientName == this.ClientName && DestClientInfo.ClientIP == this.ClientIP)
                    return;
                // This overload always uses ChatNotify as the type and has no OtherWillLogout
                // special case, so every chat message is queued asynchronously.
                args = new SimpleNotifyEventArgs(EnumNotifyType.ChatNotify, NotifyMessage);
                SimpleNotifyEventHandler NotifyHandler = new SimpleNotifyEventHandler(DestClientInfo.ClientNotifyEventHandler);
                // BeginInvoke queues the call and returns without waiting. No callback is given
                // and EndInvoke is never called, so an exception thrown by the destination's
                // handler is not seen by this catch, which only covers failures before the call is
                // queued.
                NotifyHandler.BeginInvoke(this, args, null, null);
            }
            catch
            {
                args = new SimpleNotifyEventArgs(EnumNotifyType.OperationReport, "向其它客户机发送消息失败");
                // The failure report goes synchronously to this listener's own hook, with this
                // listener as the sender.
                this.ClientNotifyEventHandler(this, args);
            }
        }
        /// <summary>
        /// 向某个客户机发送信息
        /// </summary>
        /// <param name="DestClientInfo"></param>
        /// <param name="NotifyType"></param>
        /// <param name="NotifyMessage"></param>
        public void NotifyOtherClient(WFPListenerBase DestClientInfo, EnumNotifyType NotifyType, string NotifyMessage)
        {
            // This overload does the same self check as the chat overload, written as its
            // negation: it returns if both the name and the IP match.
            SimpleNotifyEventArgs args;
            try
            {
                //如果目标客户就是自己，则不通知
                if (!(DestClientInfo.ClientName != this.ClientName || DestClientInfo.ClientIP != this.ClientIP))
                    return;
                args = new SimpleNotifyEventArgs(NotifyType, NotifyMessage);
                // OtherWillLogout is the one type delivered synchronously: the sender waits until
                // the destination's handler returns. Every other type is queued with BeginInvoke,
                // as in the chat overload.
                if (NotifyType != EnumNotifyType.OtherWillLogout)
                {
                    SimpleNotifyEventHandler NotifyHandler = new SimpleNotifyEventHandler(DestClientInfo.ClientNotifyEventHandler);
                    NotifyHandler.BeginInvoke(this, args, null, null);
                }
                else
                {
                    // Calling directly here lets an exception from the destination's handler reach
                    // the catch below.
                    DestClientInfo.ClientNotifyEventHandler(this, args);
                }
            }
            catch
            {
                // A failed OtherWillLogout delivery is dropped silently; only other types produce
                // a failure report to the sender's own client.
                if (NotifyType != EnumNotifyType.OtherWillLogout)
                {
                    args = new SimpleNotifyEventArgs(EnumNotifyType.OperationReport, "向其它客户机发送消息失败");
                    this.ClientNotifyEventHandler(this, args);
                }
            }
        }
        /// <summary>
        /// 向某个客户机发送信息
        /// </summary>
        /// <param name="DestClientInfo"></param>
        /// <param name="NotifyType"></param>
        /// <param name="NotifyMessage"></param>
        /// <param name="NotifyTag"></param>
        public void NotifyOtherClient(WFPListenerBase DestClientInfo, EnumNotifyType NotifyType, string NotifyMessage, object NotifyTag)
        {
            SimpleNotifyEventArgs args;
            try
            {
                //如果目标客户就是自己，则不通知
                if (!(DestClientInfo.ClientName != this.ClientName || DestClientInfo.ClientIP != this.ClientIP))
                    return;
                // Same flow as the overload above, with NotifyTag attached to the arguments for
                // the receiving client to read.
                args = new SimpleNotifyEventArgs(NotifyType, NotifyMessage, NotifyTag);
                if (NotifyType != EnumNotifyType.OtherWillLogout)
                {
                    SimpleNotifyEventHandler NotifyHandler = new SimpleNotifyEventHandler(DestClientInfo.ClientNotifyEventHandler);
                    NotifyHandler.BeginInvoke(this, args, null, null);
                }
                else
                {
                    DestClientInfo.ClientNotifyEventHandler(this, args);
                }
            }
            catch
            {
                if (NotifyType != EnumNotifyType.OtherWillLogout)
                {
                    args = new SimpleNotifyEventArgs(EnumNotifyType.OperationReport, "向其它客户机发送消息失败");
                    this.ClientNotifyEventHandler(this, args);
                }
            }
        }
        /// <summary>
        /// 向某个客户机发送信息
        /// </summary>
        /// <param name="DestClientInfo"></param>
        /// <param name="NotifyType"></param>
        /// <param name="NotifyMessage"></param>
        /// <param name="AttachmentList"></param>
        public void NotifyOtherClient(WFPListenerBase DestClientInfo, EnumNotifyType NotifyType, string NotifyMessage, List<WFPNotifyAttachmentInfo> AttachmentList)
        {
            SimpleNotifyEventArgs args;
            try
            {
                //如果目标客户就是自己，则不通知
                if (!(DestClientInfo.ClientName != this.ClientName || DestClientInfo.ClientIP != this.ClientIP))
                    return;
                // Same flow again, with the attachment list carried in the arguments.
                args = new SimpleNotifyEventArgs(NotifyType, NotifyMessage,AttachmentList);
                if (NotifyType != EnumNotifyType.OtherWillLogout)
                {
                    SimpleNotifyEventHandler NotifyHandler = new SimpleNotifyEventHandler(DestClientInfo.ClientNotifyEventHandler);
                    NotifyHandler.BeginInvoke(this, args, null, null);
                }
                else
                {
                    DestClientInfo.ClientNotifyEventHandler(this, args);
                }
            }
            catch
            {
                if (NotifyType != EnumNotifyType.OtherWillLogout)
                {
                    args = new SimpleNotifyEventArgs(EnumNotifyType.OperationReport, "向其它客户机发送消息失败");
                    this.ClientNotifyEventHandler(this, args);
                }
            }
        }
        /// <summary>
        /// 向某个客户机发送信息
        /// </summary>
        /// <param name="DestClientInfo"></param>
        /// <param name="NotifyType"></param>
        /// <param name="NotifyMessage"></param>
        /// <param name="AttachmentList"></param>
        /// <param name="NotifyTag"></param>
        public void NotifyOtherClient(WFPListenerBase DestClientInfo, EnumNotifyType NotifyType, string NotifyMessage, List<WFPNotifyAttachmentInfo> AttachmentList, object NotifyTag)
        {
            SimpleNotifyEventArgs args;
            try
            {
                //如果目标客户就是自己，则不通知
                if (!(DestClientInfo.ClientName != this.ClientName || DestClientInfo.ClientIP != this.ClientIP))
                    return;
                // The constructor takes the tag before the attachment list, the reverse of this
                // method's parameter order.
                args = new SimpleNotifyEventArgs(NotifyType, NotifyMessage, NotifyTag,AttachmentList);
                if (NotifyType != EnumNotifyType.OtherWillLogout)
                {
                    SimpleNotifyEventHandler NotifyHandler = new SimpleNotifyEventHandler(DestClientInfo.ClientNotifyEventHandler);
                    NotifyHandler.BeginInvoke(this, args, null, null);
                }
                else
                {
                    DestClientInfo.ClientNotifyEventHandler(this, args);
                }
            }
            catch
            {
                if (NotifyType != EnumNotifyType.OtherWillLogout)
                {
                    args = new SimpleNotifyEventArgs(EnumNotifyType.OperationReport, "向其它客户机发送消息失败");
                    this.ClientNotifyEventHandler(this, args);
                }
            }
        }

        #region 通知客户消息事件
        /// <summary>
        /// 异常事件处理
        /// </summary>
        /// <param name="sender">异常事件触发者</param>
        /// <param name="args">预警事件参数</param>
        public void ServerPrewarningEventHandler(object sender, PrewarningEventArgs args)
        {
            // The sender is replaced with this listener, so the client hook cannot see who
            // originally raised the prewarning; the arguments pass through unchanged.
            ClientPrewarningEventHandler(this,args);
        }
        /// <summary>
        /// 处理服务端通知消息
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="NotifyMessage">通知消息，为空时表示服务端即将关闭</param>
        public void ServerNotifyEventHandler(object sender, string NotifyMessage)
        {
            SimpleNotifyEventArgs args = null;
            // An empty message is the shutdown signal and becomes ServerWillShutdown with empty
            // text. Any other value, including null because null != "", is sent as an
            // OperationReport carrying that value.
            if (NotifyMessage != "")
                args = new SimpleNotifyEventArgs(EnumNotifyType.OperationReport, NotifyMessage);
            else
                args = new SimpleNotifyEventArgs(EnumNotifyType.ServerWillShutdown, "");

            // Server notices reach the same hook that NotifyOtherClient uses for messages from
            // other listeners, so the hook must tell them apart by notify type.
            ClientNotifyEventHandler(this, args);
        }

        /// <summary>
        /// 地图数据更新事件
        /// </summary>
        /// <param name="sender">发送者对象</param>
        /// <param name="args">事件参数</param>
        public void ServerMapUpdateEventHandler(object sender, MapUpdatedEventArgs args)
        {
            // As with prewarnings, this listener replaces the original sender.
            this.ClientMapUpdateEventHandler(this, args);
        }

        /// <summary>
        /// 数据层中传感器增加或者删除后数据前端数据更新的方法
        /// </summary>
        /// <param name="sensder">事件发生源</param>
        /// <param name="Args">传感器增加或者删除信息</param>
        /// <param name="bIsUpdate">是否更新数据</param>
        public void ServerSenserUpdateEventHandler(object sensder, SensorUpdateEventArgs Args,bool bIsUpdate)
        {
            // Unlike the handlers above, the sensor and working face update handlers pass the
            // original sender through unchanged.
            ClientNotifyClientServerSensorUpdateFinishedEnventHandler(sensder, Args, bIsUpdate);
        }

        /// <summary>
        /// 传感器是否存在
        /// </summary>
        /// <param name="pIsExsited"></param>
        public void ServerCheckOneSensorIsExsitedFinishedEventHandler(bool pIsExsited)
        {
            // Forwards only the existence flag, with no sender or sensor identity, so the answer
            // itself does not say which sensor it refers to.
            ClientNotifyOneSensorIsExsitedFinishedEventHandler(pIsExsited);
        }

        public void ServerWorkFaceUpdateEventHandler(object sender, WorkFaceStatusUpdateArgs Args)
        {
            ClientWorkFaceUpdateEventHandler(sender, Args);
        }

        /// <summary>
        /// 工作面是否有瓦斯爆炸危害
        /// </summary>
        /// <param name="lstGasExplodeForecastResultInfo"></param>
        public void ServerFaceGasExplodeForecastEventHander(List<GasExplodeForecastResultInfo> lstGasExplodeForecastResultInfo)
        {
            // The whole list of results is passed in a single call to the client hook.
            ClientFaceGasExplodeForecastEventHander(lstGasExplodeForecastResultInfo);
        }
        /// <summary>
        /// 客户端预警事件处理
        /// </summary>
        /// <param name="sender">预警事件触发者</param>
        /// <param name="args">预警事件参数</param>
        public virtual void ClientPrewarningEventHandler(object sender, PrewarningEventArgs args)
        {
        }

        /// <summary>
        /// 处理传感器是否存的的方法
        /// </summary>
        /// <param name="pIsExsited">true:已经存在 false:不存在</param>
        public virtual void ClientNotifyOneSensorIsExsitedFinishedEventHandler(bool pIsExsited)
        {

        }
        /// <summary>
        /// 服务端通知客户都事件流程
        /// </summary> 
        public virtual void ClientNotifyEventHandler(object sender, SimpleNotifyEventArgs args)
        {
        }
        /// <summary>
        /// 处理地图更新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public virtual void ClientMapUpdateEventHandler(object sender, MapUpdatedEventArgs args)
        {
        }
        /// <summary>
        /// 数据层中传感器增加或者删除后数据前端数据更新的方法
        /// </summary>
        /// <param name="sensder">事件发生源</param>
        /// <param name="Args">传感器增加或者删除信息</param>
        /// <param name="bIsUpdate">是否更新数据</param>
        public virtual void ClientNotifyClientServerSensorUpdateFinishedEnventHandler(object sensder, SensorUpdateEventArgs Args,bool bIsUpdate)
        {
        }
        /// <summary>
        /// 工作面状态变化事件回掉方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pWorkFaceStateUpDateArgs"></param>
        public virtual void ClientWorkFaceUpdateEventHandler(object sender, WorkFaceStatusUpdateArgs pWorkFaceStateUpDateArgs)
        {
        }

        /// <summary>
        /// Like every Client* hook in this class, the base body is empty, so without an override in
        /// a derived class the forecast list is discarded.
        /// </summary>
        public virtual void ClientFaceGasExplodeForecastEventHander(List<GasExplodeForecastResultInfo> lstGasExplodeForecastResultInfo)
        {

        }
        #endregion
    }
}
