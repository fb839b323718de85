/*
 * Keeps a per-user SQLite table of collected words in step with the server. LocalDataSync
 * downloads every page of the server list and replaces the local table with it. NewCollect and
 * DeleteCollect call the server first and change the local row only when the server accepts.
 * CheckWord, GetDateList and SearchByDate read the local table alone. The file comes from
 * GetDataFile, and the Collect table must exist, through CreateDataTable or LocalDataSync, before
 * the readers query it.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using System.IO;

using DicCommon;
using DicModels;

using Newtonsoft.Json;

namespace DicBLL
{
    public class CollectLogic
    {
        // 本地收藏数据库实例
        public static SqLiteHelper? sql;

        /// <summary>
        /// 默认用来存储收藏的数据库
        /// </summary>
        /// <param name="dataFile"></param>
        public static void CreateDataTable(string dataFile)
        {
            // CreateFile makes an empty SQLite file, and IF NOT EXISTS lets the method run again
            // on an existing file; chinese as primary key keeps one row per word.
            if (!File.Exists(dataFile)) SQLiteConnection.CreateFile(dataFile);
            sql = new SqLiteHelper("data source=" + dataFile);
            sql.ExecuteNonQuery("CREATE TABLE IF NOT EXISTS Collect (chinese TEXT PRIMARY KEY,uyghur TEXT,pinyin TEXT,updated_at TEXT)");
            sql.Util_Close();
        }

        public static bool LocalDataSync(string dataFile, ref int statusCode)
        {
            if (!File.Exists(dataFile))
            {
                CreateDataTable(dataFile);
            }
            List<CollectDataModel.Data.DataList>? serverData;   // 云端拉取的数据集
            // The first request asks for page "0" with 50 per page; its data.total decides how
            // many further pages the loop fetches.
            string array = NetRequest.getResult("0", ref statusCode, NetRequest.Option.REQUEST_COLLECT_GETDATA, "50");
            if (statusCode == 200)
            {
                CollectDataModel collectData = JsonConvert.DeserializeObject<CollectDataModel>(array);
                if (collectData.error_code == 0 && collectData.data.total > 0)
                {
                    // Example: total 120 gives totalPage (120+49)/50 = 3, so pages 1, 2 and 3 are
                    // fetched after page 0, and each list is appended to serverData.
                    serverData = collectData.data.data_list;
                    // 向上取整 (x+y-1)/y 总页数
                    int totalPage = (collectData.data.total + 50 - 1) / 50;
                    // 下载剩余页数
                    for (int i = 1; i <= totalPage; i++)
                    {
                        array = NetRequest.getResult(i.ToString(), ref statusCode, NetRequest.Option.REQUEST_COLLECT_GETDATA, "50");
                        if (statusCode == 200)
                        {
                            collectData = JsonConvert.DeserializeObject<CollectDataModel>(array);
                            if (collectData.error_code == 0)
                            {
                                serverData.AddRange(collectData.data.data_list);
                            }
                            else
                            {
                                // A server error on any page ends the sync before the database is
                                // touched.
                                statusCode = collectData.error_code;
                                return false;
                            }
                        }
                        else
                        {
                            // On an HTTP failure the HTTP code is reported as it is.
                            return false;
                        }
                    }

                    // The local table is rewritten only after every page has arrived, so a partial
                    // download never replaces the local data.
                    sql = new SqLiteHelper("data source=" + dataFile);
                    try
                    {
                        // Rows are inserted from the last server item to the first. The first item
                        // therefore gets the highest ROWID and comes first under the ROWID DESC
                        // ordering of GetDateList and SearchByDate.
                        sql.ExecuteNonQuery("BEGIN TRANSACTION");
                        // 清空数据库
                        sql.ExecuteNonQuery("DELETE FROM Collect");
                        // 插入拉取的数据
                        for (int i = serverData.Count - 1; i >= 0; i--)
                        {
                             // updated_at is cut to its first 10 characters, the date part, so it
                             // can be grouped by day. Shorter values throw, and the whole sync is
                             // rolled back.
                             sql.InsertFullTable("Collect", new string[] { serverData[i].chinese, serverData[i].uyghur , serverData[i].pinyin, serverData[i].updated_at.Substring(0, 10) });
                        }
                        sql.ExecuteNonQuery("COMMIT TRANSACTION");
                        return true;
                    }
                    catch (Exception)
                    {
                        // Any exception inside the transaction lands here, and the method returns
                        // false with statusCode still at 200.
                        sql.ExecuteNonQuery("ROLLBACK TRANSACTION");
                        return false;
                    }
                    finally
                    {
                        sql.Util_Close();
                    }
                }
                else if(collectData.error_code == 0 && collectData.data.total == 0)
                {
                    sql = new SqLiteHelper("data source=" + dataFile);
                    sql.ExecuteNonQuery("DELETE FROM Collect"); // 服务器返回的结果集0则将本地数据库清空，不删除会拿本地错误数据
                    sql.Util_Close();
                    return true;
                }
                else
                {
                    // Reached on a nonzero error_code, or a negative total, and that code is
                    // passed back through statusCode.
                    statusCode = collectData.error_code;
                    return false;
                }
            } else return false;
        }

        public static bool NewCollect(string chinese, string uyghur, string pinyin, ref int statusCode, string dataFile)
        {
            // The template gets its values by string insertion. Offsets 48, 36, 24 and 11 sit
            // between the empty quotes of pinyin, uyghur, chinese and source, and inserting from
            // the highest offset down keeps the lower ones valid.
            string array = "{\"source\":\"\",\"chinese\":\"\",\"uyghur\":\"\",\"pinyin\":\"\"}";
            // The shortened Uyghur text is both the one sent and the one stored locally below.
            uyghur = UyghurFieldGenerate(uyghur);
            array = array.Insert(48, pinyin);
            array = array.Insert(36, uyghur);
            array = array.Insert(24, chinese);
            // source is the unionid saved by Login, so the account must have signed in first.
            array = array.Insert(11, RegisterTools.Read("unionid"));
            string result = NetRequest.getResult(array, ref statusCode, NetRequest.Option.REQUEST_COLLECT_NEWWORD, "");
            if (statusCode == 200)
            {
                CollectDataModel collect = JsonConvert.DeserializeObject<CollectDataModel>(result);
                if (collect.error_code == 0)
                {
                    using SQLiteConnection connect = new(@"data source=" + dataFile);
                    connect.Open();
                    using SQLiteCommand cmd = connect.CreateCommand();
                    // REPLACE overwrites any row with the same chinese key. Collecting a word
                    // again keeps one row, dated today in the same yyyy-MM-dd form that
                    // LocalDataSync stores.
                    cmd.CommandText = "REPLACE INTO Collect VALUES (@chinese, @uyghur, @pinyin, @updated_at)";
                    cmd.Parameters.AddWithValue("@chinese", chinese);
                    cmd.Parameters.AddWithValue("@uyghur", uyghur);
                    cmd.Parameters.AddWithValue("@pinyin", pinyin);
                    cmd.Parameters.AddWithValue("@updated_at", DateTime.Now.ToString("yyyy-MM-dd"));
                    using SQLiteDataReader reader = cmd.ExecuteReader();

                    return true;
                } else
                {
                    statusCode = collect.error_code;
                    return false;
                }
            } else
            {
                return false;
            }
        }

        public static bool DeleteCollect(string chinese, ref int statusCode, string dataFile)
        {
            string result = NetRequest.getResult(chinese, ref statusCode, NetRequest.Option.REQUEST_COLLECT_DELETE, "");
            if (statusCode == 200)
            {
                CollectDataModel collect = JsonConvert.DeserializeObject<CollectDataModel>(result);
                // 40046 is handled like success, so the local row is removed too. For other server
                // codes statusCode stays at 200 and only the false result reports the failure.
                if(collect.error_code == 0 || collect.error_code == 40046)
                {
                    sql = new SqLiteHelper("data source=" + dataFile);
                    sql.DeleteRow("Collect", "chinese", chinese, "=");
                    sql.Util_Close();
                    return true;
                } else
                    return false;

            }
            else return false;
        }

        public static bool CheckWord(string chinese, string dataFile)
        {
            sql = new SqLiteHelper("data source=" + dataFile);
            // Single quotes are doubled so the word stays inside the SQL string literal; a null
            // word becomes the empty literal.
            SQLiteDataReader reader = sql.ExecuteQueryTable("SELECT chinese FROM Collect WHERE chinese='" + chinese?.Replace("'", "''") + "'");
            sql.Util_Close();
            if (reader.Read()) return true;
            else return false;
        }

        public static List<string> GetDateList(string dataFile)
        {
            List<string> dates = new List<string>();

            //按 ROWID 排序最新在前，默认数据库都是追加在底部
            string commandText = "SELECT updated_at FROM Collect GROUP BY updated_at ORDER BY ROWID DESC";
            sql = new SqLiteHelper("data source=" + dataFile);
            SQLiteDataReader reader = sql.ExecuteQueryTable(commandText);
            while (reader.Read())
            {
                // The values are the 10-character dates written by LocalDataSync and NewCollect,
                // ready to pass to SearchByDate.
                dates.Add(reader.GetString(reader.GetOrdinal("updated_at")));
            }
            sql.Util_Close();
            return dates;
        }

        /// <summary>
        /// num is a running counter supplied by the caller and advanced once per returned row, so
        /// numbering continues across successive calls.
        /// </summary>
        public static List<CollectDataModel.Data.DataList> SearchByDate(string selectDate, ref int num, string dataFile)
        {
            List<CollectDataModel.Data.DataList> dataLists = new ();

            // updated_at is compared as a string, so selectDate must have the same yyyy-MM-dd
            // form, such as a value from GetDateList.
            string commandText = "select * from Collect WHERE updated_at='" + selectDate?.Replace("'", "''") + "' ORDER BY ROWID DESC";
            sql = new SqLiteHelper("data source=" + dataFile);
            SQLiteDataReader reader = sql.ExecuteQueryTable(commandText);
            while (reader.Read())
            {
                dataLists.Add(new CollectDataModel.Data.DataList(reader.GetString(reader.GetOrdinal("chinese")), reader.GetString(reader.GetOrdinal("uyghur")), reader.GetString(reader.GetOrdinal("pinyin")), reader.GetString(reader.GetOrdinal("updated_at")), num));
                num++;
            }
            sql.Util_Close();
            return dataLists;
        }

        public static string UyghurFieldGenerate(string uyghur)
        {
            // Only text longer than 50 characters is shortened. Text with no comma or semicolon is
            // returned whole, whatever its length.
            if (uyghur.Length > 50)
            {
                // 先寻找维语中的逗号 “，”
                int pos1 = uyghur.IndexOf("،");
                // Example: a long "A، B، C" has two commas, so the cut falls before the second one
                // and "A، B" is returned; with a single comma only the part before it is kept.
                int pos2 = uyghur.IndexOf("،", pos1 + 1);

                // 如果找到了，并且第二个包含逗号的位置大于-1，那么就返回其截取部分
                if (pos2 > -1)
                {
                    uyghur = uyghur.Substring(0, pos2);
                    return uyghur;
                }
                else
                {
                    // 如果第一个逗号是 -1，那么整个字符串就不包含逗号
                    if (pos1 == -1)
                    {
                        // Semicolons are tried only when there is no comma, under the same rule:
                        // with two, the text is kept up to the second; with one, up to the first.
                        pos1 = uyghur.IndexOf("؛");
                        pos2 = uyghur.IndexOf("؛", pos1 + 1);
                        if (pos2 > -1)
                        {
                            uyghur = uyghur.Substring(0, pos2);
                            return uyghur;
                        }
                        else
                        {
                            if (pos1 > -1)
                            {
                                uyghur = uyghur.Substring(0, pos1);
                                return uyghur;
                            }
                            else
                                return uyghur;
                        }
                    }
                    else
                    {
                        uyghur = uyghur.Substring(0, pos1);
                        return uyghur;
                    }
                }
            }
            else
            {
                return uyghur;
            }
        }

        /// <summary>
        /// Each login gets its own database file, named by the hash of userId.
        /// </summary>
        public static string GetDataFile(string userId)
        {
            // The same MD5Crypt hash of the id names the avatar file in AccountManager, so a
            // user's database and avatar share a base name.
            string dataFile = AppDomain.CurrentDomain.BaseDirectory + "Data\\";
            string hashedId = MD5Crypt.MD5Encrypt64(userId);
            dataFile += hashedId + ".db";
            return dataFile;
        }
    }
}
