using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using DicBLL;
using DicCommon;
using DicModels;
using Xunit;

// Jobs of the BLL that need no service.
public class LanguageTests
{
    [Fact]
    public void LangDetermineCountsFiveUyghurLettersAsOneHanziAndBreaksTiesByTheFirstLetter()
    {
        // Five Uyghur letters count as one hanzi: 2 hanzi against 5 letters (1) gives ch.
        Assert.Equal("ch", LangDiscriminator.LangDetermine("你好ياخشى"));
        // Ten letters count as 2 against 1 hanzi, so ug.
        Assert.Equal("ug", LangDiscriminator.LangDetermine("ياخشىمۇسىز你"));
        // 5 letters (1) against 1 hanzi is a tie, and the first letter decides: ug here, ch below.
        Assert.Equal("ug", LangDiscriminator.LangDetermine("ياخشى你"));
        Assert.Equal("ch", LangDiscriminator.LangDetermine("你ياخشى"));
    }

    [Fact]
    public void CheckCharacterNamesOneScriptOnly()
    {
        Assert.Equal("ch", LangDiscriminator.CheckCharacter("学习"));
        Assert.Equal("ug", LangDiscriminator.CheckCharacter("كىتاب"));
        // Mixed scripts or Latin letters give unknown, not the larger script.
        Assert.Equal("unknown", LangDiscriminator.CheckCharacter("学كىتاب"));
        Assert.Equal("unknown", LangDiscriminator.CheckCharacter("book"));
    }

    [Fact]
    public void OnlyChineseOnlyEnglishAndUygurBeginning()
    {
        Assert.True(LangDiscriminator.OnlyChinese("学习"));
        Assert.False(LangDiscriminator.OnlyChinese("学a"));
        Assert.True(LangDiscriminator.OnlyEnglish("book"));
        Assert.False(LangDiscriminator.OnlyEnglish("book1"));
        Assert.True(LangDiscriminator.UygurBeginning("كىتاب书"));
        Assert.False(LangDiscriminator.UygurBeginning("书كىتاب"));
    }

    [Fact]
    public void ErrorMessagesInBothLanguagesWithAPlaceholderForUnknownCodes()
    {
        Assert.Equal("验证码错误，请重新输入", ErrorCodeMessage.ChineseMessage(40022));
        Assert.Equal("网络异常，请检查您的网络", ErrorCodeMessage.ChineseMessage(4294967195));
        Assert.Equal("دەللىللەش كودى خاتا،قايتا سىناڭ", ErrorCodeMessage.UyghurMessage(40022));
        // Unknown codes get a placeholder in each language rather than an error.
        Assert.Equal("优化中", ErrorCodeMessage.ChineseMessage(12345));
        Assert.Equal("ئەلالىشىۋاتىدۇ", ErrorCodeMessage.UyghurMessage(12345));
    }

    [Fact]
    public void JsonReplaceSignQuotesInnerQuotesAndFilterDropsLineBreaks()
    {
        // Only quotes inside a value become single quotes; the quotes around keys and values stay.
        Assert.Equal("{\"a\": \"say 'hi' now\",\"b\":1}", DictionaryLogic.JsonReplaceSign("{\"a\": \"say \"hi\" now\",\"b\":1}"));
        Assert.Equal("abc", DictionaryLogic.Filter("a\nb\tc\r"));
    }

    [Fact]
    public void GetDateTimeCountsSecondsFromTheLocalEpoch()
    {
        // The expected epoch is converted to local time too, so the test holds in any time zone.
        DateTime epoch = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        // 86400 seconds is exactly one day.
        Assert.Equal(epoch.AddDays(1), OpenVipLogic.GetDateTime(86400));
    }
}

