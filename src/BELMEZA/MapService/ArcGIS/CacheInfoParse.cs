/*
 * Turns the text of a tile cache's XML configuration into a CacheInfo holding its TileCacheInfo,
 * TileImageInfo and CacheStorageInfo parts. Parse walks the whole document with one XmlReader. On
 * each of those three start elements it hands the reader to a private method that reads just that
 * element's subtree. Those methods descend the same way into SpatialReference, TileOrigin and
 * LODInfos, and read leaf values through ReadElementContent, which steps the shared reader onto
 * the element's text. Numbers are read with a dot as the decimal point, and any exception anywhere
 * makes Parse return null rather than a partial result.
 */
using System;
using System.Xml;
using System.IO;
using System.Globalization;
using BELMEZA.Core.Extension;
using System.Collections.Generic;

namespace BELMEZA.MapService.ArcGIS
{
    /// <summary>
    /// Holds no fields, so one instance can parse any number of documents one after another.
    /// </summary>
    public class CacheInfoParse
    {
        /// <summary>
        /// A null string, malformed XML or a value that fails to convert is swallowed by the catch
        /// and gives null. A document with none of the three elements gives a CacheInfo whose parts
        /// are left as its constructor makes them.
        /// </summary>
        public CacheInfo Parse(string configXmlString)
        {
            try
            {
                var cacheInfo = new CacheInfo();
                var reader = XmlReader.Create(new StringReader(configXmlString));

                // Top-level names match ignoring case, so <tilecacheinfo> is accepted too. Each
                // test re-checks IsStartElement because the branch before it may have moved the
                // reader past the element it matched.
                while (reader.Read())
                {
                    if (reader.IsStartElement())
                    {
                        if (reader.IsStartElement() && string.Equals(reader.LocalName, "TileCacheInfo", StringComparison.CurrentCultureIgnoreCase))
                        {
                            //根据节点解析出TileCacheInfo
                            cacheInfo.TileCacheInfo = this.ParseTileCacheInfo(reader);
                        }
                        if (reader.IsStartElement() && string.Equals(reader.LocalName, "TileImageInfo", StringComparison.CurrentCultureIgnoreCase))
                        {
                            //根据节点解析出TileImageInfo
                            cacheInfo.TileImageInfo = this.ParseTileImageInfo(reader);
                        }
                        if (reader.IsStartElement() && string.Equals(reader.LocalName, "CacheStorageInfo", StringComparison.CurrentCultureIgnoreCase))
                        {
                            //根据节点解析出CacheStorageInfo
                            cacheInfo.CacheStorageInfo = this.ParseCacheStorageInfo(reader);
                        }
                    }
                }

                return cacheInfo;
            }
            catch (Exception)
            {

            }
            return null;
        }

        #region Private Methods

        /// <summary>
        /// ReadSubtree gives a reader that stops at this element's end tag but moves the same
        /// underlying position. The helpers below are given the outer reader, yet continue from the
        /// child the loop is on. Unknown children are skipped, and the counts go through
        /// Converter.ToInt32.
        /// </summary>
        private TileCacheInfo ParseTileCacheInfo(XmlReader reader)
        {
            TileCacheInfo tileCacheInfo = new TileCacheInfo();
            using (var subReader = reader.ReadSubtree())
            {
                while (subReader.Read())
                {
                    if (subReader.IsStartElement())
                    {
                        // Child names here match without regard to case, unlike ParseTileOrigin
                        // and ParseSpatialReference, whose switch statements need the exact case.
                        if (string.Equals(subReader.LocalName, "SpatialReference", StringComparison.CurrentCultureIgnoreCase))
                        {
                            //如果是节点SpatialReference
                            tileCacheInfo.SpatialReference = this.ParseSpatialReference(reader);
                        }
                        else if (string.Equals(subReader.LocalName, "TileOrigin", StringComparison.CurrentCultureIgnoreCase))
                        {
                            //如果是TileOrigin
                            tileCacheInfo.TileOrigin = this.ParseTileOrigin(reader);
                        }
                        else if (string.Equals(subReader.LocalName, "TileCols", StringComparison.CurrentCultureIgnoreCase))
                        {
                            //如果是TileCols
                            tileCacheInfo.TileCols = Converter.ToInt32(this.ReadElementContent(reader));
                        }
                        else if (string.Equals(subReader.LocalName, "TileRows", StringComparison.CurrentCultureIgnoreCase))
                        {
                            //如果是TileRows
                            tileCacheInfo.TileRows = Converter.ToInt32(this.ReadElementContent(reader));
                        }
                        else if (string.Equals(subReader.LocalName, "DPI", StringComparison.CurrentCultureIgnoreCase))
                        {
                            //如果是DPI
                            tileCacheInfo.DPI = Converter.ToInt32(this.ReadElementContent(reader));
                        }
                        else if (string.Equals(subReader.LocalName, "LODInfos", StringComparison.CurrentCultureIgnoreCase))
                        {
                            //如果是LODInfos
                            tileCacheInfo.LODInfos = this.ParseLODInfos(reader);
                        }
                    }
                }
            }

            return tileCacheInfo;
        }

