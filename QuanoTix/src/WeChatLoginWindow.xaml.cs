using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using DicBLL;
using DicCommon;
using DicModels;
using Newtonsoft.Json;

/// <summary>
/// 微信扫码登录
/// </summary>
public partial class WeChatLoginWindow : Window
{
    public WeChatLoginWindow(string url)
    {
        InitializeComponent();
        browser.Navigate(url);
    }

    /// <summary>
    /// 回跳地址带有 code 时，用它登录，保存令牌后自动登录
    /// </summary>
    private async void Browser_Navigating(object sender, NavigatingCancelEventArgs e)
    {
        // A null Uri becomes an empty query, which never matches, so such navigations go ahead.
        Match match = Regex.Match(e.Uri?.Query ?? "", "[?&]code=([^&]+)");
        if (!match.Success)
        {
            return;
        }
        // Set before the first await: an async void handler returns to the browser at that await,
        // and a later Cancel would come too late to stop the redirect page loading.
        e.Cancel = true;
        int statusCode = 0;
        // Task.Run keeps the request off the UI thread; the closure carries statusCode back for
        // the line below.
        string json = await Task.Run(() => NetRequest.getResult(match.Groups[1].Value, ref statusCode, NetRequest.Option.REQUEST_LOGIN_WECHAT, ""));
        // Any status other than 200 leaves user null, so the error shown is then the HTTP status.
        UserDataModel user = statusCode == 200 ? JsonConvert.DeserializeObject<UserDataModel>(json) : null;
        if (user != null && user.error_code == 0)
        {
            RegisterTools.Write("Token", user.data.access_token);
            // Waited for, so that the main window's activation after Close syncs the saved words.
            await ToolbarWindow.FloatingPanel.RefreshLoginAsync();
        }
        else
        {
            ToolbarWindow.FloatingPanel.messageTip.ShowError(user?.error_code ?? statusCode);
        }
        // The window closes on both success and failure.
        Close();
    }

    /// <summary>
    /// 显示缓存的头像；没有缓存时先下载保存
    /// </summary>
    public static async void SetHeadImage(Image image)
    {
        string file = AccountManager.AvatarFile();
        string url = RegisterTools.Read("Avatar");
        // Download only when nothing is cached and an address is stored; an empty address shows no
        // image.
        if (!File.Exists(file) && url != "")
        {
            try
            {
                byte[] avatar = await Task.Run(() => AccountManager.GetAvatarStream(url));
                AccountManager.SaveAvatar(avatar);
            }
            catch (WebException)
            {
                // A network failure leaves the image as it was.
                return;
            }
        }
        if (File.Exists(file))
        {
            BitmapImage bitmap = new BitmapImage();
            bitmap.BeginInit();
            // Reading the bytes first means the bitmap keeps no handle on the file.
            bitmap.StreamSource = new MemoryStream(AccountManager.FileContent(file));
            bitmap.EndInit();
            image.Source = bitmap;
        }
    }
}
