using DicBLL;
using DicCommon;
using DicModels;
using H.NotifyIcon;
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
