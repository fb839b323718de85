/*
 * Holds a response made of an error code, an error message and an optional Data block; that block
 * carries a total and a list of entries, each with chinese, uyghur and pinyin text, an updated_at
 * string and a number.
 */
using System.Collections.Generic;

namespace DicModels
{
    public class CollectDataModel
    {
        public int error_code { get; set; }
        public string error_msg { get; set; }

        /// <summary>
        /// Declared nullable, so callers must check for null before reading total or data_list.
        /// </summary>
        public Data? data { get; set; }


        public class Data
        {
            public int total { get; set; }

            public List<DataList> data_list { get; set; }

            public class DataList
            {
                public string chinese { get; set; }

                public string uyghur { get; set; }

                public string pinyin { get; set; }

                public string updated_at { get; set; }

                public int num { get; set; }

                /// <summary>
                /// DataList has no parameterless constructor, so every entry is built through these
                /// five arguments; updatedAt is stored as updated_at.
                /// </summary>
                public DataList(string chinese, string uyghur, string pinyin, string updatedAt, int num)
                {
                    this.chinese = chinese;
                    this.uyghur = uyghur;
                    this.pinyin = pinyin;
                    updated_at = updatedAt;
                    this.num = num;
                }
            }
        }
    }
}
