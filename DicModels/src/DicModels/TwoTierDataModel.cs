/*
 * Wrapper in which everything is optional: a success string and a Data block holding one result
 * string, so readers must null-check both levels.
 */
namespace DicModels
{
    public class TwoTierDataModel
    {
        /// <summary>
        /// 结果集。
        /// </summary>
        public Data? data { get; set; }

        public string? success { get; set; }


        /// <summary>
        /// 结果集。
        /// </summary>
        public class Data
        {
            public string? result { get; set; }
        }
    }
}
