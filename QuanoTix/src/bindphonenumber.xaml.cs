/*
 * A window that binds a phone number to the account with an SMS code. SendCode_Click asks the
 * server for a code for the number in wordBox. On success it disables the send button for a
 * 60-second countdown. The two TextChanged handlers toggle each field's hint and the shared
 * errorPanel as the user types. Bind_Click checks both fields and sends the number and code to the
 * server. On success it stores the phone number and the returned access token through
 * RegisterTools, then reports through the floating panel's message tip. Most messages pick Uyghur
 * or Chinese from the stored "language" value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using DicCommon;
using DicBLL;
using Newtonsoft.Json;
using DicModels;

/// <summary>
/// bindphonenumber.xaml 的交互逻辑
/// </summary>
public partial class BindPhoneWindow : Window
{
    public BindPhoneWindow()
    {
        InitializeComponent();
    }
    private void Close_Click(object sender, RoutedEventArgs e)
    {
        Close();
    }

    private void SendCode_Click(object sender, RoutedEventArgs e)
    {
        if(wordBox.Text == "")
        {
            if (RegisterTools.Read("language") == "ug")
            {
                errorText.Text = "تېلىفون نومۇر كىرگۈزۈڭ";
            }
            else
            {
                errorText.Text = "请输入手机号";
            }
            errorPanel.Visibility = Visibility.Visible;
        }
        else
        {
            // RequestCode returns null for a non-200 status or a nonzero error_code. Both cases
            // show the same prompt as an empty number.
            int statusCode = 0;
            UcMsgDataModel result = RequestCode(wordBox.Text, ref statusCode);
            if(result != null)
            {
                if (result.error_code == 0)
                {
                    StartCountdown();
                }
                else
                {
                    if(RegisterTools.Read("language") == "ug")
                    {
                        errorText.Text = "تېلىفون نومۇر كىرگۈزۈڭ";
                    }
                    else
                    {
                        errorText.Text = "请输入手机号";
                    }
                    errorPanel.Visibility = Visibility.Visible;
                }
            }
            else
            {
                if (RegisterTools.Read("language") == "ug")
                {
                    errorText.Text = "تېلىفون نومۇر كىرگۈزۈڭ";
                }
                else
                {
                    errorText.Text = "请输入手机号";
                }
                errorPanel.Visibility = Visibility.Visible;
            }
        }
    }

    /// <summary>
    /// 发送按钮停用 60 秒，显示剩余秒数
    /// </summary>
    private void StartCountdown()
    {
        int seconds = 60;
        // The original content is kept so that it can be put back when the countdown ends.
        object label = sendCodeButton.Content;
        sendCodeButton.IsEnabled = false;
        sendCodeButton.Content = seconds + "s";
        DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
        // The closure shares seconds and timer. The button shows "60s" at once, and ticks 1 to 59
        // show 59s down to 1s. On the 60th tick seconds reaches 0, so the timer stops and the
        // button is restored and re-enabled.
        timer.Tick += (sender, e) =>
        {
            if (--seconds > 0)
            {
                sendCodeButton.Content = seconds + "s";
                return;
            }
            timer.Stop();
            sendCodeButton.Content = label;
            sendCodeButton.IsEnabled = true;
        };
        timer.Start();
    }

    /// <summary>
    /// Returns the parsed model only when the HTTP status is 200 and error_code is 0; otherwise it
    /// returns null. The HTTP status reaches the caller through statusCode.
    /// </summary>
    private UcMsgDataModel RequestCode(string Phone, ref int statusCode)
    {
        string json = NetRequest.getResult(Phone, ref statusCode, NetRequest.Option.REQUEST_GETSMS, "");
        if (statusCode == 200)
        {
            UcMsgDataModel model = JsonConvert.DeserializeObject<UcMsgDataModel>(json);
            if (model.error_code == 0)
            {
                return model;
            }
            return null;
        }
        return null;
    }

    /// <summary>
    /// An empty number shows wordErrorText. Typing resets the border to gray, undoing the red that
    /// Bind_Click sets.
    /// </summary>
    private void Phone_TextChanged(object sender, TextChangedEventArgs e)
    {
        if(wordBox.Text == "")
        {
            wordErrorText.Visibility = Visibility.Visible;
        }
        else
        {
            wordErrorText.Visibility = Visibility.Collapsed;
            wordBox.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#DCDCDC"));
            // When both fields have text, the panel is hidden; Hidden keeps its layout space.
            // Otherwise, the message changes to the mismatch text only if the panel is already
            // showing and the number has at least 11 characters.
            if (codeBox.Text != "")
            {
                errorPanel.Visibility = Visibility.Hidden;
            }
            else if(errorPanel.Visibility == Visibility.Visible && wordBox.Text.Length >= 11)
            {

                if (RegisterTools.Read("language") == "ug")
                {
                    errorText.Text = "تېلىفون نومۇر بىلەن دەلىللەش كودى دۇرۇس ئەمەس";
                }
                else
                {
                    errorText.Text = "手机号与验证码不相符,请验证";
                }
                errorPanel.Visibility = Visibility.Visible;
            }
        }
    }

    /// <summary>
    /// Mirrors Phone_TextChanged for the code field; phoneErrorText is this field's empty hint.
    /// </summary>
    private void Code_TextChanged(object sender, TextChangedEventArgs e)
    {
        if (codeBox.Text == "")
        {
            phoneErrorText.Visibility = Visibility.Visible;
        }
        else
        {
            phoneErrorText.Visibility = Visibility.Collapsed;
            codeBox.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#DCDCDC"));
            if (wordBox.Text != "")
            {
                errorPanel.Visibility = Visibility.Hidden;
            }
            else
            {
                if (RegisterTools.Read("language") == "ug")
                {
                    errorText.Text = "تېلىفون نومۇر بىلەن دەلىللەش كودى دۇرۇس ئەمەس";
                }
                else
                {
                    errorText.Text = "手机号与验证码不相符,请验证";
                }
                errorPanel.Visibility = Visibility.Visible;
            }
        }
    }

    private void Bind_Click(object sender, RoutedEventArgs e)
    {
        // The fields are checked for emptiness in order: both empty, then number, then code. Each
        // empty field gets a red border.
        if (wordBox.Text == "" && codeBox.Text == "")
        {
            wordBox.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#DA2A14"));
            codeBox.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#DA2A14"));
            
            if(RegisterTools.Read("language") == "ug")
            {
                errorText.Text = "تېلىفون نومۇر كىرگۈزۈڭ";
            }
            else
            {
                errorText.Text = "请输入手机号";
            }
            errorPanel.Visibility = Visibility.Visible;
        }
        else if (wordBox.Text == "")
        {
            wordBox.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#DA2A14"));
            if (RegisterTools.Read("language") == "ug")
            {
                errorText.Text = "تېلىفون نومۇر كىرگۈزۈڭ";
            }
            else
            {
                errorText.Text = "请输入手机号";
            }
            errorPanel.Visibility = Visibility.Visible;
        }
        else if (codeBox.Text == "")
        {
            codeBox.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#DA2A14"));
            if (RegisterTools.Read("language") == "ug")
            {
                errorText.Text = "تېلىفون نومۇر كىرگۈزۈڭ";
            }
            else
            {
                errorText.Text = "请输入手机号";
            }
            errorPanel.Visibility = Visibility.Visible;
        }
        else
        {
            int statusCode = 0;
            // The number goes in the main argument and the code in the extra argument of
            // getResult. The call completes before the handler continues.
            string json = NetRequest.getResult(wordBox.Text, ref statusCode, NetRequest.Option.REQUEST_VERIFYPHONE, codeBox.Text);
            if (statusCode == 200)
            {
                UserDataModel userData = JsonConvert.DeserializeObject<UserDataModel>(json);
                // On error_code 0, the phone number is stored under "Phone" and the access token
                // under "Token". The window then confirms success and closes.
                if (userData.error_code == 0)
                {
                    RegisterTools.Write("Phone", wordBox.Text);
                    RegisterTools.Write("Token", userData.data.access_token);
                    if (RegisterTools.Read("language") == "ug")
                    {
                        ToolbarWindow.FloatingPanel.messageTip.ShowMessage("تېلىفون نومۇرنى باغلاش مۇۋاپىقىيەتلىك بولدى");
                    }
                    else
                    {
                        ToolbarWindow.FloatingPanel.messageTip.ShowMessage("手机号验证成功");
                    }
                    Close();
                }
                else if(userData.error_code == 40022)
                {
                    if (RegisterTools.Read("language") == "ug")
                    {
                        errorText.Text = "تېلىفون نومۇر بىلەن دەلىللەش كودى دۇرۇس ئەمەس";
                    }
                    else
                    {
                        errorText.Text = "手机号与验证码不相符,请验证";
                    }
                    errorPanel.Visibility = Visibility.Visible;
                }
                else
                {
                    ToolbarWindow.FloatingPanel.messageTip.ShowMessage(userData.error_msg);
                    Close();
                }
            }
            else
            {
                // A non-200 status shows the message for that status code and closes the window.
                ToolbarWindow.FloatingPanel.messageTip.ShowError(statusCode);
                Close();
            }
        }
    }
}
