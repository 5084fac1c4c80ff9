using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Globalization;

namespace BELMEZA.Core.Extension
{
    public static class Converter
    {
        /// <summary>
        /// 转整型
        /// </summary>
        /// <param name="str"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static int ConvertToInt(this string str, int defaultValue)
        {
            // The string goes through the object overload, so null strings and numeric strings
            // follow the same rules.
            return ConvertToInt(str as object, defaultValue);
        }

        /// <summary>
        /// 转整型
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static int ConvertToInt(this string str)
        {
            return ConvertToInt(str, 0);
        }

        /// <summary>
        /// 转整型
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static int ConvertToInt(this object obj)
        {
            return ConvertToInt(obj, 0);
        }

        /// <summary>
        /// A null input returns defaultValue. Every other value is parsed from its ToString() text
        /// by int.TryParse.
        /// </summary>
        public static int ConvertToInt(this object obj, int defaultValue)
        {
            var iValue = defaultValue;
            if (obj == null)
            {
                return defaultValue;
            }
            if (!int.TryParse(obj.ToString(), out iValue)) iValue = defaultValue;
            return iValue;
        }

        /// <summary>
        /// 列表转分隔符字符串
        /// </summary>
        public static string ConvertToSplitString<T>(this List<T> list, string SplitChar)
        {
            var res = string.Empty;
            // A null or empty list gives an empty string. The separator is placed only between
            // items, so [1,2,3] gives "1,2,3".
            if (list != null && list.Count > 0)
            {
                for (var i = 0; i < list.Count; i++)
                {
                    // Each element's ToString() is called, so a null element throws.
                    res += list[i].ToString();
                    if (i < list.Count - 1)
                    {
                        res += SplitChar;
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// 列表转逗号分隔字符串
        /// </summary>
        public static string ConvertToSplitString<T>(this List<T> list)
        {
            return ConvertToSplitString(list, ",");
        }

        /// <summary>
        /// Only text that bool.TryParse accepts, such as "true" or "False", is read. "1" and "yes"
        /// are not.
        /// </summary>
        public static bool ConvertToBool(this object obj, bool defaultValue = false)
        {
            var iValue = defaultValue;
            if (obj != null)
            {
                if (!bool.TryParse(obj.ToString(), out iValue)) iValue = defaultValue;
            }
            return iValue;
        }

        public static bool ConvertToBool(this string obj, bool defaultValue = false)
        {
            var iValue = defaultValue;
            if (obj != null)
            {
                if (!bool.TryParse(obj, out iValue)) iValue = defaultValue;
            }
            return iValue;
        }

        #region 转换整型(int)

        /// <summary>
        /// 转换整型(int)<para />
        /// 默认值0<para />
        /// 最大值2147483647 <para />
        /// </summary>
        /// <param name="obj">需要转换的object值</param>
        /// <returns>返回int类型的值</returns>
        public static int ToInt32(this object obj)
        {
            // Uses defaultValue 0 and no cap other than int.MaxValue.
            return ToInt32(obj, defaultValue: 0, maxValueAllowed: int.MaxValue);
        }

        /// <summary>
        /// 转换整型(int)<para />
        /// 默认值为[defaultValue]参数<para />
        /// 最大值[maxValueAllowed]参数<para />
        /// </summary>
        /// <param name="obj">需要转换的object值</param>
        /// <param name="defaultValue">转换失败时的默认值</param>
        /// <param name="maxValueAllowed">允许的最大值</param>
        /// <returns>返回int类型的值</returns>
        public static int ToInt32(this object obj, int defaultValue, int maxValueAllowed = int.MaxValue)
        {
            if (obj == null)
            {
                return defaultValue;
            }
            // Leading zeros are stripped first, so "007" parses as 7. Zeros after a sign are kept,
            // so "-05" stays "-05".
            var result = Convert.ToString(obj, CultureInfo.InvariantCulture).Trim().TrimStart('0');
            // Input made only of zeros or whitespace, such as "000", returns 0 rather than
            // defaultValue.
            if (result == string.Empty)
            {
                return 0;
            }
            // Stripping zeros turns "0.5" into ".5", so a zero is put back to keep the text
            // parseable and matching the pattern.
            if (result.StartsWith("."))
            {
                result = "0" + result;
            }
            // Only an optional sign, digits and an optional fractional part are accepted. "1e3",
            // "1,000" and "12abc" return defaultValue.
            if (!Regex.IsMatch(result, @"^(-|\+)?\d+(\.\d+)?$"))
            {
                return defaultValue;
            }
            // An integer part longer than 11 characters returns defaultValue before parsing.
            // "123456789012" has 12 digits.
            if (result.Length > 11 && result.Split('.')[0].Length > 11)
            {
                return defaultValue;
            }
            decimal num;
            if (!decimal.TryParse(result, NumberStyles.Number, CultureInfo.InvariantCulture, out num))
            {
                return defaultValue;
            }
            // The cap is checked before the int range, so values above maxValueAllowed are clamped
            // rather than rejected. With a cap of 100, "250" gives 100.
            if (num > maxValueAllowed)
            {
                return maxValueAllowed;
            }
            if (num > int.MaxValue || num < int.MinValue)
            {
                return defaultValue;
            }
            // The decimal-to-int cast truncates toward zero. "3.7" gives 3 and "-3.7" gives -3.
            return (int)num;
        }

        #endregion

        #region 转换长整型(long)

        /// <summary>
        /// 转换长整型(long)<para />
        /// 默认值0<para />
        /// 最大值long.MaxValue <para />
        /// </summary>
        /// <param name="obj">需要转换的object值</param>
        /// <returns>返回long类型的值</returns>
        public static long ToInt64(this object obj)
        {
            return ToInt64(obj, defaultValue: 0, maxValueAllowed: long.MaxValue);
        }

        /// <summary>
        /// 转换长整型(long)<para />
        /// 默认值为[defaultValue]参数<para />
        /// 最大值[maxValueAllowed]参数<para />
        /// </summary>
        /// <param name="obj">需要转换的object值</param>
        /// <param name="defaultValue">转换失败时的默认值</param>
        /// <param name="maxValueAllowed">允许的最大值</param>
        /// <returns>返回long类型的值</returns>
        public static long ToInt64(this object obj, int defaultValue, long maxValueAllowed = long.MaxValue)
        {

            // Widens the int default so callers passing an int literal reach the long overload.
            return ToInt64(obj, defaultValue: (long)defaultValue, maxValueAllowed: maxValueAllowed);
        }

        /// <summary>
        /// 转换长整型(long)<para />
        /// 默认值为[defaultValue]参数<para />
        /// 最大值[maxValueAllowed]参数<para />
        /// </summary>
        /// <param name="obj">需要转换的object值</param>
        /// <param name="defaultValue">转换失败时的默认值</param>
        /// <param name="maxValueAllowed">允许的最大值</param>
        /// <returns>返回long类型的值</returns>
        public static long ToInt64(this object obj, long defaultValue, long maxValueAllowed = long.MaxValue)
        {
            if (obj == null)
            {
                return defaultValue;
            }
            // Same rules as ToInt32: leading zeros are stripped, and all-zero or blank input
            // returns 0L.
            var result = Convert.ToString(obj, CultureInfo.InvariantCulture).Trim().TrimStart('0');
            if (result == string.Empty)
            {
                return 0L;
            }
            if (result.StartsWith("."))
            {
                result = "0" + result;
            }
            if (!Regex.IsMatch(result, @"^(-|\+)?\d+(\.\d+)?$"))
            {
                return defaultValue;
            }
            decimal num;
            if (!decimal.TryParse(result, NumberStyles.Number, CultureInfo.InvariantCulture, out num))
            {
                return defaultValue;
            }
            // Values above maxValueAllowed return the cap instead of defaultValue.
            if (num > maxValueAllowed)
            {
                return maxValueAllowed;
            }
            if (num > long.MaxValue || num < long.MinValue)
            {
                return defaultValue;
            }
            // Fractions are truncated toward zero. "12.9" gives 12.
            return (long)num;
        }

        #endregion

        #region 转换正整型(ushort16)

        /// <summary>
        /// 转换正整型(ushort16)<para />
        /// 默认值0<para />
        /// 最大值ushort.MaxValue <para />
        /// </summary>
        /// <param name="obj">需要转换的object值</param>
        /// <returns>返回ushort.MaxValue类型的值</returns>
        public static ushort ToUInt16(this object obj)
        {
            return ToUInt16(obj, defaultValue: 0, maxValueAllowed: ushort.MaxValue);
        }

        /// <summary>
        /// 转换正整型(ushort)<para />
        /// 默认值为[defaultValue]参数<para />
        /// 最大值[maxValueAllowed]参数<para />
        /// </summary>
        /// <param name="obj">需要转换的object值</param>
        /// <param name="defaultValue">转换失败时的默认值</param>
        /// <param name="maxValueAllowed">允许的最大值</param>
        /// <returns>返回ushort类型的值</returns>
        public static ushort ToUInt16(this object obj, ushort defaultValue, ushort maxValueAllowed = ushort.MaxValue)
        {
            if (obj == null)
            {
                return defaultValue;
            }
            // Leading zeros are stripped, and input made only of zeros returns 0 rather than
            // defaultValue.
            var result = Convert.ToString(obj, CultureInfo.InvariantCulture).Trim().TrimStart('0');
            if (result == string.Empty)
            {
                return 0;
            }
            if (result.StartsWith("."))
            {
                result = "0" + result;
            }
            if (!Regex.IsMatch(result, @"^(-|\+)?\d+(\.\d+)?$"))
            {
                return defaultValue;
            }
            decimal num;
            if (!decimal.TryParse(result, NumberStyles.Number, CultureInfo.InvariantCulture, out num))
            {
                return defaultValue;
            }
            if (num > maxValueAllowed)
            {
                return maxValueAllowed;
            }
            // Negative values such as "-1" return defaultValue, because ushort has no negatives.
            if (num > UInt16.MaxValue || num < 0)
            {
                return defaultValue;
            }
            return (ushort)num;
        }

        #endregion

        #region 转换数值型(decimal)

        /// <summary>
        /// 转换数值型(decimal)<para />
        /// 默认值0<para />
        /// </summary>
        /// <param name="obj">需要转换的object值</param>
        /// <returns>返回decimal类型的值</returns>
        public static decimal ToDecimal(this object obj, decimal defaultVal)
        {
            if (obj == null)
            {
                return defaultVal;
            }
            // Leading zeros are stripped, and input made only of zeros returns 0 regardless of
            // defaultVal.
            var result = Convert.ToString(obj, CultureInfo.InvariantCulture).Trim().TrimStart('0');
            if (result == string.Empty)
            {
                return 0;
            }
            if (result.StartsWith("."))
            {
                result = "0" + result;
            }
            if (!Regex.IsMatch(result, @"^(-|\+)?\d+(\.\d+)?$"))
            {
                return defaultVal;
            }
            decimal num;
            if (!decimal.TryParse(result, NumberStyles.Number, CultureInfo.InvariantCulture, out num))
            {
                return defaultVal;
            }
            return num;
        }

        /// <summary>
        /// 转换数值型(decimal)<para />
        /// 默认值0<para />
        /// </summary>
        /// <param name="obj">需要转换的object值</param>
        /// <returns>返回decimal类型的值</returns>
        public static decimal ToDecimal(this object obj, bool isRounding = true)
        {
            // Every failure returns 0. isRounding does not affect the result.
            if (obj == null)
            {
                return 0;
            }
            var result = Convert.ToString(obj, CultureInfo.InvariantCulture).Trim().TrimStart('0');
            if (result == string.Empty)
            {
                return 0;
            }
            if (result.StartsWith("."))
            {
                result = "0" + result;
            }
            if (!Regex.IsMatch(result, @"^(-|\+)?\d+(\.\d+)?$"))
            {
                return 0;
            }
            decimal num;
            if (!decimal.TryParse(result, NumberStyles.Number, CultureInfo.InvariantCulture, out num))
            {
                return 0;
            }
            return num;
        }

        #endregion

        #region 转换浮点型(float)

        /// <summary>
        /// 转换浮点型(float)<para />
        /// 默认值0.0f
        /// </summary>
        /// <param name="obj">需要转换的object值</param>
        /// <returns>返回float类型的值</returns>
        public static float ToFloat(this object obj , float defaultVal = 0.0f)
        {
            if (obj == null)
            {
                return defaultVal;
            }
            // Same pattern as ToDecimal. "1e5" is rejected before float.TryParse ever sees it.
            var result = Convert.ToString(obj, CultureInfo.InvariantCulture).Trim().TrimStart('0');
            if (result == string.Empty)
            {
                return 0;
            }
            if (result.StartsWith("."))
            {
                result = "0" + result;
            }
            if (!Regex.IsMatch(result, @"^(-|\+)?\d+(\.\d+)?$"))
            {
                return defaultVal;
            }
            float num;
            // The pattern above asks for a dot as the decimal point, so the text is read that way
            // whatever the device's locale.
            if (!float.TryParse(result, NumberStyles.Float, CultureInfo.InvariantCulture, out num))
            {
                return defaultVal;
            }
            return num;
        }

        #endregion

        #region 转换双精度浮点型(double)

        /// <summary>
        /// 转换双精度浮点型(double)<para />
        /// 默认值0.0d
        /// </summary>
        /// <param name="obj">需要转换的object值</param>
        /// <returns>返回double类型的值</returns>
        public static double ToDouble(this object obj , double defaultVal = 0.0d)
        {
            if (obj == null)
            {
                return defaultVal;
            }
            var result = Convert.ToString(obj, CultureInfo.InvariantCulture).Trim().TrimStart('0');
            if (result == string.Empty)
            {
                return 0;
            }
            if (result.StartsWith("."))
            {
                result = "0" + result;
            }
            if (!Regex.IsMatch(result, @"^(-|\+)?\d+(\.\d+)?$"))
            {
                return defaultVal;
            }
            double num;
            // The pattern above asks for a dot as the decimal point, so the text is read that way
            // whatever the device's locale.
            if (!double.TryParse(result, NumberStyles.Float, CultureInfo.InvariantCulture, out num))
            {
                return defaultVal;
            }
            return num;
        }

        #endregion

        #region 转换日期型

        /// <summary>
        /// 转换日期型(DateTime) <para />
        /// 默认值1900-01-01
        /// </summary>
        /// <param name="obj">需要转换的object值</param>
        /// <returns>返回DateTime类型的值</returns>
        public static DateTime ToDate(this object obj)
        {
            if (obj == null)
            {
                // Null and unparseable text both return 1900-01-01, so callers compare against
                // that date to detect failure.
                return new DateTime(1900, 1, 1);
            }

            try
            {
                // Convert.ToDateTime parses with the current culture, so the same text can give
                // different dates on different device locales.
                return Convert.ToDateTime(obj.ToString());
            }
            catch
            {
                return new DateTime(1900, 1, 1);
            }
        }

        /// <summary>
        /// 按指定格式转换日期型(DateTime) <para />
        /// 默认值1900-01-01
        /// </summary>
        /// <param name="value">需要转换的字符串值</param>
        /// <param name="format">日期格式</param>
        /// <returns>返回DateTime类型的值</returns>
        public static DateTime ToDate(this string value, string format)
        {
            try
            {
                // The text must match format exactly under the invariant culture. Null or
                // mismatched input returns 1900-01-01.
                return DateTime.ParseExact(value, format, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return new DateTime(1900,1,1);
            }
        }

        #endregion

        #region 转换字符串型(string)

        /// <summary>
        /// 转换字符串型(string)<para />
        /// 默认值为[defaultValue]参数 <para />
        /// </summary>
        /// <param name="obj">需要转换的object值</param>
        /// <returns>返回string类型的值</returns>
        public static string ToStr(this object obj, string defaultValue = "")
        {
            if (obj != null)
            {
                return obj.ToString();
            }
            else
            {
                return defaultValue;
            }
        }

        #endregion

        #region 转换布尔型（bool)
        /// <summary>
        /// 转换布尔(bool)
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool ToBool(this object obj, bool defaultValue = false)
        {
            if (obj == null)
            {
                return defaultValue;
            }
            // A boxed bool is returned as is. Otherwise only "true" in any case, or exactly "1",
            // gives true.
            if (obj is Boolean)
                return (Boolean)obj;
            // Any other non-null text gives false, not defaultValue. defaultValue applies only to
            // null.
            return string.Equals(obj.ToString(), "true", StringComparison.InvariantCultureIgnoreCase) || string.Equals(obj.ToString(), "1");
        }


        #endregion

        #region 转换字节型（byte)
        public static byte ToByte(this object obj, byte defaultValue = 0)
        {
            if (obj == null)
            {
                return defaultValue;
            }
            // A boxed byte is returned directly. Other values go through ToInt32, so "3.9" gives
            // 3.
            if (obj is byte)
                return (byte)obj;
            var t = ToInt32(obj);
            // Results above 255 or below 0 return defaultValue instead of wrapping.
            if (t > byte.MaxValue)
            {
                return defaultValue;
            }
            if (t < 0)
            {
                return defaultValue;
            }
            return (byte)t;
        }
        #endregion

    }
}
