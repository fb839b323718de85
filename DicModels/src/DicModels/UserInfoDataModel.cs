using System.Collections.Generic;

namespace DicModels
{
    /// <summary>
    /// 用户登录信息管理实体
    /// 2019-04-24
    /// </summary>
    public class UserInfoDataModel
    {
        /// <summary>
        /// 数据
        /// </summary>
        public Data data { get; set; }


        /// <summary>
        /// 错误代码
        /// </summary>
        public int error_code { get; set; }


        /// <summary>
        /// 错误内容
        /// </summary>
        public string error_msg { get; set; }


        /// <summary>
        /// 数据
        /// </summary>
        public class Data
        {
            /// <summary>
            /// 用户信息
            /// </summary>
            public UserInfo user_info { get; set; }


            /// <summary>
            /// 有效期
            /// </summary>
            public string exprires_in { get; set; }


            /// <summary>
            /// 访问令牌，正常登录有效时间30 天，游客登录有效时间30分钟。
            /// </summary>
            public string access_token { get; set; }


            /// <summary>
            /// Vip状态
            /// </summary>
            public Vip vip { get; set; }


            /// <summary>
            /// test_ttl is held as a string, so any value the reply sends is kept as text and not
            /// checked here. If the key is absent it stays null, so callers must handle null before
            /// reading it. Its name stays exactly as the reply spells it, because renaming it
            /// changes which key it binds to.
            /// </summary>
            public string test_ttl { get; set; }

            /// <summary>
            /// is_free defaults to false when missing. Unlike UserDataModel, this model types the
            /// validity period as the string exprires_in and Vip.timestamp as an int. Keep these
            /// spellings and types in line with this reply alone; copying types across the two
            /// models would break reading the other reply. Product and sub_product lists are null,
            /// not empty, when their keys are absent.
            /// </summary>
            public bool is_free { get; set; }

            /// <summary>
            /// 用户信息
            /// </summary>
            public class UserInfo
            {
                /// <summary>
                /// 用户Id
                /// </summary>
                public string id { get; set; }


                /// <summary>
                /// 电话
                /// </summary>
                public Phone phone { get; set; }


                /// <summary>
                /// 微信
                /// </summary>
                public WeChat wechat { get; set; }


                /// <summary>
                /// 游客设备唯一ID
                /// </summary>
                public Visitor visitor { get; set; }

                /// <summary>
                /// 子产品
                /// </summary>
                public List<string> sub_product { get; set; }

                /// <summary>
                /// 产品
                /// </summary>
                public List<string> product { get; set; }

                /// <summary>
                /// 电话实体
                /// </summary>
                public class Phone
                {
                    /// <summary>
                    /// 手机号
                    /// </summary>
                    public string phone { get; set; }
                }

                /// <summary>
                /// 微信实体
                /// </summary>
                public class WeChat
                {
                    /// <summary>
                    /// 昵称
                    /// </summary>
                    public string nickname { get; set; }

                    /// <summary>
                    /// 头像
                    /// </summary>
                    public string headimgurl { get; set; }

                    /// <summary>
                    /// unionid
                    /// </summary>
                    public string unionid { get; set; }

                    /// <summary>
                    /// openid
                    /// </summary>
                    public string openid { get; set; }
                }

                /// <summary>
                /// 游客设备唯一ID
                /// </summary>
                public class Visitor
                {
                    /// <summary>
                    /// 游客设备唯一ID
                    /// </summary>
                    public string imei { get; set; }
                }
            }

            /// <summary>
            /// Vip
            /// </summary>
            public class Vip
            {
                /// <summary>
                /// 截止到期时间
                /// </summary>
                public int timestamp { get; set; }

                /// <summary>
                /// Vip状态，yes：是Vip用户，no：非，vip
                /// </summary>
                public bool vip { get; set; }
            }
        }
    }
}