        /// <summary>
        /// Collects one LODInfo per LODInfo child, in document order. Entries that ParseLodInfo
        /// rejects for lacking a LevelID are left out, so an empty LODInfos element yields an empty
        /// list, not null.
        /// </summary>
        private System.Collections.Generic.List<LODInfo> ParseLODInfos(XmlReader reader)
        {
            System.Collections.Generic.List<LODInfo> lodInfos = new System.Collections.Generic.List<LODInfo>();
            using (var subReader = reader.ReadSubtree())
            {
                while (subReader.Read())
                {
                    if (subReader.IsStartElement() && string.Equals(subReader.LocalName, "LODInfo", StringComparison.CurrentCultureIgnoreCase))
                    {
                        //如果是LODInfo
                        LODInfo lodInfo = this.ParseLodInfo(reader);
                        if (lodInfo != null)
                        {
                            lodInfos.Add(lodInfo);
                        }
                    }
                }
            }
            return lodInfos;
        }

        private LODInfo ParseLodInfo(XmlReader reader)
        {
            LODInfo lodInfo = new LODInfo();
            // uint.MaxValue marks a level that was never read, and such an entry is discarded
            // below. A LevelID of -1 wraps to uint.MaxValue in the cast and is dropped the same
            // way.
            lodInfo.LevelID = uint.MaxValue;
            using (var subReader = reader.ReadSubtree())
            {
                while (subReader.Read())
                {
                    if (subReader.IsStartElement())
                    {
                        if (string.Equals(subReader.LocalName, "LevelID", StringComparison.CurrentCultureIgnoreCase))
                        {
                            //如果是LevelID
                            lodInfo.LevelID = (uint)Converter.ToInt32(this.ReadElementContent(reader));
                        }
                        else if (string.Equals(subReader.LocalName, "Scale", StringComparison.CurrentCultureIgnoreCase))
                        {
                            //如果是Scale
                            lodInfo.Scale = this.ToDouble(this.ReadElementContent(reader));
                        }
                        else if (string.Equals(subReader.LocalName, "Resolution", StringComparison.CurrentCultureIgnoreCase))
                        {
                            //如果是Resolution
                            var strRes = this.ReadElementContent(reader);
                            // ReadCompactCacheHelper multiplies this Resolution by the tile size
                            // in pixels to get a tile's extent in map units, so it must use the
                            // same units as TileOrigin.
                            lodInfo.Resolution = this.ToDouble(strRes);
                        }
                    }
                }
            }

            if (lodInfo.LevelID == uint.MaxValue)
            {
                return null;
            }
            return lodInfo;
        }

        /// <summary>
        /// Splits scientific notation by hand. For "1.5E-3", 1.5 is parsed, "-3" goes to
        /// Converter.ToInt32, and the result is 1.5 * 10^-3 = 0.0015. The text is read with a dot
        /// as the decimal point whatever the device's locale, and null input throws.
        /// </summary>
        private double ToDouble(string val)
        {
            double d;
            if (val.ToUpper().Contains("E"))
            {
                d = double.Parse(val.ToUpper().Split('E')[0], CultureInfo.InvariantCulture);
                int times = Converter.ToInt32(val.ToUpper().Split('E')[1]);
                d = d * Math.Pow(10, times);
            }
            else
            {
                // Plain numbers such as "-400.25" are parsed directly under the invariant culture.
                d = double.Parse(val, CultureInfo.InvariantCulture);
            }
            return d;
        }

