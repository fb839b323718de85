using System.Windows;

/// <summary>
/// deleteword.xaml 的交互逻辑
/// </summary>
public partial class DeleteWordWindow : Window
{
    private string currentWord;
    private long wordId;
    private string currentKey;
    private string userId;
    private UyghurDictionaryControl dictionaryControl;
    public DeleteWordWindow(string word, string key)
    {
        ObjectDispatchLoop.ProcessObject(this);
        InitializeComponent();
        if (App.isLoggedIn == true)
        {
            userId = StringEncoder.EncodeString(StringRelayD.RelayStringOnly("id"));
        }
        currentKey = key;
        currentWord = word;
        ObjectStringSender.SendObjectString(wordText, word);
    }
    public DeleteWordWindow(string word, string key, UyghurDictionaryControl control)
    {
        ObjectDispatchLoop.ProcessObject(this);
        InitializeComponent();
        if (App.isLoggedIn == true)
        {
            userId = StringEncoder.EncodeString(StringRelayD.RelayStringOnly("id"));
        }
        currentKey = key;
        currentWord = word;
        ObjectStringSender.SendObjectString(wordText, word);
        dictionaryControl = control;
    }
    
    private void word_Delete(object sender, RoutedEventArgs e)
    {
        ObjectSink.Consume(this);
    }
}
