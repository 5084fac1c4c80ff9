using System.IO.Compression;

namespace DemoApp
{
    public static class ZipHelper
    {
        /// <summary>
        /// Extracts every entry of the zip into targetDir, replacing files that are already there.
        /// </summary>
        public static void UnZipFile(string zipPath, string targetDir)
        {
            ZipFile.ExtractToDirectory(zipPath, targetDir, true);
        }
    }
}
