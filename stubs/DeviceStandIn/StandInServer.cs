// Stand-in for the cameras, decoders and recorders: an HTTP server on 127.0.0.1 that plays one
// device, keeps its state, and computes each reply from the request and that state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace DeviceStandIn
{
    /// <summary>
    /// One request as the device sees it. The query is kept raw: '+' stays '+'.
    /// </summary>
    public class StandInRequest
    {
        public string Method;
        public string Path;
        public string Query;
        public NameValueList QueryItems;
        public WebHeaderCollection Headers;
        public byte[] Body;

        public string BodyText
        {
            get { return Encoding.UTF8.GetString(Body); }
        }
    }

    /// <summary>
    /// Name=value pairs in their order, split on '&amp;' and '=' without any decoding.
    /// </summary>
    public class NameValueList : List<KeyValuePair<string, string>>
    {
        public static NameValueList Parse(string text)
        {
            NameValueList list = new NameValueList();
            foreach (string item in (text ?? string.Empty).Split('&'))
            {
                if (0 == item.Length)
                {
                    continue;
                }
                int nEq = item.IndexOf('=');
                list.Add(0 > nEq ? new KeyValuePair<string, string>(item, string.Empty)
                                 : new KeyValuePair<string, string>(item.Substring(0, nEq), item.Substring(nEq + 1)));
            }
            return list;
        }

        public string this[string name]
        {
            get
            {
                foreach (KeyValuePair<string, string> pair in this)
                {
                    if (pair.Key == name)
                    {
                        return pair.Value;
                    }
                }
                return null;
            }
        }
    }

    /// <summary>
    /// The reply to send; null from a device means it answers nothing (the connection is dropped).
    /// </summary>
    public class StandInReply
    {
        public int Status = 200;
        public string ContentType = "text/html; charset=utf-8";
        public byte[] Body = new byte[0];
        public Dictionary<string, string> Headers = new Dictionary<string, string>();

        public static StandInReply Text(int status, string text)
        {
            StandInReply reply = new StandInReply();
            reply.Status = status;
            reply.Body = Encoding.UTF8.GetBytes(text);
            return reply;
        }

        public static StandInReply Bytes(int status, string contentType, byte[] body)
        {
            StandInReply reply = new StandInReply();
            reply.Status = status;
            reply.ContentType = contentType;
            reply.Body = body;
            return reply;
        }
    }

    /// <summary>
    /// Serves one device on http://127.0.0.1:port/; while the device restarts, connections are refused.
    /// </summary>
    public class StandInServer : IDisposable
    {
        private readonly HttpListener m_listener = new HttpListener();
        private readonly StandInDevice m_device;
        private readonly int m_port;
        private Thread m_thread;
        private volatile bool m_disposed;

        public int Port
        {
            get { return m_port; }
        }

        public StandInServer(int port, StandInDevice device)
        {
            m_port = port;
            m_device = device;
            m_listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
        }

        public void Start()
        {
            m_listener.Start();
            m_thread = new Thread(Serve);
            m_thread.IsBackground = true;
            m_thread.Start();
        }

        public void Dispose()
        {
            lock (m_listener)
            {
                m_disposed = true;
                m_listener.Close();
            }
        }

        private void Serve()
        {
            while (false == m_disposed)
            {
                HttpListenerContext context;
                try
                {
                    context = m_listener.GetContext();
                }
                catch (Exception)
                {
                    // stopped while the device restarts, or disposed
                    Thread.Sleep(100);
                    continue;
                }
                ThreadPool.QueueUserWorkItem(state => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            try
            {
                StandInRequest request = new StandInRequest();
                request.Method = context.Request.HttpMethod;
                string rawUrl = context.Request.RawUrl;
                int nQuery = rawUrl.IndexOf('?');
                request.Path = 0 > nQuery ? rawUrl : rawUrl.Substring(0, nQuery);
                request.Query = 0 > nQuery ? string.Empty : rawUrl.Substring(nQuery + 1);
                request.QueryItems = NameValueList.Parse(request.Query);
                request.Headers = new WebHeaderCollection();
                request.Headers.Add(context.Request.Headers);
                using (MemoryStream ms = new MemoryStream())
                {
                    context.Request.InputStream.CopyTo(ms);
                    request.Body = ms.ToArray();
                }

                StandInReply reply = m_device.Handle(request);
                if (null == reply)
                {
                    context.Response.Abort();
                    return;
                }
                context.Response.StatusCode = reply.Status;
                context.Response.ContentType = reply.ContentType;
                foreach (KeyValuePair<string, string> header in reply.Headers)
                {
                    context.Response.AddHeader(header.Key, header.Value);
                }
                context.Response.ContentLength64 = reply.Body.Length;
                context.Response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                context.Response.Close();
                if (m_device.IsRestarting)
                {
                    RefuseWhileRestarting();
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("stand-in: " + ex.Message);
                try
                {
                    context.Response.Abort();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Stops listening until the device's restart ends, so that connections are refused.
        /// </summary>
        private void RefuseWhileRestarting()
        {
            lock (m_listener)
            {
                if (m_disposed || false == m_listener.IsListening)
                {
                    return;
                }
                m_listener.Stop();
            }
            while (m_device.IsRestarting)
            {
                Thread.Sleep(100);
            }
            lock (m_listener)
            {
                if (false == m_disposed)
                {
                    m_listener.Start();
                }
            }
        }
    }
}
