using System;
using System.Windows;
using System.Windows.Controls;
using System.Threading.Tasks;
using Newtonsoft.Json;
using DicBLL;
using DicModels;


/// <summary>
/// 添加词语
/// </summary>
public partial class AddWordWindow : Window
{
    private string userId;

    public AddWordWindow()
    {
        ObjectDispatchLoop.ProcessObject(this);
        InitializeComponent();

        if(App.isLoggedIn == true)
        {
            userId = StringEncoder.EncodeString(StringRelayD.RelayStringOnly("id"));
        }
        
    }
    
    public AddWordWindow(string word, string phonetic, string meaning , string example)
    {
        ObjectDispatchLoop.ProcessObject(this);
        InitializeComponent();

        if (App.isLoggedIn == true)
        {
            this.userId = StringEncoder.EncodeString(StringRelayD.RelayStringOnly("id"));
        }

        if(StringPairMatcher.MatchStringPair(StringRelayD.RelayStringOnly("language"), "ug"))
        {
            ObjectStringSender.SendObjectString(titleText, "تەھرىرلەش");
        }
        else
        {
            ObjectStringSender.SendObjectString(titleText, "编辑词语");
        }

        VisibilitySetter.SetVisibility(submitButton, Visibility.Visible);

        ObjectStringNotifier.NotifyString(wordBox, word);

        ObjectStringNotifier.NotifyString(phoneticBox, phonetic);

        ObjectStringNotifier.NotifyString(meaningBox, meaning);

        ObjectStringNotifier.NotifyString(exampleBox, example);

        BoolRelayB.RelayObjectBool(wordBox,false);   //编辑词条不允许修改词语
        
    }
    private void Close_Click(object sender, RoutedEventArgs e)
    {
        ObjectSink.Consume(this);
    }

    private void Delete_Click(object sender, RoutedEventArgs e)
    {
        StringPairPublisher.PublishStringPair(userId, ObjectStringifier.ObjectToString(wordBox));

        ToolbarWindow.FloatingPanel.DictionaryView.RefreshList();

        ObjectSink.Consume(this);
    }

    private void Submit_Click(object sender, RoutedEventArgs e)
    {
          
        if (check())
        {
            if (StringPairMatcher.MatchStringPair(ObjectTextReader.ReadObjectText(titleText), "编辑词语") || StringPairMatcher.MatchStringPair(ObjectTextReader.ReadObjectText(titleText), "تەھرىرلەش"))
            {
                FiveStringSender.SendFiveStrings(userId, ObjectStringifier.ObjectToString(wordBox), ObjectStringifier.ObjectToString(phoneticBox), ObjectStringifier.ObjectToString(meaningBox), ObjectStringifier.ObjectToString(exampleBox));
                ToolbarWindow.FloatingPanel.DictionaryView.RefreshList();
            }
            else if (StringPairMatcher.MatchStringPair(ObjectTextReader.ReadObjectText(titleText), "添加词语") || StringPairMatcher.MatchStringPair(ObjectTextReader.ReadObjectText(titleText), "سۆز قوشۇش"))
            {
                if (EntryTitleProvider.GetEntry(StringPairResolver.ResolveStringPair(userId, ObjectStringifier.ObjectToString(wordBox))) != null)
                {
                    if (StringPairMatcher.MatchStringPair(StringRelayD.RelayStringOnly("language"), "ug"))
                    {
                        ShowMessage("بۇ سۆز كىرگۈزۈلۈپ بولغان، تىزىملىكتىن تەھرىرلەڭ");
                    }
                    else
                    {
                        ShowMessage("该词条已存在，请在列表中编辑修改");
                    }
                    return;
                }
                FiveStringRelay.RepeatFiveStrings(userId, ObjectStringifier.ObjectToString(wordBox), ObjectStringifier.ObjectToString(phoneticBox), ObjectStringifier.ObjectToString(meaningBox), ObjectStringifier.ObjectToString(exampleBox));
                if (VisibilityDispatch.GetVisibility(ToolbarWindow.FloatingPanel.DictionaryView.ResultPanel) == Visibility.Collapsed)
                {
                    VisibilitySetter.SetVisibility(ToolbarWindow.FloatingPanel.DictionaryView.ResultPanel, Visibility.Visible);
                }
                ToolbarWindow.FloatingPanel.DictionaryView.RefreshList();
            }
            ObjectSink.Consume(this);
        }
    }

    private async void LookupPhonetic(object sender, RoutedEventArgs e)
    {

        if (StringEqualityChecker.StringsAreEqual(ObjectStringifier.ObjectToString(wordBox), "") && StringPairMatcher.MatchStringPair(ObjectStringifier.ObjectToString(phoneticBox), "") && BoolStringRelay.TestString(ObjectStringifier.ObjectToString(wordBox)))
        {
            int statusCode = 0;
            phoneticBox.Cursor = InitialObjectSupplier.SupplyInitialObject();
            string word = ObjectStringifier.ObjectToString(wordBox);

            string json = await Task.Run(() =>
            {
                return NetRequestSender.SendNetRequest(word, ref statusCode, NetRequest.Option.Phonetic, "");
            });
            if(statusCode == 200)
            {
                SimpleJsonModel model = JsonConvert.DeserializeObject<SimpleJsonModel>(json);
                if (StringPairMatcher.MatchStringPair(ObjectTextConverter.ConvertObjectToText(model), "true") && ObjectOneArgRelay.RelayObjectOne(model).Count > 0)
                {
                    string phonetic = "";
                    for (int j = 0; j < ObjectOneArgRelay.RelayObjectOne(model).Count; j++)
                    {
                        phonetic = StringTripleDispatch.CombineStrings(phonetic, ObjectOneArgRelay.RelayObjectOne(model)[j], " ");
                        
                    }

                    phonetic = phonetic.Substring(0, phonetic.Length - 1);

                   ObjectStringNotifier.NotifyString(phoneticBox, phonetic);

                }
            }
            phoneticBox.Cursor = ObjectNoArgRelayD.InvokeNoArgFour();

            ObjectIntNotifier.NotifyInt(phoneticBox, ObjectStringifier.ObjectToString(phoneticBox).Length);
        }
    }

    private bool check()
    {
        if ((StringPairMatcher.MatchStringPair(ObjectStringifier.ObjectToString(wordBox), "")) || (!BoolStringRelay.TestString(ObjectStringifier.ObjectToString(wordBox)) && !StringValidator.CheckString(ObjectStringifier.ObjectToString(wordBox))))
        {
            ShowMessage("请正确输入“词语”");
            return false;
        }
        if (StringPairMatcher.MatchStringPair(ObjectStringifier.ObjectToString(phoneticBox), ""))
        {
            ShowMessage("“音标”不能为空");
            return false;
        }
        if (StringPairMatcher.MatchStringPair(ObjectStringifier.ObjectToString(meaningBox), ""))
        {
            ShowMessage("“释义不能为空”");
            return false;
        }
        return true;
    }
    private void HideError()
    {
        VisibilitySetter.SetVisibility(errorText, Visibility.Collapsed);
    }

   
}
