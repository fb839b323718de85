/*
 * Keeps the signed-in account in step between the server reply and the values stored through
 * RegisterTools. Login copies a UserInfoDataModel into eight stored keys and sets the caller's
 * flags. AutoLogon reads the stored token back through GetUserInfo, which asks the server for the
 * account, and then either signs in again or blanks the keys. LogOut resets the flags and blanks
 * six keys. The stored id also names the cached avatar file, which GetAvatarStream downloads and
 * SaveAvatar writes under Data\Avatar.
 */
using System;

using System.IO;
using System.Net;

using Newtonsoft.Json;

using Microsoft.Win32;

using DicCommon;
using DicModels;

namespace DicBLL
{
    public class AccountManager
    {
        public static void Login(UserInfoDataModel userInfo, ref bool loginState, ref bool vipState, ref long vipEndStamp)
        {
            // The token and the account fields are stored so that AutoLogon can sign in on the
            // next start without asking for credentials.
            RegisterTools.Write("id", userInfo.data.user_info.id.ToString());
            RegisterTools.Write("Token", userInfo.data.access_token);
            RegisterTools.Write("NickName", userInfo.data.user_info.wechat.nickname);
            RegisterTools.Write("Avatar", userInfo.data.user_info.wechat.headimgurl);
            RegisterTools.Write("Phone", userInfo.data.user_info.phone.phone);
            RegisterTools.Write("VipTimestamp", userInfo.data.vip.timestamp.ToString());
            RegisterTools.Write("unionid", userInfo.data.user_info.wechat.unionid); // NewCollect->source
            RegisterTools.Write("openid", userInfo.data.user_info.wechat.openid); // NewCollect->source

            loginState = true;
            // vipState and vipEndStamp change only when the reply has vip set and a positive
            // timestamp; otherwise they keep whatever the caller passed, so a reply with vip true
            // and timestamp 0 leaves vipState as it was.
            if (userInfo.data.vip.vip  && userInfo.data.vip.timestamp > 0)
            {
                vipState = true;
                vipEndStamp = userInfo.data.vip.timestamp;
            }
        }

        /// <summary>
        /// Signs in only when GetUserInfo returns an account with status 0. When it fails or finds
        /// no token, every stored account key is cleared, so the next start does not retry a stale
        /// token; with no token statusCode stays as the caller passed it.
        /// </summary>
        public static void AutoLogon(ref bool loginState, ref bool vipState, ref long vipEndStamp, ref int statusCode)
        {
            var userInfo = AccountManager.GetUserInfo(ref statusCode);
            if (userInfo != null && statusCode == 0)
            {
                AccountManager.Login(userInfo, ref loginState, ref vipState, ref vipEndStamp);
            }
            else
            {
                RegisterTools.Write("id", "");
                RegisterTools.Write("Token", "");
                RegisterTools.Write("NickName", "");
                RegisterTools.Write("Avatar", "");
                RegisterTools.Write("Phone", "");
                RegisterTools.Write("VipTimestamp", "");
                RegisterTools.Write("unionid", "");
                RegisterTools.Write("openid", "");
            }
        }

        public static UserInfoDataModel GetUserInfo(ref int statusCode)
        {
            string token = RegisterTools.Read("Token");
            if (string.IsNullOrEmpty(token)) return null;

            // The stored token is sent as the request argument, and statusCode comes back holding
            // the request status.
            string userArray = NetRequest.getResult(token, ref statusCode, NetRequest.Option.REQUEST_CHECKVIP, "");
            if (statusCode == 200)
            {
                UserInfoDataModel user = JsonConvert.DeserializeObject<UserInfoDataModel>(userArray);
                // After a 200 the server's error_code replaces the request status, so callers such
                // as AutoLogon treat 0 as a confirmed account.
                statusCode = user.error_code;
                return user;
            } else return null;
        }

        public static void LogOut(ref bool loginState, ref bool vipState)
        {
            loginState = false;
            vipState = false;
            // unionid and openid are not blanked here, unlike in AutoLogon's failure path, and
            // NewCollect reads unionid.
            RegisterTools.Write("id", "");
            RegisterTools.Write("Token", "");
            RegisterTools.Write("NickName", "");
            RegisterTools.Write("Avatar", "");
            RegisterTools.Write("Phone", "");
            RegisterTools.Write("VipTimestamp", "");
        }

        /// <summary>
        /// 下载微信头像
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static byte[] GetAvatarStream(string url)
        {
            using WebClient wc = new WebClient();                           //实例化WebClient
            // This sets the protocol for the whole process, so later requests made through
            // ServicePointManager also use TLS 1.2.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            return wc.DownloadData(url);                                     //获取远程文件流
        }

        public static string AvatarFile()
        {
            // The stored id is hashed with MD5Crypt.MD5Encrypt64, so each account id maps to one
            // avatar file.
            string hashedId = MD5Crypt.MD5Encrypt64(RegisterTools.Read("id"));
            return AppDomain.CurrentDomain.BaseDirectory + "Data\\Avatar\\" + hashedId + ".png";
        }

        public static void SaveAvatar(byte[] avatarStream)
        {
            // An existing file for this id is kept and not overwritten. File.WriteAllBytes does
            // not create Data\Avatar, so that folder must already exist.
            if (!File.Exists(AvatarFile()))
            {
                File.WriteAllBytes(AvatarFile(), avatarStream);
            }
        }

        /// <summary>
        /// 将 Stream 转成 byte[] 
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static byte[] FileContent(string filePath)
        {
            // 读取文件为流
            FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            // The stream is opened before the try block, so a missing or locked file throws to the
            // caller; only errors while reading return null.
            try
            {
                // 将文件流写入字节流
                byte[] byteArray = new byte[fileStream.Length];
                fileStream.Read(byteArray, 0, (int)fileStream.Length);
                return byteArray;
            }
            catch(Exception)
            {
                return null;
            }
            finally
            {
                // 自动关闭Filestream释放资源
                if (fileStream != null) fileStream.Close();
            }
        }
    }
}
