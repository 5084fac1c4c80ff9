using Android.App;
using DemoApp;
using Newtonsoft.Json;
using Xunit;

namespace DemoApp.Tests
{
    public class CoordinateTests
    {
        [Fact]
        public void Cood2GCJ02_ShiftsEachPointAndKeepsTheKey()
        {
            var bridge = new AndroidMethod(new Activity());

            var result = JsonConvert.DeserializeObject<CoodModel>(
                bridge.Cood2GCJ02("{\"key\":\"k1\",\"coods\":[[116.404,39.915]]}"));

            Assert.Equal("k1", result.key);
            Assert.Equal(116.41024449916938, result.coods[0][0], 12);
            Assert.Equal(39.91640428150164, result.coods[0][1], 12);
        }
    }
}
