namespace DicModels
{
    /// <summary>
    /// 用户登录返回信息实体
    /// 2019-04-22
    /// </summary>
    public class UserDataModel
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
            /// Vip状态
            /// </summary>
            public Vip vip { get; set; }

            /// <summary>
            /// 访问令牌，正常登录有效时间30 天，游客登录有效时间30分钟。
            /// </summary>
            public string access_token { get; set; }


            /// <summary>
            /// 访问令牌的有效期
            /// </summary>
            public int expires_in { get; set; }

            /// <summary>
            /// Property names in this model stand as the reply's keys, so renaming one stops it
            /// from being filled. is_free is a plain bool: when the reply omits it, it reads as
            /// false rather than failing. This model and UserInfoDataModel share nested shapes but
            /// differ in types. Here expires_in is an int and Vip.timestamp is a string, so each
            /// must keep the type its own reply sends.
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
                public string timestamp { get; set; }

                /// <summary>
                /// Vip状态，yes：是Vip用户，no：非，vip
                /// </summary>
                public bool vip { get; set; }
            }
        }
    }
}
