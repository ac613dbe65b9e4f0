/*
 * Looks up a street address for a longitude/latitude pair and converts coordinate strings to
 * Baidu's system, both through Baidu's web API. GetLocation wraps the pair in a Coordinate;
 * FetchLocation(Coordinate) turns it into "lat,lng" and passes it to the string overload. That
 * overload fills the geocoding URL, sends it through RequestHelper.RequestUrl and parses the reply
 * with Json.NET into CoordLocationResult. TransToBaiduCoord follows the same request-then-parse
 * path into CoordTransResult. The classes below mirror the JSON replies, and their property names
 * must match the reply's keys for fields to be filled.
 */
using Newtonsoft.Json;
using System;
using System.Globalization;
using System.Web;

namespace MapControl
{
    public class BaiduMap
    {
        /// <summary>
        /// Key inserted as the ak query parameter of both URL templates below.
        /// </summary>
        public const string MAP_KEY_BAI_DU = "YOUR_BAIDU_MAP_AK";
        /// <summary>
        /// Filled by TransToBaiduCoord as {0} key, {1} coordinate text, {2} source type number, {3}
        /// target type number.
        /// </summary>
        public const string TRANSFORM_COORDINATE_URL_TEMPLEATE = "http://api.map.baidu.com/geoconv/v1/?ak={0}&coords={1}&from={2}&to={3}";
        /// <summary>
        /// Filled by FetchLocation as {0} key and {1} "lat,lng" text. The coordtype parameter is
        /// fixed in the template, so the service always reads the location as WGS84.
        /// </summary>
        public const string GEOCODING_COORDINATE_URL_TEMPLATE = "http://api.map.baidu.com/geocoder/v2/?ak={0}&location={1}&output=json&pois=1&coordtype=wgs84ll";

        /// <summary>
        /// 根据经纬度获得它所在的位置
        /// </summary>
        /// <param name="lng">经度</param>
        /// <param name="lat">纬度</param>
        /// <returns></returns>
        public static string GetLocation(double lng, double lat)
        {
            // Stays empty unless a parsed reply has status "0", so callers get "" on any failure
            // rather than null.
            string Location = "";

            // Coordinate takes x as longitude and y as latitude, written with a decimal point
            // whatever the current culture.
            Coordinate coordinate = new Coordinate(lng.ToString(CultureInfo.InvariantCulture), lat.ToString(CultureInfo.InvariantCulture));
            // For lng 116.4 and lat 39.9 the request carries location=39.9,116.4, because the
            // Coordinate overload puts y (latitude) first.
            CoordLocationResult coordLocationResult = FetchLocation(coordinate);

            if (coordLocationResult != null)
            {
                // The reply's status is kept as text, so the comparison is with the string "0".
                if (coordLocationResult.status == "0")
                {
                    // Joins the formatted address and the semantic description with one space,
                    // e.g. "A Road" and "near B" give "A Road near B".
                    Location = coordLocationResult.result.formatted_address + " " + coordLocationResult.result.sematic_description;
                }
            }
            return Location;
        }

        //根据坐标获取位置信息。
        public static CoordLocationResult FetchLocation(string coordinates, MapCoordinateType mapCoordinateType)
        {
            string strMsg = "";

            // The coordinates text goes into the URL as given, so it must already be in "lat,lng"
            // form. mapCoordinateType is not used in building the request.
            string url = string.Format(GEOCODING_COORDINATE_URL_TEMPLATE, MAP_KEY_BAI_DU, coordinates);

            // RequestUrl returns the exception message instead of a reply when the request fails,
            // and that text then goes through the same parse below.
            string result = RequestHelper.RequestUrl(url, null, "POST");
            CoordLocationResult convCoordRes = null;
            try
            {
                convCoordRes = JsonConvert.DeserializeObject<CoordLocationResult>(result);

            }
            catch (Exception e)
            {
                strMsg = "定位异常:" + e.Message;
                // Any parse exception gives null, which GetLocation turns into an empty string.
                return null;
            }

            return convCoordRes;
        }

        public static CoordLocationResult FetchLocation(Coordinate coordinate)
        {
            // A null coordinate gives null without sending a request.
            if (coordinate == null)
            {
                return null;
            }

            // Latitude (y) goes first and longitude (x) second, the order the geocoding template's
            // location parameter is built with here.
            return FetchLocation(string.Format("{0},{1}", coordinate.y, coordinate.x), MapCoordinateType.GPS_ANGLE);
        }

