using System;
using System.Linq;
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
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + BaiduServices.Program.Start(0));
            Environment.SetEnvironmentVariable("no_proxy", "localhost");
        }

        [Fact]
        public void WgsPointsAreConvertedToBaidu()
        {
            CoordTransResult result = BaiduMap.TransToBaiduCoord("116.404,39.915;121.4737,31.2304", MapCoordinateType.GPS_ANGLE);
            Assert.Equal(CoordTransStatus.OK, result.status);
            Assert.Equal(new[] { 116.41663, 39.9227, 121.48478, 31.23431 },
                result.result.SelectMany(c => new[] { Math.Round(double.Parse(c.x), 5), Math.Round(double.Parse(c.y), 5) }));
        }

        [Fact]
        public void TheDefaultConvertsGcjToBaiduAndBaiduIsRefused()
        {
            Coordinate point = BaiduMap.TransToBaiduCoord("116.404,39.915").result.Single();
            Assert.Equal(116.41036949371029, double.Parse(point.x), 9);
            Assert.Equal(39.92133699351021, double.Parse(point.y), 9);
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
            Assert.Contains("refused", RequestHelper.RequestUrl("http://localhost:1/", null), StringComparison.OrdinalIgnoreCase);
        }
    }
}
