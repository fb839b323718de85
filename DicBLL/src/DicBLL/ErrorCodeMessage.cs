/*
 * Turns a status code into a user message, in Chinese from ChineseMessage or in Uyghur from
 * UyghurMessage. The codes mix values set locally, such as -2 from DictionaryLogic.getData, with
 * request statuses and server error codes passed through statusCode. Both methods list the same
 * codes, so a new code needs a case in each; any unlisted code gets the default text.
 */
namespace DicBLL
{
    public static class ErrorCodeMessage
    {
        /// <summary>
        /// Takes a long, so int status codes widen without a cast.
        /// </summary>
        public static string ChineseMessage(long statusCode)
        {
            string message = "";
            switch (statusCode)
            {
                // -2 is what DictionaryLogic.getData sets when the native decode returns null.
                case -2:
                    message = "译码错误，请重启再试，或重新安装应用程序";
                    break;
                case -101: // 网络异常
                    message = "网络异常，请检查您的网络";
                    break;
                case 4294967195:    // 请求的url无效 通常意味着你调用的函数请求参数没有传递进去
                    message = "网络异常，请检查您的网络";
                    break;
                case -501:  // 页面不正确
                    message = "请输入正确的页数";
                    break;
                case 28:
                    message = "网络异常，请检查您的网络";
                    break;
                // 422, 451 and 429 report problems with the user's input or pace rather than with
                // the network.
                case 422:
                    message = "输入格式有误，请输入完整的维文或汉文";
                    break;
                case 451:
                    message = "您的输入中存在禁用词，请检查后重新输入";
                    break;
                case 429:
                    message = "操作太快，请稍后重试";
                    break;
                case 400:   // 限制  
                    message = "服务器维护中，请稍后再试";
                    break;
                case 500:
                    message = "服务器维护中，请稍后再试";
                    break;
                case 10001:
                    message = "请求过多，请稍后再试";
                    break;
                // 40001 and 40003 both ask the user to sign in again.
                case 40001:
                    message = "登录过期，请重新登录";
                    break;
                case 40003:
                    message = "登录过期，请重新登录";
                    break;
                case 40004:
                    message = "您的账户没有相应权限，请开通后再试";
                    break;
                case 40022:
                    message = "验证码错误，请重新输入";
                    break;
                // 0, which getData sets when a word is not found, and 40046, which DeleteCollect
                // accepts, have no case and land here.
                default:
                    message = "优化中";
                    break;
            }
            return message;
        }

        /// <summary>
        /// Covers the same codes as ChineseMessage with Uyghur text; several codes share one
        /// message, such as 400 and 500, or 40001 and 40003.
        /// </summary>
        public static string UyghurMessage(long statusCode)
        {
            string message = "";
            switch (statusCode)
            {
                case -2:
                    message = "كود تەرجىمىلەش خاتا، قايتا قوزغىتىپ كۆرۈڭ، ياكى پروگراممىنى قايتا قاچىلاڭ";
                    break;
                case -101:
                    message = "تور بىنورمال،تورىڭىزنى تەكشۈرۈڭ";
                    break;
                case 4294967195:
                    message = "تور بىنورمال،تورىڭىزنى تەكشۈرۈڭ";
                    break;
                case -501:
                    message = "توغرا بولغان بەت سانىنى كىرگۈزۈڭ";
                    break;
                case 28:
                    message = "تور مۇھىتى مۇقىم ئەمەس، تورىڭىزنى تەكشۈرۈپ بېقىڭ";
                    break;
                case 422:
                    message = "كىرگۈزۈش فورماتى خاتا، مۇكەممەل بولغان ئۇيغۇرچە ياكى خەنزۇچە سۆز كىرگۈزۈڭ";
                    break;
                case 451:
                    message = "مەنئى قىلىنغان سۆز مەۋجۇت، تەكشۈرۈپ قايتا كىرگۈزۈڭ";
                    break;
                case 429:
                    message = "مەشغۇلاتىڭىز بەك تېز، بىردەمدىن كېيىن قايتا سىناڭ";
                    break;
                case 400:
                    message = "مۇلازىمەتچى ئەلالىشىۋاتىدۇ، سەل تۇرۇپ قايتا سىناڭ";
                    break;
                case 500:
                    message = "مۇلازىمەتچى ئەلالىشىۋاتىدۇ، سەل تۇرۇپ قايتا سىناڭ";
                    break;
                case 10001:
                    message = "ئىلتىماسىڭىز بەك كۆپ, سەل تۇرۇپ قايتا سىناڭ";
                    break;
                case 40001:
                    message = "بۇيرۇق تاختىسىنىڭ ۋاقتى ئۆتۈپ كەتتى، قايتا تىزىملاپ كىرىڭ";
                    break;
                case 40003:
                    message = "بۇيرۇق تاختىسىنىڭ ۋاقتى ئۆتۈپ كەتتى، قايتا تىزىملاپ كىرىڭ";
                    break;
                case 40004:
                    message = "ئىسچوت  ھوقۇقسىز،مۇلازىمەتنى ئاچقاندىن كېيىن قايتا سىناڭ";
                    break;
                case 40022:
                    message = "دەللىللەش كودى خاتا،قايتا سىناڭ";
                    break;
                default:
                    // This default is the Uyghur counterpart of the Chinese fallback.
                    message = "ئەلالىشىۋاتىدۇ";
                    break;
            }
            return message;
        }
    }
}
