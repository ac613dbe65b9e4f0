/*
 * Shifts points between GPS coordinates and map coordinates using a table of offsets per cell of
 * one-tenth degree, read from the Jet database file MapData.ocx in the application's base
 * directory. LoadCache copies the whole offset_min table into HttpRuntime.Cache, keyed by each
 * row's LNG text followed by its LAT text. GetBaiDuJiuPian cuts a point down to its cell, reads
 * the cache, and on a miss queries that one cell and caches the row. The two string converters
 * then add or subtract the offsets point by point. The cache is shared process-wide, so offsets
 * loaded once serve all later calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Text;
using System.Web;
using System.Web.Caching;

namespace MapControl
{
    public class MapJiuPian
    {

        /// <summary>
        /// 初始化偏移数据
        /// </summary>
        public static void LoadCache()
        {
            // HttpRuntime.Cache is used as a process-wide dictionary, so entries stay until the
            // runtime evicts them.
            Cache cache = System.Web.HttpRuntime.Cache;

            try
            {
                string connStr = "Provider=Microsoft.Jet.OLEDB.4.0;" +
                         "Data Source=" + AppDomain.CurrentDomain.BaseDirectory + "MapData.ocx;" +
                         "Jet OLEDB:Database Password=YOUR_DB_PASSWORD";
                OleDbConnection myAdoConnection = new OleDbConnection(connStr);
                string sSQL = "select * from offset_min";

                myAdoConnection.Open();

                OleDbDataAdapter myAdoDataAdapter = new OleDbDataAdapter(sSQL, myAdoConnection);
                DataSet myAdoDataSet = new DataSet();
                // The whole table is read into memory, one cache entry per row.
                myAdoDataAdapter.Fill(myAdoDataSet, "nb");

                DataTable dt = myAdoDataSet.Tables[0];

                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Each cached value is a two-element string array: longitude offset, then
                        // latitude offset.
                        string[] par = new string[] { "0", "0" };
                        par[0] = dr["OFFSET_LNG"].ToString();
                        par[1] = dr["OFFSET_LAT"].ToString();
                        // A row with LNG 116.4 and LAT 39.9 is stored under "116.439.9", the same
                        // concatenated form GetBaiDuJiuPian builds.
                        cache[dr["LNG"].ToString() + dr["LAT"].ToString()] = par;
                    }
                }

                myAdoDataAdapter.Dispose();
                myAdoConnection.Close();
            }
            catch
            {

            }
        }
        /// <summary>
        /// 通过gps原始坐标获取偏移量
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public static string[] GetBaiDuJiuPian(string x, string y)
        {
            // Both values need a decimal point; "116" alone gives a one-element split and falls
            // through to the zero offsets.
            string[] xArr = x.Split('.');
            string[] yArr = y.Split('.');

            if (xArr.Length >= 2 && yArr.Length >= 2)
            {
                // Truncates to one decimal, without rounding: "116.387" becomes "116.3" and
                // "39.908" becomes "39.9", giving the key "116.339.9".
                x = xArr[0] + "." + xArr[1].Substring(0, 1);
                y = yArr[0] + "." + yArr[1].Substring(0, 1);

                string key = x + y;

                string[] res = new string[] { "0", "0" };

                Cache cache = HttpRuntime.Cache;

                // On a miss only the one matching cell is queried. If the table has no such row,
                // nothing is cached and {"0","0"} is returned, so the next call queries again.
                if (cache.Get(key) == null)
                {
                    string connStr = "Provider=Microsoft.Jet.OLEDB.4.0;" +
                        "Data Source=" + AppDomain.CurrentDomain.BaseDirectory + "MapData.ocx;" +
                        "Jet OLEDB:Database Password=YOUR_DB_PASSWORD";
                    OleDbConnection myAdoConnection = new OleDbConnection(connStr);
                    // OleDb matches ? placeholders by position, so LNG must be added before LAT;
                    // the parameter names are not used for matching.
                    string sSQL = "select * from offset_min where LNG=? and LAT=?";

                    myAdoConnection.Open();

                    OleDbDataAdapter myAdoDataAdapter = new OleDbDataAdapter(sSQL, myAdoConnection);
                    myAdoDataAdapter.SelectCommand.Parameters.AddWithValue("@LNG", x);
                    myAdoDataAdapter.SelectCommand.Parameters.AddWithValue("@LAT", y);
                    DataSet myAdoDataSet = new DataSet();
                    myAdoDataAdapter.Fill(myAdoDataSet, "nb");

                    DataTable dt = myAdoDataSet.Tables[0];
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        res[0] = dt.Rows[0]["OFFSET_LNG"].ToString();
                        res[1] = dt.Rows[0]["OFFSET_LAT"].ToString();

                        cache[dt.Rows[0]["LNG"].ToString() + dt.Rows[0]["LAT"].ToString()] = res;
                    }

                    myAdoDataAdapter.Dispose();
                    myAdoConnection.Close();
                }
                else
                {
                    // Returns the cached array itself, so a caller that changes it changes the
                    // cached offsets.
                    res = (string[])cache.Get(key);
                }

                return res;
            }
            else
            {
                string[] res = new string[] { "0", "0" };

                return res;
            }
        }

        /// <summary>
        /// gps到百度地图
        /// </summary>
        /// <param name="gpsPoint"></param>
        /// <returns></returns>
        public static string GetGpsPointToMap(string gpsPoint)
        {
            // Input is "lng,lat" pairs separated by semicolons. Each pair gets its cell's offsets
            // added, and the result is joined the same way.
            StringBuilder sb = new StringBuilder();

            string[] strs = gpsPoint.Split(';');
            for (int i = 0; i < strs.Length; i++)
            {
                string[] str = strs[i].Split(',');
                string[] jiuPian = GetBaiDuJiuPian(str[0], str[1]);

                // With offsets 0.0125 and 0.006, "116.387,39.908" becomes about "116.3995,39.914".
                // Parsing and printing both use the current culture.
                sb.Append((Convert.ToDouble(str[0]) + Convert.ToDouble(jiuPian[0])) + "," + (Convert.ToDouble(str[1]) + Convert.ToDouble(jiuPian[1])) + ";");
            }

            // Removes the semicolon written after the last pair.
            return sb.Remove(sb.Length - 1, 1).ToString();
        }

        /// <summary>
        /// 地图到gps
        /// </summary>
        /// <param name="mapPoint"></param>
        /// <returns></returns>
        public static string GetMapPointToGps(string mapPoint)
        {
            StringBuilder sb = new StringBuilder();

            string[] strs = mapPoint.Split(';');
            for (int i = 0; i < strs.Length; i++)
            {
                string[] str = strs[i].Split(',');
                // The offset is found from the map point's own cell, not from the GPS point it
                // came from, and is then subtracted.
                string[] jiuPian = GetBaiDuJiuPian(str[0], str[1]);

                sb.Append((Convert.ToDouble(str[0]) - Convert.ToDouble(jiuPian[0])) + "," + (Convert.ToDouble(str[1]) - Convert.ToDouble(jiuPian[1])) + ";");
            }

            return sb.Remove(sb.Length - 1, 1).ToString();
        }
    }
}
