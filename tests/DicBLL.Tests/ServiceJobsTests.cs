using System;
using System.IO;
using System.Linq;
using DicBLL;
using DicCommon;
using DicModels;
using Newtonsoft.Json;
using Xunit;

// Jobs that go through the service: NetRequest → kernel32 stand-in → DicDAL stand-in.
public class ServiceJobsTests
{
    /// <summary>
    /// xUnit makes a new instance per test, so each test gets its own state directory.
    /// </summary>
    private readonly string state = Path.Combine(Path.GetTempPath(), "dicdal-" + Guid.NewGuid().ToString("N"));

    public ServiceJobsTests()
    {
        Directory.CreateDirectory(state);
        // Files written into this directory change what the service answers, as the tests below
        // do.
        Environment.SetEnvironmentVariable("DICDAL_STATE", state);
        // Stored settings outlive a test, so each one starts signed out.
        RegisterTools.Write("Token", "");
    }

    private static string Request(string input, NetRequest.Option option, string append, out int status)
    {
        // Reset so the status seen is only this call's.
        status = 0;
        return NetRequest.getResult(input, ref status, option, append);
    }

    private static string SignIn(string code)
    {
        var user = JsonConvert.DeserializeObject<UserDataModel>(Request(code, NetRequest.Option.REQUEST_LOGIN_WECHAT, "", out _));
        RegisterTools.Write("Token", user.data.access_token);
        // Status 0 means automatic logon accepted the new token.
        Assert.Equal(0, AutoLogon(out bool loggedIn));
        Assert.True(loggedIn);
        return user.data.access_token;
    }

    private static int AutoLogon(out bool loggedIn, int status = -1)
    {
        bool vip = false;
        long vipEnd = 0;
        loggedIn = false;
        AccountManager.AutoLogon(ref loggedIn, ref vip, ref vipEnd, ref status);
        return status;
    }

    /// <summary>
    /// Signs in and starts the account's saved-words table empty.
    /// </summary>
    private static string EmptyCollectFile(string code)
    {
        SignIn(code);
        string file = CollectLogic.GetDataFile(RegisterTools.Read("id"));
        // Delete and create give the account an empty table whatever an earlier run left.
        File.Delete(file);
        CollectLogic.CreateDataTable(file);
        return file;
    }

    [Fact]
    public void LookupFindsChineseAndUyghurHeadwordsAndNotUnknownWords()
    {
        int status = 0;
        DictionaryDataModel chinese = DictionaryLogic.getData("学习", ref status, "ch");
        Assert.Equal(("学习", "xué xí", 200), (chinese.data[0].data.chinese, chinese.data[0].data.pinyin, status));
        Assert.Equal("书", DictionaryLogic.getData("كىتاب", ref status, "ug").data[0].data.chinese);
        Assert.Null(DictionaryLogic.getData("不存在", ref status, "ch"));
        // An unknown word gives null with status 0, not an error status.
        Assert.Equal(0, status);

        // A headword whose entry list is empty is treated as not found.
        File.WriteAllText(Path.Combine(state, "dictionary.tsv"), "空\tبوش\t[]\n");
        Assert.Null(DictionaryLogic.getData("空", ref status, "ch"));
        Assert.Equal(0, status);
    }

    [Fact]
    public void SignInStoresTheAccountAndARefusedTokenClearsIt()
    {
        string token = SignIn("wechat-code-1");
        Assert.Equal(token, RegisterTools.Read("Token"));
        Assert.NotEqual("", RegisterTools.Read("id"));
        // In this service the nickname and unionid are built from the id.
        Assert.Equal("user" + RegisterTools.Read("id"), RegisterTools.Read("NickName"));
        Assert.Equal("un" + RegisterTools.Read("id"), RegisterTools.Read("unionid"));
        int status = 0;
        Assert.Equal(RegisterTools.Read("id"), OpenVipLogic.GetUserInfo(ref status).data.user_info.id);

        RegisterTools.Write("Token", "tk-refused");
        Assert.Equal(40001, AutoLogon(out bool loggedIn));
        Assert.False(loggedIn);
        // The concatenation is empty only if token, id and unionid were all cleared.
        Assert.Equal("", RegisterTools.Read("Token") + RegisterTools.Read("id") + RegisterTools.Read("unionid"));

        // With no token stored, a caller's status of 0 does not sign in.
        AutoLogon(out loggedIn, 0);
        Assert.False(loggedIn);
    }

    [Fact]
    public void SavedWordsAreMirroredPageByPageAndDeletedOnBothSides()
    {
        string file = EmptyCollectFile("wechat-code-2");
        int status = 0;
        for (int i = 0; i < 55; i++)
        {
            Assert.True(CollectLogic.NewCollect("词" + i, "سۆز" + i, "cí", ref status, file));
        }
        // The rows now exist only on the service, so the sync alone can bring them back.
        File.Delete(file);

        Assert.True(CollectLogic.LocalDataSync(file, ref status));
        string today = DateTime.Now.ToString("yyyy-MM-dd");
        Assert.Equal(new[] { today }, CollectLogic.GetDateList(file));
        int number = 1;
        var words = CollectLogic.SearchByDate(today, ref number, file);
        Assert.Equal(55, words.Count);
        // The newest saved word comes first and is numbered 1.
        Assert.Equal(("词54", 1), (words[0].chinese, words[0].num));
        Assert.True(CollectLogic.CheckWord("词3", file));

        Assert.True(CollectLogic.DeleteCollect("词3", ref status, file));
        Assert.False(CollectLogic.CheckWord("词3", file));
        // Deleting a word that is already gone still returns true.
        Assert.True(CollectLogic.DeleteCollect("词3", ref status, file));
        Assert.True(CollectLogic.LocalDataSync(file, ref status));
        number = 1;
        // 54 rows after a new sync show that the delete reached the service too.
        Assert.Equal(54, CollectLogic.SearchByDate(today, ref number, file).Count);
    }

