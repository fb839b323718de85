/*
 * Handles membership purchase on the client. getVipConfInfo, PayUrl, GetUserInfo and PayQuery each
 * send one request through NetRequest.getResult, check cmdId for 200 and deserialize the returned
 * JSON text. getPayQRcode turns a payment link into a WPF image through the static bitMatrix
 * field: it encodes the link into that field with ZXing, QrcodeBitmap paints a System.Drawing
 * bitmap from the field, and BitmapToBitmapImage re-encodes that bitmap as BMP into a BitmapImage.
 * GetDateTime turns a count of seconds since 1970 into a local DateTime.
 */
using DicCommon;
using DicModels;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net.NetworkInformation;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Media.Imaging;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

namespace DicBLL
{
    /// <summary>
    /// 开通VIP
    /// </summary>
    public class OpenVipLogic
    {
        /// <summary>
        /// getPayQRcode writes this field and QrcodeBitmap reads it cell by cell, so the encode
        /// step must come before the painting.
        /// </summary>
        private static BitMatrix bitMatrix;

        /// <summary>
        /// 获取支付二维码
        /// </summary>
        /// <param name="qrcodeUrl"></param>
        /// <returns></returns>
        public static BitmapImage getPayQRcode(string qrcodeUrl)
        {
            QRCodeWriter qrWriter = new QRCodeWriter();
            // The 160 by 160 request sets the size of the matrix, and the bitmap gets exactly the
            // matrix Width and Height, one pixel per cell.
            bitMatrix = qrWriter.encode(qrcodeUrl, BarcodeFormat.QR_CODE, 160, 160);
            return QrcodeBitmap(bitMatrix);
        }

        /// <summary>
        /// 获取支付链接
        /// </summary>
        /// <param name="input"></param>
        /// <param name="cmdId"></param>
        /// <returns></returns>
        public static PayUrlDataModel PayUrl(string input, ref int cmdId)
        {
            string res = NetRequest.getResult(input, ref cmdId, NetRequest.Option.REQUEST_GETPAYURL);
            // Null is returned both for a status other than 200 and for a nonzero error_code;
            // cmdId tells the two cases apart.
            if (cmdId == 200)
            {
                PayUrlDataModel payUrlDataModel = JsonConvert.DeserializeObject<PayUrlDataModel>(res);
                if (payUrlDataModel.error_code == 0)
                {
                    return payUrlDataModel;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 二维码转Bitmap
        /// </summary>
        /// <param name="Matrix"></param>
        /// <returns></returns>
        private static BitmapImage QrcodeBitmap(BitMatrix Matrix)
        {
            try
            {
                int w = Matrix.Width;
                int h = Matrix.Height;
                using System.Drawing.Bitmap qrcodeBitMap = new System.Drawing.Bitmap(w, h);
                for (int y = 0; y < h; y++)
                {
                    for (int x = 0; x < w; x++)
                    {
                        // A set cell is painted black and a clear cell white, giving a
                        // black-on-white code.
                        if (bitMatrix[y, x])
                        {
                            qrcodeBitMap.SetPixel(y, x, System.Drawing.Color.Black);
                        }
                        else
                        {
                            qrcodeBitMap.SetPixel(y, x, System.Drawing.Color.White);
                        }
                    }
                }
                return BitmapToBitmapImage(qrcodeBitMap);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Bitmap转BitmapImage 
        /// </summary>
        /// <param name="bitmap"></param>
        /// <returns></returns>
        private static BitmapImage BitmapToBitmapImage(System.Drawing.Bitmap bitmap)
        {
            BitmapImage bitmapImage = new BitmapImage();
            using (MemoryStream ms = new MemoryStream())
            {
                // Saving leaves the stream positioned at its end; the Seek below rewinds it so
                // decoding starts at the BMP header.
                bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = ms;
                ms.Seek(0, SeekOrigin.Begin);
                // OnLoad makes EndInit decode the whole image at once, so the BitmapImage stays
                // usable after the using block disposes the stream.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();
            }
            return bitmapImage;
        }

        /// <summary>
        /// 得到会员配置
        /// </summary>
        /// <param name="cmdId"></param>
        /// <returns></returns>
        public static VipConfDataModel getVipConfInfo(ref int cmdId)
        {
            string res = NetRequest.getResult("", ref cmdId, NetRequest.Option.REQUEST_GETVIPCONF);
            if (cmdId == 200)
            {
                VipConfDataModel vipInfoResult = JsonConvert.DeserializeObject<VipConfDataModel>(res);
                // Only error_code 0 is accepted; any other code returns null, as does a status
                // other than 200.
                if (vipInfoResult.error_code == 0)
                {
                    return vipInfoResult;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 得到用户信息
        /// </summary>
        /// <param name="cmdId"></param>
        /// <returns></returns>
        public static UserInfoDataModel GetUserInfo(ref int cmdId)
        {
            // The value of EnvFunc.GetMachine() with no key is sent as the input of the VIP check.
            string res = NetRequest.getResult(EnvFunc.GetMachine(), ref cmdId, NetRequest.Option.REQUEST_CHECKVIP);
            if (cmdId == 200)
            {
                UserInfoDataModel userInfoDataModel = JsonConvert.DeserializeObject<UserInfoDataModel>(res);
                if (userInfoDataModel.error_code == 0)
                {
                    return userInfoDataModel;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 订单查询
        /// </summary>
        /// <param name="input"></param>
        /// <param name="cmdId"></param>
        /// <returns></returns>
        public static UcMsgDataModel PayQuery(string input,ref int cmdId)
        {
            string res = NetRequest.getResult(input, ref cmdId, NetRequest.Option.REQUEST_ORDERQUERY);
            if (cmdId == 200)
            {
                // The parsed result is returned without checking error_code, so the caller has to
                // inspect it.
                UcMsgDataModel ucMsgDataModel = JsonConvert.DeserializeObject<UcMsgDataModel>(res);
                return ucMsgDataModel;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 获取时间戳
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public static DateTime GetDateTime(long time)
        {
            // The epoch midnight is shifted into the current local time zone first, so the
            // returned time is local rather than UTC.
            DateTime GetStartTime= TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            // Seconds become ticks of 100 nanoseconds. For example, 86400 seconds give
            // 864,000,000,000 ticks, exactly one day, so the result is one day after the local
            // epoch.
            long lTime = time * 10000000;
            TimeSpan toNow = new TimeSpan(lTime);
            DateTime sTime = GetStartTime.Add(toNow);
            return sTime;
        }
    }
}
