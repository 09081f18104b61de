/*
 * Checks CPublic's self-contained helpers and a few neighbours, one input at a time, with no
 * server involved. Only JsonOf touches shared state: it calls Stand.Init and fills a freed
 * Scanner's list by hand, which is why the class joins the Scanners collection. It then turns that
 * entry into JSON and reads it back as a typed MyAppendScanner.
 */
using System.IO;
using System.Linq;
using LibJson;
using LibPC;
using LibScanner;
using Newtonsoft.Json;
using SAC;
using Xunit;
using CPublic = SAC.CPublic;

[Collection("Scanners")]
public class CPublicRulesTests
{
    /// <summary>
    /// Three codes count as device errors, including a negative one; zero, another number, empty
    /// and null are all refused rather than thrown on.
    /// </summary>
    [Theory]
    [InlineData("110", true)]
    [InlineData("-3010", true)]
    [InlineData("3010", true)]
    [InlineData("0", false)]
    [InlineData("7", false)]
    [InlineData("", false)]
    [InlineData(null, false)]
    public void CheckHwErrorAcceptsTheDeviceErrors(string code, bool expected)
    {
        Assert.Equal(expected, CPublic.CheckHwError(code));
    }

    /// <summary>
    /// The scanner is freed before the entry is set by hand under key M_S. GetScannerJsonStr then
    /// builds that entry's JSON, and the JSON is parsed back so tests compare typed fields.
    /// </summary>
    static MyAppendScanner JsonOf(ScannerInfo info)
    {
        Stand.Init();
        Scanner scanner = new Scanner();
        scanner.Free();
        scanner.m_ScannerList["M_S"] = info;
        return JsonConvert.DeserializeObject<MyAppendScanner>(CPublic.GetScannerJsonStr(scanner, new PC(), "M_S"));
    }

    [Fact]
    public void ScannerJsonOfProtocol100UsesAbilityExAndMarksTheMissingCounters()
    {
        ScannerInfo info = new ScannerInfo();
        // The VID comes back in the JSON with a 0x prefix.
        info.m_STATUS.m_VID = "0638";
        info.m_STATUS.m_DriverPortocolVer = 100;
        // The model name is a NUL-padded char array, and the JSON must drop the padding to give
        // AV100.
        info.m_LLD.m_VER100.m_SCANNERABILITYEX.ModelName = "AV100\0\0".ToCharArray();
        info.m_LLD.m_VER100.m_NVMDATA.JamCount = 4;
        MyAppendScanner json = JsonOf(info);
        Assert.Equal("0x0638", json.ABILITY_VID);
        Assert.Equal("AV100", json.ABILITY_ModelName);
        Assert.Equal(4ul, json.NVMDATA_JamCount);
        // Protocol 100 has no pickup-roller counter, so that field comes out as 0xffffffff.
        Assert.Equal(0xffffffffu, json.NVMDATA_PickupRollerCount);
    }

    [Fact]
    public void ScannerJsonOfProtocol200FollowsTheNvmLayout()
    {
        ScannerInfo info = new ScannerInfo();
        info.m_STATUS.m_DriverPortocolVer = 200;
        info.m_LLD.m_VER200.m_DEVICEABILITY_VER200_EX.ModelName = "AV200";
        info.m_LLD.m_VER200.m_NVMDATA_VER100.RollerCount = 5;
        info.m_LLD.m_VER200.m_NVMDATA_VER200.RollerCount = 6;
        info.m_LLD.m_VER200.m_NVMDATA_VER200.PickupRollerCount = 7;

        // With NVM version 100 the roller count comes from the VER100 block (5, not 6) and the
        // pickup counter is again 0xffffffff. With version 200 both come from VER200 (6 and 7).
        info.m_LLD.m_VER200.m_NVMDATA_Version = 100;
        MyAppendScanner json = JsonOf(info);
        Assert.Equal("AV200", json.ABILITY_ModelName);
        Assert.Equal(5ul, json.NVMDATA_RollerCount);
        Assert.Equal(0xffffffffu, json.NVMDATA_PickupRollerCount);

        info.m_LLD.m_VER200.m_NVMDATA_Version = 200;
        json = JsonOf(info);
        Assert.Equal(6ul, json.NVMDATA_RollerCount);
        Assert.Equal(7u, json.NVMDATA_PickupRollerCount);
    }

    /// <summary>
    /// Any well-formed object or array counts, even with surrounding spaces; a broken object and
    /// text of the kind the encryption produces do not.
    /// </summary>
    [Theory]
    [InlineData("{\"a\":1}", true)]
    [InlineData(" [1,2] ", true)]
    [InlineData("{\"a\":}", false)]
    [InlineData("U2FsdGVk", false)]
    public void IsValidJsonTellsJsonFromEncryptedText(string text, bool expected)
    {
        Assert.Equal(expected, CPublic.IsValidJson(text));
    }