public class MyDictionaryTests
{
    [Fact]
    public void PersonalWordListCreateInsertQueryUpdateDeleteAndList()
    {
        RegisterTools.Write("id", "my-words");
        string file = MyDictionaryLogic.GetDataFile("my-words");
        // File.Delete does not throw for a missing file, so each run starts from a new table.
        File.Delete(file);
        MyDictionaryLogic.CreateDataTable(file);
        MyDictionaryLogic.InsertRow(file, "书", "shū", "كىتاب", "这是书。");
        MyDictionaryLogic.InsertRow(file, "学习", "xué xí", "ئۆگىنىش", "");
        Assert.Equal("كىتاب", MyDictionaryLogic.QueryOne(file, "书").Defining);
        // A trailing apostrophe makes a different key: the result is null, not an exception.
        Assert.Null(MyDictionaryLogic.QueryOne(file, "书'"));

        MyDictionaryLogic.UpdateRow(file, "书", "shū", "كىتاب، دەپتەر", "一本书");
        MyDictionaryLogic.DeleteRow(file, "学习");

        MyDictionaryDataModel only = Assert.Single(MyDictionaryLogic.GetAllData(file));
        // After the delete the remaining row is numbered 1, and the update replaced both defining
        // and sentence.
        Assert.Equal((1, "书", "كىتاب، دەپتەر", "一本书"), (only.Num, only.Word, only.Defining, only.Sentence));
    }

    [Fact]
    public void PagesOfFourteenWithAShorterLastPage()
    {
        var list = Enumerable.Range(1, 30).Select(i => new MyDictionaryDataModel(i, "w" + i, "", "", "")).ToList();
        // Pages for 0, 14 and 30 rows: 0, 1 and 3, since 30 = 14 + 14 + 2.
        Assert.Equal(0, MyDictionaryLogic.GetTotalPage(new List<MyDictionaryDataModel>(), 14));
        Assert.Equal(1, MyDictionaryLogic.GetTotalPage(list.Take(14).ToList(), 14));
        Assert.Equal(3, MyDictionaryLogic.GetTotalPage(list, 14));
        // Page 2 of 14 starts at row 15; page 3 holds only rows 29 and 30.
        Assert.Equal(15, MyDictionaryLogic.ReadTableData(list, 14, 3, 2)[0].Num);
        Assert.Equal(new[] { 29, 30 }, MyDictionaryLogic.ReadTableData(list, 14, 3, 3).Select(m => m.Num));
        // A 0 in the third argument gives null instead of a page.
        Assert.Null(MyDictionaryLogic.ReadTableData(list, 14, 0, 1));
    }
}

public class LocalCollectTests
{
    [Fact]
    public void RowsAreListedByDateNewestFirstAndNumberedAcrossDates()
    {
        string file = CollectLogic.GetDataFile("local-collect");
        File.Delete(file);
        CollectLogic.CreateDataTable(file);
        var sql = new SqLiteHelper("data source=" + file);
        // Rows go straight into the table, with the date as the last field.
        sql.InsertFullTable("Collect", new[] { "书", "كىتاب", "shū", "2026-01-01" });
        sql.InsertFullTable("Collect", new[] { "学习", "ئۆگىنىش", "xué xí", "2026-01-01" });
        sql.InsertFullTable("Collect", new[] { "他's", "ئۇ", "tā", "2026-02-01" });
        sql.Util_Close();

        // Each date is listed once, newest first.
        Assert.Equal(new[] { "2026-02-01", "2026-01-01" }, CollectLogic.GetDateList(file));
        // The number carries over between calls: February's one row takes 1, January's two take 2
        // and 3, and 4 is left for the next.
        int number = 1;
        CollectLogic.SearchByDate("2026-02-01", ref number, file);
        var january = CollectLogic.SearchByDate("2026-01-01", ref number, file);
        // Within a date, the row inserted last comes first.
        Assert.Equal(new[] { ("学习", 2), ("书", 3) }, january.Select(d => (d.chinese, d.num)));
        Assert.Equal(4, number);

        Assert.True(CollectLogic.CheckWord("他's", file));
        Assert.False(CollectLogic.CheckWord("中国", file));
    }

