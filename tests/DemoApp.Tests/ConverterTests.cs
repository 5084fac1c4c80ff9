using System;
using System.Collections.Generic;
using BELMEZA.Core.Extension;
using Xunit;

namespace DemoApp.Tests
{
    public class ConverterTests
    {
        [Fact]
        public void IntegerConversions_ParseStripCapAndFallBack()
        {
            Assert.Equal(7, "007".ToInt32());
            Assert.Equal(3, "3.7".ToInt32());
            Assert.Equal(0, "000".ToInt32(5));
            Assert.Equal(5, "12abc".ToInt32(5));
            Assert.Equal(5, "123456789012".ToInt32(5));
            Assert.Equal(100, "250".ToInt32(5, 100));
            Assert.Equal(5, ((object)null).ToInt32(5));

            Assert.Equal(12345678901L, "12345678901".ToInt64());
            Assert.Equal(9L, "x".ToInt64(9));

            Assert.Equal((ushort)12, "12".ToUInt16(5));
            Assert.Equal((ushort)5, "-1".ToUInt16(5));
            Assert.Equal((ushort)65535, "70000".ToUInt16());

            Assert.Equal((byte)3, "3.9".ToByte());
            Assert.Equal((byte)1, "300".ToByte(1));
            Phone.WithCommaDecimals(() => Assert.Equal(3, "3.7".ToInt32()));
        }

        [Fact]
        public void ConvertToInt_GivesTheDefaultWhenTheTextDoesNotParse()
        {
            Assert.Equal(42, "42".ConvertToInt(5));
            Assert.Equal(5, "abc".ConvertToInt(5));
            Assert.Equal(5, ((object)null).ConvertToInt(5));
            Assert.Equal(0, "abc".ConvertToInt());
        }

        [Fact]
        public void BoolConversions_ReadTrueTextAndFallBack()
        {
            Assert.True("x".ConvertToBool(true));
            Assert.True(((object)"x").ConvertToBool(true));
            Assert.False("False".ConvertToBool(true));
            Assert.False("1".ConvertToBool());

            Assert.True("TRUE".ToBool());
            Assert.True("1".ToBool());
            Assert.False("yes".ToBool(true));
            Assert.True(((object)null).ToBool(true));
        }

        [Fact]
        public void DecimalAndFloatingConversions_ParseOrFallBack()
        {
            Assert.Equal(0.5m, ".5".ToDecimal(1m));
            Assert.Equal(1m, "1e3".ToDecimal(1m));
            Assert.Equal(0m, "x".ToDecimal());
            Assert.Equal(2.5f, "2.5".ToFloat());
            Assert.Equal(9f, "1e5".ToFloat(9f));
            Assert.Equal(-2.25, "-2.25".ToDouble());
            Assert.Equal(9.0, ((object)null).ToDouble(9.0));
            Phone.WithCommaDecimals(() =>
            {
                Assert.Equal(0.5m, ".5".ToDecimal(1m));
                Assert.Equal(2.5f, "2.5".ToFloat());
                Assert.Equal(-2.25, "-2.25".ToDouble());
                Assert.Equal(2.5, ((object)2.5).ToDouble());
            });
        }

        [Fact]
        public void DateAndTextConversions()
        {
            Assert.Equal(new DateTime(2026, 12, 14), "20261214".ToDate("yyyyMMdd"));
            Assert.Equal(new DateTime(1900, 1, 1), "14/12".ToDate("yyyyMMdd"));
            Assert.Equal(new DateTime(1900, 1, 1), ((object)null).ToDate());
            Assert.Equal(new DateTime(2026, 12, 14), ((object)"2026-12-14").ToDate());
            Assert.Equal("d", ((object)null).ToStr("d"));
            Assert.Equal("1,2,3", new List<int> { 1, 2, 3 }.ConvertToSplitString());
            Assert.Equal("", new List<int>().ConvertToSplitString("|"));
        }

        [Fact]
        public void StringExtension_FiltersSqlAndCutsText()
        {
            Assert.Equal("a（0 x1）", "a;(0x1)".FilterSql());
            Assert.Equal("", ((string)null).FilterSql());
            Assert.Equal("x'' OR ''1''=''1", "x' OR '1'='1".FilterSql());
            Assert.Equal("abc...", "abcdef".CutString(3));
            Assert.Equal("abc", "abcdef".CutString(3, false));
            Assert.Equal("ab", "ab".CutString(3));
        }
    }
}
