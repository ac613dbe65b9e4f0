/*
 * Checks BaiduMap's coordinate conversion and address lookup, and how RequestHelper reads HTTP
 * replies. A static constructor points http_proxy at a local server started once, so BaiduMap's
 * requests reach it. no_proxy sends localhost requests straight to their target, which lets the
 * RequestUrl tests talk to the one-shot listeners that Reply opens.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MapControl;
using Xunit;

namespace MapControl.Tests
{
    /// <summary>
    /// BaiduMap's two jobs through its own calls, against the stand-in for Baidu's web services,
    /// started here and reached through http_proxy.
    /// </summary>
    public class BaiduMapTests
    {
        static BaiduMapTests()
        {
            // Start is given 0, and its return value becomes the proxy's port. The environment
            // variables are process-wide, so they also apply to requests made after this class has
            // run.
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + BaiduServices.Program.Start(0));
            // Without this, requests to Reply's listeners and to localhost:1 would go to the proxy
            // instead.
            Environment.SetEnvironmentVariable("no_proxy", "localhost");
        }

        [Fact]
        public void WgsPointsAreConvertedToBaidu()
        {
            CoordTransResult result = BaiduMap.TransToBaiduCoord("116.404,39.915;121.4737,31.2304", MapCoordinateType.GPS_ANGLE);
            Assert.Equal(CoordTransStatus.OK, result.status);
            // Each x and y is parsed, rounded to five decimals and flattened in point order, so
            // the first point gives 116.41663 then 39.9227.
            Assert.Equal(new[] { 116.41663, 39.9227, 121.48478, 31.23431 },
                result.result.SelectMany(c => new[] { Math.Round(double.Parse(c.x), 5), Math.Round(double.Parse(c.y), 5) }));
        }

        [Fact]
        public void TheDefaultConvertsGcjToBaiduAndBaiduIsRefused()
        {
            Coordinate point = BaiduMap.TransToBaiduCoord("116.404,39.915").result.Single();
            Assert.Equal(116.41036949371029, double.Parse(point.x), 9);
            Assert.Equal(39.92133699351021, double.Parse(point.y), 9);
            // A Baidu source is rejected through the returned status rather than by an exception.
            Assert.Equal(CoordTransStatus.FROM_ILLEGAL, BaiduMap.TransToBaiduCoord("116.404,39.915", MapCoordinateType.BAIDU).status);
        }

        [Fact]
        public void LocationIsTheAddressAndItsDescription()
        {
            Assert.Equal("北京市东城区东长安街 天安门附近372米", BaiduMap.GetLocation(116.387, 39.908));
            Assert.Equal("", BaiduMap.GetLocation(double.NaN, 39.908));
        }

        [Fact]
        public void RequestGivesTheErrorMessageWhenNothingAnswers()
        {
            // Nothing listens on port 1, so the connection is refused and RequestUrl returns the
            // error message as its result instead of throwing.
            Assert.Contains("refused", RequestHelper.RequestUrl("http://localhost:1/", null), StringComparison.OrdinalIgnoreCase);
        }

        [Fact]
        public void RequestReadsTheBodyToItsEndHoweverItIsSent()
        {
            string body = "{\"status\":\"0\"}";
            Assert.Equal(body, RequestHelper.RequestUrl(Reply("Connection: close\r\n\r\n" + body), null));
            // The 14-byte body goes as one chunk, its length written in hex as e, then the
            // zero-length chunk that ends the body.
            Assert.Equal(body, RequestHelper.RequestUrl(Reply("Transfer-Encoding: chunked\r\n\r\n" + body.Length.ToString("x") + "\r\n" + body + "\r\n0\r\n\r\n"), null));
            // Content-Length promises 100 bytes but only 14 arrive before the close, and only the
            // return is checked.
            Task<string> cut = Task.Run(() => RequestHelper.RequestUrl(Reply("Content-Length: 100\r\n\r\n" + body), null));
            // Running the call on the pool lets a hang fail the test after ten seconds instead of
            // blocking it.
            Assert.True(cut.Wait(TimeSpan.FromSeconds(10)), "a reply cut short is waited on for ever");
        }

        /// <summary>
        /// Answers one request on localhost with a 200 reply of the given headers and body, then
        /// closes the connection; returns the address.
        /// </summary>
        static string Reply(string rest)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            ThreadPool.QueueUserWorkItem(state =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                using (NetworkStream stream = client.GetStream())
                {
                    StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                    // Request lines are read up to the blank line that ends the headers, or to the
                    // end of the stream.
                    while (!string.IsNullOrEmpty(reader.ReadLine()))
                    {
                    }
                    byte[] reply = Encoding.UTF8.GetBytes("HTTP/1.1 200 OK\r\n" + rest);
                    stream.Write(reply, 0, reply.Length);
                }
                // Only one request is served; leaving the using blocks closes the connection, and
                // that close is what ends the close-delimited and cut-short replies.
                listener.Stop();
            });
            return "http://localhost:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
        }
    }
}
