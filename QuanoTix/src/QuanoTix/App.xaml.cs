/*
 * Starts the app as a single instance: a named mutex is claimed on startup, and a second launch
 * shuts down before doing anything else. The first instance looks up the taskbar icon resource,
 * applies the language saved in the registry, and loads the icon dictionary before calling base
 * startup. Static fields hold state shared with pages, such as the sign-in flag that CollectPage
 * checks.
 */
using DicBLL;
using DicCommon;
using DicModels;
using H.NotifyIcon;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Windows;
using System.Windows.Controls;


namespace QuanoTix
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        static TaskbarIcon taskIcon;
        static internal bool isLoggedIn = false;
        static internal bool isUpdateChecked = false;
        static internal long lastCheckTicks = 0;
        static internal ResourceDictionary iconDictionary = new ResourceDictionary();
        Mutex _mutex;

        public App()
        {
        }

        /// <summary>
        /// 只启动一个
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            
            bool createNew;
            // The out value tells whether this process created the mutex, and the field keeps the
            // mutex referenced while the App lives.
            _mutex = new Mutex(true, "QuanoTix",
                out createNew);
            if (!createNew)
            {
                App.Current.Shutdown();//强制关闭
                return;
            }
            taskIcon = (TaskbarIcon)this.FindResource("Taskbar");
            setLanguage(RegisterTools.Read("language"));
            iconDictionary.Source = new Uri("/Resource/IconDictionary.xaml", UriKind.Relative);
            base.OnStartup(e);
        }

        void setLanguage(string language)
        {
            // Only the first merged dictionary is swapped, and a value other than zh or ug leaves
            // it unchanged.
            var resourceDictionary = Application.Current.Resources.MergedDictionaries.FirstOrDefault();
            if (language.Equals("zh"))
            {
                resourceDictionary.Source = new Uri("Language\\ZhLang.xaml", UriKind.Relative);
            }
            else if (language.Equals("ug"))
            {
                resourceDictionary.Source = new Uri("Language\\UgLang.xaml", UriKind.Relative);
            }
        }
    }
}
