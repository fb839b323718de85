/*
 * A WPF window that sells membership products. It shows up to four priced products as radio
 * buttons, fetches a payment QR code for the chosen one and polls that order's status until
 * polling is stopped. The constructor fills the buttons and the member header. A click goes
 * through rbt_Click, then SetPayUrl on a worker thread, then the self-repeating GetPayOrderInfo
 * poll. The Rbt array holds one stop flag per button, and _payUrl holds the latest order. A poll
 * ends when its button's flag is true or its trade number is no longer the latest.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

using DicCommon;
using DicCommon.Helpers;
using DicModels;
using ZXing;
using ZXing.QrCode;
using ZXing.Common;

using Timer = System.Timers.Timer;
using Path = System.Windows.Shapes.Path;
using System.Windows.Interop;
using DicBLL;
using QuanoTix;

/// <summary>
/// OpenVip.xaml 的交互逻辑
/// </summary>
public partial class VipWindow : Window
{
    #region Private Fields

    /// <summary>
    /// 二维码对象
    /// </summary>
    private BitMatrix _bitMatrix;
    /// <summary>
    /// 我的会员信息
    /// </summary>
    private VipConfDataModel _vipconf;
    /// <summary>
    /// 支付地址信息
    /// </summary>
    private PayUrlDataModel _payUrl;
    /// <summary>
    /// 删除微信支付线程
    /// </summary>
    private Thread thrDelPayWechat;
    /// <summary>
    /// 查询状态
    /// </summary>
    private bool[] Rbt = new bool[4];

    #endregion


    #region Constructors

    public VipWindow(VipConfDataModel vipconf)
    {
        new DragWindow(this);
        _vipconf = vipconf;
        this.InitializeComponent();
        // SetVipConf and SetMyVipInfo write to named controls, so they must run after
        // InitializeComponent.
        SetVipConf(_vipconf);
        SetMyVipInfo();
    }

    #endregion


    #region Event Processing Method

    /// <summary>
    /// 设置会员商品信息
    /// </summary>
    /// <param name="vipconf">会员配置信息</param>
    private async void SetVipConf(VipConfDataModel vipconf)
    {
        // Entries beyond the fourth match no case, so they reuse the button assigned last.
        RadioButton rbt = _radioButton1;
        for (int i = 0; i < vipconf.data.list.Count; i++)
        {
            switch (i)
            {
                case 0:
                    rbt = _radioButton1;
                    break;
                case 1:
                    rbt = _radioButton2;
                    break;
                case 2:
                    rbt = _radioButton3;
                    break;
                case 3:
                    rbt = _radioButton4;
                    break;
            }
            rbt.Visibility = Visibility.Visible;
            // Drops a trailing ".0" so "30.0" shows as "30" while "30.5" is kept; the trimmed
            // price is written back into the shared model.
            if (string.Compare(vipconf.data.list[i].price.Substring(vipconf.data.list[i].price.Length - 2, 2), ".0") == 0)
                vipconf.data.list[i].price = vipconf.data.list[i].price.Substring(0, vipconf.data.list[i].price.Length - 2);
            rbt.Content = vipconf.data.list[i].price;
            // Tag receives the product name for the stored language; for any language other than
            // zh or ug the Tag is left unchanged.
            switch (RegisterTools.Read("language"))
            {
                case "zh":
                    rbt.Tag = vipconf.data.list[i].product_name_zh;
                    break;
                case "ug":
                    rbt.Tag = vipconf.data.list[i].product_name_ug;
                    break;
            }
        }
    }

    /// <summary>
    /// 我的个人信息
    /// </summary>
    public void SyncUserInfo()
    {
        int statusCode = 0;
        var users = (UserInfoDataModel)OpenVipLogic.GetUserInfo(ref statusCode);
        // Only a response with error_code 0 updates the login state.
        if (users.error_code == 0)
        {
            // The App login fields are passed by reference so the call can update them in place.
            AccountManager.Login(users, ref App.isLoggedIn, ref App.isUpdateChecked, ref App.lastCheckTicks);
        }
    }
    /// <summary>
    /// 关闭窗口
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void exit_Click(object sender, RoutedEventArgs e)
    {
        this.Close();
    }

    /// <summary>
    /// 窗体关闭
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
        // Raising every flag makes any running GetPayOrderInfo poll return at its next check
        // instead of querying after the window closes.
        Rbt[0] = true;
        Rbt[1] = true;
        Rbt[2] = true;
        Rbt[3] = true;
    }

    /// <summary>
    /// RadioButton选择会员商品
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void rbt_Click(object sender, RoutedEventArgs e)
    {
        string rbtName = ((RadioButton)sender).Name;
        // All flags are raised before fetching, so a poll started for an earlier selection stops;
        // SetPayUrl clears only the chosen button's flag once its new code is shown.
        Rbt[0] = true;
        Rbt[1] = true;
        Rbt[2] = true;
        Rbt[3] = true;
        switch (rbtName)
        {
            case "_radioButton1":
                // Button order matches list order, as assigned in SetVipConf.
                SetPayUrl(_vipconf.data.list[0].product_id, "_radioButton1");
                break;
            case "_radioButton2":
                SetPayUrl(_vipconf.data.list[1].product_id, "_radioButton2");
                break;
            case "_radioButton3":
                SetPayUrl(_vipconf.data.list[2].product_id, "_radioButton3");
                break;
            case "_radioButton4":
                SetPayUrl(_vipconf.data.list[3].product_id, "_radioButton4");
                break;
        }
    }

    /// <summary>
    /// 对整个窗口进行移动的事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Window_MouseMove(object sender, MouseEventArgs e)
    {
        if (e.LeftButton == MouseButtonState.Pressed)
        {
            this.DragMove();
        }
    }

    /// <summary>
    /// 重新生成二维码
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void QrContainer_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        if (_radioButton1.IsChecked == true)
        {
            // Re-raising Click on the checked button reruns rbt_Click, which fetches a fresh code
            // for the same product.
            _radioButton1.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }
        else if (_radioButton2.IsChecked == true)
        {
            _radioButton2.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }
        else if (_radioButton3.IsChecked == true)
        {
            _radioButton3.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }
        else if (_radioButton4.IsChecked == true)
        {
            _radioButton4.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }
        if (RegisterTools.Read("language") == "ug")
        {
            StatusText.Text = "";
        }
        else
        {
            StatusText.Text = "";
        }
        // Hides the expired-order overlay shown by SetPayUrlExpored.
        QrContainer.Visibility = Visibility.Collapsed;
    }

    /// <summary>
    /// 生成二维码
    /// </summary>
    /// <param name="key">二维码key</param>
    /// <param name="rbtName">本轮的RadioBtton名字</param>
    private async void SetPayUrl(string key, string rbtName)
    {
        //先停用单选框
        _radioButton1.IsEnabled = false;
        // The buttons stay disabled so that no second selection can start a parallel fetch while
        // this one is running.
        _radioButton2.IsEnabled = false;
        _radioButton3.IsEnabled = false;
        _radioButton4.IsEnabled = false;
        // Network and image work run on the thread pool; UI changes inside go through the
        // Dispatcher.
        await Task.Run(() =>
        {
            int status = 0;
            // The shared _payUrl is overwritten here; older polls compare their trade number
            // against it and stop.
            _payUrl = (PayUrlDataModel)OpenVipLogic.PayUrl("product_key=" + key, ref status);
            if (_payUrl != null)
            {
                BitmapImage bmp;
                // For contract orders code_url carries base64 image bytes; otherwise it is a
                // payment URL that getPayQRcode renders into a QR image.
                if (_payUrl.data.is_contract)
                {
                    MemoryStream data = new MemoryStream(Convert.FromBase64String(_payUrl.data.code_url));
                    bmp = new BitmapImage();
                    bmp.BeginInit();
                    bmp.StreamSource = data;
                    bmp.EndInit();
                    // Freezing lets the bitmap built on this worker thread be assigned on the UI
                    // thread.
                    bmp.Freeze();
                }
                else
                {
                    //利用二维码url生成图片
                    bmp = (BitmapImage)OpenVipLogic.getPayQRcode(_payUrl.data.code_url);
                    bmp.Freeze();
                }
                //二维码更改
                QrCodeImage.Dispatcher.Invoke(new System.Action(() =>
                {
                    QrCodeImage.Source = bmp;
                    QrCodeImage.Visibility = Visibility.Visible;
                }));

                // Clearing the flag only after the image is shown lets the poll started on the
                // next line run.
                Rbt[RbtIndex(rbtName)] = false;
                // GetPayOrderInfo is async void, so it returns at its first await and this task
                // ends without waiting for the order result.
                GetPayOrderInfo(_payUrl.data.out_trade_no, rbtName);
            }
        });
        // 取码失败时同样恢复单选框
        _radioButton1.IsEnabled = true;
        // Because this code runs after the await, these assignments happen back on the calling UI
        // thread.
        _radioButton2.IsEnabled = true;
        _radioButton3.IsEnabled = true;
        _radioButton4.IsEnabled = true;
    }
    /// <summary>
    /// 设置图片为过期二维码
    /// </summary>
    private void SetPayUrlExpored()
    {
        // Callers reach this from worker threads, so every control change is marshalled to the UI
        // thread.
        Dispatcher.Invoke(new System.Action(() =>
        {
            LoadingImage.Visibility = Visibility.Collapsed;
            QrCodeImage.Visibility = Visibility.Collapsed;
            // Shows the overlay whose click handler, QrContainer_MouseLeftButtonDown, fetches a
            // new code.
            QrContainer.Visibility = Visibility.Visible;
            switch (RegisterTools.Read("language"))
            {
                case "ug":
                    StatusText.Text = "زاكاز ۋاقتى ئۆتۈپ كەتتى، ئىككىلىك كودنى يېڭىلاڭ";
                    break;

                default:
                    StatusText.Text = "订单已过期，请刷新二维码";
                    break;
            }
        }));
    }
    /// <summary>
    /// 二维码扫码之后获取到订单的确认信息
    /// </summary>
    /// <param name="out_trade_no">交易编号</param>
    /// <param name="rbtName">本轮的RadioButton名字</param>
    private async void GetPayOrderInfo(string out_trade_no, string rbtName)
    {
        // 只查询所选商品的最新订单；关闭窗口或重新选择后，旧的查询停止
        if (Rbt[RbtIndex(rbtName)] || out_trade_no != _payUrl.data.out_trade_no)
            return;
        // Each round runs its query on the thread pool; a null data field ends polling without any
        // UI change.
        await Task.Run(() =>
        {
            int status = 0;
            UcMsgDataModel msg = (UcMsgDataModel)OpenVipLogic.PayQuery(out_trade_no, ref status);
            if (msg.data != null)
            {
                switch (msg.data.result)
                {
                    case 0:
                        // Result 0 waits three seconds and calls back into this method, which
                        // starts a new round only if the stop check still passes.
                        Thread.Sleep(3000);
                        GetPayOrderInfo(out_trade_no, rbtName);
                        break;
                    case 2:
                        Dispatcher.Invoke(new System.Action(() =>
                        {
                            // Result 2 shows the loading image, waits two seconds and then
                            // requests a new code for the same product. That call replaces
                            // _payUrl, and this chain ends here.
                            LoadingImage.Visibility = Visibility.Visible;
                        }));

                        Thread.Sleep(2000);
                        // RbtIndex maps the button name to the product index, and SetPayUrl is
                        // invoked on the UI thread so its button updates run there.
                        Dispatcher.Invoke(new System.Action(() => SetPayUrl(_vipconf.data.list[RbtIndex(rbtName)].product_id, rbtName)));
                        break;
                    case 1:
                        // Result 1 stops every poll and refreshes the user record from the server.
                        // It then redraws the member header and replaces the code with the refresh
                        // overlay.
                        Rbt[0] = true;
                        Rbt[1] = true;
                        Rbt[2] = true;
                        Rbt[3] = true;
                        SyncUserInfo();

                        Dispatcher.Invoke(new System.Action(() =>
                        {
                            SetMyVipInfo();
                            SetPayUrlExpored();
                        }));
                        break;
                    // Any other result ends polling silently.
                    default:
                        break;
                }
            }
        });
    }
    /// <summary>
    /// RadioButton 名字的序号（_radioButton1 → 0）
    /// </summary>
    private static int RbtIndex(string rbtName)
    {
        // Uses only the last character of the name: "_radioButton3" gives '3' − '1' = 2.
        return rbtName[rbtName.Length - 1] - '1';
    }

    /// <summary>
    /// 设置我的会员信息
    /// </summary>
    private void SetMyVipInfo()
    {
        WeChatLoginWindow.SetHeadImage(LogoImage);
        NickNameText.Text = RegisterTools.Read("NickName");

        // A stored value of "0" skips the expiry display entirely.
        if (string.Compare(RegisterTools.Read("VipTimestamp"), "0") != 0)
        {
            DateTime vipTimeTimestamp = OpenVipLogic.GetDateTime(long.Parse(RegisterTools.Read("VipTimestamp")));
            // A past expiry clears the text and returns before the badge colour is set.
            if (vipTimeTimestamp < DateTime.Now)
            {
                VipExpiryText.Text = "";
                return;
            }
            // The "M" format gives month and day in the current culture, for example the expiry
            // date 2 March shown in month-day form.
            VipExpiryText.Text = "会员将在" + vipTimeTimestamp.ToString("M") + "到期";
            // The gold badge background is set only for a membership that has not yet expired.
            VipBadgeBorder.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFB405"));
        }
    }

    #endregion
}
