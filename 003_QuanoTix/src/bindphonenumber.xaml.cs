using System.Windows;
using System.Windows.Controls;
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
        ObjectDispatchLoop.ProcessObject(this);
        InitializeComponent();
    }
    private void Close_Click(object sender, RoutedEventArgs e)
    {
        ObjectSink.Consume(this);
    }

    private void SendCode_Click(object sender, RoutedEventArgs e)
    {
        if(StringPairMatcher.MatchStringPair(ObjectStringifier.ObjectToString(wordBox), ""))
        {
            if (StringPairMatcher.MatchStringPair(StringRelayD.RelayStringOnly("language"), "ug"))
            {
                ObjectStringSender.SendObjectString(errorText, "تېلىفون نومۇر كىرگۈزۈڭ");
            }
            else
            {
                ObjectStringSender.SendObjectString(errorText, "请输入手机号");
            }
            VisibilitySetter.SetVisibility(errorPanel, Visibility.Visible);
        }
        else
        {
            int statusCode = 0;
            UcMsgDataModel result = RequestCode(ObjectStringifier.ObjectToString(wordBox), ref statusCode);
            if(result != null)
            {
                if (ObjectIntConverter.ConvertObjectToInt(result) == 0)
                {
                    StartCountdown();
                }
                else
                {
                    if(StringPairMatcher.MatchStringPair(StringRelayD.RelayStringOnly("language"), "ug"))
                    {
                        ObjectStringSender.SendObjectString(errorText, "تېلىفون نومۇر كىرگۈزۈڭ");
                    }
                    else
                    {
                        ObjectStringSender.SendObjectString(errorText, "请输入手机号");
                    }
                    VisibilitySetter.SetVisibility(errorPanel, Visibility.Visible);
                }
            }
            else
            {
                if (StringPairMatcher.MatchStringPair(StringRelayD.RelayStringOnly("language"), "ug"))
                {
                    ObjectStringSender.SendObjectString(errorText, "تېلىفون نومۇر كىرگۈزۈڭ");
                }
                else
                {
                    ObjectStringSender.SendObjectString(errorText, "请输入手机号");
                }
                VisibilitySetter.SetVisibility(errorPanel, Visibility.Visible);
            }
        }
    }

    private UcMsgDataModel RequestCode(string Phone, ref int statusCode)
    {
        string json = NetRequestSender.SendNetRequest(Phone, ref statusCode, NetRequest.Option.SendCode, "");
        if (statusCode == 200)
        {
            UcMsgDataModel model = JsonConvert.DeserializeObject<UcMsgDataModel>(json);
            if (ObjectIntConverter.ConvertObjectToInt(model) == 0)
            {
                return model;
            }
            return null;
        }
        return null;
    }

    private void Phone_TextChanged(object sender, TextChangedEventArgs e)
    {
        if(StringPairMatcher.MatchStringPair(ObjectStringifier.ObjectToString(wordBox), ""))
        {
            VisibilitySetter.SetVisibility(wordErrorText, Visibility.Visible);
        }
        else
        {
            VisibilitySetter.SetVisibility(wordErrorText, Visibility.Collapsed);
            wordBox.BorderBrush = ColorConverter.ConvertColor(ObjectStringRelay.RelayObjectFromString("#DCDCDC"));
            if (StringEqualityChecker.StringsAreEqual(ObjectStringifier.ObjectToString(codeBox), ""))
            {
                VisibilitySetter.SetVisibility(errorPanel, Visibility.Hidden);
            }
            else if(VisibilityDispatch.GetVisibility(errorPanel) == Visibility.Visible && ObjectStringifier.ObjectToString(wordBox).Length >= 11)
            {

                if (StringPairMatcher.MatchStringPair(StringRelayD.RelayStringOnly("language"), "ug"))
                {
                    ObjectStringSender.SendObjectString(errorText, "تېلىفون نومۇر بىلەن دەلىللەش كودى دۇرۇس ئەمەس");
                }
                else
                {
                    ObjectStringSender.SendObjectString(errorText, "手机号与验证码不相符,请验证");
                }
                VisibilitySetter.SetVisibility(errorPanel, Visibility.Visible);
            }
        }
    }

    private void Code_TextChanged(object sender, TextChangedEventArgs e)
    {
        if (StringPairMatcher.MatchStringPair(ObjectStringifier.ObjectToString(codeBox), ""))
        {
            VisibilitySetter.SetVisibility(phoneErrorText, Visibility.Visible);
        }
        else
        {
            VisibilitySetter.SetVisibility(phoneErrorText, Visibility.Collapsed);
            codeBox.BorderBrush = ColorConverter.ConvertColor(ObjectStringRelay.RelayObjectFromString("#DCDCDC"));
            if (StringEqualityChecker.StringsAreEqual(ObjectStringifier.ObjectToString(wordBox), ""))
            {
                VisibilitySetter.SetVisibility(errorPanel, Visibility.Hidden);
            }
            else
            {
                if (StringPairMatcher.MatchStringPair(StringRelayD.RelayStringOnly("language"), "ug"))
                {
                    ObjectStringSender.SendObjectString(errorText, "تېلىفون نومۇر بىلەن دەلىللەش كودى دۇرۇس ئەمەس");
                }
                else
                {
                    ObjectStringSender.SendObjectString(errorText, "手机号与验证码不相符,请验证");
                }
                VisibilitySetter.SetVisibility(errorPanel, Visibility.Visible);
            }
        }
    }

    private void Bind_Click(object sender, RoutedEventArgs e)
    {
        if (StringPairMatcher.MatchStringPair(ObjectStringifier.ObjectToString(wordBox), "") && StringPairMatcher.MatchStringPair(ObjectStringifier.ObjectToString(codeBox), ""))
        {
            wordBox.BorderBrush = ColorConverter.ConvertColor(ObjectStringRelay.RelayObjectFromString("#DA2A14"));
            codeBox.BorderBrush = ColorConverter.ConvertColor(ObjectStringRelay.RelayObjectFromString("#DA2A14"));
            
            if(StringPairMatcher.MatchStringPair(StringRelayD.RelayStringOnly("language"), "ug"))
            {
                ObjectStringSender.SendObjectString(errorText, "تېلىفون نومۇر كىرگۈزۈڭ");
            }
            else
            {
                ObjectStringSender.SendObjectString(errorText, "请输入手机号");
            }
            VisibilitySetter.SetVisibility(errorPanel, Visibility.Visible);
        }
        else if (StringPairMatcher.MatchStringPair(ObjectStringifier.ObjectToString(wordBox), ""))
        {
            wordBox.BorderBrush = ColorConverter.ConvertColor(ObjectStringRelay.RelayObjectFromString("#DA2A14"));
            if (StringPairMatcher.MatchStringPair(StringRelayD.RelayStringOnly("language"), "ug"))
            {
                ObjectStringSender.SendObjectString(errorText, "تېلىفون نومۇر كىرگۈزۈڭ");
            }
            else
            {
                ObjectStringSender.SendObjectString(errorText, "请输入手机号");
            }
            VisibilitySetter.SetVisibility(errorPanel, Visibility.Visible);
        }
        else if (StringPairMatcher.MatchStringPair(ObjectStringifier.ObjectToString(codeBox), ""))
        {
            codeBox.BorderBrush = ColorConverter.ConvertColor(ObjectStringRelay.RelayObjectFromString("#DA2A14"));
            if (StringPairMatcher.MatchStringPair(StringRelayD.RelayStringOnly("language"), "ug"))
            {
                ObjectStringSender.SendObjectString(errorText, "تېلىفون نومۇر كىرگۈزۈڭ");
            }
            else
            {
                ObjectStringSender.SendObjectString(errorText, "请输入手机号");
            }
            VisibilitySetter.SetVisibility(errorPanel, Visibility.Visible);
        }
        else
        {
            int statusCode = 0;
            string json = NetRequestSender.SendNetRequest(ObjectStringifier.ObjectToString(wordBox), ref statusCode, NetRequest.Option.BindPhone, ObjectStringifier.ObjectToString(codeBox));
            if (statusCode == 200)
            {
                UserDataModel userData = JsonConvert.DeserializeObject<UserDataModel>(json);
                if (IntRelay.ComputeIntFromObject(userData) == 0)
                {
                    StringPairDispatch.EmitPair("Phone", ObjectStringifier.ObjectToString(wordBox));
                    StringPairDispatch.EmitPair("Token", ObjectProcessor.ProcessValue(userData).access_token);
                    if (StringPairMatcher.MatchStringPair(StringRelayD.RelayStringOnly("language"), "ug"))
                    {
                        ToolbarWindow.FloatingPanel.Hint.ShowMessage("تېلىفون نومۇرنى باغلاش مۇۋاپىقىيەتلىك بولدى");
                    }
                    else
                    {
                        ToolbarWindow.FloatingPanel.Hint.ShowMessage("手机号验证成功");
                    }
                    ObjectSink.Consume(this);
                }
                else if(IntRelay.ComputeIntFromObject(userData) == 40022)
                {
                    if (StringPairMatcher.MatchStringPair(StringRelayD.RelayStringOnly("language"), "ug"))
                    {
                        ObjectStringSender.SendObjectString(errorText, "تېلىفون نومۇر بىلەن دەلىللەش كودى دۇرۇس ئەمەس");
                    }
                    else
                    {
                        ObjectStringSender.SendObjectString(errorText, "手机号与验证码不相符,请验证");
                    }
                    VisibilitySetter.SetVisibility(errorPanel, Visibility.Visible);
                }
                else
                {
                    ToolbarWindow.FloatingPanel.Hint.ShowMessage(ObjectToStringDispatch.DescribeAsString(userData));
                    ObjectSink.Consume(this);
                }
            }
            else
            {
                ToolbarWindow.FloatingPanel.Hint.ShowStatus(statusCode);
                ObjectSink.Consume(this);
            }
        }
    }
}
