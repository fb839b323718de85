namespace DicCommon
{
    /// <summary>
    /// 数字或 0
    /// </summary>
    public static class IntHelper
    {
        public static int getInt(object value)
        {
            // null, non-numeric text and numbers outside int range all give 0, e.g. "12" gives 12
            // and "1.5" gives 0.
            return int.TryParse(value?.ToString(), out int result) ? result : 0;
        }
    }

    public static class StringHelper
    {
        public static int getInt(string value)
        {
            return IntHelper.getInt(value);
        }

        /// <summary>
        /// 文本或 ""
        /// </summary>
        public static string getString(string value)
        {
            return value ?? "";
        }
    }

    public static class CommonConvert
    {
        public static string getString(object value)
        {
            // Both a null object and a ToString that returns null give "".
            return value?.ToString() ?? "";
        }
    }
}
