/*
 * Classifies text as Chinese or Uyghur by Unicode range: CJK ideographs for Chinese and the Arabic
 * block U+0600 to U+06FF for Uyghur. The checks range from a first-character test and whole-string
 * matches to LangDetermine, which counts the characters of each script through GetChineseWord and
 * GetUyghursWord and weighs them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using System.Windows.Controls;

using DicModels;

namespace DicBLL
{
    public static class LangDiscriminator
    {
        public static bool UygurBeginning(string word)
        {
            Regex re = new Regex(@"^[\u0600-\u06FF]");
            // Only the first character is examined; an empty word throws, because a one-character
            // span is requested.
            Match result = re.Match(word, 0, 1);
            if (result.Success)
                return true;
            else
                return false;
        }

        public static string CheckCharacter(string word)
        {
            // Each pattern must cover the whole string, so mixed text such as "你好abc" gives
            // "unknown".
            var rch = new Regex("^[\u4e00-\u9fa5]+$");
            var rug = new Regex("^[\u0600-\u06FF]+$");
            Match mch = rch.Match(word);
            Match mug = rug.Match(word);

            // 同时匹配中文维文的情况
            if (mug.Success && mch.Success)
            {
                return "unknown";
            }
            else
            {
                if (mch.Success)
                {   // 是中文
                    return "ch";
                }
                else if (mug.Success)
                {
                    return "ug";
                }
                else return "unknown";
            }
        }

        public static string LangDetermine(string word)
        {
            var ug = GetUyghursWord(word);
            var ch = GetChineseWord(word);
            // Uyghur letters count at a fifth of Chinese characters, with integer division; for
            // example, 3 Chinese and 12 Uyghur letters compare 3 with 2 and give "ch".
            if (ch.Length > ug.Length / 5)
            {
                return "ch";
            }
            else if (ch.Length < ug.Length / 5)
            {
                return "ug";
            }
            else if (ch.Length == ug.Length / 5)
            {
                // On a tie the first character decides. 2 Chinese and 12 Uyghur letters tie at 2,
                // and English-only words tie at 0 and 0; both come back "ch" unless the word
                // starts with a Uyghur letter. An empty word throws at Substring.
                Regex r = new Regex("[\u0600-\u06FF]");
                Match match = r.Match(word.Substring(0, 1));
                if (match.Success)
                {
                    return "ug";
                }
                else
                {
                    return "ch";
                }
            }
            else return "ch";
        }

        public static bool OnlyChinese(string word)
        {
            Regex re = new Regex("^[\u4e00-\u9fa5]+$");
            if (re.Match(word).Success)
            {
                return true;
            }
            else
                return false;
        }

        public static bool OnlyEnglish(string word)
        {
            // Only ASCII letters count, so spaces, digits or accented letters make the result
            // false.
            Regex re = new Regex("^[a-zA-Z]+$");
            if (re.Match(word).Success)
            {
                return true;
            }
            else return false;
        }

        public static string GetChineseWord(string langString)
        {
            //构造一个筛选条件
            string pattern = @"[\u4E00-\u9FFF]+?";

            //获取匹配这个条件的MatchCollection,注意如果没有筛选条件IgnoreCase，则需要用ToLower转换一下（如果是大写开头了的话）
            MatchCollection mc = Regex.Matches(langString, pattern, RegexOptions.IgnoreCase);

            //我们使用C#中的stringBuilder类对象appendFind来显示输出的内容
            StringBuilder appendFind = new StringBuilder();

            //使用System.Collections.IEnumerator 迭代mc的值并输出
            System.Collections.IEnumerator e = mc.GetEnumerator();
            try
            {
                //指向下一个值，有则显示
                while (e.MoveNext())
                {
                    Match m = (Match)e.Current;
                    // Each lazy match is one character, so the result is the input's Chinese
                    // characters in order; for example "a中b文" gives "中文". The range reaches
                    // U+9FFF, wider than the U+9FA5 bound in CheckCharacter and OnlyChinese.
                    appendFind.Append(m.Value);
                }
            }
            finally
            {
                if (e is System.IDisposable) ((System.IDisposable)e).Dispose();
            }
            return appendFind.ToString();
        }

        public static string GetUyghursWord(string langString)
        {
            // Collects every Arabic-block character in order; the length of the result is the
            // Uyghur count used by LangDetermine.
            string pattern = @"[\u0600-\u06FF]+?";
            MatchCollection mc = Regex.Matches(langString, pattern);
            StringBuilder appendFind = new StringBuilder();
            System.Collections.IEnumerator e = mc.GetEnumerator();
            try
            {
                while (e.MoveNext())
                {
                    Match m = (Match)e.Current;
                    appendFind.Append(m.Value);
                }
            }
            finally
            {
                if (e is System.IDisposable) ((System.IDisposable)e).Dispose();
            }
            return appendFind.ToString();
        }
    }
}
