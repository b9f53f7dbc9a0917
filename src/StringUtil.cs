/*
 * Fills placeholder text and looks up localized strings. Templates mark slots with the literal
 * "s%". replaceString splits on it, appends the i-th argument to the i-th piece, and then turns
 * escaped \n into real newlines. readSeverLanguage and readClientLanguage fetch an entry by id
 * from the language_zh_server or language_zh_client table through ConfigDataHelper. Their
 * overloads that take arguments then pass the result through replaceString.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System;

public class StringUtil
{
    #region 替换字符串
    public static string replaceString(String content, params object[] strParam)
    {
        string result = string.Empty;
        // Splitting "a s% b s% c" gives "a ", " b " and " c", and with arguments 1 and 2 these
        // join to "a 1 b 2 c".
        var temps = Regex.Split(content, "s%");

        // With no "s%" the arguments are ignored; more arguments than pieces throws
        // IndexOutOfRangeException, and fewer leaves the later slots empty.
        if (strParam != null && temps.Length > 1)
        {

            for (int i = 0; i < strParam.Length; i++)
            {
                temps[i] += strParam[i].ToString();

            }
        }

        for (int i = 0; i < temps.Length; i++)
        {

            result = result + temps[i];
        }

        // Turns the two-character sequence backslash-n from table text into a real newline.
        return result.Replace("\\n", "\n");
    }

    public static string replaceString(String content, List<string> strParam)
    {
        string result = string.Empty;
        try
        {
            var temps = Regex.Split(content, "s%");

            // Unlike the params overload, arguments are applied even with no slot: one argument
            // and no "s%" just appends it, while extra arguments throw, which is caught, logged
            // and returns an empty string.
            if (strParam != null)
            {

                for (int i = 0; i < strParam.Count; i++)
                {
                    temps[i] += strParam[i].ToString();

                }
            }

            for (int i = 0; i < temps.Length; i++)
            {

                result = result + temps[i];
            }
        }
        catch (Exception ex)
        {
            UnityEngine.Debug.LogError(ex.Message);
            UnityEngine.Debug.LogError(ex.StackTrace);
        }

        return result.Replace("\\n", "\n");
    }

    #endregion

    /// <summary>
    /// 语言_服务器
    /// </summary>
    /// <returns>The severlanguage.</returns>
    /// <param name="id">Identifier.</param>
    public static string readSeverLanguage(int id)
    {

        // Looks up the id, converted to a string key, in the language_zh_server table.
        var content = ConfigDataHelper.GetInstance().GetValue("language_zh_server", id + string.Empty, "字符串内容");
        if (string.IsNullOrEmpty(content))
        {
            Debug.LogError("找不到服务器的语言包：" + id);
            return string.Empty;
        }
        else
        {

            return content.Replace("\\n", "\n");
        }

    }

    public static string readSeverLanguage(int id, params object[] strParam)
    {
        // An empty lookup result returns before any substitution is done.
        var content = readSeverLanguage(id);
        if (string.IsNullOrEmpty(content))
        {
            Debug.LogError("找不到服务器的语言包：" + id);
            return string.Empty;
        }
        else
        {

            //处理字符串
            return replaceString(content, strParam);



        }
    }

    /// <summary>
    /// 语言_客户端
    /// </summary>
    /// <returns>The clientlanguage.</returns>
    /// <param name="id">Identifier.</param>
    public static string readClientLanguage(int id)
    {

        // Same lookup as readSeverLanguage, but in the language_zh_client table.
        var content = ConfigDataHelper.GetInstance().GetValue("language_zh_client", id + string.Empty, "字符串内容");

        if (string.IsNullOrEmpty(content))
        {
            Debug.LogError("找不到客户端的语言包：" + id);
            return string.Empty;
        }
        else
        {
            return content.Replace("\\n", "\n");
        }



    }

    public static string readClientLanguage(int id, params object[] strParam)
    {

        var content = readClientLanguage(id);

        if (string.IsNullOrEmpty(content))
        {
            Debug.LogError("找不到客户端的语言包：" + id);
            return string.Empty;
        }
        else
        {
            //处理字符串
            return replaceString(content, strParam);
        }




    }

    /// <summary>
    /// 数值适配 超过万单位显示“万”
    /// </summary>
    public static string FitNumber(float num)
    {
        if (num > 10000)
        {
            // Values above 10000 are rounded to whole 万: 12500 gives "1万" and 15000 gives "2万".
            return (num / 10000).ToString("0") + "万";
        }
        else
        { 
            // Values up to and including 10000 are truncated, not rounded: 99.9 gives "99".
            return ((int)num).ToString();
        }
    }
}