        /// <summary>
        /// 转换为百度坐标。
        /// </summary>
        /// <param name="coordinates">坐标。</param>
        /// <param name="mapCoordinateType">坐标类型。</param>
        /// <returns>坐标。</returns>
        public static CoordTransResult TransToBaiduCoord(string coordinates, MapCoordinateType mapCoordinateType = MapCoordinateType.GOOGLE_SOSO_ALIYUN_MAPABC_AMAP)
        {
            // The source type is the enum value cast to int, and the target is always
            // MapCoordinateType.BAIDU, so the call only ever converts into Baidu coordinates.
            string url = string.Format(TRANSFORM_COORDINATE_URL_TEMPLEATE, MAP_KEY_BAI_DU, coordinates, (int)mapCoordinateType, (int)MapCoordinateType.BAIDU);
            string result = RequestHelper.RequestUrl(url, null, "POST");
            CoordTransResult convCoordRes = null;
            string strMsg = "";
            try
            {
                convCoordRes = JsonConvert.DeserializeObject<CoordTransResult>(result);

            }
            catch (Exception e)
            {
                strMsg = "转换坐标异常:" + e.Message;
                // A response that fails to parse gives null; a parsed response can still carry a
                // status other than OK.
                return null;
            }

            // Returns the parsed reply as is. Callers must check status before reading result.
            return convCoordRes;
        }

    }

    /// <summary>
    /// 坐标转换结果。
    /// </summary>
    [Serializable]
    public class CoordTransResult
    {
        public CoordTransStatus status { get; set; }
        /// <summary>
        /// Converted points, each carrying x and y as text.
        /// </summary>
        public Coordinate[] result { get; set; }
    }
    /// <summary>
    /// 百度地图中的Coordinate API实体对象。
    /// </summary>
    [Serializable]
    public class Coordinate
    {
        public Coordinate()
        {
        }

        public Coordinate(string x, string y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// Longitude when built by GetLocation; kept as text so the value reaches the URL exactly
        /// as formatted.
        /// </summary>
        public string x { get; set; }
        /// <summary>
        /// Latitude when built by GetLocation.
        /// </summary>
        public string y { get; set; }
    }


    //百度地图，根据GPS坐标获取位置
    [Serializable]
    public class CoordLocationResult
    {

        /// <summary>
        /// Compared with "0" by GetLocation to decide whether result holds an address.
        /// </summary>
        public string status { get; set; }

        /// <summary>
        /// Read by GetLocation only for formatted_address and sematic_description.
        /// </summary>
        public CoordLocationResult_Result result { get; set; }
    }

    /// <summary>
    /// 坐标转换返回结果类
    /// </summary>
    [Serializable]
    public class CoordLocationResult_Result
    {

        public CoordLocationResult_Result_Location location { get; set; }
        public string formatted_address { get; set; }
        public string business { get; set; }
        public CoordLocationResult_Result_AddressComponent addressComponent { get; set; }
        public CoordLocationResult_Result_Poi[] pois { get; set; }
        public CoordLocationResult_Result_PoiRegion[] poiRegions { get; set; }
        /// <summary>
        /// Spelled as the reply key it binds to; renaming it stops the value from being filled.
        /// </summary>
        public string sematic_description { get; set; }
        public string cityCode { get; set; }
    }

    [Serializable]
    public class CoordLocationResult_Result_Location
    {
        public string lng { get; set; }
        public string lat { get; set; }
    }

    [Serializable]
    public class CoordLocationResult_Result_AddressComponent
    {
        public string city { get; set; }
        public string country { get; set; }
        public string direction { get; set; }
        public string distance { get; set; }
        public string district { get; set; }
        public string province { get; set; }
        public string street { get; set; }
        public string street_number { get; set; }
        public string country_code { get; set; }

    }
    [Serializable]
    public class CoordLocationResult_Result_Poi
    {
        public string addr { get; set; }
        public string cp { get; set; }
        public string direction { get; set; }
        public string distance { get; set; }
        public string name { get; set; }
        public string poiType { get; set; }
        public Coordinate point { get; set; }
        public string tag { get; set; }
        public string tel { get; set; }
        public string uid { get; set; }
        public string zip { get; set; }

    }
    [Serializable]
    public class CoordLocationResult_Result_PoiRegion
    {
        public string direction_desc { get; set; }
        public string name { get; set; }

    }
}
