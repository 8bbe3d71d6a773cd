/*
 * String helpers: two placeholder formatters using "$<...>" markers, zero padding, and
 * thousands-grouped number formatting.
 */
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;


public static class StringUtils
{
    /// <summary>
    /// 使用指定参数格式化字符串
    /// <param name="format">format中需要格式化的参数采用$&lt;N&gt;的形式, 其中N表示参数的顺序, 从1开始计数</param>
    /// <param name="args">需要格式化的参数列表</param>
    /// </summary>
    public static string fmt(string format, params object[] args)
    {
        // Matches are found on the original format string, then each replacement is applied to the
        // growing result.
        Regex regex = new Regex(@"\$<(\d+)>", RegexOptions.Multiline);
        MatchCollection matches = regex.Matches(format);
        foreach (Match match in matches)
        {
            string value = match.Groups[0].Value;
            int arg_idx = 0;
            // Indexes are 1-based: fmt("$<1> has $<2>", "Tom", 3) gives "Tom has 3", while $<0> or
            // $<3> there are left as written.
            if (int.TryParse(match.Groups[1].Value, out arg_idx) && arg_idx > 0 && arg_idx <= args.Length)
            {
                // Replace swaps every copy of the marker at once, so a repeated $<1> is filled on
                // its first match and later matches change nothing.
                format = format.Replace(value, args[arg_idx - 1].ToString());
            }
        }
        return format;
    }

    /// <summary>
    /// 使用指定参数格式化字符串
    /// <param name="format">format中需要格式化的参数采用$&lt;name&gt;的形式, name是字典dict中的某个key</param>
    /// <param name="dict">需要格式化的参数列表字典</param>
    /// </summary>
    public static string fmt(string format, IDictionary dict)
    {
        Regex regex = new Regex(@"\$<(\w+)>", RegexOptions.Multiline);
        MatchCollection matches = regex.Matches(format);
        foreach (Match match in matches)
        {
            string value = match.Groups[0].Value;
            string key = match.Groups[1].Value;
            // A null dict or a null lookup result turns the marker into an empty string, so
            // fmt("Hi $<name>", null) gives "Hi ".
            object obj = dict == null ? null : dict[key];
            format = format.Replace(value, obj == null ? string.Empty : obj.ToString());
        }
        return format;
    }

    /// <summary>
    /// 格式化数字使其达到指定长度(不足时在前面补0)
    /// </summary>
    public static string AddZero(int val, int totalLength)
    {
        return AddZero(val.ToString(), totalLength);
    }

    /// <summary>
    /// 格式化数字使其达到指定长度(不足时在前面补0)
    /// </summary>
    public static string AddZero(string val, int totalLength)
    {
        // PadLeft never shortens: AddZero(7, 3) gives "007", AddZero(1234, 3) stays "1234".
        return val.PadLeft(totalLength, '0');
    }
    
    /// <summary>
    /// 格式化数字, 千分位以","进行分割
    /// </summary>
    public static string FormatNumberThousands(double num, int decimalPartLength = 0)
    {
        // A fresh NumberFormatInfo uses "," for groups of three and "." for decimals, whatever the
        // device culture; FormatNumberThousands(1234567.891, 2) gives "1,234,567.89".
        NumberFormatInfo numberInfo = new NumberFormatInfo();
        numberInfo.NumberDecimalDigits = decimalPartLength;
        return num.ToString("N", numberInfo); 
    }
}
