using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using DemoApp;
using Newtonsoft.Json;
using Xunit;

namespace DemoApp.Tests
{
    public class CoordinateTests
    {
        [Fact]
        public void Cood2GCJ02_ShiftsEachPointAndKeepsTheKey_AndGivesBadJsonBack()
        {
            var bridge = new AndroidMethod(new Activity());

            var result = JsonConvert.DeserializeObject<CoodModel>(
                bridge.Cood2GCJ02("{\"key\":\"k1\",\"coods\":[[116.404,39.915],[2.35,48.85]]}"));

            Assert.Equal("k1", result.key);
            Assert.Equal(116.41024449916938, result.coods[0][0], 12);
            Assert.Equal(39.91640428150164, result.coods[0][1], 12);
            // Outside China nothing is shifted.
            Assert.Equal(new[] { 2.35, 48.85 }, result.coods[1]);
            Assert.Equal("{bad", bridge.Cood2GCJ02("{bad"));
        }

        [Fact]
        public void Cood2GPS_ShiftsBackToWgs84()
        {
            var result = JsonConvert.DeserializeObject<List<double[]>>(
                new AndroidMethod(new Activity()).Cood2GPS("[[116.404,39.915]]"));

            Assert.Equal(116.39775550083061, result[0][0], 12);
            Assert.Equal(39.91359571849836, result[0][1], 12);
        }

        [Fact]
        public void GPS2BD_GivesBd09()
        {
            var point = new AndroidMethod(new Activity()).GPS2BD(116.404, 39.915);

            Assert.Equal(116.41662724378733, point.X, 12);
            Assert.Equal(39.922699552216216, point.Y, 12);
        }

        [Fact]
        public void Offline_ReadsTheTileFromTheDownloadedArea_AndBadJsonGivesAnEmptyModel()
        {
            var storage = Phone.NewStorage();
            var cache = TileCacheTests.NewCache("esriMapCacheStorageModeExploded", Path.Combine(storage, "MapData", "350100"));
            TileCacheTests.WriteLoose(cache, "L03", "R0000001A", "C00000005.png", TileCacheTests.Tile(7));
            var bridge = new AndroidMethod(new Activity());

            var result = JsonConvert.DeserializeObject<OfflineModel>(bridge.Offline(
                "{\"layer\":\"img\",\"serviceName\":\"s\",\"tilematrix\":3,\"tilerow\":26,\"tilecol\":5,\"format\":\"png\",\"request\":\"GetTile\"}"));

            Assert.Equal(Convert.ToBase64String(TileCacheTests.Tile(7)), result.base64);
            Assert.Equal("img", result.layer);
            Assert.Equal("GetTile", result.request);
            Assert.Equal(5, result.tilecol);
            Assert.Equal(JsonConvert.SerializeObject(new OfflineModel()), bridge.Offline("{bad"));
        }
    }
}
