/*
 * Stores a personal word list in a SQLite file that has one MyDictionary table of four text
 * columns (Word, Phonetic, Defining, Sentence), and splits lists of those rows into pages for
 * display. Each database method builds a new SqLiteHelper for the given file and keeps it in the
 * shared static sql field. It then performs one operation and closes the connection, so no
 * connection stays open between calls. ReadTableData expects the totalPage that GetTotalPage
 * computed for the same list and page size, usually a list read by GetAllData. GetDataFile maps an
 * id to the database path under the program's Data folder.
 */
using DicCommon;
using DicModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;

namespace DicBLL
{
    /// <summary>
    /// 我的词典逻辑
    /// </summary>
    public class MyDictionaryLogic
    {
        /// <summary>
        /// SQL操作对象
        /// </summary>
        public static SqLiteHelper sql = null;

        /// <summary>
        /// 创建数据表
        /// </summary>
        /// <param name="DBFile"></param>
        public static void CreateDataTable(string DBFile)
        {
            //连接数据库
            if (!File.Exists(DBFile))
            {
                // An empty database file is created only when none exists, so an existing word
                // list keeps its rows.
                SQLiteConnection.CreateFile(DBFile);
            }
            sql = new SqLiteHelper("data source=" + DBFile);
            sql.CreateTable("MyDictionary",//表名
                new string[] { "Word", "Phonetic", "Defining", "Sentence" },//列变量名
                new string[] { "TEXT", "TEXT", "TEXT", "TEXT" });//列类型
            sql.CloseConnection();
        }

        /// <summary>
        /// 查询全部数据
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static List<MyDictionaryDataModel> GetAllData(string fileName)
        {
            List<MyDictionaryDataModel> myDictionaryDataModels = new List<MyDictionaryDataModel>();
            sql = new SqLiteHelper("data source=" + fileName);
            SQLiteDataReader sqLiteDataReader = sql.QueryAll("MyDictionary");
            // Ids are positions in read order starting at 1, not values stored in the table. They
            // shift when rows are deleted.
            int i = 1;
            while (sqLiteDataReader.Read())
            {
                // GetString needs a non-null text value in each of the four columns of every row.
                myDictionaryDataModels.Add(new MyDictionaryDataModel(i, sqLiteDataReader.GetString(sqLiteDataReader.GetOrdinal("Word")), sqLiteDataReader.GetString(sqLiteDataReader.GetOrdinal("Phonetic")), sqLiteDataReader.GetString(sqLiteDataReader.GetOrdinal("Defining")), sqLiteDataReader.GetString(sqLiteDataReader.GetOrdinal("Sentence"))));
                i++;
            }
            sql.CloseConnection();
            return myDictionaryDataModels;
        }

        /// <summary>
        /// 查询一条
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static MyDictionaryDataModel QueryOne(string fileName, string name)
        {
            sql = new SqLiteHelper("data source=" + fileName);
            // Single quotes are doubled before the value is wrapped in quotes, so O'Neil becomes
            // 'O''Neil' and stays one SQL string literal. A null name yields the literal ''.
            SQLiteDataReader sqLiteDataReader = sql.ReadFullTable("MyDictionary", new string[] { "Word", "Phonetic", "Defining", "Sentence" }, "Word", "=", "'" + name?.Replace("'", "''") + "'");
            MyDictionaryDataModel myDictionaryDataModels;
            // Only the first matching row is read, and no match returns null. The id is 0 because
            // a single lookup has no list position.
            if (sqLiteDataReader.Read())
            {
                myDictionaryDataModels = new MyDictionaryDataModel(0, sqLiteDataReader.GetString(sqLiteDataReader.GetOrdinal("Word")), sqLiteDataReader.GetString(sqLiteDataReader.GetOrdinal("Phonetic")), sqLiteDataReader.GetString(sqLiteDataReader.GetOrdinal("Defining")), sqLiteDataReader.GetString(sqLiteDataReader.GetOrdinal("Sentence")));
            }
            else
            {
                myDictionaryDataModels = null;
            }
            sql.CloseConnection();
            return myDictionaryDataModels;
        }

        /// <summary>
        /// 删除一行
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="name"></param>
        public static void DeleteRow(string fileName, string name)
        {
            sql = new SqLiteHelper("data source=" + fileName);
            sql.DeleteRow("MyDictionary", "Word", name, "=");
            sql.CloseConnection();
        }

