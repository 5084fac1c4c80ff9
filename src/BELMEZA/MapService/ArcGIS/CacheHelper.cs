/*
 * Reads single map tiles from a tile cache folder on disk. Each folder's conf.xml is parsed once
 * and kept in a shared static dictionary keyed by its path. GetTiled then uses the parsed storage
 * format to pass compact caches to the compact readers, or to build a file path in the exploded
 * folder layout.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;

namespace BELMEZA.MapService.ArcGIS
{
    /// <summary>
    /// ARCGIS切片读取帮助类
    /// </summary>
    public static class CacheHelper
    {
        /// <summary>
        /// 图层
        /// </summary>
        private static ConcurrentDictionary<string, CacheInfo> _CacheInfos = new ConcurrentDictionary<string, CacheInfo>();

        public static double START_SCALES = 5.909951861175001E8;
        public static double START_RESOLUTION = 5.909951861175001E8;

        #region 私有/internal方法

        /// <summary>
        /// Returns the parsed conf.xml for a path and reuses a cached result; the dictionary read
        /// outside the lock lets repeat calls skip locking.
        /// </summary>
        private static CacheInfo ReadXmlConfig(string xmlPath)
        {
            if (_CacheInfos.ContainsKey(xmlPath)) return _CacheInfos[xmlPath];
            lock (_CacheInfos)
            {
                // Checked again inside the lock because another thread may have parsed and added
                // the same path between the unlocked check and taking the lock; without it the
                // file would be parsed twice.
                if (_CacheInfos.ContainsKey(xmlPath)) return _CacheInfos[xmlPath];
                CacheInfoParse cacheInfoParse = new CacheInfoParse();
                CacheInfo cacheInfo = cacheInfoParse.Parse(File.ReadAllText(xmlPath));
                // Offset is forced to zero whatever the file holds, so GetTiled's default offset
                // adds nothing to the level.
                cacheInfo.Offset = 0;
                _CacheInfos.TryAdd(xmlPath, cacheInfo);
                return cacheInfo;
            }
        }
        #endregion

        #region 公有方法

        public static byte[] GetTiled(string cachePath, int level, int row, int col, int? offset)
        {
            var cacheInfo = ReadXmlConfig(Path.Combine(cachePath, "conf.xml"));
            if (!offset.HasValue) offset = cacheInfo.Offset;
            if (cacheInfo.CacheStorageInfo.StorageFormat == "esriMapCacheStorageModeCompact")
            {
                return ReadCompactCacheHelper.GetTiled(cacheInfo, cachePath, level + offset.GetValueOrDefault(0), row, col);
            }
            else if (cacheInfo.CacheStorageInfo.StorageFormat == "esriMapCacheStorageModeCompactV2")
            {
                return ReadCompactV2CacheHelper.GetTiled(cacheInfo, cachePath, level + offset.GetValueOrDefault(0), row, col);
            }
            // Row and column become eight-digit uppercase hex: row 26 gives R0000001A and col 255
            // gives C000000FF. Level 3 with offset 0 gives L03.
            var r = "R" + Convert.ToString(row, 16).PadLeft(8, '0').ToUpper();
            var c = "C" + Convert.ToString(col, 16).PadLeft(8, '0').ToUpper();
            var l = "L" + (level + offset.GetValueOrDefault(0)).ToString("00");
            var filePath = Path.Combine(cachePath, "_alllayers", l, r, c + ".png");
            // A .png is preferred. If it is absent, the .jpg path is used without a check, so
            // ReadAllBytes throws when neither file exists.
            if (!File.Exists(filePath))
                filePath = Path.Combine(cachePath, "_alllayers", l, r, c + ".jpg");
            return File.ReadAllBytes(filePath);
        }
        #endregion

    }
}
