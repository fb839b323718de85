/*
 * Runs the main window: it loads resource dictionaries and the saved interface language from the
 * registry, switches a content frame between pages it creates on first use, and keeps a floating
 * panel placed beside it and hidden or shown with it. Sign-in state lives in the static App flags
 * isLoggedIn, isUpdateChecked and lastCheckTicks, which AccountManager updates through ref
 * parameters. RefreshLoginAsync turns those flags into either the avatar or the login button.
 * EnsureMembership is the public gate that sends the user to the login or VIP dialog. Collections
 * are synced with the server whenever the window is activated while signed in.
 */
using DicBLL;
using DicCommon;
using DicModels;
using H.NotifyIcon;
using Microsoft.Win32;
using QuanoTix;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;


/// <summary>
/// MainWindow.xaml 的交互逻辑
/// </summary>
public partial class MainWindow : Window
{
    /// <summary>
    /// Flipped by PinButton_Click. In the code shown, it only decides which pin icon is displayed.
    /// </summary>
    private bool isPinned = false;
    /// <summary>
    /// While true, OnWindowMouseMove skips DragMove, so the window cannot be dragged.
    /// </summary>
    public bool IsLocked = false;
    /// <summary>
    /// When set, this panel is moved with the window while it is dragged, and hidden or shown when
    /// the window is minimized or restored.
    /// </summary>
    public HandwrittenWindow FloatingPanel;
    /// <summary>
    /// These page instances are created on first navigation and then reused, so each page keeps its
    /// state when the user switches away and back.
    /// </summary>
    public DictionaryPage HomePage;
    public TranslatePage TranslatePage;
    public CollectPage CollectPage;
    public AccountPage AccountPage;
    /// <summary>
    /// At most one login window is kept; ShowLoginWindow closes the previous one before it opens a
    /// new one.
    /// </summary>
    private WeChatLoginWindow weChatLoginWindow;
    private VipWindow vipWindow;

    // 资源字典
    public static ResourceDictionary UiResources = new ResourceDictionary();
    /// <summary>
    /// Both dictionaries are static, so every MainWindow shares them; each constructor sets their
    /// Source again.
    /// </summary>
    public static ResourceDictionary StyleResources = new ResourceDictionary();
    public string StatusCode = "0";

    /// <summary>
    /// Set after LoadUserData runs on activation and cleared on deactivation, so the sync runs once
    /// for each activation while signed in.
    /// </summary>
    protected bool HasLoadedData = false;
    private string titleValue;

    /// <summary>
    /// 构造函数
    /// </summary>
    public MainWindow()
    {
        // 初始化所有组件
        InitializeComponent();

        // Kept as text; the code shown only stores this value.
        titleValue = EnvFunc.GetVersionNumber().ToString();

        // 加载资源文件
        UiResources.Source = new Uri("/Resource/UIRes.xaml", UriKind.Relative);
        StyleResources.Source = new Uri("/mainWindowStyleDictionary.xaml", UriKind.Relative);

        // The selected language gets the accent background and grey text, and the other gets a
        // white background and white text. With no saved value, neither branch runs and the
        // brushes from the markup stay.
        string savedLanguage = RegisterTools.Read("language");
        if (savedLanguage == "zh")
        {
            this.ZhLanguageBorder.Background = new SolidColorBrush(Color.FromArgb(255, 255, 102, 72));
            this.UgLanguageBorder.Background = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
            this.ZhLanguageText.Foreground = new SolidColorBrush(Color.FromArgb(255, 128, 128, 128));
            this.UgLanguageText.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
        }
        else if(savedLanguage == "ug")
        {
            this.ZhLanguageBorder.Background = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
            this.UgLanguageBorder.Background = new SolidColorBrush(Color.FromArgb(255, 255, 102, 72));
            this.ZhLanguageText.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
            this.UgLanguageText.Foreground = new SolidColorBrush(Color.FromArgb(255, 128, 128, 128));
        }

        // Reads the saved language again instead of reusing savedLanguage. Any value other than
        // "zh" or "ug" leaves both the colours and the merged dictionary unchanged.
        LangUpdata(RegisterTools.Read("language"));

        // Not awaited, so the constructor returns before sign-in finishes; the avatar or login
        // button appears once the background call completes.
        RefreshLoginAsync();
    }
    /// <summary>
    /// 拖动窗口
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void OnWindowMouseMove(object sender, MouseEventArgs e)
    {
        if (e.LeftButton == MouseButtonState.Pressed)
        {
            if (IsLocked == false)
            {
                // DragMove returns only after the mouse button is released, so the panel is moved
                // once, to its final position.
                this.DragMove();
                if (this.FloatingPanel != null)
                {
                    // Puts the panel at a fixed offset from the window's top-left corner.
                    this.FloatingPanel.Left = this.Left + 208;
                    this.FloatingPanel.Top = this.Top + 610;
                }
            }
        }
    }

