/*
 * A window for adding a word to, or editing a word in, the logged-in user's personal dictionary
 * file. The parameterless constructor leaves the fields and title as the markup sets them. The
 * four-argument constructor fills the fields, locks the word and retitles the window for editing.
 * Submit_Click validates with check, then inserts or updates according to the current title text.
 * After writing it reloads the account page's entries through ToolbarWindow.FloatingPanel.
 * LookupPhonetic can fill an empty phonetic field for a Chinese word from a network request.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading.Tasks;
using Newtonsoft.Json;
using DicBLL;
using DicModels;
using DicCommon;
using QuanoTix;


/// <summary>
/// 添加词语
/// </summary>
public partial class AddWordWindow : Window
{
    /// <summary>
    /// Path of the user's dictionary data file. It is set only when App.isLoggedIn is true;
    /// otherwise it stays null and is handed to the MyDictionaryLogic calls unchanged.
    /// </summary>
    private string dictionaryFile;

    public AddWordWindow()
    {
        InitializeComponent();

        if(App.isLoggedIn == true)
        {
            dictionaryFile = MyDictionaryLogic.GetDataFile(RegisterTools.Read("id"));
        }
        
    }
    
    /// <summary>
    /// Edit mode: the caller supplies the stored entry, and the fields are pre-filled with it.
    /// </summary>
    public AddWordWindow(string word, string phonetic, string meaning , string example)
    {
        InitializeComponent();

        if (App.isLoggedIn == true)
        {
            this.dictionaryFile = MyDictionaryLogic.GetDataFile(RegisterTools.Read("id"));
        }

        // Submit_Click compares against these exact title strings to choose update over insert, so
        // they must stay in step with it.
        if(RegisterTools.Read("language") == "ug")
        {
            titleText.Text = "تەھرىرلەش";
        }
        else
        {
            titleText.Text = "编辑词语";
        }

        submitButton.Visibility = Visibility.Visible;

        wordBox.Text = word;

        phoneticBox.Text = phonetic;

        meaningBox.Text = meaning;

        exampleBox.Text = example;

        wordBox.IsReadOnly = true;   //编辑词条不允许修改词语
        
    }
    private void Close_Click(object sender, RoutedEventArgs e)
    {
        Close();
    }

    private void Delete_Click(object sender, RoutedEventArgs e)
    {
        MyDictionaryLogic.DeleteRow(dictionaryFile, wordBox.Text);

        ToolbarWindow.FloatingPanel.AccountPage.LoadEntries();

        Close();
    }

    private void Submit_Click(object sender, RoutedEventArgs e)
    {
          
        if (check())
        {
            // The mode is read back from the title text. If the title matches neither pair,
            // neither branch runs, and the window still closes at the end without saving anything.
            if (titleText.Text == "编辑词语" || titleText.Text == "تەھرىرلەش")
            {
                MyDictionaryLogic.UpdateRow(dictionaryFile, wordBox.Text, phoneticBox.Text, meaningBox.Text, exampleBox.Text);
                ToolbarWindow.FloatingPanel.AccountPage.LoadEntries();
            }
            else if (titleText.Text == "添加词语" || titleText.Text == "سۆز قوشۇش")
            {
                // Duplicate guard: a non-null QueryOne result means the word is already stored, so
                // the window stays open and shows the message instead of inserting.
                if (MyDictionaryLogic.QueryOne(dictionaryFile, wordBox.Text) != null)
                {
                    if (RegisterTools.Read("language") == "ug")
                    {
                        ShowMessage("بۇ سۆز كىرگۈزۈلۈپ بولغان، تىزىملىكتىن تەھرىرلەڭ");
                    }
                    else
                    {
                        ShowMessage("该词条已存在，请在列表中编辑修改");
                    }
                    return;
                }
                MyDictionaryLogic.InsertRow(dictionaryFile, wordBox.Text, phoneticBox.Text, meaningBox.Text, exampleBox.Text);
                // Makes the pager panel visible if it was collapsed, then reloads the entries.
                if (ToolbarWindow.FloatingPanel.AccountPage.PagerPanel.Visibility == Visibility.Collapsed)
                {
                    ToolbarWindow.FloatingPanel.AccountPage.PagerPanel.Visibility = Visibility.Visible;
                }
                ToolbarWindow.FloatingPanel.AccountPage.LoadEntries();
            }
            Close();
        }
    }

    private async void LookupPhonetic(object sender, RoutedEventArgs e)
    {

        // Runs only when a word is present, the phonetic field is still empty and the word is all
        // Chinese, so typed phonetic text is never overwritten.
        if (wordBox.Text != "" && phoneticBox.Text == "" && LangDiscriminator.OnlyChinese(wordBox.Text))
        {
            int statusCode = 0;
            phoneticBox.Cursor = Cursors.Wait;
            // The word is copied out of the TextBox before the worker thread runs, because the
            // worker thread must not touch the WPF control.
            string word = wordBox.Text;

            // The closure passes the captured local by ref, so after the await statusCode holds
            // the status that getResult set.
            string json = await Task.Run(() =>
            {
                return NetRequest.getResult(word, ref statusCode, NetRequest.Option.REQUEST_GETPINYIN, "");
            });
            if(statusCode == 200)
            {
                SimpleJsonModel model = JsonConvert.DeserializeObject<SimpleJsonModel>(json);
                if (model.success == "true" && model.data.Count > 0)
                {
                    string phonetic = "";
                    for (int j = 0; j < model.data.Count; j++)
                    {
                        phonetic = phonetic + model.data[j] + " ";
                        
                    }

                    // Each data item is appended with a trailing space, and the last space is then
                    // cut. For example, ["ni","hao"] becomes "ni hao " and then "ni hao".
                    phonetic = phonetic.Substring(0, phonetic.Length - 1);

                   phoneticBox.Text = phonetic;

                }
            }
            // The cursor is restored and the caret moved to the end whether or not the lookup
            // succeeded.
            phoneticBox.Cursor = Cursors.IBeam;

            phoneticBox.CaretIndex = phoneticBox.Text.Length;
        }
    }

    private bool check()
    {
        // The word must be non-empty and either wholly Chinese or wholly English. These messages
        // are shown in Chinese whatever the stored language is.
        if ((wordBox.Text == "") || (!LangDiscriminator.OnlyChinese(wordBox.Text) && !LangDiscriminator.OnlyEnglish(wordBox.Text)))
        {
            ShowMessage("请正确输入“词语”");
            return false;
        }
        if (phoneticBox.Text == "")
        {
            ShowMessage("“音标”不能为空");
            return false;
        }
        if (meaningBox.Text == "")
        {
            ShowMessage("“释义不能为空”");
            return false;
        }
        return true;
    }
    private void ShowMessage(string message)
    {
        errorText.Text = message;
        errorText.Visibility = Visibility.Visible;
    }

    private void HideError()
    {
        errorText.Visibility = Visibility.Collapsed;
    }

   
}
