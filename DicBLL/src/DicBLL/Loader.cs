/*
 * Supports a self-update. checkVersion asks the native library for version data and compares it
 * with the running version, and DownloadFile streams an HTTP response into a file. GetMD5FromFile
 * gives a lowercase hex MD5 digest of a file. UnZip extracts an archive into a temp folder beneath
 * the target directory and copies its contents over that directory through the recursive
 * updateDir. The methods are static and share no state. GetMD5FromFile and UnZip catch exceptions
 * and report failure as an empty string or false, while DownloadFile and checkVersion let
 * exceptions escape to the caller.
 */
using DicCommon;
using DicModels;
using Newtonsoft.Json;
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Windows;

namespace DicBLL
{
    /// <summary>
    /// 加载封包
    /// </summary>
    public class Loader
    {
        /// <summary>
        /// 检查更新
        /// </summary>
        /// <param name="cmdId"></param>
        /// <param name="verJson"></param>
        /// <returns></returns>
        public static bool checkVersion(ref int cmdId, ref VersionDataModel verJson)
        {
            // Input and append are both empty. The native call writes cmdId, and any status other
            // than 200 returns false without parsing the text.
            string res = NetRequest.getResult("", ref cmdId, NetRequest.Option.REQUEST_CHECK_VERSION, "");
            if (cmdId == 200)
            {
                verJson = JsonConvert.DeserializeObject<VersionDataModel>(res);
                // The result is true when the running version string equals either
                // main_program.version or update_program.version. For example, a running version
                // that matches update_program.version but not main_program.version still returns
                // true. verJson is filled before the comparison, so the parsed data reaches the
                // caller in both the true and false cases.
                if (verJson.main_program.version.Equals(EnvFunc.GetVersionNumber().ToString()))
                {
                    return true;
                }
                else if (verJson.update_program.version.Equals(EnvFunc.GetVersionNumber().ToString()))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="URL"></param>
        /// <param name="filename"></param>
        public static void DownloadFile(string URL, string filename)
        {
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(URL);
            using WebResponse webResponse = httpWebRequest.GetResponse();
            using Stream stream = webResponse.GetResponseStream();
            // The target is created or truncated before the first read, so a failure partway
            // through the download leaves a partial file behind.
            Stream fs = new FileStream(filename, FileMode.Create);
            try
            {
                // Data is copied in 1024-byte chunks until Read returns 0, which marks the end of
                // the response stream; a short chunk writes only the bytes actually read.
                byte[] bArr = new byte[1024];
                int size = stream.Read(bArr, 0, bArr.Length);
                while (size > 0)
                {
                    fs.Write(bArr, 0, size);
                    size = stream.Read(bArr, 0, bArr.Length);
                }
                stream.Close();
                fs.Close();
            }
            finally
            {
                // This disposes the file even when a read or write throws. After a normal run the
                // earlier Close has already released it, so the Dispose does nothing more.
                if (fs != null)
                    fs.Dispose();
            }

        }

        /// <summary>
        /// 获取MD5
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string GetMD5FromFile(string fileName)
        {
            try
            {
                FileStream file = new FileStream(fileName, FileMode.Open);
                MD5 md5 = new MD5CryptoServiceProvider();
                // ComputeHash reads the stream to its end. The 16-byte digest becomes 32 lowercase
                // hex characters, two per byte through the x2 format.
                byte[] retVal = md5.ComputeHash(file);
                file.Close();

                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < retVal.Length; i++)
                {
                    sb.Append(retVal[i].ToString("x2"));
                }
                return sb.ToString();
            }
            catch (Exception)
            {
                // Any failure, such as a missing or locked file, yields an empty string, which can
                // never equal a 32-character digest.
                return "";
            }
        }

        /// <summary>
        /// 解压
        /// </summary>
        /// <param name="zipfile"></param>
        /// <param name="dir"></param>
        /// <returns></returns>
        public static bool UnZip(string zipfile, string dir)
        {
            try
            {
                string tempDir = Path.Combine(dir, "temp");
                // Files left by an update that stopped part-way are cleared, or extraction would
                // throw on them.
                if (Directory.Exists(tempDir))
                {
                    Directory.Delete(tempDir, true);
                }
                Directory.CreateDirectory(tempDir);
                ZipFile.ExtractToDirectory(zipfile, tempDir);
                // If the archive wraps everything in a top-level SeriesApp folder, copying starts
                // inside it. Its contents then land directly in dir rather than in dir\SeriesApp.
                if (Directory.Exists(Path.Combine(tempDir, "SeriesApp")))
                {
                    tempDir = Path.Combine(tempDir, "SeriesApp");
                }
                // Copy failures do not stop the cleanup below. The result of the copy is returned
                // only after the archive and the temp tree are removed.
                bool copied = updateDir(tempDir, dir);
                File.Delete(zipfile);
                // The temp folder is rebuilt from dir because tempDir may now point at the
                // SeriesApp subfolder. A throw from either deletion falls into the catch and
                // returns false, even though the files were already copied.
                Directory.Delete(Path.Combine(dir, "temp"), true);
                return copied;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 解压更新：一个文件复制失败时其余文件照常复制，返回 false
        /// </summary>
        /// <param name="sourceDir"></param>
        /// <param name="targetDir"></param>
        private static bool updateDir(string sourceDir, string targetDir)
        {
            bool copied = true;
            try
            {
                if (!Directory.Exists(targetDir))
                {
                    Directory.CreateDirectory(targetDir);
                }
                string[] files = Directory.GetFiles(sourceDir);
                foreach (var file in files)
                {
                    try
                    {
                        // Existing files are overwritten. A file that cannot be replaced, for
                        // example one held open, only clears the flag and lets the loop continue.
                        string destFileName = targetDir + "\\" + Path.GetFileName(file);
                        File.Copy(file, destFileName, true);
                    }
                    catch (Exception)
                    {
                        copied = false;
                    }
                }
                string[] directories = Directory.GetDirectories(sourceDir);
                foreach (var directory in directories)
                {
                    // The bool &= operator does not short-circuit, so every subdirectory is still
                    // copied after an earlier failure, and any failure deeper in the tree makes
                    // the overall result false.
                    copied &= updateDir(directory, targetDir + "\\" + Path.GetFileName(directory));
                }
                return copied;
            }
            catch (Exception Ex)
            {
                // A failure outside the per-file loop, such as listing a source folder that does
                // not exist, shows the exception text in a message box and returns false for this
                // branch only.
                MessageBox.Show(Ex.ToString());
                return false;
            }
        }
    }
}
