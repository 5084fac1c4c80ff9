/*
 * Holds a cache's tile image settings. The parser fills only CacheTileFormat, mapping a PNG32 name
 * to PNG24 since the enum has no PNG32.
 */
namespace BELMEZA.MapService.ArcGIS
{
    /// <summary>
    /// 切片影像信息
    /// </summary>
    public class TileImageInfo
    {
        public ImageServiceImageFormat CacheTileFormat { get; set; }
        public uint CompressionQuality { get; set; }
        public bool Antialiasing { get; set; }

        /// <summary>
        /// 目前仅支持缓存格式为：PNG8,PNG24,PNG32,JPG,JPGPNG
        /// </summary>
        public enum ImageServiceImageFormat
        {
            PNG24,
            JPG,
            PNG8,
            JPGPNG,
            Default,
        }
    }
}
