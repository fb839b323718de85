/*
 * Looks up a word on the server and turns the encrypted reply into a DictionaryDataModel. getData
 * sends the request and checks the wrapper's status. It then passes key_index, key_text and text
 * to the native Decode export of Tools.dll. HandleResult cuts the decoded text to its JSON array,
 * wraps it in a status/data object and runs JsonReplaceSign before the result is deserialized.
 */
using System;

using System.Runtime.InteropServices;

using Newtonsoft.Json;

using DicCommon;
using DicModels;

namespace DicBLL
{
    public class DictionaryLogic
    {
        /// <summary>
        /// Matches the native export: three ANSI strings in, and a pointer to an ANSI string out.
        /// </summary>
        private delegate IntPtr DecodeFunction(
            [MarshalAs(UnmanagedType.LPStr)] string p0,
            [MarshalAs(UnmanagedType.LPStr)] string p1,
            [MarshalAs(UnmanagedType.LPStr)] string p2
            );

        // 返回为 null 指示错误
        public static DictionaryDataModel getData(string word, ref int statusCode, string langType)
        {
            // statusCode ends as 200 when data is returned, 0 when nothing is found or the wrapper
            // status is not 1, -2 when decoding yields null, and otherwise whatever the request
            // left in it.
            string result = NetRequest.getResult(word, ref statusCode, NetRequest.Option.REQUEST_DICTIONARYSEARCH, langType);
            if (statusCode == 200 && result != null)
            {
                EncryptDataModel encrypt = JsonConvert.DeserializeObject<EncryptDataModel>(result);
                if (encrypt.status == 1)
                {
                    result = Decode(encrypt.data.key_index, encrypt.data.key_text, encrypt.data.text);
                    if (result != null)
                    {
                        result = HandleResult(result);
                        var data = JsonConvert.DeserializeObject<DictionaryDataModel>(result);
                        // Only the first entry is checked; an empty data array is not found too.
                        if (data.data.Count == 0 || String.IsNullOrEmpty(data.data[0].data.chinese))
                        {
                            statusCode = 0;
                            return null;
                        } else
                            return data;
                    }
                    else
                    {
                        statusCode = -2;
                        return null;
                    }
                }
                else
                {
                    statusCode = 0;
                    return null;
                }
            } else
            {

                return null;
            }
        }

        private static string Decode(string key_index, string key_text, string text)
        {
            // Tools.dll is loaded and the export is looked up again on every call.
            var pDllHandle = Win32API.LoadLibrary("Tools.dll");
            var decode = Marshal.GetDelegateForFunctionPointer<DecodeFunction>(Win32API.GetProcAddress(pDllHandle, "Decode"));
            var ptr_text = decode(key_index, key_text, text);
            return Marshal.PtrToStringAnsi(ptr_text);
        }

        private static string HandleResult(string builder)
        {
            int end_pos =builder.LastIndexOf(']');
            // Everything after the last ']' is dropped; for example "[...]xyz" becomes "[...]",
            // which is then inserted at index 19, just before the closing brace of the template.
            builder = builder.Substring(0, ++end_pos);

            string json = "{\"status\":1,\"data\":}";
            json = json.Insert(19, builder);
            json = JsonReplaceSign(json);
            return json;
        }

        public static string Filter(string input)
        {
            // Removes the characters without putting spaces in their place, so "a\nb" becomes
            // "ab".
            return input.Replace("\n", "").Replace("\t", "").Replace("\r", "");
        }

       
        // 该函数解决Json反序列化失败问题
        public static string JsonReplaceSign(string input)
        {
            char[] sign = input.ToCharArray();
            int len = sign.Length;

            for(int i =0; i < len; i++)
            {
                if (sign[i] == ':')
                {
                    // Only a ':' followed by a space and a quote starts a value scan, so the
                    // template's own "status":1 is not touched.
                    if (sign[i + 1] == ' ' && sign[i + 2] == '"')
                    {
                        for (int j = i + 3; j < len; j++)
                        {
                            if (sign[j] == '\"')
                            {
                                if(sign[j + 1] != ',' && sign[j + 1] != '}')
                                {
                                    // Inner quotes become apostrophes, and the scan stops at the
                                    // first quote followed by ',' or '}'; for example : "say "hi"
                                    // now", becomes : "say 'hi' now",.
                                    sign[j] = '\'';
                                } else if (sign[j + 1] == ',' || sign[j + 1] == '}')
                                {
                                    break;
                                }
                            }
                        }
                    } 
                }
            }

            return new string(sign);
        }
    }
}