        private decimal ToDecimal(string val)
        {
            double d = this.ToDouble(val);
            return (decimal)d;
        }

        private Point ParseTileOrigin(XmlReader reader)
        {
            Point point = new Point();
            using (var subReader = reader.ReadSubtree())
            {
                while (subReader.Read())
                {
                    if (subReader.IsStartElement())
                    {
                        switch (subReader.LocalName)
                        {
                            case "X":
                                point.X = double.Parse(this.ReadElementContent(reader), CultureInfo.InvariantCulture);
                                break;
                            case "Y":
                                point.Y = double.Parse(this.ReadElementContent(reader), CultureInfo.InvariantCulture);
                                break;
                        }
                    }
                }
            }
            return point;
        }

        /// <summary>
        /// Maps each known child onto the matching property. WKT is kept as text, WKID goes through
        /// Converter.ToInt32, and HighPrecision goes through Converter.ToBool with false as the
        /// fallback argument. Every other numeric field goes through ToDecimal. Child names must
        /// match in exact case, and any other name is skipped.
        /// </summary>
        private SpatialReference ParseSpatialReference(XmlReader reader)
        {
            SpatialReference spatialReference = new SpatialReference();
            using (var subReader = reader.ReadSubtree())
            {
                while (subReader.Read())
                {
                    if (subReader.IsStartElement())
                    {
                        switch (subReader.LocalName)
                        {
                            case "WKT":
                                string strWKT = this.ReadElementContent(reader);
                                spatialReference.WKT = strWKT;
                                break;
                            case "XOrigin":
                                string strXOrigin = this.ReadElementContent(reader);
                                spatialReference.XOrigin = this.ToDecimal(strXOrigin);
                                break;
                            case "YOrigin":
                                string strYOrigin = this.ReadElementContent(reader);
                                spatialReference.YOrigin = this.ToDecimal(strYOrigin);
                                break;
                            case "XYScale":
                                string strXYScale = this.ReadElementContent(reader);
                                spatialReference.XYScale = this.ToDecimal(strXYScale);
                                break;
                            case "ZOrigin":
                                string strZOrigin = this.ReadElementContent(reader);
                                spatialReference.ZOrigin = this.ToDecimal(strZOrigin);
                                break;
                            case "ZScale":
                                string strZScale = this.ReadElementContent(reader);
                                spatialReference.ZScale = this.ToDecimal(strZScale);
                                break;
                            case "MOrigin":
                                string strMOrigin = this.ReadElementContent(reader);
                                spatialReference.MOrigin = this.ToDecimal(strMOrigin);
                                break;
                            case "MScale":
                                string strMScale = this.ReadElementContent(reader);
                                spatialReference.MScale = this.ToDecimal(strMScale);
                                break;
                            case "XYTolerance":
                                string strXYTolerance = this.ReadElementContent(reader);
                                spatialReference.XYTolerance = this.ToDecimal(strXYTolerance);
                                break;
                            case "ZTolerance":
                                string strZTolerance = this.ReadElementContent(reader);
                                spatialReference.ZTolerance = this.ToDecimal(strZTolerance);
                                break;
                            case "MTolerance":
                                string strMTolerance = this.ReadElementContent(reader);
                                spatialReference.MTolerance = this.ToDecimal(strMTolerance);
                                break;
                            case "HighPrecision":
                                string strHighPrecision = this.ReadElementContent(reader);
                                spatialReference.HighPrecision = Converter.ToBool(strHighPrecision, false);
                                break;
                            case "LeftLongitude":
                                string strLeftLongitude = this.ReadElementContent(reader);
                                spatialReference.LeftLongitude = this.ToDecimal(strLeftLongitude);
                                break;
                            case "WKID":
                                string strWKID = this.ReadElementContent(reader);
                                spatialReference.WKID = Converter.ToInt32(strWKID);
                                break;
                        }
                    }
                }
            }
            return spatialReference;
        }

