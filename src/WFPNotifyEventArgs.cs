/*
 * Event data for notifications: a notify type, a message, an optional tag object and an optional
 * list of attachments, each attachment holding a name, a type string and its own copy of the
 * content bytes. Both classes are marked Serializable, so serializing an instance also serializes
 * the tag and every attachment, which then must be serializable too. Values are assigned only in
 * constructors and the classes expose getters only.
 */
using System;
using System.Collections.Generic;

namespace IXVOTEC.MSRP.WFPCommon
{
    [Serializable]
    public class WFPNotifyAttachmentInfo
    {
        /// <summary>
        /// Copies AttachmentContent into a new array, so later changes to the caller's array do not
        /// reach the attachment, and AttachmentSize is the byte count of that copy. A null content
        /// array throws at the Length access.
        /// </summary>
        public WFPNotifyAttachmentInfo(string AttachmentName, string AttachmentType, byte[] AttachmentContent)
        {
            m_AttachmentName = AttachmentName;
            m_AttachmentType = AttachmentType;
            m_AttachmentContent = new byte[AttachmentContent.Length];
            AttachmentContent.CopyTo(m_AttachmentContent, 0);
            m_AttachmentSize = m_AttachmentContent.Length;
        }

        private string m_AttachmentName = "";
        public string AttachmentName
        {
            get
            {
                return m_AttachmentName;
            }
        }
        private string m_AttachmentType = "";
        public string AttachmentType
        {
            get
            {
                return m_AttachmentType;
            }
        }
        private bool m_IsCompress = false;
        public bool IsCompress
        {
            get
            {
                return m_IsCompress;
            }
        }

        private int m_AttachmentSize = 0;
        public int AttachmentSize
        {
            get
            {
                return m_AttachmentSize;
            }
        }

        private byte[] m_AttachmentContent = null;
        /// <summary>
        /// Returns the stored array itself, so a caller writing into it changes the attachment's
        /// content while AttachmentSize stays as set.
        /// </summary>
        public byte[] AttachmentContent
        {
            get
            {
                return m_AttachmentContent;
            }
        }
    }

    [Serializable]
    public class SimpleNotifyEventArgs :EventArgs
    {
        private EnumNotifyType m_NotifyType;
        private string m_NotifyMessage = "";
        private object m_NotifyTag = null;
        private List<WFPNotifyAttachmentInfo> m_NotifyAttachmentInfo = null;

        public SimpleNotifyEventArgs(EnumNotifyType NotifyType, string NotifyMessage)
        {
            m_NotifyType = NotifyType;
            m_NotifyMessage = NotifyMessage;
            m_NotifyTag = null;
            m_NotifyAttachmentInfo = null;
        }

        public SimpleNotifyEventArgs(EnumNotifyType NotifyType, string NotifyMessage, object NotifyTag)
        {
            m_NotifyType = NotifyType;
            m_NotifyMessage = NotifyMessage;
            m_NotifyTag = NotifyTag;
            m_NotifyAttachmentInfo = null;
        }

        /// <summary>
        /// The attachment list is kept by reference rather than copied, so later edits to the
        /// caller's list show up here.
        /// </summary>
        public SimpleNotifyEventArgs(EnumNotifyType NotifyType, string NotifyMessage, List<WFPNotifyAttachmentInfo> AttachmentInfoList)
        {
            m_NotifyType = NotifyType;
            m_NotifyMessage = NotifyMessage;
            m_NotifyTag = null;
            m_NotifyAttachmentInfo = AttachmentInfoList;
        }

        public SimpleNotifyEventArgs(EnumNotifyType NotifyType, string NotifyMessage, object NotifyTag, List<WFPNotifyAttachmentInfo> AttachmentInfoList)
        {
            m_NotifyType = NotifyType;
            m_NotifyMessage = NotifyMessage;
            m_NotifyTag = NotifyTag;
            m_NotifyAttachmentInfo = AttachmentInfoList;
        }

        public EnumNotifyType NotifyType
        {
            get
            {
                return m_NotifyType;
            }
        }

        public string NotifyMessage
        {
            get
            {
                return m_NotifyMessage;
            }
        }

        public object NotifyTag
        {
            get
            {
                return m_NotifyTag;
            }
        }

        /// <summary>
        /// Returns 0 when no list was given, while AttachmentInfoList then returns null, so check
        /// the count before enumerating the list.
        /// </summary>
        public int AttachmentCount { get { if (m_NotifyAttachmentInfo == null) return 0; else return m_NotifyAttachmentInfo.Count; } }

        public List<WFPNotifyAttachmentInfo> AttachmentInfoList
        {
            get
            {
                return m_NotifyAttachmentInfo;
            }
        }


    }
    
}