    /// <summary>
    /// 固定查词窗口
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void PinButton_Click(object sender, RoutedEventArgs e)
    {
        if (this.isPinned == false)
        {
            QuciIcon.Source = new BitmapImage(new Uri("/Resource/Images/quciIcon_t.png", UriKind.Relative));
            this.isPinned = true;
        }
        else
        {
            QuciIcon.Source = new BitmapImage(new Uri("/Resource/Images/quciIcon_f.png", UriKind.Relative));
            this.isPinned = false;
        }
    }
    /// <summary>
    /// 关闭
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void CloseButton_Click(object sender, RoutedEventArgs e)
    {
        this.Close();
    }

    private void MainWindow_Closed(object sender, EventArgs e)
    {
        // Clears the toolbar's static reference to the floating panel after this window closes,
        // whatever closed it.
        ToolbarWindow.FloatingPanel = null;
    }
    /// <summary>
    /// 最小化
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void MinButton_Click(object sender, RoutedEventArgs e)
    {
        this.WindowState = WindowState.Minimized;
    }
    /// <summary>
    /// 切换语言
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ChiOrUg_Click(object sender, RoutedEventArgs e)
    {
        // Toggles between "zh" and "ug" and writes the new value back to the registry. Any other
        // stored value, including none, leaves the colours, the registry and the language
        // dictionary unchanged.
        string savedLanguage = RegisterTools.Read("language");
        if (savedLanguage == "zh")
        {
            this.ZhLanguageBorder.Background = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
            this.UgLanguageBorder.Background = new SolidColorBrush(Color.FromArgb(255, 255, 102, 72));
            this.UgLanguageText.Foreground = new SolidColorBrush(Color.FromArgb(255, 128, 128, 128));
            this.ZhLanguageText.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
            // 保存语言类型
            RegisterTools.Write("language", "ug");
        }
        else if(savedLanguage == "ug")
        {
            this.ZhLanguageBorder.Background = new SolidColorBrush(Color.FromArgb(255, 255, 102, 72));
            this.UgLanguageBorder.Background = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
            this.UgLanguageText.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
            this.ZhLanguageText.Foreground = new SolidColorBrush(Color.FromArgb(255, 128, 128, 128));
            // 保存语言类型
            RegisterTools.Write("language", "zh");
        }
        // Reads the value that was just written, so the loaded dictionary matches the saved
        // choice.
        LangUpdata(RegisterTools.Read("language"));
    }

    /// <summary>
    /// 切换语言
    /// </summary>
    /// <param name="language"></param>
    private void LangUpdata(string language)
    {
        // Assumes the first merged application dictionary is the language dictionary, and replaces
        // its contents by changing its Source. If there are no merged dictionaries, dict is null
        // and setting Source throws for "zh" or "ug".
        ResourceDictionary dict = Application.Current.Resources.MergedDictionaries.FirstOrDefault();
        if (language == "zh")
        {
            dict.Source = new Uri("Language\\ZhLang.xaml", UriKind.Relative);
        }
        if (language == "ug")
        {
            dict.Source = new Uri("Language\\UgLang.xaml", UriKind.Relative);
        }
    }

    /// <summary>
    /// 监听窗口状态改变
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnMainWindowStateChange(object sender, EventArgs e)
    {
        // Restoring only shows the panel again if it is still open. Maximizing changes neither
        // branch, so the panel keeps its current visibility.
        if (this.WindowState == WindowState.Normal && this.FloatingPanel != null && this.FloatingPanel.IsOpen)
        {
            this.FloatingPanel.Visibility = Visibility.Visible;
        }
        if (this.WindowState == WindowState.Minimized && this.FloatingPanel != null)
        {
            this.FloatingPanel.Visibility = Visibility.Hidden;
        }
    }

    private void NavHome_Click(object sender, RoutedEventArgs e)
    {
        if (this.HomePage == null)
        {
            HomePage = new DictionaryPage();
        }
        ContentFrame.Navigate(HomePage);
    }

    private void NavCourse_Click(object sender, RoutedEventArgs e)
    {
        if (this.TranslatePage == null)
        {
            TranslatePage = new TranslatePage();
        }
        ContentFrame.Navigate(TranslatePage);
    }

    private void NavExam_Click(object sender, RoutedEventArgs e)
    {
        if (this.CollectPage == null)
        {
            CollectPage = new CollectPage();
        }
        ContentFrame.Navigate(CollectPage);
        // Reloads on every visit, not only when the page is first created.
        CollectPage.LoadData();
    }

