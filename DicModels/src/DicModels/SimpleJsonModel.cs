/*
 * Holds a list of strings and a success value kept as a string.
 */
using System.Collections.Generic;

namespace DicModels
{
    public class SimpleJsonModel
    {
        public List<string> data { get; set; }

        public string success { get; set; }
    }
}