    [Fact]
    public void AFailedSyncLeavesTheLocalRowsAsTheyWere()
    {
        string file = EmptyCollectFile("wechat-code-3");
        int status = 0;
        CollectLogic.NewCollect("书", "كىتاب", "shū", ref status, file);

        // A saved word the table cannot take (updated_at too short) fails the whole sync.
        File.AppendAllText(Path.Combine(state, "collect_" + RegisterTools.Read("id")), "词\tسۆز\tcí\t2026\n");
        Assert.False(CollectLogic.LocalDataSync(file, ref status));
        // The local row survives, so a failed sync does not leave the table empty.
        Assert.True(CollectLogic.CheckWord("书", file));

        RegisterTools.Write("Token", "tk-refused");
        Assert.False(CollectLogic.LocalDataSync(file, ref status));
        // A refused token fails the sync with 40001.
        Assert.Equal(40001, status);
        Assert.True(CollectLogic.CheckWord("书", file));
    }

    [Fact]
    public void VipProductsPayUrlAndAnOrderThatStaysUnpaid()
    {
        SignIn("wechat-code-4");
        int status = 0;
        VipConfDataModel conf = OpenVipLogic.getVipConfInfo(ref status);
        Assert.Equal(3, conf.data.list.Count);
        PayUrlDataModel pay = OpenVipLogic.PayUrl("product_key=" + conf.data.list[0].product_id, ref status);
        Assert.NotEmpty(pay.data.out_trade_no);
        // A result of 0 means the order is still unpaid.
        Assert.Equal(0, OpenVipLogic.PayQuery(pay.data.out_trade_no, ref status).data.result);
    }

    [Fact]
    public void CheckVersionIsTrueOnlyWhileTheServiceNamesThisVersion()
    {
        int status = 0;
        VersionDataModel version = null;
        // True while the service reports the running version.
        Assert.True(Loader.checkVersion(ref status, ref version));
        File.WriteAllText(Path.Combine(state, "version.json"), "{\"main_program\":{\"version\":\"1.3.0.0\",\"md5\":\"x\",\"download_url\":\"http://127.0.0.1/u.zip\"},\"update_program\":{\"version\":\"1.1.0.0\"}}");
        // Any other version gives false and fills version with the service's answer.
        Assert.False(Loader.checkVersion(ref status, ref version));
        Assert.Equal("1.3.0.0", version.main_program.version);
    }

    [Fact]
    public void PinyinTranslationAndSpeech()
    {
        SignIn("wechat-code-5");
        var pinyin = JsonConvert.DeserializeObject<SimpleJsonModel>(Request("学习", NetRequest.Option.REQUEST_GETPINYIN, "", out _));
        Assert.Equal(new[] { "xué", "xí" }, pinyin.data);
        // A character with no pinyin makes the whole request report success as "false".
        Assert.Equal("false", JsonConvert.DeserializeObject<SimpleJsonModel>(Request("学龘", NetRequest.Option.REQUEST_GETPINYIN, "", out _)).success);

        var translation = JsonConvert.DeserializeObject<TranslateDataModel>(Request("你好", NetRequest.Option.REQUEST_SENTENCE, "", out int status));
        Assert.Equal((200, "true", "ياخشىمۇسىز"), (status, translation.success, translation.data.result));

        // "0" is appended to the speech request; the reply is a file URI, not audio bytes.
        string url = Request("你好", NetRequest.Option.REQUEST_TRUMPET, "0", out status);
        Assert.Equal(200, status);
        Assert.True(File.Exists(new Uri(url).LocalPath));
    }

    [Fact]
    public void PhoneBindingAcceptsOnlyTheCodeThatWasSent()
    {
        SignIn("wechat-code-6");
        var sent = JsonConvert.DeserializeObject<UcMsgDataModel>(Request("13800000000", NetRequest.Option.REQUEST_GETSMS, "", out _));
        Assert.Equal(0, sent.error_code);
        // The sent code is read back from the state directory.
        string code = File.ReadAllText(Path.Combine(state, "sms_13800000000"));

        // Adding a digit makes the code wrong, which gives 40022.
        var wrong = JsonConvert.DeserializeObject<UserDataModel>(Request("13800000000", NetRequest.Option.REQUEST_VERIFYPHONE, code + "9", out _));
        Assert.Equal(40022, wrong.error_code);
        var bound = JsonConvert.DeserializeObject<UserDataModel>(Request("13800000000", NetRequest.Option.REQUEST_VERIFYPHONE, code, out _));
        Assert.Equal(0, bound.error_code);
        // The bound phone number is stored only by the next automatic logon.
        AutoLogon(out _);
        Assert.Equal("13800000000", RegisterTools.Read("Phone"));
    }

    [Fact]
    public void ASignedOutCallIsAnswered40001WithTheLoginExpiredMessage()
    {
        // The constructor cleared the token, so this call is made signed out.
        Request("你好", NetRequest.Option.REQUEST_SENTENCE, "", out int status);
        Assert.Equal(40001, status);
        Assert.Equal("登录过期，请重新登录", ErrorCodeMessage.ChineseMessage(status));
    }
}
