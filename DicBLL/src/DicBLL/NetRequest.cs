/*
 * Bridges the program to exports of the native DicDAL.dll. getResult picks a private wrapper by
 * Option. Each wrapper loads the library, finds the export whose name equals the wrapper's own
 * name through nameof, binds it to one of the delegate shapes and calls it. Arguments travel as
 * byte arrays built by EnvFunc.StringEncoding, most wrappers also pass the stored Token value from
 * EnvFunc.GetMachine, and the native call writes a status into cmdId through the ref. The returned
 * pointer becomes a managed string through EnvFunc.IntPtrToStringAnsi, and callers check cmdId
 * before trusting that text as a result.
 */
using DicCommon;
using System;
using System.Runtime.InteropServices;

namespace DicBLL
{
    /// <summary>
    /// The byte-array delegate types below differ only in how many arrays come before the ref int
    /// status argument, which the native side writes through a pointer. ToolsFunction instead takes
    /// three strings marshalled as ANSI char pointers. A wrapper must bind its export with the
    /// shape whose parameter count matches that export, because the function pointer is used as is.
    /// </summary>
    public static class NetRequest
    {
        /// <summary>
        /// 返回值
        /// </summary>
        /// <param name="input"></param>
        /// <param name="cmdId"></param>
        /// <param name="option"></param>
        /// <param name="append"></param>
        /// <returns></returns>
        public static string getResult(string input, ref int cmdId, Option option, string append = "")
        {
            // The pointer stays IntPtr.Zero for an Option value that has no case, and that zero
            // pointer is what reaches the string conversion at the end.
            IntPtr ptrChat = IntPtr.Zero;
            // Option values are compared here only for an exact match and are never sent to the
            // native library, so their numbers matter only in being distinct from one another.
            switch (option)
            {
                case Option.REQUEST_CHECKWORD:
                    ptrChat = CheckWord(input, ref cmdId, append);
                    break;
                case Option.REQUEST_DICTIONARYSEARCH:
                    ptrChat = dictionary(input, ref cmdId, append);
                    break;
                case Option.REQUEST_SENTENCE:
                    ptrChat = translate(input, ref cmdId, append);
                    break;
                case Option.REQUEST_TRUMPET:
                    ptrChat = trumpet(input, ref cmdId, append);
                    break;
                case Option.REQUEST_OCR:
                    ptrChat = ocrRequest(input, ref cmdId, append);
                    break;
                case Option.REQUEST_COLLECT_NEWWORD:
                    ptrChat = collect_addWord(input, ref cmdId, append);
                    break;
                case Option.REQUEST_COLLECT_GETDATA:
                    ptrChat = collect_getData(input, ref cmdId, append);
                    break;
                case Option.REQUEST_COLLECT_DELETE:
                    ptrChat = collect_delete(input, ref cmdId, append);
                    break;
                case Option.REQUEST_CALENDAR_PHRASES:
                    ptrChat = calendarPhrases(input, ref cmdId, append);
                    break;
                case Option.REQUEST_CHECK_VERSION:
                    ptrChat = checkVersion(input, ref cmdId, append);
                    break;
                case Option.REQUEST_GETPINYIN:
                    ptrChat = getPinyin(input, ref cmdId, append);
                    break;
                case Option.REQUEST_LOGIN_WECHAT:
                    ptrChat = login_wechat(input, ref cmdId, append);
                    break;
                case Option.REQUEST_GETVIPCONF:
                    // Neither input nor append is forwarded here; the wrapper builds both native
                    // arguments itself.
                    ptrChat = getVipConf(ref cmdId);
                    break;
                case Option.REQUEST_GETPAYURL:
                    // From here through getSMS only input is forwarded and append is left out,
                    // with the token filling the second native slot.
                    ptrChat = getPayUrl(input, ref cmdId);
                    break;
                case Option.REQUEST_ORDERQUERY:
                    ptrChat = orderQuery(input, ref cmdId);
                    break;
                case Option.REQUEST_CHECKVIP:
                    ptrChat = checkVIP(input, ref cmdId);
                    break;
                case Option.REQUEST_GETSMS:
                    ptrChat = getSMS(input, ref cmdId);
                    break;
                case Option.REQUEST_VERIFYPHONE:
                    ptrChat = verifyPhone(input, ref cmdId, append);
                    break;
                case Option.REQUEST_TOKENAUTH:
                    // tokenAuth receives append as its Language argument and takes it before
                    // cmdId, an order no other wrapper uses.
                    ptrChat = tokenAuth(input, append, ref cmdId);
                    break;
                case Option.REQUEST_GET:
                    // getRequest sends input with an empty second argument and no token.
                    ptrChat = getRequest(input, ref cmdId);
                    break;
            }
            // Loader and OpenVipLogic treat cmdId 200 as success and set this text aside for any
            // other status, so the string is meaningful only together with cmdId.
            return EnvFunc.IntPtrToStringAnsi(ptrChat);
        }