    /// <summary>
    /// Port 80 gives http and 443 gives https, with the trailing space trimmed from the address. A
    /// scheme already present is kept as written, in any case, even on 443.
    /// </summary>
    [Theory]
    [InlineData("10.1.2.3 ", "80", "http://10.1.2.3")]
    [InlineData("server.example", "443", "https://server.example")]
    [InlineData("HTTP://host", "443", "HTTP://host")]
    public void BuildUrlAddsTheSchemeByPort(string ip, string port, string url)
    {
        Assert.Equal(url, CPublic.BuildUrl(ip, port));
    }

    [Fact]
    public void CryptoServiceRoundTripsStringsAndFiles()
    {
        // Encryption must change the text and decryption must restore it exactly; empty input
        // gives null rather than a cipher.
        string cipher = CryptoService.AesEnprypt("{\"Status\":\"true\"}");
        Assert.NotEqual("{\"Status\":\"true\"}", cipher);
        Assert.Equal("{\"Status\":\"true\"}", CryptoService.AesDecrypt(cipher));
        Assert.Null(CryptoService.AesEnprypt(""));

        string dir = Path.Combine(Stand.Root, "crypto");
        Directory.CreateDirectory(dir);
        // The file round trip must keep the non-ASCII user name intact, so the text encoding
        // survives both steps.
        File.WriteAllText(Path.Combine(dir, "plain.json"), "{\"JobID\":\"J1\",\"UserName\":\"張三\"}");
        CryptoService.AesEnpryptFile(Path.Combine(dir, "plain.json"), Path.Combine(dir, "enc.txt"));
        CryptoService.AesDecryptFile(Path.Combine(dir, "enc.txt"), Path.Combine(dir, "back.json"));
        Assert.Equal("{\"JobID\":\"J1\",\"UserName\":\"張三\"}", File.ReadAllText(Path.Combine(dir, "back.json")));
    }

    /// <summary>
    /// Equality and hashing depend only on Tag, Type and Model. SN and RegPath may differ, Type is
    /// case-sensitive, and a non-InfoItem or null is never equal.
    /// </summary>
    [Fact]
    public void InfoItemsAreEqualByTagTypeAndModel()
    {
        InfoItem a = new InfoItem { Tag = 1, Type = "AP", Model = "AV600", SN = "1", RegPath = "x" };
        Assert.True(a.Equals(new InfoItem { Tag = 1, Type = "AP", Model = "AV600", SN = "2" }));
        Assert.Contains(new InfoItem { Tag = 1, Type = "AP", Model = "AV600", SN = "2" }, new System.Collections.Generic.HashSet<InfoItem> { a });
        Assert.False(a.Equals(new InfoItem { Tag = 2, Type = "AP", Model = "AV600" }));
        Assert.False(a.Equals(new InfoItem { Tag = 1, Type = "ap", Model = "AV600" }));
        Assert.False(a.Equals("AP"));
        Assert.False(a.Equals(null));
    }

    [Fact]
    public void ParseArgsSetsTheKnownOptionsAndRejectsOthers()
    {
        // Quotes around an option are stripped and an empty argument is skipped; options not given
        // stay false. A mere prefix of a known option, such as !deb, throws instead of matching.
        MiscData.ExecParams ep = CompArgsData.CompArgsData.ParseArgs(new[] { "!debug", "\"!supr\"", "" });
        Assert.True(ep.debug);
        Assert.True(ep.SupprIO);
        Assert.False(ep.help_conf);
        Assert.False(ep.lib_mode);
        Assert.Throws<CompArgsData._CompArgException>(() => CompArgsData.CompArgsData.ParseArgs(new[] { "!deb" }));
    }

    [Fact]
    public void SmartSplitKeepsQuotedPartsWhole()
    {
        // A limit of -1 splits at every separator, while 2 stops after the first and leaves the
        // rest whole. Quoted parts keep their quotes and inner spaces, and an empty field between
        // separators is kept.
        Assert.Equal(new[] { "\"my file.sac\"", "!debug", "\"!conf\"" },
            ExprParser_implementation______.ExprParser_implementation______.SmartSplit("\"my file.sac\" !debug \"!conf\"", " ", -1));
        Assert.Equal(new[] { "a", "b c d" }, ExprParser_implementation______.ExprParser_implementation______.SmartSplit("a b c d", " ", 2));
        Assert.Equal(new[] { "a", "", "b" }, ExprParser_implementation______.ExprParser_implementation______.SmartSplit("a, , b".Replace(" ", ""), ",", -1));
    }
}
