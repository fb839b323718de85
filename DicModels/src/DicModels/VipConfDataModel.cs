using System.Collections.Generic;

namespace DicModels
{
    /// <summary>
    /// Vip购买配置实体
    /// 2019-04-21
    /// </summary>
    public class VipConfDataModel
    {
        /// <summary>
        /// 错误编码
        /// </summary>
        public int error_code { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string error_msg { get; set; }

        /// <summary>
        /// 数据
        /// </summary>
        public Data data { get; set; }


        /// <summary>
        /// 数据
        /// </summary>
        public class Data
        {
            /// <summary>
            /// List数据
            /// </summary>
            public List<List> list { get; set; }


            /// <summary>
            /// List数据
            /// </summary>
            public class List
            {
                /// <summary>
                /// 订单价格
                /// </summary>
                public string price { get; set; }

                /// <summary>
                /// 交易金额
                /// </summary>
                public string total_fee { get; set; }

                /// <summary>
                /// 产品Id
                /// </summary>
                public string product_id { get; set; }

                /// <summary>
                /// 原价
                /// </summary>
                public string original_price { get; set; }

                /// <summary>
                /// 支付方式
                /// </summary>
                public string pay_type { get; set; }

                /// <summary>
                /// 是否单独购买
                /// </summary>
                public string is_alone { get; set; }

                /// <summary>
                /// 产品中文名
                /// </summary>
                public string product_name_zh { get; set; }

                /// <summary>
                /// 产品维文名
                /// </summary>
                public string product_name_ug { get; set; }

                /// <summary>
                /// Vip有效期
                /// </summary>
                public string valid_time { get; set; }

                /// <summary>
                /// 产品推荐描述
                /// </summary>
                public string description { get; set; }

                /// <summary>
                /// 子产品详细信息
                /// </summary>
                public List<SubproductDetail> subproduct_detail { get; set; }

                /// <summary>
                /// 订单子产品列表
                /// </summary>
                public List<string> subproduct { get; set; }


                /// <summary>
                /// 子产品详细
                /// </summary>
                public class SubproductDetail
                {
                    /// <summary>
                    /// Id
                    /// </summary>
                    public int id { get; set; }


                    /// <summary>
                    /// 子产品英文名
                    /// </summary>
                    public string key { get; set; }


                    /// <summary>
                    /// 价格
                    /// </summary>
                    public int price { get; set; }


                    /// <summary>
                    /// 是否单独购买
                    /// </summary>
                    public bool is_alone { get; set; }


                    /// <summary>
                    /// 产品中文名
                    /// </summary>
                    public string name_zh { get; set; }


                    /// <summary>
                    /// 产品维文名
                    /// </summary>
                    public string name_ug { get; set; }


                    /// <summary>
                    /// 产品图标URL
                    /// </summary>
                    public string icon_url { get; set; }

                    /// <summary>
                    /// 是否展示
                    /// </summary>
                    public bool is_show { get; set; }
                }
            }
        }
    }
}
