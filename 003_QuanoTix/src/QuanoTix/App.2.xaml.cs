using DicBLL;
using DicCommon;
using DicCommon.H;
using DicModels;
using Hardcodet.Wpf.TaskbarNotification;
using Newtonsoft.Json;
using System.Security.Cryptography;
using System.Windows;

namespace QuanoTix
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
    }
}
