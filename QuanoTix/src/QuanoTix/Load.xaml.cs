using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using DicBLL;
using DicBLL.WindowUtil;
using DicCommon;
using DicModels;

namespace QuanoTix
{
    /// <summary>
    /// 启动：准备数据目录与语言，检查更新，自动登录，然后打开工具栏
    /// </summary>
    public partial class Load : Window
    {
        public Load()
        {
            InitializeComponent();
        }

        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            // Also creates Data, and does nothing when the folders already exist.
            Directory.CreateDirectory(baseDir + "Data\\Avatar");
            // 语言切换只在已存 "zh" 或 "ug" 时生效
            if (RegisterTools.Read("language") == "")
            {
                RegisterTools.Write("language", "zh");
            }
            int cmdId = 0;
            VersionDataModel version = null;
            // Updates only when checkVersion returns false with status 200. Any other status skips
            // the update and start-up goes on.
            if (!await Task.Run(() => Loader.checkVersion(ref cmdId, ref version)) && cmdId == 200)
            {
                await Task.Run(() => Update(version.main_program, baseDir));
            }
            int statusCode = -1;
            // The App login fields are filled through ref before the toolbar opens, so the toolbar
            // starts with the result.
            await Task.Run(() => AccountManager.AutoLogon(ref App.isLoggedIn, ref App.isUpdateChecked, ref App.lastCheckTicks, ref statusCode));
            // The toolbar becomes MainWindow before this window closes.
            Start.Open_window(new ToolbarWindow());
            Close();
        }

        /// <summary>
        /// 下载新版本，MD5 相符才解压到程序目录
        /// </summary>
        private static void Update(VersionDataModel.Information program, string baseDir)
        {
            string zipFile = baseDir + "update.zip";
            try
            {
                Loader.DownloadFile(program.download_url, zipFile);
            }
            catch (WebException)
            {
                return;
            }
            // The string comparison is exact, so the case of program.md5 must match the digest's
            // output. On a mismatch the zip is left unextracted.
            if (Loader.GetMD5FromFile(zipFile) == program.md5)
            {
                Loader.UnZip(zipFile, baseDir);
            }
        }
    }
}
