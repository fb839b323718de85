/*
 * Shows a list of collected entries in a ListBox and tags the list with the first ten characters
 * of the first entry's updated_at. A delete button opens a modal delete dialog keyed by that
 * button's Tag. Selecting an item switches the floating panel to its home tab, fills the search
 * box with the item's chinese text and raises a click on qrCodeImage to run the lookup.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using DicModels;

public partial class CollectListControl : UserControl
{
	public CollectListControl()
	{
		this.InitializeComponent();
	}

	public CollectListControl(List<CollectDataModel.Data.DataList> 列)
	{
		this.InitializeComponent();
		// Requires at least one entry, and its updated_at must have ten or more characters.
		this.collectList.Tag = 列[0].updated_at.Substring(0, 10);
		this.collectList.ItemsSource = 列;
	}

	private void 点击_删除对应项(object 发送者, RoutedEventArgs e)
	{
		DeleteWordWindow deleteWindow = new DeleteWordWindow((发送者 as Button).Tag.ToString(), "CollectPage");
		deleteWindow.Owner = Application.Current.MainWindow;
		deleteWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
		deleteWindow.ShowDialog();
	}

	private void 点击_列表项(object 发送者, MouseButtonEventArgs e)
	{
		CollectDataModel.Data.DataList item = (CollectDataModel.Data.DataList)((ListBox)发送者).SelectedItem;
		if (item == null)
		{
			return;
		}
		ToolbarWindow.FloatingPanel.NavHomeRadio.IsChecked = true;
		ToolbarWindow.FloatingPanel.HomePage.searchBox.Text = item.chinese;
		// Raising ClickEvent reuses the home page's own click handler instead of repeating its
		// search logic here.
		ToolbarWindow.FloatingPanel.HomePage.qrCodeImage.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
	}
}
