/*
 * Three work-face event signatures: each passes the sender plus a message, prewarning or status
 * update.
 */
namespace IXVOTEC.MSRP.WFPCommon
{
    public delegate void WorkFaceNotifyDelegate(object sender, string NotifyMessage);
    public delegate void WorkFacePrewarningDelegate(object sender, PrewarningEventArgs Args);
    public delegate void WorkFaceStatusUpdateDelegate(object sender, WorkFaceStatusUpdateArgs Args);
}
