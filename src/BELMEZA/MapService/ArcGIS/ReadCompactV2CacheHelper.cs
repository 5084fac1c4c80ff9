using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BELMEZA.MapService.ArcGIS
{
    public class Point
    {
        public double X
        {
            get;
            set;
        }

        public double Y
        {
            get;
            set;
        }
    }

    public class CacheInfo
    {
        /// <summary>
        /// 切片基本信息
        /// </summary>
        public TileCacheInfo TileCacheInfo { get; set; }
        /// <summary>
        /// 图片信息
        /// </summary>
        public TileImageInfo TileImageInfo { get; set; }

        /// <summary>
        /// 缓存文件
        /// </summary>
        public CacheStorageInfo CacheStorageInfo { get; set; }
        /// <summary>
        /// 偏移量
        /// </summary>
        public int? Offset { get; set; }
    }

    /// <summary>
    /// 描述地图服务中切片的前端构造形式，包括切片原点、大小、格式、质量、DPI、比例尺
    /// </summary>
    public class TileCacheInfo
    {
        /// <summary>
        /// 坐标系
        /// </summary>
        public SpatialReference SpatialReference { get; set; }
        /// <summary>
        /// 切片起点
        /// </summary>
        public Point TileOrigin { get; set; }

        /// <summary>
        /// 图块列数
        /// </summary>
        public int TileCols { get; set; }

        /// <summary>
        /// 图块行数
        /// </summary>
        public int TileRows { get; set; }

        /// <summary>
        /// DPI
        /// </summary>
        public int DPI { get; set; }

        /// <summary>
        /// 切片级别集合
        /// </summary>
        public List<LODInfo> LODInfos { get; set; }
    }
    /// <summary>
    /// 坐标系统
    /// </summary>
    public class SpatialReference
    {
        /// <summary>
        ///wkt字符串，基于标准 wkt 字符串描述坐标系和投影参数。
        /// </summary>
        public string WKT { get; set; }

        /// <summary>
        /// X坐标系前缀
        /// </summary>
        public decimal XOrigin { get; set; }

        /// <summary>
        /// Y坐标系前缀
        /// </summary>
        public decimal YOrigin { get; set; }

        /// <summary>
        /// Scale
        /// </summary>
        public decimal XYScale { get; set; }

        /// <summary>
        /// Z轴坐标前缀
        /// </summary>
        public decimal ZOrigin { get; set; }


        /// <summary>
        /// Z轴比例尺
        /// </summary>
        public decimal ZScale { get; set; }

        /// <summary>
        /// M轴坐标前缀
        /// </summary>
        public decimal MOrigin { get; set; }

        /// <summary>
        /// M轴比例尺
        /// </summary>
        public decimal MScale { get; set; }

        /// <summary>
        /// XY轴容差
        /// </summary>
        public decimal XYTolerance { get; set; }
        /// <summary>
        /// Z轴容差
        /// </summary>
        public decimal ZTolerance { get; set; }
        /// <summary>
        /// M轴容差
        /// </summary>
        public decimal MTolerance { get; set; }

        /// <summary>
        /// 是否启用高精度
        /// </summary>
        public bool HighPrecision { get; set; }

        /// <summary>
        /// 最左侧经度
        /// </summary>
        public decimal LeftLongitude { get; set; }

        public int WKID { get; set; }
    }

    /// <summary>
    /// 比例尺信息
    /// </summary>
    public class LODInfo
    {
        /// <summary>
        /// 比例尺级别
        /// </summary>
        public uint LevelID { get; set; }
        /// <summary>
        /// 与VisabilitySection节分级对应的图层比例尺
        /// </summary>
        public double Scale { get; set; }
        /// <summary>
        /// 分辨率
        /// </summary>
        public double Resolution { get; set; }
    }

    /// <summary>
    /// 切片存储信息
    /// </summary>
    public class CacheStorageInfo
    {
        /// <summary>
        /// 切片格式（文件夹/Compact）
        /// </summary>
        public string StorageFormat { get; set; }
        /// <summary>
        /// 切片包大小
        /// </summary>
        public int PacketSize { get; set; }
    }

    public static class ReadCompactV2CacheHelper
    {
        /// <summary>
        /// 通过提交地图坐标，获取切片
        /// </summary>
        /// <param name="cachePath">切片路径</param>
        /// <param name="level">比例尺</param>
        /// <param name="x">x坐标</param>
        /// <param name="y">y坐标</param>
        /// <returns></returns>
        public static byte[] GetTiledByCoord(CacheInfo config, string cachePath, int level, double x, double y)
        {
            // Single throws unless exactly one LOD entry has this level, so a level missing from
            // the config fails here rather than returning an empty tile.
            var resolution = config.TileCacheInfo.LODInfos.Single(tr => tr.LevelID == level).Resolution;
            // The column counts tile widths to the right of the origin. For example, with origin X
            // -400, resolution 2 and 256 tile columns, x = 624 gives (624 + 400) / 512 = 2. The
            // int cast truncates toward zero.
            var col = (int)((x - config.TileCacheInfo.TileOrigin.X) / (resolution * config.TileCacheInfo.TileCols));
            // Rows grow downward from the origin, so y is subtracted from the origin Y rather than
            // the other way round.
            var row = (int)((config.TileCacheInfo.TileOrigin.Y - y) / (resolution * config.TileCacheInfo.TileRows));
            // Points left of or above the origin would give negative indexes, so both are clamped
            // to the first row and column.
            col = col < 0 ? 0 : col;
            row = row < 0 ? 0 : row;
            return GetTiled(config, cachePath, level, row, col);
        }

        /// <summary>
        /// 根据切片下标从指定路径获取切片
        /// </summary>
        /// <param name="cachePath">切片路径</param>
        /// <param name="level">比例尺</param>
        /// <param name="row">行</param>
        /// <param name="col">列</param>
        /// <returns></returns>
        public static byte[] GetTiled(CacheInfo config, string cachePath, int level, int row, int col)
        {
            var bundleName = GetBundleName(config, row, col);
            // The level folder name is the last two characters of "0" + level. Level 5 gives "05"
            // and level 12 gives "12".
            var levelFolderName = ("0" + level).Substring(("0" + level).Length - 2);

            // The bundle path is cachePath/_alllayers/L05/R0100C0000.bundle for level 5 in the
            // bundle named R0100C0000.
            var fileFullPath = Path.Combine(Path.Combine(cachePath, "_alllayers" + "/" + "L" + levelFolderName), bundleName + ".bundle");

            return GetImageFromBundle(config, row, col, fileFullPath);
        }

        /// <summary>
        /// 根据坐标获取切片
        /// </summary>
        /// <param name="config">缓存信息</param>
        /// <param name="row">行</param>
        /// <param name="col">列</param>
        /// <param name="bundle">文件路径</param>
        /// <returns>图片二进制流</returns>
        private static byte[] GetImageFromBundle(CacheInfo config, int row, int col, string bundle)
        {
            // A missing bundle throws instead of returning an empty tile, so callers must catch it
            // for areas with no cached data.
            if (!File.Exists(bundle))
            {
                throw new Exception("未找到切片文件" + bundle);
            }


            // R_bundle is the first row of the packet holding this tile. With PacketSize 128, row
            // 300 gives 128 * 2 = 256. PacketSize must not be zero.
            var R_bundle = config.CacheStorageInfo.PacketSize * (row / config.CacheStorageInfo.PacketSize);
            /* 该格子所在的bundle的左上角格子的Column编号*/
            var C_bundle = config.CacheStorageInfo.PacketSize * (col / config.CacheStorageInfo.PacketSize);

            //获取到切片在文件夹中的行列
            row -= R_bundle;
            // After this subtraction, row and col are positions inside the bundle, from 0 to
            // PacketSize - 1.
            col -= C_bundle;

            using var fs = new FileStream(bundle, FileMode.Open, FileAccess.Read);
            /* 该格子所在的bundle的左上角格子的Row编号*/
            var R_bundle1 = config.CacheStorageInfo.PacketSize * (row / config.CacheStorageInfo.PacketSize);
            /* 该格子所在的bundle的左上角格子的Column编号*/
            var C_bundle1 = config.CacheStorageInfo.PacketSize * (col / config.CacheStorageInfo.PacketSize);

            /* 该格子在bundle中的index*/
            var index = config.CacheStorageInfo.PacketSize * (row - R_bundle1) + (col - C_bundle1);
            // The bundle has a 64-byte header followed by one 8-byte index entry per tile, in
            // row-major order. Row 44, col 5 and PacketSize 128 give index 5637 and seek position
            // 45160.
            fs.Seek(64 + index * 8, SeekOrigin.Begin);
            var bytes = new byte[4];
            // Only the first 4 bytes of the 8-byte entry are read. They hold the tile's offset,
            // least significant byte first.
            fs.Read(bytes, 0, 4);

            // Each tile's data is preceded by its 4-byte length, so the offset minus 4 points at
            // that length field.
            var imgOffset = ((bytes[0] & 0xFFL) + ((bytes[1] & 0xFFL) << 8) + ((bytes[2] & 0xFFL) << 16) + ((bytes[3] & 0xFFL) << 24)) - 4;

            fs.Seek(imgOffset, SeekOrigin.Begin);

            var b4 = new byte[4];
            fs.Read(b4, 0, 4);

            // The length is also little-endian. Bytes 10 27 00 00 give 0x2710 = 10000 bytes of
            // image data.
            var imageLength = (b4[0] & 0xFF) + ((b4[1] & 0xFF) << 8) + ((b4[2] & 0xFF) << 16) + ((b4[3] & 0xFF) << 24);

            var image = new byte[imageLength];

            // A zero length means the tile has no image, and an empty array is returned.
            if (imageLength > 0)
            {
                fs.Read(image, 0, image.Length);
            }

            fs.Close();

            return image;
        }

        /// <summary>
        /// 根据坐标获取bundle名称
        /// </summary>
        /// <param name="config">切片配置</param>
        /// <param name="row">行</param>
        /// <param name="col">列</param>
        /// <returns>Bundle名称</returns>
        private static string GetBundleName(CacheInfo config, int row, int col)
        {
            /* 根据切片的行列号计算出切片所在的bundle的名称 */
            /* 先计算出该格子所在的bundle的左上角格子的Row编号*/
            var R_bundle = config.CacheStorageInfo.PacketSize * (row / config.CacheStorageInfo.PacketSize);
            /* 该格子所在的bundle的左上角格子的Column编号*/
            var C_bundle = config.CacheStorageInfo.PacketSize * (col / config.CacheStorageInfo.PacketSize);
            /*将行列转换为16进制*/
            string rowName = R_bundle.ToString("X");
            // Row and column numbers use uppercase hex in the bundle name. 256 becomes "100".
            string colName = C_bundle.ToString("X");

            /*拼接名称*/
            if (rowName.Length < 4)
            {
                // Names are left-padded to at least four hex digits. "100" becomes "0100". Longer
                // values keep all their digits.
                rowName = ("0000" + rowName).Substring(("0000" + rowName).Length - 4);
            }
            if (colName.Length < 4)
            {
                colName = ("0000" + colName).Substring(("0000" + colName).Length - 4);
            }
            // Row 300 and col 5 with PacketSize 128 give "R0100C0000".
            var bundleName = string.Format("R{0}C{1}", rowName, colName);
            return bundleName;

        }

        /// <summary>
        /// 获取切片文件
        /// </summary>
        /// <param name="startPos"></param>
        /// <param name="bundle"></param>
        /// <returns></returns>
        private static byte[] GetImageFromBundle(int startPos, string bundle)
        {
            var fs = new FileStream(bundle, FileMode.Open, FileAccess.Read);
            // startPos must point at a tile's 4-byte length prefix, not at the image bytes.
            fs.Seek(startPos, SeekOrigin.Begin);
            var bytes = new byte[4];
            fs.Read(bytes, 0, 4);
            // The 4-byte length is assembled little-endian, the same as in the row and column
            // overload.
            var length = ((bytes[3] & 0xff) * 0x1000000) | ((bytes[2] & 0xff) * 0x10000) | ((bytes[1] & 0xff) * 0x100) | ((bytes[0] & 0xff) << 0);
            var image = new byte[length];
            if (length != 0)
            {
                // A failed read leaves the rest of the array zero-filled, and the array is still
                // returned at full length.
                try
                {
                    fs.Read(image, 0, length);
                }
                catch (Exception)
                {
                }
            }
            return image;
        }
    }
}
