using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using DicModels;

public partial class CollectListControl : UserControl, IComponentConnector, IStyleConnector
{
	public CollectListControl()
	{
		this.InitializeComponent();
	}

	public CollectListControl(List<CollectDataModel.Data.DataList> 列)
	{
		this.InitializeComponent();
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
		ToolbarWindow.FloatingPanel.NavHomeRadio.IsChecked = new bool?(true);
		ToolbarWindow.FloatingPanel.HomePage.searchBox.Text = item.chinese;
		ObjectPairRelay.RelayPair(ToolbarWindow.FloatingPanel.HomePage.qrCodeImage, QrCodeFactory.Create(ObjectNoArgRelayC.InvokeNoArgResult()));
	}

	[DebuggerNonUserCode]
	[GeneratedCode("PresentationBuildTasks", "6.0.0.0")]
	public void InitializeComponent()
	{
		if (this._contentLoaded)
		{
			return;
		}
		this._contentLoaded = true;
		Uri resourceLocator = new Uri("/QuanoTix;V1.2.0.0;component/pages/usercontrols/collectlistbox.xaml", UriKind.Relative);
		Application.LoadComponent(this, resourceLocator);
	}

	internal ListBox collectList;

	private bool _contentLoaded;
}
