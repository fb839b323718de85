/*
 * Shows the signed-in account's dictionary entries from a per-account data file, 14 per page, and
 * opens dialogs to add, view or delete a word. Paging uses four radio buttons whose labels slide
 * as a window over the page numbers, plus first, previous, next and last buttons and a
 * jump-to-page box. All handlers share list, totalPage and index: LoadEntries must fill them
 * before any paging handler runs, and index must hold the page now shown, because the previous and
 * next buttons decide from it whether a move is allowed. The page buttons' Content labels are the
 * other shared state, since the shift and jump logic reads them back as numbers.
 */
using DicBLL;
using DicCommon;
using DicModels;
using H.NotifyIcon;
using Microsoft.Win32;
using QuanoTix;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

public partial class AccountPage : Page
{
    #region 声明
    /// <summary>
    /// 词典ID
    /// </summary>
    string id;
    /// <summary>
    /// 结果集合
    /// </summary>
    List<MyDictionaryDataModel> list = new List<MyDictionaryDataModel>();
    /// <summary>
    /// 当前 单词
    /// </summary>
    MyDictionaryDataModel md_model = new MyDictionaryDataModel();
    /// <summary>
    /// 总页数
    /// </summary>
    int totalPage = 0;
    /// <summary>
    /// 当前分页 第几页
    /// </summary>
    int index = 1;
    #endregion
    #region 构造函数
    /// <summary>
    /// Reads the id and fills the list only while App.isLoggedIn is true; otherwise id stays unset
    /// until LoadEntries is called.
    /// </summary>
    public AccountPage()
    {
        InitializeComponent();
        //是否独立部署
        if (App.isLoggedIn)
        {
            //词典id
            id = CommonConvert.getString(RegisterTools.Read("id"));
            // LoadEntries makes the word table too, so an account signed in later gets its own.
            MyDictionaryLogic.CreateDataTable(MyDictionaryLogic.GetDataFile(id));
            LoadEntries();
        }
    }
    /// <summary>
    /// 数据查询
    /// </summary>
    public void LoadEntries()
    {
        // The id is read again from the stored setting on every call, so a reload picks up
        // whichever account is stored at that moment rather than the one seen by the constructor.
        this.id = CommonConvert.getString(RegisterTools.Read("id"));
        //判断是否独立部署
        #region 非独立部署
        if (!App.isLoggedIn)
        {
            // Not signed in: the empty-state panel replaces the list and the pager is hidden.
            EmptyStatePanel.Visibility = Visibility.Visible;
            PagerPanel.Visibility = Visibility.Collapsed;
        }
        #endregion
        #region 独立部署
        else
        {
            // The table is created before reading, so a new account's data file has a table when
            // GetAllData reads it.
            MyDictionaryLogic.CreateDataTable(MyDictionaryLogic.GetDataFile(id));
            this.list = MyDictionaryLogic.GetAllData(MyDictionaryLogic.GetDataFile(id));
            // With no entries the empty-state panel is shown and the pager is hidden, so no paging
            // handler can run on an empty list.
            if (this.list.Count > 0)
            {
                EmptyStatePanel.Visibility = Visibility.Collapsed;
                PagerPanel.Visibility = Visibility.Visible;
                //根据数据条数 总条数 / 14 = 页码
                totalPage = MyDictionaryLogic.GetTotalPage(this.list, 14);
                // Shows one page button per page, up to four, before the first page is bound.
                pageFun(totalPage);
                // The index = 1 in the next call also resets the current page, so a reload always
                // returns to page 1.
                this.FirstPageButton.IsChecked = true;
                //绑定数据
                this.EntryList.ItemsSource = MyDictionaryLogic.ReadTableData(this.list, 14, totalPage, index = 1);
            }
            else
            {
                EmptyStatePanel.Visibility = Visibility.Visible;
                PagerPanel.Visibility = Visibility.Collapsed;
            }
        }
        #endregion
    }
    #endregion
    #region 分页逻辑
    /// <summary>
    /// Hides all four page buttons and the jump box, then shows the first min(num, 4) buttons; with
    /// num 3 the first three buttons and the jump box are shown, with num 1 only the first button.
    /// </summary>
    private void pageFun(int num)
    {
        this.FirstPageButton.Visibility = Visibility.Collapsed;
        this.SecondPageButton.Visibility = Visibility.Collapsed;
        this.ThirdPageButton.Visibility = Visibility.Collapsed;
        this.FourthPageButton.Visibility = Visibility.Collapsed;
        this.PageNumberPanel.Visibility = Visibility.Collapsed;
        if (num > 0)
        {
            this.FirstPageButton.Visibility = Visibility.Visible;
        }
        if (num > 1)
        {
            this.SecondPageButton.Visibility = Visibility.Visible;
            // The jump-to-page box is shown only when there is more than one page.
            this.PageNumberPanel.Visibility = Visibility.Visible;
        }
        if (num > 2)
        {
            this.ThirdPageButton.Visibility = Visibility.Visible;
        }
        if (num > 3)
        {
            this.FourthPageButton.Visibility = Visibility.Visible;
        }
    }
    /// <summary>
    /// 按钮点击
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void RadioButtonFun1(object sender, RoutedEventArgs e)
    {
        // The page number comes from the clicked button's label, not from its position, since the
        // labels slide.
        RadioButton thisBtn = sender as RadioButton;
        this.index = StringHelper.getInt(thisBtn.Content.ToString());
        // The first and fourth buttons are the edges of the window, so clicking one may slide the
        // labels by one before the page is loaded; the page loaded is the number read from the
        // clicked button before the shift.
        if (thisBtn.Name == "FirstPageButton" || thisBtn.Name == "FourthPageButton")
        {
            changeMinButtonNumFun(this.totalPage);
            this.EntryList.ItemsSource = MyDictionaryLogic.ReadTableData(this.list, 14, this.totalPage, this.index);
        }
        else
        {
            // Middle buttons never slide the window; they only load the page their label shows.
            this.EntryList.ItemsSource = MyDictionaryLogic.ReadTableData(this.list, 14, this.totalPage, StringHelper.getInt(thisBtn.Content.ToString()));
        }
    }
    /// <summary>
    /// 分页点击前后
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void pageFun1(object sender, RoutedEventArgs e)
    {
        //向后
        Button thisBtn = sender as Button;
        // Next moves the check one button to the right and is ignored on the last page; if the
        // fourth button is already checked nothing changes here.
        if (thisBtn.Tag.ToString() == "right" && index < this.totalPage)
        {
            if (this.FirstPageButton.IsChecked.Value)
            {
                this.SecondPageButton.IsChecked = true;
            }
            else if (this.SecondPageButton.IsChecked.Value)
            {
                this.ThirdPageButton.IsChecked = true;
            }
            else if (this.ThirdPageButton.IsChecked.Value)
            {
                this.FourthPageButton.IsChecked = true;
            }
        }
        //向前
        if (thisBtn.Tag.ToString() == "left" && index > 1)
        {
            // Previous moves the check one button to the left and is ignored on page 1; if the
            // first button is checked nothing changes here.
            if (this.SecondPageButton.IsChecked.Value)
            {
                this.FirstPageButton.IsChecked = true;
            }
            else if (this.ThirdPageButton.IsChecked.Value)
            {
                this.SecondPageButton.IsChecked = true;
            }
            else if (this.FourthPageButton.IsChecked.Value)
            {
                this.ThirdPageButton.IsChecked = true;
            }
        }
        if (thisBtn.Tag.ToString() == "last")
        {
            if (totalPage >= 4)
            {
                // When there are at least four pages, the window of buttons slides so that the
                // last button shows the final page. With totalPage 9, the buttons read 6, 7, 8 and
                // 9.
                this.FourthPageButton.Content = this.totalPage;
                this.ThirdPageButton.Content = this.totalPage - 1;
                this.SecondPageButton.Content = this.totalPage - 2;
                this.FirstPageButton.Content = this.totalPage - 3;
                this.FourthPageButton.IsChecked = true;
                // Already checked, the button raises no Checked, so the last page is loaded here.
                this.EntryList.ItemsSource = MyDictionaryLogic.ReadTableData(this.list, 14, this.totalPage, index = this.totalPage);
            }
            else
            {
                // With fewer than four pages the labels already run 1 to totalPage, so checking
                // the button at position totalPage selects the last page.
                if (this.totalPage == 3)
                {
                    this.ThirdPageButton.IsChecked = true;
                }
                if (this.totalPage == 2)
                {
                    this.SecondPageButton.IsChecked = true;
                }
                if (this.totalPage == 1)
                {
                    this.FirstPageButton.IsChecked = true;
                }
            }
        }
        if (thisBtn.Tag.ToString() == "first")
        {
            // First page restores the labels to 1 through 4 whatever window was showing.
            this.FirstPageButton.Content = 1;
            this.SecondPageButton.Content = 2;
            this.ThirdPageButton.Content = 3;
            this.FourthPageButton.Content = 4;
            this.FirstPageButton.IsChecked = true;
            // Already checked, the button raises no Checked, so page 1 is loaded here.
            this.EntryList.ItemsSource = MyDictionaryLogic.ReadTableData(this.list, 14, this.totalPage, index = 1);
        }
    }
    /// <summary>
    /// 改变按钮
    /// </summary>
    private void changeMinButtonNumFun(int num)
    {
        //往后
        if (this.FourthPageButton.IsChecked.Value && IntHelper.getInt(this.FourthPageButton.Content) < num)
        {
            // Forward slide: when the fourth button is checked and its label is below the last
            // page, every label goes up by one and the check moves to the third button, which now
            // shows the same page. With labels 1 to 4 and 9 pages, clicking 4 gives labels 2 to 5
            // with 4 under the third button.
            this.FourthPageButton.Content = IntHelper.getInt(this.FourthPageButton.Content) + 1;
            this.ThirdPageButton.Content = IntHelper.getInt(this.ThirdPageButton.Content) + 1;
            this.SecondPageButton.Content = IntHelper.getInt(this.SecondPageButton.Content) + 1;
            this.FirstPageButton.Content = IntHelper.getInt(this.FirstPageButton.Content) + 1;
            this.ThirdPageButton.IsChecked = true;
        }
        //往前
        if (this.FirstPageButton.IsChecked.Value && IntHelper.getInt(this.FirstPageButton.Content) > 1)
        {
            // Backward slide: when the first button is checked and its label is above 1, every
            // label goes down by one and the check moves to the second button. With labels 3 to 6,
            // clicking 3 gives labels 2 to 5 with 3 under the second button.
            this.FourthPageButton.Content = IntHelper.getInt(this.FourthPageButton.Content) - 1;
            this.ThirdPageButton.Content = IntHelper.getInt(this.ThirdPageButton.Content) - 1;
            this.SecondPageButton.Content = IntHelper.getInt(this.SecondPageButton.Content) - 1;
            this.FirstPageButton.Content = IntHelper.getInt(this.FirstPageButton.Content) - 1;
            this.SecondPageButton.IsChecked = true;
        }
    }
    private void ButtonBack(object sender, RoutedEventArgs e)
    {
        // Leave without opening the dialog unless a signed-in member is using the panel.
        if (!ToolbarWindow.FloatingPanel.EnsureMembership())
        {
            return;
        }
        // ShowDialog blocks until the add-word window closes, with the main window as owner.
        AddWordWindow addWord = new AddWordWindow();
        addWord.Owner = Application.Current.MainWindow;
        addWord.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        addWord.ShowDialog();
    }
    /// <summary>
    /// 快速到页
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void keydownfun(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Enter)
        {
            // Numbers below 1 or above totalPage give error -501 and change nothing.
            if (IntHelper.getInt(StringHelper.getString(this.PageNumberBox.Text)) < 1)
            {
                ToolbarWindow.FloatingPanel.messageTip.ShowError(-501L);
                return;
            }
            if (IntHelper.getInt(StringHelper.getString(this.PageNumberBox.Text)) > totalPage)
            {
                ToolbarWindow.FloatingPanel.messageTip.ShowError(-501L);
                return;
            }
            // The entered text is parsed again in each test below; all branches use the same
            // number.
            if (IntHelper.getInt(StringHelper.getString(this.PageNumberBox.Text)) > 1)
            {
                //换成分页页头
                if (totalPage <= 4)
                {
                    // With four pages or fewer the labels are reset to 1 through 4 and the button
                    // at the entered position is checked.
                    this.FirstPageButton.Content = 1;
                    this.SecondPageButton.Content = 2;
                    this.ThirdPageButton.Content = 3;
                    this.FourthPageButton.Content = 4;
                    int int_index = IntHelper.getInt(StringHelper.getString(this.PageNumberBox.Text));
                    switch (int_index)
                    {
                        case 1:
                            this.FirstPageButton.IsChecked = true;
                            break;
                        case 2:
                            this.SecondPageButton.IsChecked = true;
                            break;
                        case 3:
                            this.ThirdPageButton.IsChecked = true;
                            break;
                        case 4:
                            this.FourthPageButton.IsChecked = true;
                            break;
                    }
                    // Returns without binding EntryList or setting index here, unlike the branches
                    // below.
                    return;
                }
                //开始判断第几页
                if (IntHelper.getInt(StringHelper.getString(this.PageNumberBox.Text)) > 1 && IntHelper.getInt(StringHelper.getString(this.PageNumberBox.Text)) <= totalPage - 2)
                {
                    // With more than four pages and the target at least two pages from the end,
                    // the target goes under the second button. With 9 pages, entering 5 gives
                    // labels 4, 5, 6 and 7.
                    index = IntHelper.getInt(StringHelper.getString(this.PageNumberBox.Text));
                    this.FirstPageButton.Content = (index - 1).ToString();
                    this.SecondPageButton.Content = (index).ToString();
                    this.ThirdPageButton.Content = (index + 1).ToString();
                    this.FourthPageButton.Content = (index + 2).ToString();
                    this.SecondPageButton.IsChecked = true;
                    this.EntryList.ItemsSource = MyDictionaryLogic.ReadTableData(this.list, 14, this.totalPage, index);
                }
                else if (IntHelper.getInt(StringHelper.getString(this.PageNumberBox.Text)) > 1 && IntHelper.getInt(StringHelper.getString(this.PageNumberBox.Text)) == totalPage - 1)
                {
                    // The second-to-last page goes under the third button so the window still ends
                    // at the last page. With 9 pages, entering 8 gives labels 6, 7, 8 and 9.
                    index = IntHelper.getInt(StringHelper.getString(this.PageNumberBox.Text));
                    this.FirstPageButton.Content = (index - 2).ToString();
                    this.SecondPageButton.Content = (index - 1).ToString();
                    this.ThirdPageButton.Content = (index).ToString();
                    this.FourthPageButton.Content = (index + 1).ToString();
                    this.ThirdPageButton.IsChecked = true;
                    this.EntryList.ItemsSource = MyDictionaryLogic.ReadTableData(this.list, 14, this.totalPage, index);
                }
                else if (IntHelper.getInt(StringHelper.getString(this.PageNumberBox.Text)) > 1 && IntHelper.getInt(StringHelper.getString(this.PageNumberBox.Text)) == totalPage)
                {
                    // The last page goes under the fourth button; with 9 pages the labels read 6
                    // to 9.
                    index = IntHelper.getInt(StringHelper.getString(this.PageNumberBox.Text));
                    this.FirstPageButton.Content = (index - 3).ToString();
                    this.SecondPageButton.Content = (index - 2).ToString();
                    this.ThirdPageButton.Content = (index - 1).ToString();
                    this.FourthPageButton.Content = (index).ToString();
                    this.FourthPageButton.IsChecked = true;
                    this.EntryList.ItemsSource = MyDictionaryLogic.ReadTableData(this.list, 14, this.totalPage, index);
                }
            }
            else if (IntHelper.getInt(StringHelper.getString(this.PageNumberBox.Text)) == 1)
            {
                // Page 1 resets the labels to 1 through 4 with the first button checked.
                index = IntHelper.getInt(StringHelper.getString(this.PageNumberBox.Text));
                this.FirstPageButton.Content = (index).ToString();
                this.SecondPageButton.Content = (index + 1).ToString();
                this.ThirdPageButton.Content = (index + 2).ToString();
                this.FourthPageButton.Content = (index + 3).ToString();
                this.FirstPageButton.IsChecked = true;
                this.EntryList.ItemsSource = MyDictionaryLogic.ReadTableData(this.list, 14, this.totalPage, index);
            }
        }
    }
    #endregion
    #region 弹出窗口
    private void mdClick(object sender, MouseButtonEventArgs e)
    {
        // The TextBlock's Tag is read as a 1-based position in the whole list, not within the
        // page, so Tag "15" opens list[14].
        int thisId = StringHelper.getInt((sender as TextBlock).Tag.ToString()) - 1;
        AddWordWindow word = new AddWordWindow(
                list[thisId].Word,
                list[thisId].Phonetic,
                list[thisId].Defining,
                list[thisId].Sentence
                );
        word.Owner = Application.Current.MainWindow;
        word.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        word.ShowDialog();
    }
    private void mdecplClick(object sender, MouseButtonEventArgs e)
    {
        // The delete window gets the row's Tag as text, together with "MyDictionary" as the source
        // name.
        DeleteWordWindow deleteWindow = new DeleteWordWindow((sender as TextBlock).Tag.ToString(), "MyDictionary");
        deleteWindow.Owner = Application.Current.MainWindow;
        deleteWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        deleteWindow.ShowDialog();
    }
    #endregion
    #region 页面鼠标事件
    private void userControl_MouseEnter(object sender, MouseEventArgs e)
    {
        // Entering the page sets the floating panel's isRunningStoryboard flag.
        ToolbarWindow.FloatingPanel.isRunningStoryboard = true;
    }
    private void userControl_MouseMove(object sender, MouseEventArgs e)
    {
        // Any mouse movement over the page clears the flag again, so it stays set only until the
        // pointer moves after entering.
        ToolbarWindow.FloatingPanel.isRunningStoryboard = false;
    }
    #endregion
}
