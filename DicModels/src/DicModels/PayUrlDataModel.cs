/*
 * Holds an error code and message, plus a Data block with code_url, out_trade_no and an
 * is_contract flag.
 */
namespace DicModels
{
    public class PayUrlDataModel
    {
        public int error_code { get; set; }

        public string error_msg { get; set; }

        public Data data { get; set; }



        public class Data
        {
            public string code_url { get; set; }

            public string out_trade_no { get; set; }

            public bool is_contract { get; set; }
        }
    }
}
