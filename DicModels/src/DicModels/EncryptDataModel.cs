/*
 * Holds an integer status and a Data block of three strings: key_index, key_text and text.
 */
namespace DicModels
{
    public class EncryptDataModel
    {
        public int status { get; set; }

        public Data data { get; set; }


        public class Data
        {
            public string key_index { get; set; }

            public string key_text { get; set; }

            public string text { get; set; }
        }
    }
}
