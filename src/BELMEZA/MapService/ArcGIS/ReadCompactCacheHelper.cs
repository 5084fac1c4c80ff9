/*
 * Reads one tile image from a compact tile cache on disk, using a CacheInfo from the parser.
 * GetTiledByCoord turns a map coordinate into a row and column. GetTiled finds the bundle named
 * after the packet holding that tile, looks up the tile's offset in the matching .bundlx index,
 * then reads the length-prefixed image from the .bundle. Every call opens the files afresh and
 * shares no state.
 */
using System;
using System.IO;
using System.Linq;

namespace BELMEZA.MapService.ArcGIS
{
    public static class ReadCompactCacheHelper
    {
        /// <summary>
        /// Throws if LODInfos has no level, or several levels, with this ID. Example: origin X
        /// -400, x 100, resolution 1 and 256 tile columns give (100 + 400) / 256 = 1.95, truncated
        /// to column 1. Rows count downward from origin Y, and points left of or above the origin
        /// are clamped to 0.
        /// </summary>
        public static byte[] GetTiledByCoord(CacheInfo config, string cachePath, int level, double x, double y)
        {
            //首先计算比例尺所对应的索引
            double res = config.TileCacheInfo.LODInfos.Single(tr => tr.LevelID == level).Resolution;
            //图块的块数=（x-tileOrigin.x)/(resolution*图块大小)
            int pcol = (int) ((x - config.TileCacheInfo.TileOrigin.X)/(res*config.TileCacheInfo.TileCols));
            //图块的行数=（tileOrigin.y-y）/(resolution*图块大小)
            int prow = (int) ((config.TileCacheInfo.TileOrigin.Y - y)/(res*config.TileCacheInfo.TileRows));
            if (pcol < 0) pcol = 0;
            if (prow < 0) prow = 0;
            return GetTiled(config, cachePath, level, prow, pcol);
        }

        /// <summary>
        ///     根据行列号和缩放级别，定位图块
        /// </summary>
        public static byte[] GetTiled(CacheInfo config, string cachePath, int level, int row, int col)
        {
            //获取bundlx的名称
            string bundleName = GetBundleName(config, row, col);

            //定位文件夹
            string t = "0" + level;
            // The level folder is L plus two digits: level 3 gives "03", and level 12 gives "012"
            // cut to "12".
            var parentDir = Path.Combine(cachePath, "_alllayers/L" + t.Substring(t.Length - 2));
            string filename = Path.Combine(parentDir, bundleName + ".bundle");
            string bundlx = Path.Combine(parentDir, bundleName + ".bundlx");
            // A missing bundle means no tile and gives an empty array, while a bundle without its
            // .bundlx index makes GetBundleStartPos throw.
            if (!File.Exists(filename))
            {
                return new byte[0];
            }
            long startPos = GetBundleStartPos(config, row, col, bundlx);

            byte[] bytes = GetImageFromBundle(startPos, filename);
            return bytes;
        }

        private static long GetBundleStartPos(CacheInfo config, int row, int col, string bundlx)
        {
            if (!File.Exists(bundlx))
            {
                throw new Exception("未找到切片文件" + bundlx);
            }
            int rowStart = config.CacheStorageInfo.PacketSize*(row/config.CacheStorageInfo.PacketSize);
            int colStart = config.CacheStorageInfo.PacketSize*(col/config.CacheStorageInfo.PacketSize);

            //偏移量计算相对文件头的偏移量
            row = row - rowStart;
            col = col - colStart;

            //index文件的16个字节是文件头
            //每个图片占用五个字节，五个字节代指的信息是偏移量
            using (var bundlxStream = new FileStream(bundlx, FileMode.Open, FileAccess.Read))
            {
                // Index entries run column by column within the packet. With PacketSize 128, row
                // 300 and column 5 become row 44 and column 5, read at 16 + (5 * 128 + 44) * 5 =
                // 3436.
                bundlxStream.Seek(16 + (col*config.CacheStorageInfo.PacketSize + row)*5, SeekOrigin.Begin);
                var bundxBuffer = new byte[5];
                bundlxStream.Read(bundxBuffer, 0, 5);
                // The five index bytes form a little-endian offset, with byte 0 as the least
                // significant; it can pass 2 GB, so it is worked out as a long.
                long startPos = (bundxBuffer[4] & 0xffL)*256*256*256*256 + (bundxBuffer[3] & 0xffL)*256*256*256 +
                               (bundxBuffer[2] & 0xff)*
                               256*256 + (bundxBuffer[1] & 0xff)*256 + (bundxBuffer[0] & 0xff);
                return startPos;
            }
        }

        private static string GetBundleName(CacheInfo config, int row, int col)
        {
            int rowStart = config.CacheStorageInfo.PacketSize*(row/config.CacheStorageInfo.PacketSize);
            int colStart = config.CacheStorageInfo.PacketSize*(col/config.CacheStorageInfo.PacketSize);

            // Gives the packet's first row and column in lowercase hex, padded to four digits, so
            // rowStart 256 and colStart 0 give "R0100C0000". Values wider than four digits are
            // kept whole.
            string hRow = rowStart.ToString("x");
            string hCol = colStart.ToString("x");
            if (hRow.Length < 4)
            {
                hRow = ("0000" + hRow).Substring(("0000" + hRow).Length - 4);
            }
            if (hCol.Length < 4)
            {
                hCol = ("0000" + hCol).Substring(("0000" + hCol).Length - 4);
            }
            return string.Format("R{0}C{1}", hRow, hCol);
        }

        private static byte[] GetImageFromBundle(long startPos, string bundle)
        {
            using (var bundleStream = new FileStream(bundle, FileMode.Open, FileAccess.Read))
            {
                bundleStream.Seek(startPos, SeekOrigin.Begin);
                var bundleBuffer = new byte[4];
                bundleStream.Read(bundleBuffer, 0, 4);
                // Each tile starts with a 4-byte little-endian length followed by that many image
                // bytes. A length of 0, or a read that fails, returns an empty array.
                int sumLength = (bundleBuffer[3] & 0xff)*256*256*256 + (bundleBuffer[2] & 0xff)*256*256 +
                                (bundleBuffer[1] & 0xff)*256 + (bundleBuffer[0] & 0xff);
                var tempByte = new byte[sumLength];
                if (sumLength != 0)
                {
                    try
                    {
                        bundleStream.Read(tempByte, 0, sumLength);
                        bundleStream.Close();
                    }
                    catch (Exception)
                    {
                        tempByte = new byte[0];
                    }
                }

                return tempByte;
            }
        }
    }
}
