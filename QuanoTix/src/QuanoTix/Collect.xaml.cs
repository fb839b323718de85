/*
 * Shows the signed-in user's collected items grouped by date. LoadData finds the user's data file
 * from the registry id, makes sure its table exists, and builds one CollectListControl per stored
 * date, each filled by a search on that date. A counter shared across those searches gives the
 * total shown in CountText. Hovering the dock panel toggles a flag on the toolbar's floating
 * panel.
 */
using DicCommon;
using DicModels;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using DicBLL;
using Newtonsoft.Json;

namespace QuanoTix
{
    /// <summary>
    /// Collect.xaml 的交互逻辑
    /// </summary>
    public partial class CollectPage : Page
    {
        List<DicModels.CollectDataModel.Data.DataList> dataLists = new List<DicModels.CollectDataModel.Data.DataList>();
        int page, totalPage;
        string dataFile;
        public CollectPage()
        {
            InitializeComponent();
            if (App.isLoggedIn)
            {
                // LoadData computes it again and makes the table too, so a later sign-in gets its table.
                dataFile = CollectLogic.GetDataFile(RegisterTools.Read("id"));
                CollectLogic.CreateDataTable(dataFile);
            }

            LoadData();

        }

        public void LoadData()
        {
            dataFile = CollectLogic.GetDataFile(RegisterTools.Read("id"));

            if (!App.isLoggedIn)
            {

                EmptyPanel.Visibility = Visibility.Collapsed;
                LoginPanel.Visibility = Visibility.Visible;

            }
            else
            {
                CollectLogic.CreateDataTable(dataFile);
                List<string> dates = CollectLogic.GetDateList(dataFile);
                // With no dates the panels match the signed-out state: EmptyPanel is collapsed and
                // LoginPanel is visible.
                if (dates.Count == 0)
                {
                    EmptyPanel.Visibility = Visibility.Collapsed;
                    LoginPanel.Visibility = Visibility.Visible;
                    return;
                }
                // Clearing first keeps repeated LoadData calls from stacking duplicate groups.
                // Both earlier exits skip this, so any groups already built stay in ItemsPanel.
                ItemsPanel.Children.Clear();
                EmptyPanel.Visibility = Visibility.Visible;
                LoginPanel.Visibility = Visibility.Collapsed;
                // count starts at 1 and goes by ref into every SearchByDate call, so it carries
                // across all dates; if the calls leave it at 6, CountText shows 5.
                int count = 1;
                for (int i = 0; i < dates.Count; i++)
                {
                    CollectListControl collectTeam = new CollectListControl();
                    // Each group's list keeps its date string in Tag.
                    collectTeam.collectList.Tag = dates[i];
                    collectTeam.collectList.ItemsSource = CollectLogic.SearchByDate(dates[i], ref count, dataFile);
                    ItemsPanel.Children.Add(collectTeam);
                }
                CountText.Text = (count - 1).ToString();
            }


        }

        private void DockPanel_MouseEnter(object sender, MouseEventArgs e)
        {
            // Entering sets ShowCollect on the shared floating panel, and MouseLeave clears it
            // again.
            ToolbarWindow.FloatingPanel.ShowCollect = true;
        }

        private void DockPanel_MouseLeave(object sender, MouseEventArgs e)
        {
            ToolbarWindow.FloatingPanel.ShowCollect = false;
        }

        public delegate void RefreshCallback();
    }
}
