/*
 * Data holder with an integer status and one nested Count object carrying the ug_text and zh_text
 * strings.
 */
namespace DicModels
{
    public class CalendarPhrasesDataModel
    {
        public int status;

        public Count count;



        public class Count
        {
            public string ug_text;

            public string zh_text;
        }
    }
}
