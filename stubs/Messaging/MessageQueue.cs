// Stand-in for System.Messaging (MSMQ), which can't be had here: a queue is a folder named by its path,
// each message a file in it, taken off oldest first. Only the members that this project calls.
using System.IO;
using System.Linq;
using System.Threading;

namespace System.Messaging
{
    public class Message
    {
        public Stream BodyStream { get; set; }
    }

    public class MessageQueueException : Exception
    {
        public MessageQueueException(string strMessage) : base(strMessage)
        {
        }
    }

    public class MessageQueue
    {
        private readonly string strPath;

        /// <summary>
        /// The path is a file system folder in this stub, not an MSMQ queue path.
        /// </summary>
        public MessageQueue(string strPath)
        {
            this.strPath = strPath;
        }

        /// <summary>
        /// A non-Message argument throws InvalidCastException here, whereas MSMQ serializes any
        /// other object into a new message body.
        /// </summary>
        public void Send(object objMessage)
        {
            if (!Directory.Exists(strPath))
                throw new MessageQueueException("Queue does not exist: " + strPath);

            MemoryStream msBody = new MemoryStream();
            ((Message)objMessage).BodyStream.CopyTo(msBody);
            string strName = DateTime.UtcNow.Ticks.ToString("D20") + "_" + Guid.NewGuid().ToString("N");
            File.WriteAllBytes(Path.Combine(strPath, strName + ".tmp"), msBody.ToArray());
            File.Move(Path.Combine(strPath, strName + ".tmp"), Path.Combine(strPath, strName + ".msg"));
        }

        public Message Receive(TimeSpan tsTimeout)
        {
            DateTime dtEnd = DateTime.UtcNow + tsTimeout;
            while (true)
            {
                string strFile = Directory.Exists(strPath) ? Directory.GetFiles(strPath, "*.msg").OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault() : null;
                if (strFile != null)
                {
                    byte[] bytBody = File.ReadAllBytes(strFile);
                    File.Delete(strFile);
                    return new Message { BodyStream = new MemoryStream(bytBody) };
                }
                if (DateTime.UtcNow >= dtEnd)
                    throw new MessageQueueException("Timeout for the requested operation has expired.");
                Thread.Sleep(50);
            }
        }
    }
}
