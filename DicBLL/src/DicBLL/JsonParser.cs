/*
 * Thin wrappers that deserialize JSON text with Newtonsoft.Json into a DictionaryDataModel or a
 * TwoTierDataModel, adding no checks of their own.
 */
using DicModels;

using Newtonsoft.Json;

namespace DicBLL
{
    public class JsonParser
    {
        public static DictionaryDataModel DictionaryDataParser(string? json) {
            return JsonConvert.DeserializeObject<DictionaryDataModel>(json);
        }

        public static TwoTierDataModel TwoTierDataParser(string json)
        {
            return JsonConvert.DeserializeObject<TwoTierDataModel>(json);
        }
    }
}