        /// <summary>
        /// 三个参数
        /// </summary>
        /// <param name="p0"></param>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        delegate IntPtr ToolsFunction(
            [MarshalAs(UnmanagedType.LPStr)] string p0,
            [MarshalAs(UnmanagedType.LPStr)] string p1,
            [MarshalAs(UnmanagedType.LPStr)] string p2);

        /// <summary>
        /// 四参数
        /// </summary>
        /// <param name="p0"></param>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <param name="p3"></param>
        /// <param name="p4"></param>
        /// <returns></returns>
        delegate IntPtr fourParamFunction(byte[] p0, byte[] p1, byte[] p2, byte[] p3, ref int p4);

        /// <summary>
        /// 三参数
        /// </summary>
        /// <param name="p0"></param>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <param name="p3"></param>
        /// <returns></returns>
        delegate IntPtr threeParamFunction(byte[] p0, byte[] p1, byte[] p2, ref int p3);

        /// <summary>
        /// 两个参数
        /// </summary>
        /// <param name="p0"></param>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        delegate IntPtr twoParamFunction(byte[] p0, byte[] p1, ref int p2);

        /// <summary>
        /// 检查单词
        /// </summary>
        /// <param name="input"></param>
        /// <param name="Token"></param>
        /// <param name="cmdId"></param>
        /// <returns></returns>
        private static IntPtr CheckWord(string input, ref int cmdId, string append)
        {
            // The library is loaded again on every call, right before each export lookup, and the
            // handle is used only for that lookup.
            IntPtr module = Win32API.LoadLibrary("DicDAL.dll");
            // nameof(CheckWord) makes the export name equal to this method's name, so renaming the
            // method changes which export is bound.
            threeParamFunction ToolsProc = (threeParamFunction)Marshal.GetDelegateForFunctionPointer(Win32API.GetProcAddress(module, nameof(CheckWord)), typeof(threeParamFunction));
            // The word is Base64-encoded before the byte conversion. The native argument order is
            // word, append, Token, then the status.
            return ToolsProc(EnvFunc.StringEncoding(EnvFunc.Base64Encode(input)), EnvFunc.StringEncoding(append), EnvFunc.StringEncoding(EnvFunc.GetMachine("Token")), ref cmdId);
        }

        /// <summary>
        /// 词典
        /// </summary>
        /// <param name="input"></param>
        /// <param name="Token"></param>
        /// <param name="cmdId"></param>
        /// <returns></returns>
        private static IntPtr dictionary(string input, ref int cmdId, string append)
        {
            IntPtr module = Win32API.LoadLibrary("DicDAL.dll");
            // This is bound as threeParamFunction: three byte arrays followed by the status.
            threeParamFunction ToolsProc = (threeParamFunction)Marshal.GetDelegateForFunctionPointer(Win32API.GetProcAddress(module, nameof(dictionary)), typeof(threeParamFunction));
            // Unlike CheckWord, the query text is sent without Base64; the order is text, append,
            // Token.
            return ToolsProc(EnvFunc.StringEncoding(input), EnvFunc.StringEncoding(append), EnvFunc.StringEncoding(EnvFunc.GetMachine("Token")), ref cmdId);
        }

