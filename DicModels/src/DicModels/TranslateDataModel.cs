/*
 * Holds a success value stored as a string and a Data block with result, src and dest strings.
 */
namespace DicModels
{
    public class TranslateDataModel
    {
        public Data data { get; set; }

        public string success { get; set; }


        public class Data
        {
            public string result { get; set; }

            public string src { get; set; }

            public string dest { get; set; }
        }
    }
}
