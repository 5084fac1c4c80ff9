using System;
using System.IO;
using System.Linq;
using BELMEZA.MapService.ArcGIS;
using Xunit;

namespace DemoApp.Tests
{
    public class TileCacheTests
    {
        internal static string Conf(string storageFormat) => @"<?xml version=""1.0"" encoding=""utf-8""?>
<CacheInfo xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"">
  <TileCacheInfo>
    <SpatialReference><WKID>102100</WKID><XOrigin>-20037700</XOrigin><HighPrecision>true</HighPrecision></SpatialReference>
    <TileOrigin><X>-400</X><Y>400</Y></TileOrigin>
    <TileCols>256</TileCols>
    <TileRows>256</TileRows>
    <DPI>96</DPI>
    <LODInfos>
      <LODInfo><LevelID>0</LevelID><Scale>7559.81</Scale><Resolution>2</Resolution></LODInfo>
      <LODInfo><LevelID>1</LevelID><Scale>3779.9</Scale><Resolution>1E0</Resolution></LODInfo>
      <LODInfo><Scale>10</Scale><Resolution>5E-1</Resolution></LODInfo>
    </LODInfos>
  </TileCacheInfo>
  <TileImageInfo><CacheTileFormat>PNG32</CacheTileFormat></TileImageInfo>
  <CacheStorageInfo><StorageFormat>" + storageFormat + @"</StorageFormat><PacketSize>128</PacketSize></CacheStorageInfo>
</CacheInfo>";

        internal static byte[] Tile(byte seed) => Enumerable.Range(0, 300).Select(i => (byte)(i + seed)).ToArray();

        internal static string NewCache(string storageFormat, string folder = null)
        {
            folder ??= Path.Combine(Path.GetTempPath(), "cache-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "conf.xml"), Conf(storageFormat));
            return folder;
        }

        internal static void WriteLoose(string cache, string level, string row, string file, byte[] tile)
        {
            var dir = Path.Combine(cache, "_alllayers", level, row);
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(Path.Combine(dir, file), tile);
        }

        private static byte[] LittleEndian(long value, int count) =>
            Enumerable.Range(0, count).Select(i => (byte)(value >> (8 * i))).ToArray();

        /// <summary>Compact V1: the tile at (row 130, col 5) of level 1, bundle R0080C0000.</summary>
        private static void WriteCompact(string cache, byte[] tile)
        {
            var dir = Path.Combine(cache, "_alllayers", "L01");
            Directory.CreateDirectory(dir);
            var index = new byte[16 + 128 * 128 * 5];
            LittleEndian(60, 5).CopyTo(index, 16 + (5 * 128 + 2) * 5);
            File.WriteAllBytes(Path.Combine(dir, "R0080C0000.bundlx"), index);
            var bundle = new byte[60].Concat(LittleEndian(tile.Length, 4)).Concat(tile).ToArray();
            File.WriteAllBytes(Path.Combine(dir, "R0080C0000.bundle"), bundle);
        }

        /// <summary>Compact V2: the same tile, indexed row-major after a 64-byte header.</summary>
        private static void WriteCompactV2(string cache, byte[] tile)
        {
            var dir = Path.Combine(cache, "_alllayers", "L01");
            Directory.CreateDirectory(dir);
            var bundle = new byte[64 + 128 * 128 * 8];
            LittleEndian(bundle.Length + 4, 4).CopyTo(bundle, 64 + (128 * 2 + 5) * 8);
            File.WriteAllBytes(Path.Combine(dir, "R0080C0000.bundle"), bundle.Concat(LittleEndian(tile.Length, 4)).Concat(tile).ToArray());
        }

        [Fact]
        public void Parse_ReadsLevelsOriginAndStorage_AndGivesNullForBadXml()
        {
            var info = new CacheInfoParse().Parse(Conf("esriMapCacheStorageModeCompact"));

            Assert.Equal(new uint[] { 0, 1 }, info.TileCacheInfo.LODInfos.Select(l => l.LevelID));
            Assert.Equal(new[] { 2.0, 1.0 }, info.TileCacheInfo.LODInfos.Select(l => l.Resolution));
            Assert.Equal(-400, info.TileCacheInfo.TileOrigin.X);
            Assert.Equal(400, info.TileCacheInfo.TileOrigin.Y);
            Assert.Equal(256, info.TileCacheInfo.TileCols);
            Assert.Equal(102100, info.TileCacheInfo.SpatialReference.WKID);
            Assert.True(info.TileCacheInfo.SpatialReference.HighPrecision);
            Assert.Equal(TileImageInfo.ImageServiceImageFormat.PNG24, info.TileImageInfo.CacheTileFormat);
            Assert.Equal("esriMapCacheStorageModeCompact", info.CacheStorageInfo.StorageFormat);
            Assert.Equal(128, info.CacheStorageInfo.PacketSize);

            Assert.Null(new CacheInfoParse().Parse("<CacheInfo><TileCacheInfo>"));
            Phone.WithCommaDecimals(() => info = new CacheInfoParse().Parse(Conf("esriMapCacheStorageModeCompact")));
            Assert.Equal(new[] { 7559.81, 3779.9 }, info.TileCacheInfo.LODInfos.Select(l => l.Scale));
        }

        [Fact]
        public void GetTiled_ExplodedCache_ReadsPngThenFallsBackToJpg()
        {
            var cache = NewCache("esriMapCacheStorageModeExploded");
            WriteLoose(cache, "L03", "R0000001A", "C00000005.png", Tile(1));
            WriteLoose(cache, "L03", "R0000001A", "C00000006.jpg", Tile(2));

            Assert.Equal(Tile(1), CacheHelper.GetTiled(cache, 1, 26, 5, 2));
            Assert.Equal(Tile(2), CacheHelper.GetTiled(cache, 3, 26, 6, null));
        }

        [Fact]
        public void GetTiled_CompactCache_ReadsTheBundle_AndAMissingBundleGivesAnEmptyTile()
        {
            var cache = NewCache("esriMapCacheStorageModeCompact");
            WriteCompact(cache, Tile(3));

            Assert.Equal(Tile(3), CacheHelper.GetTiled(cache, 1, 130, 5, null));
            Assert.Empty(CacheHelper.GetTiled(cache, 1, 300, 5, null));
        }

        [Fact]
        public void GetTiled_CompactV2Cache_ReadsTheBundle_AndAMissingBundleThrows()
        {
            var cache = NewCache("esriMapCacheStorageModeCompactV2");
            WriteCompactV2(cache, Tile(4));

            Assert.Equal(Tile(4), CacheHelper.GetTiled(cache, 1, 130, 5, null));
            Assert.Throws<Exception>(() => CacheHelper.GetTiled(cache, 1, 300, 5, null));
        }

        [Fact]
        public void GetTiledByCoord_FindsTheTileUnderAPoint_InBothCompactFormats()
        {
            // Level 1 has resolution 1: x 890 is in column (890 + 400) / 256 = 5, y -32890 in row 130.
            var compact = NewCache("esriMapCacheStorageModeCompact");
            WriteCompact(compact, Tile(5));
            var v2 = NewCache("esriMapCacheStorageModeCompactV2");
            WriteCompactV2(v2, Tile(6));
            var config = new CacheInfoParse().Parse(Conf("esriMapCacheStorageModeCompact"));

            Assert.Equal(Tile(5), ReadCompactCacheHelper.GetTiledByCoord(config, compact, 1, 890, -32890));
            Assert.Equal(Tile(6), ReadCompactV2CacheHelper.GetTiledByCoord(config, v2, 1, 890, -32890));
        }
    }
}