        /// <summary>
        /// 更新一行
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="word"></param>
        /// <param name="phonetic"></param>
        /// <param name="defining"></param>
        /// <param name="sentence"></param>
        public static void UpdateRow(string fileName, string word, string phonetic, string defining, string sentence)
        {
            sql = new SqLiteHelper("data source=" + fileName);
            // word is passed both as the new Word value and as the key compared against the Word
            // column, so this call changes the other three columns of the matching row.
            sql.UpdateFullRow("MyDictionary", new string[] { "Word", "Phonetic", "Defining", "Sentence" }, new string[] { word, phonetic, defining, sentence }, "Word", word, "=");
            sql.CloseConnection();
        }

        /// <summary>
        /// 插入一行
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="word"></param>
        /// <param name="phonetic"></param>
        /// <param name="defining"></param>
        /// <param name="sentence"></param>
        public static void InsertRow(string fileName, string word, string phonetic, string defining, string sentence)
        {
            sql = new SqLiteHelper("data source=" + fileName);
            // Values are given in the column order Word, Phonetic, Defining, Sentence, which
            // matches the table built in CreateDataTable.
            sql.InsertFullTable("MyDictionary", new string[] { word, phonetic, defining, sentence });
            sql.CloseConnection();
        }

        /// <summary>
        /// 得到总页数
        /// </summary>
        /// <param name="myDictionaryDataModels"></param>
        /// <param name="pagingQuantity"></param>
        /// <returns></returns>
        public static int GetTotalPage(List<MyDictionaryDataModel> myDictionaryDataModels, int pagingQuantity)
        {
            // An empty list has 0 pages. pagingQuantity must be positive, because a zero page size
            // with a non-empty list reaches the modulo below and throws DivideByZeroException.
            if (myDictionaryDataModels.Count <= 0)
            {
                return 0;
            }
            else if (myDictionaryDataModels.Count <= pagingQuantity)
            {
                return 1;
            }
            else
            {
                // This is ceiling division. With 25 rows at 10 per page, 25 / 10 = 2, plus 1 for
                // the remainder 5, gives 3 pages; 20 rows give exactly 2.
                if (myDictionaryDataModels.Count % pagingQuantity != 0)
                {
                    return myDictionaryDataModels.Count / pagingQuantity + 1;
                }
                else
                {
                    return myDictionaryDataModels.Count / pagingQuantity;
                }
            }
        }

        /// <summary>
        /// 读取表数据分数组
        /// </summary>
        /// <param name="myDictionaryDataModels"></param>
        /// <param name="pagingQuantity"></param>
        /// <param name="totalPage"></param>
        /// <param name="currPage"></param>
        /// <returns></returns>
        public static List<MyDictionaryDataModel> ReadTableData(List<MyDictionaryDataModel> myDictionaryDataModels, int pagingQuantity, int totalPage, int currPage)
        {
            // No pages yields null. A single page returns the caller's own list rather than a
            // copy.
            if (totalPage == 0)
            {
                return null;
            }
            else if (totalPage == 1)
            {
                return myDictionaryDataModels;
            }
            else
            {
                // The last page takes whatever remains. For 25 rows at 10 per page, page 3 starts
                // at 10 * (3 - 1) = 20 and takes 25 - 20 = 5. currPage is 1-based and must lie
                // between 1 and totalPage, or GetRange throws.
                if (currPage == totalPage)
                {
                    return myDictionaryDataModels.GetRange(pagingQuantity * (currPage - 1), myDictionaryDataModels.Count - (pagingQuantity * (currPage - 1)));
                }
                else
                {
                    // Pages before the last are full, so page 2 of that list is GetRange(10, 10).
                    return myDictionaryDataModels.GetRange(pagingQuantity * (currPage - 1), pagingQuantity);
                }
            }
        }

        /// <summary>
        /// 获取词典文件路径
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static string GetDataFile(string id)
        {
            string DBFile = AppDomain.CurrentDomain.BaseDirectory + "Data\\";
            // The id is converted to bytes by EnvFunc.StringEncoding and then to Base64. That
            // Base64 text plus .db becomes the file name inside the Data folder under the
            // application base directory.
            DBFile = DBFile + Convert.ToBase64String(EnvFunc.StringEncoding(id)) + ".db";
            return DBFile;
        }
    }
}
