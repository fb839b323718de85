using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using DicBLL;
using DicCommon;
using DicModels;
using QuanoTix;

/// <summary>
/// 词典查询页
/// </summary>
public partial class DictionaryPage : Page
{
    /// <summary>
    /// 当前显示的词条（收藏用）
    /// </summary>
    private DictionaryDataModel.Result.Data shownWord;

    public DictionaryPage()
    {
        InitializeComponent();
    }

    /// <summary>
    /// 查询按钮
    /// </summary>
    private async void Search_Click(object sender, RoutedEventArgs e)
    {
        // Input that filters and trims down to "" stops at the EnterWord message without any
        // request.
        string word = DictionaryLogic.Filter(searchBox.Text).Trim();
        // Old results and the collect button are cleared first, so a failed search never leaves
        // the previous word collectable.
        resultPanel.Children.Clear();
        collectButton.Visibility = Visibility.Collapsed;
        messageText.Text = "";
        if (word == "")
        {
            messageText.Text = (string)FindResource("EnterWord");
            return;
        }
        // statusCode stays 0 unless getData sets it. Null data with 0 means not found, and any
        // other code is shown as an error.
        int statusCode = 0;
        string langType = LangDiscriminator.LangDetermine(word);
        ToolbarWindow.FloatingPanel.messageTip.ShowHint();
        // The lambda captures statusCode, so the value getData writes through ref is visible here
        // after the await.
        DictionaryDataModel data = await Task.Run(() => DictionaryLogic.getData(word, ref statusCode, langType));
        ToolbarWindow.FloatingPanel.messageTip.HideHint();
        if (data == null)
        {
            if (statusCode == 0)
            {
                messageText.Text = (string)FindResource("NotFound");
            }
            else
            {
                ToolbarWindow.FloatingPanel.messageTip.ShowError(statusCode);
            }
            return;
        }
        // Collecting uses the first result only.
        shownWord = data.data[0].data;
        collectButton.Visibility = Visibility.Visible;
        foreach (DictionaryDataModel.Result.Data entry in data.data.Where(r => r.data != null).Select(r => r.data))
        {
            resultPanel.Children.Add(new SingleWordControl { Headword = entry.chinese, Pronunciation = entry.pinyin, Definition = entry.uyghur, Example = entry.juzi, Translation = entry.example, Note = entry.content });
            // A null explain list adds no rows.
            foreach (DictionaryDataModel.Result.Data.Jieshi explain in entry.explain ?? new List<DictionaryDataModel.Result.Data.Jieshi>())
            {
                resultPanel.Children.Add(new DictionaryIntroControl { PhoneticText = explain.pinyin, MeaningText = explain.content });
            }
            // tongci, jinci and fanci entries are shown in that order, and null lists are skipped.
            foreach (var yici in new[] { entry.tongci, entry.jinci, entry.fanci }.Where(l => l != null).SelectMany(l => l))
            {
                UyghurDictionaryControl control = new UyghurDictionaryControl();
                control.wordText.Text = yici.hanyu;
                control.phoneticText.Text = yici.pinyin;
                control.meaningText.Text = yici.weiyu;
                resultPanel.Children.Add(control);
            }
        }
    }

    /// <summary>
    /// 收藏当前词条（须先登录）
    /// </summary>
    private async void Collect_Click(object sender, RoutedEventArgs e)
    {
        // Collecting needs a login, since the collection file is chosen by the stored id.
        if (!App.isLoggedIn)
        {
            ToolbarWindow.FloatingPanel.ShowLoginWindow();
            return;
        }
        string dataFile = CollectLogic.GetDataFile(RegisterTools.Read("id"));
        // The file and its table are created by the first collect.
        if (!File.Exists(dataFile))
        {
            CollectLogic.CreateDataTable(dataFile);
        }
        // Copied to a local so the background call uses the word shown at the click, even if a new
        // search replaces shownWord meanwhile.
        DictionaryDataModel.Result.Data word = shownWord;
        // The duplicate check is by headword and runs before any request, so a saved word never
        // reaches NewCollect.
        if (CollectLogic.CheckWord(word.chinese, dataFile))
        {
            ToolbarWindow.FloatingPanel.messageTip.ShowMessage((string)FindResource("AlreadySaved"));
            return;
        }
        int statusCode = 0;
        // A null uyghur or pinyin is sent as "".
        if (await Task.Run(() => CollectLogic.NewCollect(word.chinese, word.uyghur ?? "", word.pinyin ?? "", ref statusCode, dataFile)))
        {
            ToolbarWindow.FloatingPanel.messageTip.ShowMessage((string)FindResource("Saved"));
        }
        else
        {
            ToolbarWindow.FloatingPanel.messageTip.ShowError(statusCode);
        }
    }
}
