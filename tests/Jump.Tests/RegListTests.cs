/*
 * Drives the RegList evaluation screens with GET requests from one logged-in client. It covers
 * finding members, saving, changing and deleting tries, and the list pages Index, LevelNumber,
 * RegAll, LevelList and NumberList with their filters and ordering. Each xlsx export is made by
 * one action that returns fName and fetched by a matching Download action. Get reads one JSON
 * property as text, Save and Next wrap Save_Level and Max_MCT, and Members adds a class and then
 * members registered in it. Save returns strReturn instead of checking it, so tests can expect
 * "fail" as well as "success".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using OfficeOpenXml;
using Xunit;

namespace Jump.Tests;

public class RegListTests
{
    /// <summary>
    /// JsonElement.ToString gives a number's digits and an array's raw JSON text, which callers
    /// then parse or split.
    /// </summary>
    static async Task<string> Get(HttpClient c, string url, string key) => (await TestApp.Json(c, "/RegList/" + url)).GetProperty(key).ToString();

    /// <summary>
    /// Every registration costs 100000. misu is 0 unless given, which only the LevelNumber test
    /// uses.
    /// </summary>
    static async Task<int> Member(HttpClient c, string name, string code, string st, string school = "한빛초", double misu = 0)
    {
        int id = await TestApp.AddCust(c, name, school);
        await TestApp.AddReg(c, id, code, st, 100000, misu);
        return id;
    }

    static async Task<int[]> Members(HttpClient c, string code, string st, params string[] names)
    {
        // The class costs 1 and is named 반 plus its code, the name the evaluation sheet shows. The
        // keys come back in the order the names were given.
        await TestApp.AddEdu(c, code, "반" + code, 1);
        var ids = new List<int>();
        foreach (var name in names) ids.Add(await Member(c, name, code, st));
        return ids.ToArray();
    }

    /// <summary>
    /// number is an object, so leaving it null gives an empty CTNumber in the interpolated query.
    /// Only the memo is escaped, because it can hold &lt;br /&gt; and spaces.
    /// </summary>
    static Task<string> Save(HttpClient c, int cust, string level, string date, double hap, string pass, object number = null, string memo = "", int no = 0)
    {
        return Get(c, $"Save_Level?CTLevel={level}&CTDate={date}&CTHap={hap}&CTPass={pass}&CTAmtDate={date}&CTAmt=20000&CTNumber={number}"
            + $"&CTMemo={Uri.EscapeDataString(memo)}&CustID={cust}&CTNo={no}", "strReturn");
    }

    /// <summary>
    /// On this screen the next number comes back under strCode.
    /// </summary>
    static async Task<int> Next(HttpClient c, string level) => int.Parse(await Get(c, "Max_MCT?sLevel=" + level, "strCode"));

    static async Task<ExcelWorksheet> Xlsx(HttpClient c, string export, string download)
    {
        string name = await Get(c, export, "fName");
        return await TestApp.Xlsx(c, "/RegList/" + download + "?fileName=" + Uri.EscapeDataString(name));
    }

    static Task<string> P(HttpClient c, string url) => TestApp.Page(c, "/RegList/" + url);

    static string[] Cells(ExcelWorksheet ws, params string[] at) => at.Select(x => ws.Cells[x].Text).ToArray();

    /// <summary>
    /// Splitting on "&lt;tr" gives one piece per row. Single throws unless exactly one row has a
    /// cell that holds the name.
    /// </summary>
    static string Row(string page, string name) => page.Split("<tr").Single(r => r.Contains("<td>" + name + "</td>"));

    // names가 이 순서로 보이고 absent는 없다
    static void Shows(string page, string names, string absent = "")
    {
        // IndexOf finds each name's first cell and gives -1 for a missing one.
        var at = names.Split(',').Select(n => page.IndexOf("<td>" + n + "</td>")).ToList();
        Assert.DoesNotContain(-1, at);
        // The positions must already be ascending, which means the names appear in the order
        // given.
        Assert.Equal(at.OrderBy(i => i), at);
        // An absent name must not appear anywhere in the page, not only in a cell.
        // RemoveEmptyEntries makes the empty default check nothing.
        Assert.All(absent.Split(',', StringSplitOptions.RemoveEmptyEntries), n => Assert.DoesNotContain(n, page));
    }

    [Fact]
    public async Task Evaluation_list_finds_adds_changes_deletes_filters_exports()
    {
        var c = await TestApp.Login();
        int d = (await Members(c, "RLB", "2030-03-01", "평가셋"))[0];
        await TestApp.AddEdu(c, "RLA", "반RLA", 1);
        int a = await Member(c, "평가하나", "RLA", "2030-03-01", "가람초");
        int b = await Member(c, "평가둘", "RLA", "2030-03-01", "나래초");

        // Find_Cust answers "blank" when nothing matches, cust_ID for a single match, and a
        // cust_IDs array for several.
        Assert.Equal("blank", await Get(c, "Find_Cust?FindStr=평가없음", "strReturn"));
        Assert.Equal(a.ToString(), await Get(c, "Find_Cust?FindStr=평가하나", "cust_ID"));
        // The array text has its brackets trimmed and is split, so its entries can be compared
        // with the keys as text.
        var ids = (await Get(c, "Find_Cust?FindStr=평가", "cust_IDs")).Trim('[', ']').Split(',');
        Assert.All(new[] { a, b, d }, id => Assert.Contains(id.ToString(), ids));

        int n = await Next(c, "10");
        Assert.Equal("success", await Save(c, a, "10", "2030-03-15", 80, "1", n, "잘함<br />박자 좋음"));
        Assert.Equal("success", await Save(c, b, "10", "2030-03-15", 50, "2"));
        Assert.Equal("success", await Save(c, d, "9", "2030-03-20", 70, "1", await Next(c, "9")));
        Assert.Equal("fail", await Save(c, a, "9", "2030-02-20", 70, "1", 1)); // 2월까지 시작한 등록 없음
        Assert.Equal("fail", await Save(c, a, "9", "2030-03-20", 70, "1")); // 합격인데 일련번호 없음

        // F limits Index to tries within one month.
        string F = "Index?gubun=1&RegDate1=2030-03-01&RegDate2=2030-03-31";
        string page = await P(c, F + "&CustEdu=RLA&CustPass=1");
        Assert.Contains("<td>잘함<br />박자 좋음</td>", page);
        Shows(page, "평가하나", "평가둘,평가셋");
        // The school filter combined with CustLevel=9 leaves only the RLB member.
        Shows(await P(c, F + "&CustSchool=한빛초&CustLevel=9"), "평가셋", "평가하나");
        Shows(page = await P(c, F), "평가둘,평가하나,평가셋");
        // Ordering by School puts the three schools in ascending order.
        Shows(await P(c, F + "&CustOrderby1=School"), "평가하나,평가둘,평가셋");

        var ws = await Xlsx(c, "ExportExcel1?RegDate1=2030-03-01&RegDate2=2030-03-31&CustEdu=RLA&CustOrderby1=Name", "Download1");
        // The RLA export sorted by Name starts with the fail in row 2. Its number cell K is empty,
        // and row 4 is empty because the RLB member is outside the class.
        Assert.Equal(new[] { "평가일", "심사평", "평가둘", "불합격", "" }, Cells(ws, "A1", "O1", "D2", "H2", "K2"));
        // The memo's <br /> becomes line breaks in column O.
        Assert.Equal(new[] { "평가하나", "합격", n.ToString(), "잘함\n박자 좋음\n", "" }, Cells(ws, "D3", "H3", "K3", "O3", "D4"));

        // The list's edit( call carries the try key and then the member key, so a try is picked by
        // its member.
        int tb = int.Parse(Regex.Match(page, @"edit\((\d+), " + b + ",").Groups[1].Value);
        Assert.Equal("2", await Get(c, "Find_Mod?CTNo=" + tb, "ctPass"));
        // The earlier fail had no number, so the next number is still one past the pass.
        Assert.Equal(n + 1, await Next(c, "10"));
        // Saving with the fail's key turns it into a pass with the next number.
        Assert.Equal("success", await Save(c, b, "10", "2030-03-15", 75, "1", n + 1, "", tb));
        Assert.Contains("<td>" + (n + 1) + "</td>", Row(await P(c, F + "&CustEdu=RLA&CustPass=1"), "평가둘"));

        int td = int.Parse(Regex.Match(page, @"edit\((\d+), " + d + ",").Groups[1].Value);
        Assert.Equal("success", await Get(c, "Del_Level?CTNo=" + td, "strReturn"));
        // Deleting a key that is already gone answers "fail".
        Assert.Equal("fail", await Get(c, "Del_Level?CTNo=" + td, "strReturn"));
        Shows(await P(c, F), "평가하나", "평가셋");
    }

    [Fact]
    public async Task Certificate_card_and_evaluation_sheet_download()
    {
        var c = await TestApp.Login();
        var m = await Members(c, "RLC", "2030-05-01", "카드하나", "카드둘");
        int a = m[0], n = await Next(c, "10");
        // The member fails first and then passes, so the card has a 재 entry followed by a score.
        await Save(c, a, "10", "2030-05-03", 40, "2");
        await Save(c, a, "10", "2030-05-17", 85, "1", n);
        await Save(c, m[1], "10", "2030-05-17", 30, "2");

        var ws = await Xlsx(c, $"ViewExcel?CustNo={a}&sNumber={n}&sDate=2030-05-17&sLevel=10", "DownloadView");
        // The RegList certificate uses the same cells as the one from the Level screen.
        Assert.Equal(new[] { "제  10 급 - " + n + " 호", "10 급", "카 드 하 나", "2030년 05월 17일", "May 17, 2030" }, Cells(ws, "J10", "J11", "J12", "N19", "N25"));

        ws = await Xlsx(c, "ViewXls?CustNo=" + a, "DownloadView1");
        // C8 is empty because the member has tries on only one level.
        Assert.Equal(new[] { "시작일: 2030년 05월 03일", "한빛초 3학년 이름( 카드하나 )", "재", "30.05.03", "85", "30.05.17", "" },
            Cells(ws, "A4", "D4", "C6", "C7", "D6", "D7", "C8"));

        ws = await Xlsx(c, "ViewXls2?RegDate1=2030-05-01&RegDate2=2030-05-31&CustEdu=RLC&cEdu=반RLC", "DownloadView2");
        // Row 5 is the first listed member, shown with no level in G5. C6 is empty because only
        // the passer and the failer follow in rows 31 and 32.
        Assert.Equal(new[] { "【제  회 기능급수 평가】 05월평가", "반RLC", "1", "카드하나", "", "" }, Cells(ws, "B2", "B3", "B5", "C5", "G5", "C6"));
        // G3 and G29 start with the earliest and the latest try dates in the window. Only their
        // first ten characters, the date part, are compared.
        Assert.Equal(new[] { "2030-05-03", "2030-05-17" }, Cells(ws, "G3", "G29").Select(t => t[..10]));
        // The fail shows no level and the pass shows 10급.
        Assert.Equal(new[] { "카드둘", "", "카드하나", "10급" }, Cells(ws, "C31", "G31", "C32", "G32"));
    }

    [Fact]
    public async Task Level_number_counts_passes_per_level()
    {
        var c = await TestApp.Login();
        var m = await Members(c, "RLD", "2030-06-01", "인하", "인셋");
        // Only this member is registered with misu, which CustMisu=1 filters on.
        int b = await Member(c, "인둘", "RLD", "2030-06-01", misu: 5000);
        await Save(c, m[0], "10", "2030-06-05", 80, "1", await Next(c, "10"));
        await Save(c, m[0], "9", "2030-06-20", 80, "1", await Next(c, "9"));
        await Save(c, b, "10", "2030-06-05", 80, "1", await Next(c, "10"));
        // A fail is not counted at all.
        await Save(c, m[1], "10", "2030-06-05", 20, "2");

        string F = "RegDate1=2030-06-01&RegDate2=2030-06-30&CustEdu=RLD";
        // The counts run by column from 10급: 10급 has two passes and 9급 one. With CustMisu=1 only
        // the member with misu is counted, which leaves one 10급 pass.
        Assert.Contains("<tr class=\"counts\"><td>2</td><td>1</td><td>0</td>", await P(c, "LevelNumber?gubun=1&" + F));
        Assert.Contains("<tr class=\"counts\"><td>1</td><td>0</td><td>0</td>", await P(c, "LevelNumber?gubun=1&CustMisu=1&" + F));

        var ws = await Xlsx(c, "ExportExcel3?" + F, "Download3");
        // The export puts 10 급 in A through 마스터3단 in M, with the counts below them in row 2.
        Assert.Equal(new[] { "10 급", "1 급", "마스터3단", "2", "1", "0" }, Cells(ws, "A1", "J1", "M1", "A2", "B2", "M2"));
    }

    [Fact]
    public async Task Month_registrations_get_tests_a_pass_the_next_number_past_10()
    {
        var c = await TestApp.Login();
        var ab = await Members(c, "RLE", "2030-07-01", "달하나", "달둘");
        await Member(c, "달팔월", "RLE", "2030-08-01");
        int h = await Member(c, "달유월", "RLE", "2030-06-01");
        // Numbers 9 and 10 are taken, so the next number must be above 10. A text maximum would
        // pick "9" and give 10 again.
        await Save(c, h, "10", "2030-06-20", 90, "1", 9);
        await Save(c, h, "10", "2030-06-21", 90, "1", 10);

        string url = "RegAll?gubun=1&RegDate=2030-07&CustEdu=RLE";
        string page = await P(c, url);
        // RegAll for a month lists only registrations that start in that month. Members registered
        // in the months before and after are left out.
        Shows(page, "달둘,달하나", "달팔월,달유월");
        foreach (int cust in ab)
        {
            // Each listed row offers a test at level 10 for its member.
            Assert.Contains("TLevel: '10', TCust: " + cust + " }", page);
            // AddReg adds a try for the member on TDate, with no score yet.
            await Get(c, "AddReg?TStDate=2030-07-01&TCode=RLE&TYear=3&TSchool=한빛초&TLevel=10&TCust=" + cust + "&TDate=2030-07-25", "strReturn");
        }

        page = await P(c, url);
        // The next number is read before either score is saved, so the single pass below must
        // receive exactly this number.
        int next = await Next(c, "10");
        Assert.True(next > 10);
        foreach (var (name, hap, pass) in new[] { ("달하나", 88, "1"), ("달둘", 30, "2") })
        {
            // The new try's key is read from the saveHap( call in the member's row.
            string no = Regex.Match(Row(page, name), @"saveHap\((\d+)\)").Groups[1].Value;
            // Save_Hap sets only the score and the pass. A pass gets the next number without one
            // being sent.
            await Get(c, "Save_Hap?CTNo=" + no + "&CTHap=" + hap + "&CTPass=" + pass, "strReturn");
        }

        page = await P(c, url);
        // The pass shows its score, 합격 and the number read above. The fail shows 불합격 and an empty
        // number cell.
        Assert.Contains("<td>2030-07-25</td><td>88</td><td>합격</td><td>" + next + "</td>", Row(page, "달하나"));
        Assert.Contains("<td>2030-07-25</td><td>30</td><td>불합격</td><td></td>", Row(page, "달둘"));
    }

    [Fact]
    public async Task Level_list_filters_orders_and_exports()
    {
        var c = await TestApp.Login();
        var m = await Members(c, "RLF", "2030-09-01", "목가", "목나", "목다");
        await Save(c, m[0], "9", "2030-09-05", 80, "1", await Next(c, "9"), "박자<br />좋음");
        int n = await Next(c, "10");
        await Save(c, m[1], "10", "2030-09-10", 90, "1", n);
        await Save(c, m[2], "10", "2030-09-10", 20, "2");

        string F = "RegDate1=2030-09-01&RegDate2=2030-09-30&CustEdu=RLF", L = "LevelList?gubun=1&";
        // CustPass=1 keeps only passes, and CustLevel=10 keeps both 10급 tries whether pass or
        // fail.
        Shows(await P(c, L + F + "&CustPass=1"), "목가,목나", "목다");
        Shows(await P(c, L + F + "&CustLevel=10"), "목나,목다", "목가");
        // Ordering by Level puts 10급 ahead of 9급, the same order as the grid columns.
        Shows(await P(c, L + F + "&CustPass=1&CustOrderby1=Level"), "목나,목가");

        var ws = await Xlsx(c, "ExportExcel2?CustOrderby1=Level&" + F, "Download2");
        // The export sorted by Level has the 10급 pass in row 2 with its number in J.
        Assert.Equal(new[] { "평가일", "심사평", "목나", "합격", "10급", n.ToString() }, Cells(ws, "A1", "L1", "C2", "G2", "I2", "J2"));
        // Row 3 has the 10급 fail with an empty number, and row 4 has the 9급 pass, whose memo's <br
        // /> turns into line breaks.
        Assert.Equal(new[] { "목다", "불합격", "", "목가", "9급", "박자\n좋음\n" }, Cells(ws, "C3", "G3", "J3", "C4", "I4", "L4"));
    }

    [Fact]
    public async Task Number_list_shows_holders_in_page_excel_pdf()
    {
        var c = await TestApp.Login();
        var m = await Members(c, "RLG", "2030-10-01", "번가", "번나");
        int n = await Next(c, "12");
        await Save(c, m[0], "12", "2030-10-10", 90, "1", n);
        await Save(c, m[1], "12", "2030-10-10", 40, "2");

        // NumberList has no date filter. Level 12 is shown as 마스터 2단, followed by the number, the
        // try date and the class name.
        string page = await P(c, "NumberList?gubun=1&CustLevel=12");
        Assert.Contains("<td>번가</td><td>한빛초</td><td>마스터 2단</td><td>" + n + "</td><td>2030-10-10</td><td>반RLG</td>", page);
        Shows(page, "번가", "번나");
        // A number holder at level 12 is not listed under level 11.
        Assert.DoesNotContain("번가", await P(c, "NumberList?gubun=1&CustLevel=11"));

        var ws = await Xlsx(c, "ExportExcel5?CustLevel=12", "Download5");
        // The member's row is found by scanning column A, since other tests' holders can come
        // before it.
        int r = Enumerable.Range(2, 200).First(i => ws.Cells["A" + i].Text == "번가");
        Assert.Equal(new[] { "회원명", "마스터 2단", n.ToString(), "반RLG" }, Cells(ws, "A1", "C" + r, "D" + r, "F" + r));

        // The same list rendered as a PDF from the Report screen must also contain the pass holder
        // and leave out the fail.
        string pdf = await TestApp.PdfText(c, "/Report/NumberList?CustLevel=12");
        Assert.Contains("번가", pdf);
        Assert.DoesNotContain("번나", pdf);
    }
}
