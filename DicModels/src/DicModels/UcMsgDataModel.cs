/*
 * Holds an error code and message, plus a Data block with a code string and an integer result
 * whose values are documented on that field.
 */
namespace DicModels
{
    public class UcMsgDataModel
    {
        public int error_code { get; set; }

        public string error_msg { get; set; }

        public Data data { get; set; }


        public class Data
        {
            public string code { get; set; }

            /// <summary>
            /// 订单状态：0 等待支付，1 已支付，2 已过期
            /// </summary>
            public int result { get; set; }
        }
    }
}