        /// <summary>
        /// 句子
        /// </summary>
        /// <param name="input"></param>
        /// <param name="unionid"></param>
        /// <param name="cmdId"></param>
        /// <returns></returns>
        private static IntPtr translate(string input, ref int cmdId, string unionid)
        {
            IntPtr module = Win32API.LoadLibrary("DicDAL.dll");
            // translate is the only wrapper bound with fourParamFunction.
            fourParamFunction ToolsProc = (fourParamFunction)Marshal.GetDelegateForFunctionPointer(Win32API.GetProcAddress(module, nameof(translate)), typeof(fourParamFunction));
            // The native call receives the sentence followed by the stored unionid, phone and
            // Token values, all read through EnvFunc.GetMachine.
            return ToolsProc(EnvFunc.StringEncoding(input), EnvFunc.StringEncoding(EnvFunc.GetMachine("unionid")), EnvFunc.StringEncoding(EnvFunc.GetMachine("phone")), EnvFunc.StringEncoding(EnvFunc.GetMachine("Token")), ref cmdId);
        }

        /// <summary>
        /// 发音
        /// </summary>
        /// <param name="input"></param>
        /// <param name="Token"></param>
        /// <param name="cmdId"></param>
        /// <returns></returns>
        private static IntPtr trumpet(string input, ref int cmdId, string append)
        {
            IntPtr module = Win32API.LoadLibrary("DicDAL.dll");
            threeParamFunction ToolsProc = (threeParamFunction)Marshal.GetDelegateForFunctionPointer(Win32API.GetProcAddress(module, nameof(trumpet)), typeof(threeParamFunction));
            // The input is Base64-encoded as in CheckWord and collect_delete; these three are the
            // only wrappers that encode their input this way.
            return ToolsProc(EnvFunc.StringEncoding(EnvFunc.Base64Encode(input)), EnvFunc.StringEncoding(append), EnvFunc.StringEncoding(EnvFunc.GetMachine("Token")), ref cmdId);
        }

        /// <summary>
        /// 识图
        /// </summary>
        /// <param name="input"></param>
        /// <param name="Token"></param>
        /// <param name="cmdId"></param>
        /// <returns></returns>
        private static IntPtr ocrRequest(string input, ref int cmdId, string append)
        {
            IntPtr module = Win32API.LoadLibrary("DicDAL.dll");
            threeParamFunction ToolsProc = (threeParamFunction)Marshal.GetDelegateForFunctionPointer(Win32API.GetProcAddress(module, nameof(ocrRequest)), typeof(threeParamFunction));
            // The input is passed as is, without the Base64 step that trumpet applies, followed by
            // append and Token.
            return ToolsProc(EnvFunc.StringEncoding(input), EnvFunc.StringEncoding(append), EnvFunc.StringEncoding(EnvFunc.GetMachine("Token")), ref cmdId);
        }

        /// <summary>
        /// 收藏单词
        /// </summary>
        /// <param name="input"></param>
        /// <param name="Token"></param>
        /// <param name="cmdId"></param>
        /// <returns></returns>
        private static IntPtr collect_addWord(string input, ref int cmdId, string append)
        {
            IntPtr module = Win32API.LoadLibrary("DicDAL.dll");
            threeParamFunction ToolsProc = (threeParamFunction)Marshal.GetDelegateForFunctionPointer(Win32API.GetProcAddress(module, nameof(collect_addWord)), typeof(threeParamFunction));
            // The argument layout matches dictionary: raw input, append, Token.
            return ToolsProc(EnvFunc.StringEncoding(input), EnvFunc.StringEncoding(append), EnvFunc.StringEncoding(EnvFunc.GetMachine("Token")), ref cmdId);
        }

        /// <summary>
        /// 取得收藏数据
        /// </summary>
        /// <param name="input"></param>
        /// <param name="Token"></param>
        /// <param name="cmdId"></param>
        /// <returns></returns>
        private static IntPtr collect_getData(string input, ref int cmdId, string append)
        {
            IntPtr module = Win32API.LoadLibrary("DicDAL.dll");
            threeParamFunction ToolsProc = (threeParamFunction)Marshal.GetDelegateForFunctionPointer(Win32API.GetProcAddress(module, nameof(collect_getData)), typeof(threeParamFunction));
            // The layout is identical to collect_addWord; only the export name differs.
            return ToolsProc(EnvFunc.StringEncoding(input), EnvFunc.StringEncoding(append), EnvFunc.StringEncoding(EnvFunc.GetMachine("Token")), ref cmdId);
        }

