/*
 * Plain record of a number and four strings. It is built either all at once through the
 * five-argument constructor, or empty and then filled through the setters.
 */
namespace DicModels
{
    public class MyDictionaryDataModel
    {
        public MyDictionaryDataModel(int num, string word, string phonetic, string defining, string sentence)
        {
            Num = num;
            Word = word;
            Phonetic = phonetic;
            Defining = defining;
            Sentence = sentence;
        }
        /// <summary>
        /// Leaves every property at its default, so Num is 0 and the strings are null.
        /// </summary>
        public MyDictionaryDataModel()
        {

        }

        public int Num { get; set; }

        public string Word { get; set; }

        public string Phonetic { get; set; }

        public string Defining { get; set; }

        public string Sentence { get; set; }
    }
}
