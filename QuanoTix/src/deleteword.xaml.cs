/*
 * A confirmation window that deletes a word either from the user's favorites or from the personal
 * dictionary. The key string given to the constructor picks which one. Delete_Click removes the
 * entry for that key and reloads the matching page on the floating panel. With any other key it
 * only closes.
 */
using System.Threading.Tasks;
using System.Windows;
using DicBLL;
using DicCommon;
using QuanoTix;

/// <summary>
/// deleteword.xaml 的交互逻辑
/// </summary>
public partial class DeleteWordWindow : Window
{
    private string currentWord;
    private long wordId;
    private string currentKey;
    private string dictionaryFile;
    private UyghurDictionaryControl dictionaryControl;
    public DeleteWordWindow(string word, string key)
    {
        InitializeComponent();
        if (App.isLoggedIn == true)
        {
            dictionaryFile = MyDictionaryLogic.GetDataFile(RegisterTools.Read("id"));
        }
        currentKey = key;
        currentWord = word;
        wordText.Text = word;
    }
    public DeleteWordWindow(string word, string key, UyghurDictionaryControl control)
    {
        InitializeComponent();
        if (App.isLoggedIn == true)
        {
            dictionaryFile = MyDictionaryLogic.GetDataFile(RegisterTools.Read("id"));
        }
        currentKey = key;
        currentWord = word;
        wordText.Text = word;
        dictionaryControl = control;
    }
    
    /// <summary>
    /// Closes without deleting anything.
    /// </summary>
    private void word_Delete(object sender, RoutedEventArgs e)
    {
        Close();
    }

    /// <summary>
    /// 删除：收藏页删云端与本地的收藏，我的词典删词条，然后刷新该页
    /// </summary>
    private async void Delete_Click(object sender, RoutedEventArgs e)
    {
        if (currentKey == "CollectPage")
        {
            int statusCode = 0;
            string dataFile = CollectLogic.GetDataFile(RegisterTools.Read("id"));
            // Favorites removal runs on a worker thread. CollectPage reloads only when the call
            // returns true; otherwise the status code's error is shown. The window closes in
            // either case.
            if (await Task.Run(() => CollectLogic.DeleteCollect(currentWord, ref statusCode, dataFile)))
            {
                ToolbarWindow.FloatingPanel.CollectPage.LoadData();
            }
            else
            {
                ToolbarWindow.FloatingPanel.messageTip.ShowError(statusCode);
            }
        }
        else if (currentKey == "MyDictionary")
        {
            MyDictionaryLogic.DeleteRow(dictionaryFile, currentWord);
            ToolbarWindow.FloatingPanel.AccountPage.LoadEntries();
        }
        Close();
    }
}
