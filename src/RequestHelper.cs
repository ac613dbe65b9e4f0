using System;
using System.Linq;
using System.Text;
using System.IO;

namespace MapControl
{
   /// <summary>
   /// Static wrapper around WebRequest that sends a form-encoded request and returns the whole
   /// response body as a UTF-8 string.
   /// </summary>
   public class RequestHelper
    {
        /// <summary>
        /// 请求URL。
        /// </summary>
        /// <param name="url">URL。</param>
        /// <param name="data">数据。</param>
        /// <param name="method">请求方法，默认为POST。</param>
        /// <returns>字符串格式的响应。</returns>
        public static string RequestUrl(string url, byte[] data, string method = "POST")
        {

            // Any exception is caught and its message is returned in place of a body, so callers
            // get text back either way and must tell the two apart by parsing.
            try
            {
                ////1.初始化请求类并设置各种属性（请求的方式[POST、GET]）、请求内容类型、字节数组长度等。
                System.Net.WebRequest httpWebRequest = System.Net.WebRequest.Create(url);
                httpWebRequest.Method = method;
                // The form content type is sent even when the body is empty, as it is for every
                // caller in this component.
                httpWebRequest.ContentType = "application/x-www-form-urlencoded";
                // 设置请求体
                if (data != null && data.Length > 0)
                {
                    // ContentLength must be set before GetRequestStream is opened; the request
                    // stream expects exactly this many bytes.
                    httpWebRequest.ContentLength = data.Length;
                    Stream writer = httpWebRequest.GetRequestStream();
                    writer.Write(data, 0, data.Length);
                    writer.Close();
                }
                else
                {
                    // A bodiless POST still needs an explicit zero length.
                    httpWebRequest.ContentLength = 0;
                }

                //2.通过调用请求类的getResponse方法，向HTTP请求服务器进发送数据，得到一个响应对象。
                System.Net.WebResponse webResponse = httpWebRequest.GetResponse();
                //3. 获得响应中的输入流 （可以用来解析HTTP请求服务器端 发送的数据）
                Stream stream = webResponse.GetResponseStream();
                MemoryStream msResponse = new MemoryStream();
                int bufferSize = 1024;
                byte[] buffer = new byte[bufferSize];
                // The body is read until the stream ends, so a reply without a Content-Length
                // (chunked, or closed by the server) is read whole, and one cut short ends the loop.
                // The response and its stream are closed even when reading fails.
                using (webResponse)
                using (stream)
                {
                    int length;
                    // Read may return fewer than 1024 bytes, so only the count actually read is
                    // written.
                    while ((length = stream.Read(buffer, 0, bufferSize)) > 0)
                    {
                        msResponse.Write(buffer, 0, length);
                    }
                }
                string strResponse = System.Text.Encoding.UTF8.GetString(msResponse.ToArray());

                return strResponse;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
    }
}