    private void Account_Click(object sender, RoutedEventArgs e)
    {
        if (this.AccountPage == null)
        {
            AccountPage = new AccountPage();
        }
        ContentFrame.Navigate(AccountPage);
        // Reloads the entries on every visit, like the collection page.
        AccountPage.LoadEntries();
    }

    /// <summary>
    /// 处理菜单内容
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void BeforLoadContextMenu(object sender, RoutedEventArgs e)
    {
        // Opens the menu at whichever element raised the event.
        this.UserMenu.PlacementTarget = (UIElement)sender;

        // Members, whose isUpdateChecked flag is true, do not see the VIP entry; everyone else
        // does.
        if (App.isUpdateChecked)
        {
            this.VipMenuItem.Visibility = Visibility.Collapsed;
        }
        else
        {
            this.VipMenuItem.Visibility = Visibility.Visible;
        }
        this.UserMenu.IsOpen = true;
    }

    /// <summary>
    /// 点击登录图标
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void LoginImgButton_Click(object sender, MouseButtonEventArgs e)
    {
        if (App.isLoggedIn)
        {
            // A signed-in user clicking the avatar triggers whatever handler QrButton has, rather
            // than opening the login window.
            this.QrButton.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
            return;
        }
        ShowLoginWindow();
    }

    /// <summary>
    /// 弹出登录框
    /// </summary>
    public void ShowLoginWindow()
    {
        if (this.weChatLoginWindow != null)
        {
            this.weChatLoginWindow.Close();
        }
        this.weChatLoginWindow = new WeChatLoginWindow("https://open.weixin.qq.com/connect/qrconnect?appid=YOUR_WECHAT_APP_ID&redirect_uri=https%3A%2F%2Fuc.dictionary.example%2Fapi%2Flogin%2Fpc%2Fredirect&response_type=code&scope=snsapi_login&state=STATE#wechat_redirect")
        {
            Owner = this
        };
        this.weChatLoginWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        // ShowDialog blocks until the login window closes, so the caller resumes only afterwards.
        this.weChatLoginWindow.ShowDialog();
    }

    private async void ShowVipWindow()
    {
        // Disabled until the VIP dialog closes or the error is shown, so the flow cannot start
        // twice from this button.
        this.LoginButton.IsEnabled = false;
        if (this.vipWindow != null)
        {
            this.vipWindow.Close();
        }
        this.messageTip.ShowHint();
        int errorCode = 0;
        // getVipConfInfo runs off the UI thread so the hint stays responsive. errorCode is
        // captured by the lambda, so it holds the value set by the call once the await returns.
        VipConfDataModel res = await Task.Run(() => OpenVipLogic.getVipConfInfo(ref errorCode));
        this.messageTip.HideHint();
        if (res != null)
        {
            // The dialog is built from the fetched configuration. If the fetch returns null, the
            // error code set by the call is shown instead.
            this.vipWindow = new VipWindow(res)
            {
                Owner = this
            };
            this.vipWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            this.vipWindow.ShowDialog();
        }
        else
        {
            this.messageTip.ShowError(errorCode);
        }
        this.LoginButton.IsEnabled = true;
    }

    private void VipMenuItem_Click(object sender, RoutedEventArgs e)
    {
        if (!App.isLoggedIn)
        {
            // The prompt follows the saved language, and any value other than "ug" falls back to
            // Chinese. The login window then opens, and the VIP window is not shown.
            if(RegisterTools.Read("language") == "ug")
            {
                this.messageTip.ShowMessage("ئاۋال تىزىملاڭ");
            }
            else
            {
                this.messageTip.ShowMessage("请先登录");
            }
            ShowLoginWindow();
            return;
        }
        ShowVipWindow();
    }

    private void Logout_Click(object sender, RoutedEventArgs e)
    {
        // LogOut updates both App flags, and the refresh then switches the avatar back to the
        // login button.
        AccountManager.LogOut(ref App.isLoggedIn, ref App.isUpdateChecked);
        RefreshLoginAsync();
    }

    private void LoginButton_Click(object sender, RoutedEventArgs e)
    {
        ShowLoginWindow();
    }

