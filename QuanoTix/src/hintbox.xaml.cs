/*
 * A small status control that shows either an icon or a short-lived text message. ShowMessage
 * replaces the icon with text and starts a two-second timer that hides it. ShowError turns a
 * status code into a message in the stored language before showing it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DicBLL;
using DicCommon;

/// <summary>
/// hintbox.xaml 的交互逻辑
/// </summary>
public partial class HintBox : UserControl
{
    public HintBox()
    {
        InitializeComponent();
    }
    public void ShowHint()
    {
        icon.Visibility = System.Windows.Visibility.Visible;
        text.Visibility = System.Windows.Visibility.Collapsed;
    }
    public void HideHint()
    {
        icon.Visibility = System.Windows.Visibility.Collapsed;
        text.Visibility = System.Windows.Visibility.Collapsed;
    }

    /// <summary>
    /// 显示一条消息，两秒后隐藏
    /// </summary>
    public void ShowMessage(string message)
    {
        icon.Visibility = Visibility.Collapsed;
        text.Text = message;
        text.Visibility = Visibility.Visible;
        DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(2) };
        timer.Tick += (sender, e) =>
        {
            timer.Stop();
            // Each call has its own timer, and the text comparison stops an older timer from
            // hiding a newer message. For example, A is shown at 0s and B at 1s. A's timer at 2s
            // finds B and leaves it, and B's timer hides it at 3s.
            if (text.Text == message) text.Visibility = Visibility.Collapsed;
        };
        timer.Start();
    }

    /// <summary>
    /// 以所存语言显示错误码的消息
    /// </summary>
    public void ShowError(long statusCode)
    {
        ShowMessage(RegisterTools.Read("language") == "ug" ? ErrorCodeMessage.UyghurMessage(statusCode) : ErrorCodeMessage.ChineseMessage(statusCode));
    }
}