        /// <summary>
        /// 删除收藏
        /// </summary>
        /// <param name="input"></param>
        /// <param name="Token"></param>
        /// <param name="cmdId"></param>
        /// <returns></returns>
        private static IntPtr collect_delete(string input, ref int cmdId, string append)
        {
            IntPtr module = Win32API.LoadLibrary("DicDAL.dll");
            threeParamFunction ToolsProc = (threeParamFunction)Marshal.GetDelegateForFunctionPointer(Win32API.GetProcAddress(module, nameof(collect_delete)), typeof(threeParamFunction));
            // The input is Base64-encoded here, while collect_addWord sends its input raw, so
            // these two exports receive the word in different encodings.
            return ToolsProc(EnvFunc.StringEncoding(EnvFunc.Base64Encode(input)), EnvFunc.StringEncoding(append), EnvFunc.StringEncoding(EnvFunc.GetMachine("Token")), ref cmdId);
        }

        /// <summary>
        /// 词典每日一推
        /// </summary>
        /// <param name="input"></param>
        /// <param name="Token"></param>
        /// <param name="cmdId"></param>
        /// <returns></returns>
        private static IntPtr calendarPhrases(string input, ref int cmdId, string append)
        {
            IntPtr module = Win32API.LoadLibrary("DicDAL.dll");
            // This is bound as twoParamFunction: two byte arrays followed by the status.
            twoParamFunction ToolsProc = (twoParamFunction)Marshal.GetDelegateForFunctionPointer(Win32API.GetProcAddress(module, nameof(calendarPhrases)), typeof(twoParamFunction));
            // An empty string is sent in the first slot, so only the Token goes to the export.
            return ToolsProc(EnvFunc.StringEncoding(""), EnvFunc.StringEncoding(EnvFunc.GetMachine("Token")), ref cmdId);
        }

        /// <summary>
        /// 版本升级
        /// </summary>
        /// <param name="input"></param>
        /// <param name="Token"></param>
        /// <param name="cmdId"></param>
        /// <returns></returns>
        private static IntPtr checkVersion(string input, ref int cmdId, string append)
        {
            IntPtr module = Win32API.LoadLibrary("DicDAL.dll");
            twoParamFunction ToolsProc = (twoParamFunction)Marshal.GetDelegateForFunctionPointer(Win32API.GetProcAddress(module, nameof(checkVersion)), typeof(twoParamFunction));
            // No token is sent; only input and append go across, and Loader passes both as empty
            // strings.
            return ToolsProc(EnvFunc.StringEncoding(input), EnvFunc.StringEncoding(append), ref cmdId);
        }

        /// <summary>
        /// 读取拼音
        /// </summary>
        /// <param name="input"></param>
        /// <param name="Token"></param>
        /// <param name="cmdId"></param>
        /// <returns></returns>
        private static IntPtr getPinyin(string input, ref int cmdId, string append)
        {
            IntPtr module = Win32API.LoadLibrary("DicDAL.dll");
            twoParamFunction ToolsProc = (twoParamFunction)Marshal.GetDelegateForFunctionPointer(Win32API.GetProcAddress(module, nameof(getPinyin)), typeof(twoParamFunction));
            // The two native arguments are input followed by Token.
            return ToolsProc(EnvFunc.StringEncoding(input), EnvFunc.StringEncoding(EnvFunc.GetMachine("Token")), ref cmdId);
        }

        /// <summary>
        /// 微信登录
        /// </summary>
        /// <param name="input"></param>
        /// <param name="Token"></param>
        /// <param name="cmdId"></param>
        /// <returns></returns>
        private static IntPtr login_wechat(string input, ref int cmdId, string append)
        {
            IntPtr module = Win32API.LoadLibrary("DicDAL.dll");
            twoParamFunction ToolsProc = (twoParamFunction)Marshal.GetDelegateForFunctionPointer(Win32API.GetProcAddress(module, nameof(login_wechat)), typeof(twoParamFunction));
            // Like checkVersion, this sends input and append without any stored Token.
            return ToolsProc(EnvFunc.StringEncoding(input), EnvFunc.StringEncoding(append), ref cmdId);
        }

