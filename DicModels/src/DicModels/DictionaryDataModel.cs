/*
 * Shapes a nested response: a nullable status and a nullable list of Result items, each tagged by
 * dict_flag and holding one Data record. Data is a wide record of optional strings plus three
 * lists of Yici and one list of Jieshi. This code does not fix which fields are filled, so readers
 * should null-check each one, lists included.
 */
using System.Collections.Generic;

namespace DicModels
{
    public class DictionaryDataModel
    {
        public short? Status { get; set; }

        public List<Result>? data { get; set; }


        public class Result
        {
            public string? dict_flag { get; set; }

            public Data? data { get; set; }


            public class Data
            {
                /// <summary>
                /// dict is the only string in Data not marked nullable; every other field here may
                /// be null.
                /// </summary>
                public string dict { get; set; }

                public string? chinese { get; set; }

                public string? pinyin { get; set; }

                public string? uyghur { get; set; }

                public string? juzi { get; set; }

                public List<Yici>? tongci { get; set; }

                public List<Yici>? jinci { get; set; }

                public List<Yici>? fanci { get; set; }

                public string? content { get; set; }

                public string? example { get; set; }

                public string? jin { get; set; }

                public string? fan { get; set; }

                public string? english { get; set; }

                public string? bihua { get; set; }

                public string? bushou { get; set; }

                public string? jiegou { get; set; }

                public string? bishun { get; set; }

                public List<Jieshi>? explain { get; set; }


                /// <summary>
                /// Six optional strings; this one type is the element type shared by tongci, jinci
                /// and fanci.
                /// </summary>
                public class Yici
                {
                    public string? hanyu { get; set; }

                    public string? pinyin { get; set; }

                    public string? weiyu { get; set; }

                    public string? hanjuzi { get; set; }

                    public string? pinjuzi { get; set; }

                    public string? weijuzi { get; set; }
                }


                /// <summary>
                /// Pairs an optional pinyin string with optional content and is the element type of
                /// explain.
                /// </summary>
                public class Jieshi
                {
                    public string? pinyin { get; set; }

                    public string? content { get; set; }
                }
            }
        }
    }
}
