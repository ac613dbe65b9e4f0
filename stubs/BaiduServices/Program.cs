// Stand-in for two of Baidu's web services, not the services: a loopback server reached through the
// standard proxy setting (http_proxy=http://127.0.0.1:PORT), so that requests arrive with the full
// address in the request line and BaiduMap's code is unchanged.
// - geoconv/v1 converts for real, from 1 (WGS-84) or 3 (GCJ-02) to 5 (BD-09), with the published
//   transforms, and answers the status codes of CoordTransStatus for what it refuses.
// - geocoder/v2 is a plain stand-in for reverse geocoding: the address of the nearest of a handful of
//   named places, with the distance to it.
// Usage: BaiduServices.exe [port]   (the port is printed on the first line)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace BaiduServices
{
    public class Program
    {
        const int NoAk = 101;

        static readonly object[][] Places =
        {
            new object[] { "天安门", "北京市东城区东长安街", 116.39128, 39.90738 },
            new object[] { "北京西站", "北京市丰台区莲花池东路118号", 116.32200, 39.89490 },
            new object[] { "外滩", "上海市黄浦区中山东一路", 121.48541, 31.23650 },
            new object[] { "广州塔", "广东省广州市海珠区阅江西路222号", 113.31915, 23.10910 },
            new object[] { "西湖", "浙江省杭州市西湖区龙井路1号", 120.14426, 30.24586 },
        };

        public static void Main(string[] args)
        {
            int port = Start(args.Length > 0 ? int.Parse(args[0]) : 0);
            Console.WriteLine(port);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Starts listening on 127.0.0.1 in the background and returns the port.
        /// </summary>
        public static int Start(int port)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Thread thread = new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    ThreadPool.QueueUserWorkItem(state => Serve(client));
                }
            });
            thread.IsBackground = true;
            thread.Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        static void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                string[] requestLine = reader.ReadLine().Split(' ');
                while (!string.IsNullOrEmpty(reader.ReadLine()))
                {
                }
                Uri uri = new Uri(new Uri("http://api.map.baidu.com/"), requestLine[1]);
                Dictionary<string, string> query = uri.Query.TrimStart('?').Split('&').Where(p => p.Contains("="))
                    .ToDictionary(p => p.Split('=')[0], p => Uri.UnescapeDataString(p.Substring(p.IndexOf('=') + 1)));
                object answer = uri.AbsolutePath.StartsWith("/geoconv/v1") ? Convert(query)
                    : uri.AbsolutePath.StartsWith("/geocoder/v2") ? Geocode(query) : null;
                byte[] body = Encoding.UTF8.GetBytes(answer == null ? "" : JsonConvert.SerializeObject(answer));
                string head = (answer == null ? "HTTP/1.1 404 Not Found" : "HTTP/1.1 200 OK") +
                    "\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
                byte[] headBytes = Encoding.ASCII.GetBytes(head);
                stream.Write(headBytes, 0, headBytes.Length);
                stream.Write(body, 0, body.Length);
            }
        }

        static string Get(Dictionary<string, string> query, string name)
        {
            string value;
            return query.TryGetValue(name, out value) ? value : "";
        }

        static double[] Pair(string text)
        {
            string[] parts = text.Split(',');
            double a, b;
            if (parts.Length == 2 && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out a)
                && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out b)
                && !double.IsNaN(a + b) && !double.IsInfinity(a + b))
            {
                return new[] { a, b };
            }
            return null;
        }

        static object Convert(Dictionary<string, string> query)
        {
            string[] coords = Get(query, "coords").Split(';');
            string from = Get(query, "from") == "" ? "1" : Get(query, "from");
            string to = Get(query, "to") == "" ? "5" : Get(query, "to");
            // Any non-empty ak is accepted here and in Geocode, where the real services check that
            // the key is valid and answer an error status for one they do not know.
            if (Get(query, "ak") == "")
            {
                return new { status = NoAk, message = "AK参数不存在" };
            }
            if (from != "1" && from != "3")
            {
                return new { status = 21, message = "from非法" };
            }
            if (to != "5")
            {
                return new { status = 22, message = "to非法" };
            }
            if (coords.Length > 100)
            {
                return new { status = 25, message = "coords个数非法" };
            }
            List<double[]> points = coords.Select(Pair).ToList();
            if (points.Contains(null))
            {
                return new { status = 24, message = "coords格式非法" };
            }
            return new
            {
                status = 0,
                result = points.Select(p => from == "1" ? Wgs84ToGcj02(p[0], p[1]) : p)
                    .Select(p => Gcj02ToBd09(p[0], p[1])).Select(p => new { x = p[0], y = p[1] })
            };
        }

        /// <summary>
        /// The published WGS-84 to GCJ-02 transform (Krasovsky ellipsoid); points outside China are
        /// not shifted.
        /// </summary>
        static double[] Wgs84ToGcj02(double lng, double lat)
        {
            if (lng < 72.004 || lng > 137.8347 || lat < 0.8293 || lat > 55.8271)
            {
                return new[] { lng, lat };
            }
            const double a = 6378245.0, ee = 0.00669342162296594323;
            double x = lng - 105.0, y = lat - 35.0;
            double dLat = -100.0 + 2.0 * x + 3.0 * y + 0.2 * y * y + 0.1 * x * y + 0.2 * Math.Sqrt(Math.Abs(x))
                + (20.0 * Math.Sin(6.0 * x * Math.PI) + 20.0 * Math.Sin(2.0 * x * Math.PI)) * 2.0 / 3.0
                + (20.0 * Math.Sin(y * Math.PI) + 40.0 * Math.Sin(y / 3.0 * Math.PI)) * 2.0 / 3.0
                + (160.0 * Math.Sin(y / 12.0 * Math.PI) + 320 * Math.Sin(y * Math.PI / 30.0)) * 2.0 / 3.0;
            double dLng = 300.0 + x + 2.0 * y + 0.1 * x * x + 0.1 * x * y + 0.1 * Math.Sqrt(Math.Abs(x))
                + (20.0 * Math.Sin(6.0 * x * Math.PI) + 20.0 * Math.Sin(2.0 * x * Math.PI)) * 2.0 / 3.0
                + (20.0 * Math.Sin(x * Math.PI) + 40.0 * Math.Sin(x / 3.0 * Math.PI)) * 2.0 / 3.0
                + (150.0 * Math.Sin(x / 12.0 * Math.PI) + 300.0 * Math.Sin(x / 30.0 * Math.PI)) * 2.0 / 3.0;
            double radLat = lat / 180.0 * Math.PI;
            double magic = 1 - ee * Math.Sin(radLat) * Math.Sin(radLat);
            double sqrtMagic = Math.Sqrt(magic);
            dLat = dLat * 180.0 / (a * (1 - ee) / (magic * sqrtMagic) * Math.PI);
            dLng = dLng * 180.0 / (a / sqrtMagic * Math.Cos(radLat) * Math.PI);
            return new[] { lng + dLng, lat + dLat };
        }

        /// <summary>
        /// The published GCJ-02 to BD-09 transform.
        /// </summary>
        static double[] Gcj02ToBd09(double lng, double lat)
        {
            double xPi = Math.PI * 3000.0 / 180.0;
            double z = Math.Sqrt(lng * lng + lat * lat) + 0.00002 * Math.Sin(lat * xPi);
            double theta = Math.Atan2(lat, lng) + 0.000003 * Math.Cos(lng * xPi);
            return new[] { z * Math.Cos(theta) + 0.0065, z * Math.Sin(theta) + 0.006 };
        }

        static object Geocode(Dictionary<string, string> query)
        {
            double[] location = Pair(Get(query, "location"));
            if (Get(query, "ak") == "")
            {
                return new { status = NoAk, message = "AK参数不存在" };
            }
            if (location == null)
            {
                return new { status = 2, message = "请求参数非法" };
            }
            double lat = location[0], lng = location[1];
            object[] place = Places.OrderBy(p => Distance(lng, lat, (double)p[2], (double)p[3])).First();
            int meters = (int)Math.Round(Distance(lng, lat, (double)place[2], (double)place[3]));
            // business, pois and poiRegions are always empty and cityCode is always 0 whatever the
            // point, where the real reverse geocoder fills them in for the place found.
            return new
            {
                status = 0,
                result = new
                {
                    location = new { lng, lat },
                    formatted_address = (string)place[1],
                    business = "",
                    pois = new object[0],
                    poiRegions = new object[0],
                    sematic_description = place[0] + "附近" + meters + "米",
                    cityCode = 0
                }
            };
        }

        static double Distance(double lng1, double lat1, double lng2, double lat2)
        {
            double r = Math.PI / 180, x = Math.Sin((lat2 - lat1) * r / 2), y = Math.Sin((lng2 - lng1) * r / 2);
            return 2 * 6371000 * Math.Asin(Math.Sqrt(x * x + Math.Cos(lat1 * r) * Math.Cos(lat2 * r) * y * y));
        }
    }
}
