/*
 * Holds version data for two programs, the main program and the update program, each as one
 * Information record with a checksum, version, minimum version, download address and description
 * lines.
 */
using System.Collections.Generic;

namespace DicModels
{
    /// <summary>
    /// app的version管理实体
    /// 2019-04-22
    /// </summary>
    public class VersionDataModel
    {
        /// <summary>
        /// 主程序内容
        /// </summary>
        public Information main_program { get; set; }

        /// <summary>
        /// 更新程序内容
        /// </summary>
        public Information update_program { get; set; }
        /// <summary>
        /// 信息
        /// </summary>
        public class Information
        {
            public string md5 { get; set; }
            public string version { get; set; }
            public string min_version { get; set; }
            public string download_url { get; set; }
            /// <summary>
            /// Each string in the list is one separate description line.
            /// </summary>
            public List<string> ug_description { get; set; }
            public List<string> zh_description { get; set; }
        }
    }
}