        /// <summary>
        /// 获取会员配置
        /// </summary>
        /// <param name="cmdId"></param>
        /// <returns></returns>
        private static IntPtr getVipConf(ref int cmdId)
        {
            IntPtr module = Win32API.LoadLibrary("DicDAL.dll");
            twoParamFunction ToolsProc = (twoParamFunction)Marshal.GetDelegateForFunctionPointer(Win32API.GetProcAddress(module, nameof(getVipConf)), typeof(twoParamFunction));
            // Token goes first and an empty string second, the reverse of the input-then-Token
            // order used by getPayUrl, orderQuery, checkVIP and getSMS.
            return ToolsProc(EnvFunc.StringEncoding(EnvFunc.GetMachine("Token")), EnvFunc.StringEncoding(""), ref cmdId);
        }

        /// <summary>
        /// 获取支付宝二维码
        /// </summary>
        /// <param name="input"></param>
        /// <param name="cmdId"></param>
        /// <returns></returns>
        private static IntPtr getPayUrl(string input, ref int cmdId)
        {
            IntPtr module = Win32API.LoadLibrary("DicDAL.dll");
            twoParamFunction ToolsProc = (twoParamFunction)Marshal.GetDelegateForFunctionPointer(Win32API.GetProcAddress(module, nameof(getPayUrl)), typeof(twoParamFunction));
            // Input then Token; OpenVipLogic.PayUrl supplies the input.
            return ToolsProc(EnvFunc.StringEncoding(input), EnvFunc.StringEncoding(EnvFunc.GetMachine("Token")), ref cmdId);
        }

        /// <summary>
        /// 订单查询
        /// </summary>
        /// <param name="input"></param>
        /// <param name="cmdId"></param>
        /// <returns></returns>
        private static IntPtr orderQuery(string input, ref int cmdId)
        {
            IntPtr module = Win32API.LoadLibrary("DicDAL.dll");
            twoParamFunction ToolsProc = (twoParamFunction)Marshal.GetDelegateForFunctionPointer(Win32API.GetProcAddress(module, nameof(orderQuery)), typeof(twoParamFunction));
            // Same layout as getPayUrl; OpenVipLogic.PayQuery supplies the input.
            return ToolsProc(EnvFunc.StringEncoding(input), EnvFunc.StringEncoding(EnvFunc.GetMachine("Token")), ref cmdId);
        }

        /// <summary>
        /// VIP校验
        /// </summary>
        /// <param name="input"></param>
        /// <param name="cmdId"></param>
        /// <returns></returns>
        private static IntPtr checkVIP(string input, ref int cmdId)
        {
            IntPtr module = Win32API.LoadLibrary("DicDAL.dll");
            twoParamFunction ToolsProc = (twoParamFunction)Marshal.GetDelegateForFunctionPointer(Win32API.GetProcAddress(module, nameof(checkVIP)), typeof(twoParamFunction));
            // Input then Token; OpenVipLogic.GetUserInfo supplies EnvFunc.GetMachine() with no key
            // as the input.
            return ToolsProc(EnvFunc.StringEncoding(input), EnvFunc.StringEncoding(EnvFunc.GetMachine("Token")), ref cmdId);
        }

        /// <summary>
        /// 发送短信
        /// </summary>
        /// <param name="input"></param>
        /// <param name="cmdId"></param>
        /// <returns></returns>
        private static IntPtr getSMS(string input, ref int cmdId)
        {
            IntPtr module = Win32API.LoadLibrary("DicDAL.dll");
            twoParamFunction ToolsProc = (twoParamFunction)Marshal.GetDelegateForFunctionPointer(Win32API.GetProcAddress(module, nameof(getSMS)), typeof(twoParamFunction));
            // Input then Token, with no third value.
            return ToolsProc(EnvFunc.StringEncoding(input), EnvFunc.StringEncoding(EnvFunc.GetMachine("Token")), ref cmdId);
        }

        /// <summary>
        /// 验证短信
        /// </summary>
        /// <param name="input"></param>
        /// <param name="Token"></param>
        /// <param name="cmdId"></param>
        /// <returns></returns>
        private static IntPtr verifyPhone(string input, ref int cmdId, string append)
        {
            IntPtr module = Win32API.LoadLibrary("DicDAL.dll");
            threeParamFunction ToolsProc = (threeParamFunction)Marshal.GetDelegateForFunctionPointer(Win32API.GetProcAddress(module, nameof(verifyPhone)), typeof(threeParamFunction));
            // Three arrays go across: input, append from getResult, then Token.
            return ToolsProc(EnvFunc.StringEncoding(input), EnvFunc.StringEncoding(append), EnvFunc.StringEncoding(EnvFunc.GetMachine("Token")), ref cmdId);
        }