        /// <summary>
        /// Returns the value of the node right after the current start tag, which for
        /// &lt;TileCols&gt;256&lt;/TileCols&gt; is the text "256". It advances the reader passed
        /// in, not the subtree reader it creates. It gives null when that reader is not on an
        /// element or there is no next node. For &lt;X/&gt; the next node lies outside X, so that
        /// node's value is what comes back.
        /// </summary>
        private string ReadElementContent(XmlReader reader)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                using (var subReader = reader.ReadSubtree())
                {
                    if (reader.Read())
                    {
                        return reader.Value;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Only CacheTileFormat is read, so CompressionQuality and Antialiasing keep their
        /// defaults. The text must match a format name exactly, including case. "PNG8", "PNG24" and
        /// "JPGPNG" map to their members and "PNG32" maps to PNG24. Anything else, "JPG" or "jpg"
        /// included, becomes JPG.
        /// </summary>
        private TileImageInfo ParseTileImageInfo(XmlReader reader)
        {
            TileImageInfo tileImageInfo = new TileImageInfo();
            using (var subReader = reader.ReadSubtree())
            {
                while (subReader.Read())
                {
                    if (subReader.IsStartElement() && string.Equals(subReader.LocalName, "CacheTileFormat", StringComparison.CurrentCultureIgnoreCase))
                    {
                        string strCacheTileFormat = this.ReadElementContent(reader);
                        if (string.Equals(strCacheTileFormat, TileImageInfo.ImageServiceImageFormat.PNG8.ToString()))
                        {
                            tileImageInfo.CacheTileFormat = TileImageInfo.ImageServiceImageFormat.PNG8;
                        }
                        else if (string.Equals(strCacheTileFormat, TileImageInfo.ImageServiceImageFormat.PNG24.ToString()))
                        {
                            tileImageInfo.CacheTileFormat = TileImageInfo.ImageServiceImageFormat.PNG24;
                        }
                        else if (string.Equals(strCacheTileFormat, "PNG32"))
                        {
                            tileImageInfo.CacheTileFormat = TileImageInfo.ImageServiceImageFormat.PNG24;
                        }
                        else if (string.Equals(strCacheTileFormat, TileImageInfo.ImageServiceImageFormat.JPGPNG.ToString()))
                        {
                            tileImageInfo.CacheTileFormat = TileImageInfo.ImageServiceImageFormat.JPGPNG;
                        }
                        else
                        {
                            tileImageInfo.CacheTileFormat = TileImageInfo.ImageServiceImageFormat.JPG;
                        }
                    }
                }
            }
            return tileImageInfo;

        }

        /// <summary>
        /// StorageFormat is kept as raw text, and PacketSize is converted with Converter.ToInt32.
        /// ReadCompactCacheHelper divides tile rows and columns by PacketSize to locate bundles, so
        /// PacketSize must be non-zero for those reads.
        /// </summary>
        private CacheStorageInfo ParseCacheStorageInfo(XmlReader reader)
        {
            CacheStorageInfo cacheStorageInfo = new CacheStorageInfo();
            using (var subReader = reader.ReadSubtree())
            {
                while (subReader.Read())
                {
                    if (subReader.IsStartElement())
                    {
                        if (string.Equals(subReader.LocalName, "StorageFormat", StringComparison.CurrentCultureIgnoreCase))
                        {
                            //如果是StorageFormat
                            string strStorageFormat = this.ReadElementContent(reader);
                            cacheStorageInfo.StorageFormat = strStorageFormat;
                        }
                        else if (string.Equals(subReader.LocalName, "PacketSize", StringComparison.CurrentCultureIgnoreCase))
                        {
                            //如果是PacketSize
                            string strPacketSize = this.ReadElementContent(reader);
                            cacheStorageInfo.PacketSize = Converter.ToInt32(strPacketSize);
                        }
                    }
                }
            }
            return cacheStorageInfo;
        }

        #endregion
    }
}