    /// <summary>
    /// Returns true only when the user is signed in and isUpdateChecked is set. Otherwise it shows
    /// a prompt, opens the login or VIP dialog, and returns false.
    /// </summary>
    public bool EnsureMembership()
    {
        // Counts the seconds from the fixed reference moment built here. Once that count passes
        // App.lastCheckTicks, which AutoLogon fills in, the membership flag is cleared and a
        // refresh starts.
        TimeSpan span = DateTime.Now - new DateTime(1970, 1, 1, 8, 0, 0, 0);
        if (Convert.ToInt64(span.TotalSeconds) > App.lastCheckTicks)
        {
            App.isUpdateChecked = false;
            // Not awaited: the checks below run at once. After the expiry above, a signed-in user
            // therefore reaches the VIP branch, because isUpdateChecked has just been cleared.
            RefreshLoginAsync();
        }
        if (!App.isLoggedIn)
        {
            if(RegisterTools.Read("language") == "ug")
            {
                this.messageTip.ShowMessage("ئاۋال تىزىملىتىڭ");
            }
            else
            {
                this.messageTip.ShowMessage("请先登录");
            }
            ShowLoginWindow();
            return false;
        }
        if (!App.isUpdateChecked)
        {
            if(RegisterTools.Read("language") == "ug")
            {
                this.messageTip.ShowMessage("ئاۋال ئەزا بولۇڭ");
            }
            else
            {
                this.messageTip.ShowMessage("请开通会员");
            }
            ShowVipWindow();
            return false;
        }
        return true;
    }

    /// <summary>
    /// Example: a user switches to another application and back. Deactivated clears HasLoadedData,
    /// and the next activation syncs collections again.
    /// </summary>
    private void MainWindow_Activated(object sender, EventArgs e)
    {
        if (!HasLoadedData && App.isLoggedIn)
        {
            LoadUserData();
            HasLoadedData = true;
        }
    }

    private void MainWindow_Deactivated(object sender, EventArgs e)
    {
        HasLoadedData = false;
    }

    /// <summary>
    /// 鼠标移动到登录按钮是手型指针
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void LoginImgButton_MouseMove(object sender, MouseEventArgs e)
    {
        if (App.isLoggedIn == false)
        {
            this.AvatarImage.Cursor = System.Windows.Input.Cursors.Hand;
            return;
        }
        // When signed in, the avatar shows the help cursor instead of the hand cursor.
        this.AvatarImage.Cursor = System.Windows.Input.Cursors.Help;
    }


    /// <summary>
    /// 最大最小化切换
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void WindowMaximum_Click(object sender, RoutedEventArgs e)
    {
        // Toggles only between Normal and Maximized; a minimized window is left as it is.
        if (this.WindowState == WindowState.Normal)
        {
            this.WindowState = WindowState.Maximized;
        }
        else if (this.WindowState == WindowState.Maximized)
        {
            this.WindowState = WindowState.Normal;
        }
    }

    private void LoginExpired()
    {
        this.messageTip.ShowMessage("登录过期，请重新登录");
        // Logs out, then refreshes so the login button replaces the avatar.
        AccountManager.LogOut(ref App.isUpdateChecked, ref App.isLoggedIn);
        RefreshLoginAsync();
    }

    private void NoNetwork()
    {
        this.messageTip.ShowMessage("没有连接到网络");
    }

    /// <summary>
    /// 鼠标在收藏页上
    /// </summary>
    public bool ShowCollect;

    public bool isRunningStoryboard;

    /// <summary>
    /// 后台自动登录，然后显示头像或登录按钮
    /// </summary>
    public async Task RefreshLoginAsync()
    {
        // Starts at -1, so the flags are lowered below unless AutoLogon explicitly reports 0.
        int statusCode = -1;
        await Task.Run(() => AccountManager.AutoLogon(ref App.isLoggedIn, ref App.isUpdateChecked, ref App.lastCheckTicks, ref statusCode));
        // AutoLogon only raises the flags; a failed sign-in has cleared the account, so lower them.
        if (statusCode != 0)
        {
            App.isLoggedIn = false;
            App.isUpdateChecked = false;
        }
        // The avatar and the login button are always opposite: exactly one of them is visible.
        this.AvatarImage.Visibility = App.isLoggedIn ? Visibility.Visible : Visibility.Collapsed;
        this.LoginButton.Visibility = App.isLoggedIn ? Visibility.Collapsed : Visibility.Visible;
        if (App.isLoggedIn)
        {
            // The head image is only set while signed in.
            WeChatLoginWindow.SetHeadImage(this.AvatarImage);
        }
    }

    /// <summary>
    /// 与服务同步收藏
    /// </summary>
    private async void LoadUserData()
    {
        int statusCode = 0;
        // The local data file is chosen by the user id stored in the registry.
        string dataFile = CollectLogic.GetDataFile(RegisterTools.Read("id"));
        // The sync runs off the UI thread. On success, the collection page is reloaded only if it
        // has already been created.
        if (await Task.Run(() => CollectLogic.LocalDataSync(dataFile, ref statusCode)))
        {
            this.CollectPage?.LoadData();
        }
        else if (statusCode == 40001 || statusCode == 40003)
        {
            LoginExpired();
        }
        else
        {
            NoNetwork();
        }
    }

}
