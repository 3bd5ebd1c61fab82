/*
 * Passes server events and client-to-client messages between WFPListenerBase objects over a .NET
 * Remoting TCP channel on the loopback address. It then checks what reaches the overridden client
 * handlers. Two ClientListener objects are published on the channel and reached through proxies,
 * so arguments cross the wire serialized and arrive as copies. Server methods called on a proxy
 * reach the matching client handler. NotifyOtherClient delivers to another listener, skips the
 * sender itself and reports a failed delivery back to the sender. The published objects and the
 * channel are released in finally.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using IXVOTEC.MSRP.MetadataLib;
using Xunit;

namespace IXVOTEC.MSRP.WFPCommon.Tests
{
    public class ListenerTests : DatabaseTest
    {
        /// <summary>
        /// A client's listener as a client program writes it: it keeps what reaches its overrides.
        /// </summary>
        public class ClientListener : WFPListenerBase
        {
            /// <summary>
            /// Each handler call is stored as one array; BlockingCollection lets the test wait for
            /// calls that arrive on a remoting thread.
            /// </summary>
            public readonly BlockingCollection<object[]> Received = new BlockingCollection<object[]>();

            /// <summary>
            /// m_ClientName and m_ClientIP are base-class fields; the sends below show that the
            /// sender is told apart from a target only by name and IP together.
            /// </summary>
            public ClientListener(string name, string ip)
            {
                m_ClientName = name;
                m_ClientIP = ip;
            }

            /// <summary>
            /// Waits up to timeout milliseconds for the next recorded call and fails the test if
            /// none comes; with 0 the call must already be recorded, that is, delivered before the
            /// sending call returned.
            /// </summary>
            public object[] Next(int timeout = 10000)
            {
                object[] item;
                Assert.True(Received.TryTake(out item, timeout), "nothing delivered");
                return item;
            }

            public override void ClientPrewarningEventHandler(object sender, PrewarningEventArgs args) { Received.Add(new[] { sender, args }); }
            public override void ClientNotifyEventHandler(object sender, SimpleNotifyEventArgs args) { Received.Add(new[] { sender, args }); }
            public override void ClientMapUpdateEventHandler(object sender, MapUpdatedEventArgs args) { Received.Add(new[] { sender, args }); }
            /// <summary>
            /// This override also records the bool flag, so its array holds three entries instead
            /// of two.
            /// </summary>
            public override void ClientNotifyClientServerSensorUpdateFinishedEnventHandler(object sensder, SensorUpdateEventArgs Args, bool bIsUpdate) { Received.Add(new[] { sensder, Args, bIsUpdate }); }
            /// <summary>
            /// Handlers without a sender store only their argument, at index 0.
            /// </summary>
            public override void ClientNotifyOneSensorIsExsitedFinishedEventHandler(bool pIsExsited) { Received.Add(new object[] { pIsExsited }); }
            public override void ClientWorkFaceUpdateEventHandler(object sender, WorkFaceStatusUpdateArgs args) { Received.Add(new[] { sender, args }); }
            public override void ClientFaceGasExplodeForecastEventHander(List<GasExplodeForecastResultInfo> list) { Received.Add(new object[] { list }); }
        }

        [Fact]
        public void ServerEventsAndClientMessagesCrossATcpRemotingChannel()
        {
            WorkFaceBaseInfo face = PrewarningResultTests.NewFace();
            // Both results are saved so that they carry master IDs, which are compared after
            // crossing the channel.
            WFSirenResultInfo siren = PrewarningResultTests.NewSiren(face);
            WFForecastResultInfo forecast = PrewarningResultTests.NewForecast(face);
            Assert.True(siren.SaveToDB(7) && forecast.SaveToDB(7));

            // Port 0 lets the system choose a free port; bindTo and machineName keep the channel
            // and the URIs it reports on the loopback address.
            IDictionary properties = new Hashtable { { "name", "ListenerTests" }, { "port", 0 }, { "bindTo", "127.0.0.1" }, { "machineName", "127.0.0.1" } };
            // TypeFilterLevel.Full is needed because listener references and result objects travel
            // as remoting arguments, which the default Low level refuses.
            TcpChannel channel = new TcpChannel(properties, null, new BinaryServerFormatterSinkProvider { TypeFilterLevel = TypeFilterLevel.Full });
            // The channel name "ListenerTests" must be unregistered in finally; registering the
            // same name again would throw.
            ChannelServices.RegisterChannel(channel, false);
            ClientListener a = new ClientListener("A", "10.0.0.1"), b = new ClientListener("B", "10.0.0.2");
            try
            {
                // The first channel URI carries the port actually chosen; the object URIs are
                // appended to it.
                string url = ((ChannelDataStore)channel.ChannelData).ChannelUris[0] + "/";
                // Publishing a and b under fixed URIs lets the proxies below reach these very
                // instances.
                RemotingServices.Marshal(a, "A");
                RemotingServices.Marshal(b, "B");
                WFPListenerBase toA = (WFPListenerBase)RemotingServices.Connect(typeof(WFPListenerBase), url + "A");
                WFPListenerBase toB = (WFPListenerBase)RemotingServices.Connect(typeof(WFPListenerBase), url + "B");

                // The server raises its events on client A's listener.
                PrewarningEventArgs sent = new PrewarningEventArgs(siren, forecast);
                // The event args are serialized through the proxy, so the handler gets a copy: a
                // different object, equal field by field.
                toA.ServerPrewarningEventHandler("server", sent);
                object[] got = a.Next();
                PrewarningEventArgs prewarning = (PrewarningEventArgs)got[1];
                // The client handler receives its own listener as sender, not the "server" string
                // passed in.
                Assert.Same(a, got[0]);
                Assert.NotSame(sent, prewarning);
                Assert.Equal(sent.ReleaseTime, prewarning.ReleaseTime);
                Assert.Equal(siren.PreMasterID, prewarning.SirenResultInfo.PreMasterID);
                Assert.Equal("J0000001", prewarning.SirenResultInfo.CurWorkFaceInfo.WorkFaceCode);
                Assert.Equal(4, prewarning.SirenResultInfo.ResultDetailInfo[2].Depth);
                Assert.Equal(forecast.ForecastMasterID, prewarning.ForecastResultInfo.ForecastMasterID);

                // An empty message becomes a ServerWillShutdown notice; a non-empty one becomes an
                // OperationReport carrying the text.
                toA.ServerNotifyEventHandler("server", "");
                Assert.Equal(EnumNotifyType.ServerWillShutdown, ((SimpleNotifyEventArgs)a.Next()[1]).NotifyType);
                toA.ServerNotifyEventHandler("server", "数据库已备份");
                got = a.Next();
                Assert.Same(a, got[0]);
                Assert.Equal("OperationReport 数据库已备份", ((SimpleNotifyEventArgs)got[1]).NotifyType + " " + ((SimpleNotifyEventArgs)got[1]).NotifyMessage);
                toA.ServerMapUpdateEventHandler("server", new MapUpdatedEventArgs("u1", "C", 3));
                got = a.Next();
                Assert.Same(a, got[0]);
                Assert.Equal("u1", ((MapUpdatedEventArgs)got[1]).UserLoginID);
                // The sensor and work-face events pass the caller's sender string through, unlike
                // the prewarning, notify and map events.
                toA.ServerSenserUpdateEventHandler("server", new SensorUpdateEventArgs("G1", "M1"), true);
                got = a.Next();
                Assert.Equal(new object[] { "server", "M1", true }, new[] { got[0], ((SensorUpdateEventArgs)got[1]).ToMineCode, got[2] });
                // This event carries only the bool, which is recorded at index 0.
                toA.ServerCheckOneSensorIsExsitedFinishedEventHandler(true);
                Assert.True((bool)a.Next()[0]);
                toA.ServerWorkFaceUpdateEventHandler("server", new WorkFaceStatusUpdateArgs());
                got = a.Next();
                Assert.Equal("server", got[0]);
                Assert.IsType<WorkFaceStatusUpdateArgs>(got[1]);
                // The explosion list and its result objects survive serialization, including the
                // nested work face.
                toA.ServerFaceGasExplodeForecastEventHander(new List<GasExplodeForecastResultInfo> { new GasExplodeForecastResultInfo(face, EnumExplosionSynGrade.SYN2, "瓦斯积聚", PrewarningResultTests.s_Time) });
                GasExplodeForecastResultInfo explosion = ((List<GasExplodeForecastResultInfo>)a.Next()[0])[0];
                Assert.Equal("SYN2 瓦斯积聚 J0000001", explosion.ExplosionSynGrade + " " + explosion.ExplosionSynDescription + " " + explosion.WorkFaceBaseInfo.WorkFaceCode);

                // Client A messages client B, never itself; a logout notice is there at once.
                a.NotifyOtherClient(toB, "你好");
                // b receives A's listener as sender, so it can read the sender's ClientName.
                got = b.Next();
                Assert.Equal("A", ((WFPListenerBase)got[0]).ClientName);
                Assert.Equal("ChatNotify 你好", ((SimpleNotifyEventArgs)got[1]).NotifyType + " " + ((SimpleNotifyEventArgs)got[1]).NotifyMessage);
                a.NotifyOtherClient(toB, EnumNotifyType.OtherWillLogout, "再见");
                Assert.Equal("再见", ((SimpleNotifyEventArgs)b.Next(0)[1]).NotifyMessage);
                // The fourth argument becomes NotifyTag and arrives as a copy with the same
                // PreMasterID.
                a.NotifyOtherClient(toB, EnumNotifyType.ChatNotify, "结果", siren);
                Assert.Equal(siren.PreMasterID, ((WFSirenResultInfo)((SimpleNotifyEventArgs)b.Next()[1]).NotifyTag).PreMasterID);
                // With an attachment list, the fifth argument is the tag; the attachment bytes
                // arrive unchanged.
                a.NotifyOtherClient(toB, EnumNotifyType.ChatNotify, "附件", new List<WFPNotifyAttachmentInfo> { new WFPNotifyAttachmentInfo("a.txt", "txt", new byte[] { 1, 2 }) }, "tag");
                SimpleNotifyEventArgs attached = (SimpleNotifyEventArgs)b.Next()[1];
                Assert.Equal(new byte[] { 1, 2 }, attached.AttachmentInfoList[0].AttachmentContent);
                Assert.Equal("tag", attached.NotifyTag);

                // Each NotifyOtherClient overload is called once with the sender's own proxy; the
                // final check confirms that none of them reached a.
                a.NotifyOtherClient(toA, "自己");
                a.NotifyOtherClient(toA, EnumNotifyType.ChatNotify, "自己");
                a.NotifyOtherClient(toA, EnumNotifyType.ChatNotify, "自己", siren);
                a.NotifyOtherClient(toA, EnumNotifyType.ChatNotify, "自己", new List<WFPNotifyAttachmentInfo>());
                a.NotifyOtherClient(toA, EnumNotifyType.ChatNotify, "自己", null, null);

                // Another client on the sender's IP or with its machine name is not the sender.
                ClientListener sameIP = new ClientListener("A2", "10.0.0.1"), sameName = new ClientListener("A", "10.0.0.3");
                a.NotifyOtherClient(sameIP, "同一地址");
                a.NotifyOtherClient(sameName, EnumNotifyType.OtherWillLogout, "同名");
                a.NotifyOtherClient(sameIP, EnumNotifyType.ChatNotify, "结果", siren);
                a.NotifyOtherClient(sameName, EnumNotifyType.ChatNotify, "附件", new List<WFPNotifyAttachmentInfo>());
                a.NotifyOtherClient(sameIP, EnumNotifyType.ChatNotify, "标签", null, "tag");
                // sameName's logout notice is read with no wait, and its attachment message is
                // read with a normal wait.
                Assert.Equal("同名", ((SimpleNotifyEventArgs)sameName.Next(0)[1]).NotifyMessage);
                Assert.Equal("附件", ((SimpleNotifyEventArgs)sameName.Next()[1]).NotifyMessage);
                // The three messages to sameIP are read without assuming an order, so both sides
                // are sorted ordinally before comparing.
                string[] messages = { ((SimpleNotifyEventArgs)sameIP.Next()[1]).NotifyMessage, ((SimpleNotifyEventArgs)sameIP.Next()[1]).NotifyMessage, ((SimpleNotifyEventArgs)sameIP.Next()[1]).NotifyMessage };
                Assert.Equal(new[] { "同一地址", "标签", "结果" }.OrderBy(m => m, StringComparer.Ordinal), messages.OrderBy(m => m, StringComparer.Ordinal));

                // A failed delivery is reported back to the sender, except a logout notice.
                WFPListenerBase gone = (WFPListenerBase)RemotingServices.Connect(typeof(WFPListenerBase), url + "Gone");
                // The failed logout notice reports nothing back; the failed chat message queues an
                // OperationReport on a before NotifyOtherClient returns.
                a.NotifyOtherClient(gone, EnumNotifyType.OtherWillLogout, "再见");
                a.NotifyOtherClient(gone, "你好");
                got = a.Next(0);
                Assert.Equal("OperationReport 向其它客户机发送消息失败", ((SimpleNotifyEventArgs)got[1]).NotifyType + " " + ((SimpleNotifyEventArgs)got[1]).NotifyMessage);
                object[] stray;
                // Waits half a second for any stray call to a, and checks that b and the two local
                // listeners have nothing left over.
                Assert.False(a.Received.TryTake(out stray, 500) || b.Received.Count > 0 || sameIP.Received.Count + sameName.Received.Count > 0);
            }
            finally
            {
                // Disconnecting the published objects and unregistering the channel frees the port
                // and the channel name for other tests.
                RemotingServices.Disconnect(a);
                RemotingServices.Disconnect(b);
                ChannelServices.UnregisterChannel(channel);
            }
        }
    }
}