    [Fact]
    public void UyghurFieldIsCutOnlyWhenLong()
    {
        // Each part is 20 letters, so three parts with two separators are 62 characters.
        string part = new string('ئ', 20);
        Assert.Equal("قىسقا، سۆز، ئۇ", CollectLogic.UyghurFieldGenerate("قىسقا، سۆز، ئۇ"));
        // Past the limit the text is cut back at a separator: 62 characters keep the first two
        // parts (41).
        Assert.Equal(part + "،" + part, CollectLogic.UyghurFieldGenerate(part + "،" + part + "،" + part));
        // 61 characters with one separator keep only the first part.
        Assert.Equal(part, CollectLogic.UyghurFieldGenerate(part + "،" + part + part));
        Assert.Equal(part + "؛" + part, CollectLogic.UyghurFieldGenerate(part + "؛" + part + "؛" + part));
        Assert.Equal(part, CollectLogic.UyghurFieldGenerate(part + "؛" + part + part));
        // With no separator, 60 characters stay whole.
        Assert.Equal(part + part + part, CollectLogic.UyghurFieldGenerate(part + part + part));
    }

    [Fact]
    public void EachAccountHasItsOwnDataFile()
    {
        Assert.Equal(CollectLogic.GetDataFile("7"), CollectLogic.GetDataFile("7"));
        Assert.NotEqual(CollectLogic.GetDataFile("7"), CollectLogic.GetDataFile("8"));
        // The file name is the lowercase MD5 hex of the account id, under Data.
        Assert.EndsWith("Data\\" + Md5Hex("7") + ".db", CollectLogic.GetDataFile("7"));
    }

    internal static string Md5Hex(string s)
    {
        // "x2" gives two lowercase hex digits per byte, matching the file names.
        return string.Concat(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(s)).Select(b => b.ToString("x2")));
    }
}

public class AccountAndUpdateTests
{
    [Fact]
    public void LogOutClearsTheAccountButKeepsUnionidAndOpenid()
    {
        // Every account key gets a value so the test can tell which ones logout clears.
        foreach (string key in new[] { "id", "Token", "NickName", "Avatar", "Phone", "VipTimestamp", "unionid", "openid" })
        {
            RegisterTools.Write(key, key + "-value");
        }
        bool loggedIn = true, vip = true;
        AccountManager.LogOut(ref loggedIn, ref vip);
        Assert.False(loggedIn || vip);
        Assert.Equal("", RegisterTools.Read("Token"));
        Assert.Equal("", RegisterTools.Read("Phone"));
        Assert.Equal("unionid-value", RegisterTools.Read("unionid"));
        Assert.Equal("openid-value", RegisterTools.Read("openid"));
    }

    [Fact]
    public void AvatarFileIsNamedByTheAccountAndFileContentReadsItBack()
    {
        RegisterTools.Write("id", "42");
        // Avatar path: base directory, Data\Avatar\, MD5 hex of the id, ".png".
        Assert.Equal(AppDomain.CurrentDomain.BaseDirectory + "Data\\Avatar\\" + LocalCollectTests.Md5Hex("42") + ".png", AccountManager.AvatarFile());
        string file = Path.GetTempFileName();
        File.WriteAllBytes(file, new byte[] { 1, 2, 3 });
        Assert.Equal(new byte[] { 1, 2, 3 }, AccountManager.FileContent(file));
    }

    [Fact]
    public void GetMD5FromFileGivesHexOrEmptyForAMissingFile()
    {
        string file = Path.GetTempFileName();
        File.WriteAllText(file, "abc");
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Loader.GetMD5FromFile(file));
        // A missing file gives an empty string rather than an exception.
        Assert.Equal("", Loader.GetMD5FromFile(file + ".missing"));
    }

    [Fact]
    public async Task DownloadFileSavesWhatTheServerSends()
    {
        // (byte)i wraps after 255, so the 5000 bytes repeat 0..255 and a truncated or reordered
        // copy fails.
        byte[] body = Enumerable.Range(0, 5000).Select(i => (byte)i).ToArray();
        int port = new Random().Next(20000, 60000);
        using var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Task serve = Task.Run(() =>
        {
            // Serves exactly one request, then the task ends.
            HttpListenerContext context = listener.GetContext();
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        });
        string file = Path.GetTempFileName();
        Loader.DownloadFile("http://127.0.0.1:" + port + "/update.zip", file);
        // Awaiting the server task surfaces any exception it threw.
        await serve;
        Assert.Equal(body, File.ReadAllBytes(file));
    }
}