        /// <summary>
        /// 插件Token
        /// </summary>
        /// <param name="input"></param>
        /// <param name="Language"></param>
        /// <param name="cmdId"></param>
        /// <returns></returns>
        private static IntPtr tokenAuth(string input, string Language, ref int cmdId)
        {
            IntPtr module = Win32API.LoadLibrary("DicDAL.dll");
            threeParamFunction ToolsProc = (threeParamFunction)Marshal.GetDelegateForFunctionPointer(Win32API.GetProcAddress(module, nameof(tokenAuth)), typeof(threeParamFunction));
            // Language fills the middle slot that the other three-array wrappers fill with append.
            return ToolsProc(EnvFunc.StringEncoding(input), EnvFunc.StringEncoding(Language), EnvFunc.StringEncoding(EnvFunc.GetMachine("Token")), ref cmdId);
        }

        /// <summary>
        /// GET请求
        /// </summary>
        /// <param name="input"></param>
        /// <param name="cmdId"></param>
        /// <returns></returns>
        private static IntPtr getRequest(string input, ref int cmdId)
        {
            IntPtr module = Win32API.LoadLibrary("DicDAL.dll");
            twoParamFunction ToolsProc = (twoParamFunction)Marshal.GetDelegateForFunctionPointer(Win32API.GetProcAddress(module, nameof(getRequest)), typeof(twoParamFunction));
            // An empty second argument and no token go with the input.
            return ToolsProc(EnvFunc.StringEncoding(input), EnvFunc.StringEncoding(""), ref cmdId);
        }

        /// <summary>
        /// 请求列表
        /// </summary>
        public enum Option : uint
        {
            /// <summary>
            /// 检查是否为单词
            /// </summary>
            REQUEST_CHECKWORD = 0x00000001,
            /// <summary>
            /// 字典查询
            /// </summary>
            REQUEST_DICTIONARYSEARCH = 0x00000010,
            /// <summary>
            /// 句子翻译
            /// </summary>
            REQUEST_SENTENCE = 0x00001000,
            /// <summary>
            /// 单词发音
            /// </summary>
            REQUEST_TRUMPET = 0x00001001,
            /// <summary>
            /// 图片文字识别
            /// </summary>
            REQUEST_OCR = 0x00001010,
            /// <summary>
            /// 收藏新词
            /// </summary>
            REQUEST_COLLECT_NEWWORD = 0x00001011,
            /// <summary>
            /// 取得收藏
            /// </summary>
            REQUEST_COLLECT_GETDATA = 0x00001100,
            /// <summary>
            /// 删除收藏
            /// </summary>
            REQUEST_COLLECT_DELETE = 0x00001101,
            /// <summary>
            /// 每日每句
            /// </summary>
            REQUEST_CALENDAR_PHRASES = 0x00001110,
            /// <summary>
            /// 更新检测
            /// </summary>
            REQUEST_CHECK_VERSION = 0x00001111,
            /// <summary>
            /// 获取拼音
            /// </summary>
            REQUEST_GETPINYIN = 0x00010000,
            /// <summary>
            /// 微信登录
            /// </summary>
            REQUEST_LOGIN_WECHAT = 0x00010001,
            /// <summary>
            /// 获取会员配置
            /// </summary>
            REQUEST_GETVIPCONF = 0x00010010,
            /// <summary>
            /// 支付宝二维码
            /// </summary>
            REQUEST_GETPAYURL = 0x00010011,
            /// <summary>
            /// 订单查询
            /// </summary>
            REQUEST_ORDERQUERY = 0x00010100,
            /// <summary>
            /// VIP校验
            /// </summary>
            REQUEST_CHECKVIP = 0x00010101,
            /// <summary>
            /// 发送短信
            /// </summary>
            REQUEST_GETSMS = 0x00010110,
            /// <summary>
            /// 验证短信
            /// </summary>
            REQUEST_VERIFYPHONE = 0x00010111,
            /// <summary>
            /// TOKEN验证
            /// </summary>
            REQUEST_TOKENAUTH = 0x00011000,
            /// <summary>
            /// GET请求
            /// </summary>
            REQUEST_GET = 0x00011001
        }
    }
}
