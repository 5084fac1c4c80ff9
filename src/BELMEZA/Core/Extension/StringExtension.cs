using System;
using System.Runtime.InteropServices;

namespace BELMEZA.Core.Extension
{
    /// <summary>
    /// String helpers. The Chinese conversions call a Windows kernel32 export through P/Invoke.
    /// </summary>
    public static class StringExtension
    {
        [DllImport("kernel32", CharSet = CharSet.Auto, SetLastError = true)]
        static extern int LCMapString(
        int Locale,
        int dwMapFlags,
        string lpSrcStr,
        int cchSrc,
        [Out] string lpDestStr,
        int cchDest);// 这个函数把字符串从简体(或繁体)中文转换(或说映射)为繁体(或简体)中文 

        const int LOCALE_SYSTEM_DEFAULT = 0x0800;// 系统默认的语言字符集ID
        const int LCMAP_SIMPLIFIED_CHINESE = 0x02000000; // 简体中文 
        const int LCMAP_TRADITIONAL_CHINESE = 0x04000000; // 繁体中文 

        /// <summary>
        /// 过滤Sql非法关键词
        /// </summary>
        public static string FilterSql(this string sqlString)
        {
            // A null input yields an empty string rather than null, so callers can chain further
            // string calls.
            if (sqlString == null)
            {
                return "";
            }

            // Removes statement separators, swaps ASCII parentheses for full-width ones, splits
            // "0x" literals and doubles single quotes, so "a;(0x1)" becomes "a（0 x1）" and "it's",
            // put between quotes, stays one SQL string: 'it''s'.
            sqlString = sqlString.Replace(";", "");
            sqlString = sqlString.Replace("(", "（");
            sqlString = sqlString.Replace(")", "）");
            sqlString = sqlString.Replace("0x", "0 x");
            sqlString = sqlString.Replace("'", "''");
            return sqlString;
        }

        /// <summary>
        /// 根据长度截取字符串
        /// </summary>
        /// <param name="IsAppendMore">是否需要显示更多图案</param>
        public static string CutString(this string SourceString, int Length, bool IsAppendMore = true)
        {
            // Length counts UTF-16 chars. With IsAppendMore the result can reach Length + 3 chars.
            // A null source throws, and a negative Length makes Substring throw.
            if (SourceString.Length > Length)
            {
                if (IsAppendMore)
                    return SourceString.Substring(0, Length) + "...";//超过指定长度  截取并显示...
                else
                    return SourceString.Substring(0, Length);
            }
            else
                return SourceString;
        }

        /// <summary> 
        /// 转换为简体 
        /// </summary> 
        public static string ToSimplified(this string source)
        {
            // The output buffer is pre-sized to the source length and also passed as cchDest, so
            // the mapping is capped at that length. The native return value is ignored.
            string target = new string(' ', source.Length);
            LCMapString(LOCALE_SYSTEM_DEFAULT, LCMAP_SIMPLIFIED_CHINESE, source, source.Length, target, source.Length);
            return target;
        }

        /// <summary> 
        /// 转换为繁体 
        /// </summary> 
        public static string ToTraditional(this string source)
        {
            string target = new string(' ', source.Length);
            LCMapString(LOCALE_SYSTEM_DEFAULT, LCMAP_TRADITIONAL_CHINESE, source, source.Length, target, source.Length);
            return target;
        }
    }
}
