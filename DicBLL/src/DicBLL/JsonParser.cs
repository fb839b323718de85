using DicModels;

using Newtonsoft.Json;

namespace DicBLL
{
    /// <summary>
    /// Thin wrappers around Json.NET. Malformed input throws, and a null json argument is not
    /// handled here.
    /// </summary>
    public class JsonParser
    {
        public static DictionaryDataModel DictionaryDataParser(string? json) {
            DictionaryDataModel data = JsonConvert.DeserializeObject<DictionaryDataModel>(json); 
            return data;
        }

        public static TwoTierDataModel TwoTierDataParser(string json)
        {
            TwoTierDataModel tier = JsonConvert.DeserializeObject<TwoTierDataModel>(json);

            return tier;
        }
    }
}
