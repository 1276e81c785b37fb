/*
 * Drives the Level screen through a logged-in client from TestApp and checks what each step
 * renders or exports. Each test builds a member with Member, records tries with Save, and reads
 * the next certificate number with Next. It then checks the Index grid, the Find_Mod and Del_Level
 * JSON, or the certificate and card workbooks. Row and No parse the Index HTML: Row cuts out the
 * cells of one try row, and No reads a try's key from the edit( call in its cell. Next is called
 * just before the pass that uses it, because the number it returns depends on the passes already
 * saved.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Net.Http;
using Xunit;

namespace Jump.Tests
{
    // Level/Index?CustID=: a member's tries per level (three rows), the certificate and the level card.
    public class LevelTests
    {
        /// <summary>
        /// Gives the member the three records the Level screen works on: a class, the member, and a
        /// registration in that class. Returns the member key from AddCust for the later CustID and
        /// CustNo parameters.
        /// </summary>
        private static async Task<int> Member(HttpClient client, string name, string edu, string bir = "2016-03-04")
        {
            // The class name is a fixed prefix plus the code, so every test that uses its own code
            // gets its own class.
            await TestApp.AddEdu(client, edu, "급수반" + edu, 50000);
            int cust = await TestApp.AddCust(client, name, school: "한빛초", year: "2", bir: bir);
            // The registration has the same fee as the class and no misu, so no test here depends
            // on unpaid amounts.
            await TestApp.AddReg(client, cust, edu, "2025-04-01", 50000, 0);
            return cust;
        }

        // As the page's form sends it; CTNo 0 adds a try, else changes that try.
        private static async Task Save(HttpClient client, int cust, string level, string date, double hap, string pass, string number, string memo = "", int no = 0)
        {
            // Every form field is sent, the same way the page's form sends them. CTAmtDate always
            // equals the try date and CTAmt is fixed at 20000.
            var r = await TestApp.Json(client, "/Level/Save_Level", new Dictionary<string, string>
            {
                { "CTLevel", level }, { "CTDate", date }, { "CTHap", hap.ToString() }, { "CTPass", pass }, { "CTAmtDate", date },
                { "CTAmt", "20000" }, { "CTNumber", number }, { "CTMemo", memo }, { "CustID", cust.ToString() }, { "CTNo", no.ToString() }
            });
            // Checking the result here lets each caller stop at the save that failed, with no
            // check of its own.
            Assert.Equal("success", r.GetProperty("result").GetString());
        }

        private static async Task<string> Next(HttpClient client, string level)
        {
            // Max_MCT returns the next number as a JSON number in data. It is turned into text so
            // it can be posted as CTNumber and compared with page and cell text.
            return (await TestApp.Json(client, "/Level/Max_MCT", new Dictionary<string, string> { { "sLevel", level } })).GetProperty("data").GetInt32().ToString();
        }

        // The cells of one row of the grid (t차), in the order of the levels 10급 .. 1급, 마스터 1..3단.
        private static List<string> Row(string page, int t)
        {
            // The non-greedy match runs from the row's header cell to the first closing tr after
            // it, and Singleline lets it cross line breaks. A missing row yields an empty string,
            // and the count check below then fails.
            string row = Regex.Match(page, "<th>" + t + "차</th>(.*?)</tr>", RegexOptions.Singleline).Groups[1].Value;
            var cells = new List<string>();
            foreach (Match m in Regex.Matches(row, "<td>(.*?)</td>", RegexOptions.Singleline))
            {
                // Collapsing whitespace keeps markup line breaks out of the StartsWith and
                // Contains checks.
                cells.Add(Regex.Replace(m.Groups[1].Value, "\\s+", " ").Trim());
            }
            // There are thirteen columns: ten 급 levels plus three 마스터 단 levels, and every row must
            // have a cell for each.
            Assert.Equal(13, cells.Count);
            return cells;
        }

        private static int No(string cell)
        {
            // A cell that holds a saved try carries an edit(key, ... call, and the first number in
            // it is the try's key. A cell with only 추가 has no such call, so int.Parse throws.
            return int.Parse(Regex.Match(cell, "edit\\((\\d+),").Groups[1].Value);
        }

        [Fact]
        public async Task Tries_entered_interleaved_are_added_changed_and_deleted_in_their_rows()
        {
            var client = await TestApp.Login();
            int cust = await Member(client, "급수격자", "LV1");

            // 10급 fail, 9급 pass, 10급 pass: each level keeps its own 1차, 2차.
            await Save(client, cust, "10", "2025-04-05", 55, "2", "7");
            string n9 = await Next(client, "9");
            await Save(client, cust, "9", "2025-04-05", 85, "1", n9);
            string n10 = await Next(client, "10");
            // The 9급 pass is entered between the two 10급 tries. Each level numbers its own tries,
            // so this second 10급 try still goes to 10급's 2차 and not to a third row.
            await Save(client, cust, "10", "2025-04-25", 90, "1", n10, "발이<br />가볍다");

            string page = await TestApp.Page(client, "/Level/Index?CustID=" + cust);
            var first = Row(page, 1);
            var second = Row(page, 2);
            // first[0] is 10급 1차 and second[0] is 10급 2차. The cell reads as date, score / number,
            // and then 합격 or 불합격.
            Assert.StartsWith("2025-04-05<br />55 / <br />불합격", first[0]);
            Assert.StartsWith("2025-04-25<br />90 / " + n10 + "<br />합격", second[0]);
            Assert.StartsWith("2025-04-05<br />85 / " + n9 + "<br />합격", first[1]);
            // The row after a level's last try offers 추가 for adding the next one.
            Assert.Contains("추가", Row(page, 3)[0]);
            // Only passes get a cert( call, carrying the level, the number and the date that the
            // 인증서 button posts to ViewExcel.
            Assert.Contains("cert('10', '" + n10 + "', '2025-04-25')", page);
            Assert.Contains("cert('9', '" + n9 + "', '2025-04-05')", page);

            // Change the fail's score: the form is filled from Find_Mod.
            int fail = No(first[0]);
            var found = await TestApp.Json(client, "/Level/Find_Mod", new Dictionary<string, string> { { "CTNo", fail.ToString() } });
            Assert.Equal("2025-04-05", found.GetProperty("mcT_Date").GetString());
            Assert.Equal("2", found.GetProperty("mcT_Pass").GetString());
            // Find_Mod confirms that the fail was stored with an empty number, even though one was
            // sent.
            Assert.Equal("", found.GetProperty("mcT_Number").GetString());
            // Passing the try's key as CTNo changes the fail in place, from a score of 55 to 60. A
            // CTNo of 0 would have added a new try.
            await Save(client, cust, "10", "2025-04-05", 60, "2", "", "", fail);

            // Delete the 9급 pass.
            var del = await TestApp.Json(client, "/Level/Del_Level", new Dictionary<string, string> { { "CTNo", No(first[1]).ToString() } });
            Assert.Equal("success", del.GetProperty("result").GetString());

            page = await TestApp.Page(client, "/Level/Index?CustID=" + cust);
            first = Row(page, 1);
            Assert.StartsWith("2025-04-05<br />60 / <br />불합격", first[0]);
            Assert.StartsWith("2025-04-25<br />90 / " + n10, Row(page, 2)[0]);
            // With its only try deleted, 9급's first cell falls back to 추가, and its certificate
            // call disappears.
            Assert.Contains("추가", first[1]);
            Assert.DoesNotContain("cert('9'", page);
        }

        [Fact]
        public async Task Next_number_is_the_largest_passed_number_plus_one_compared_as_numbers()
        {
            var client = await TestApp.Login();
            int cust = await Member(client, "급수번호", "LV2");
            // top is the largest number already used for level 13, one less than what Max_MCT
            // returns.
            int top = int.Parse(await Next(client, "13")) - 1;
            int a = 9;
            // a runs 9, 99, 999 … until it passes top, so a and a + 1 are unused and larger than
            // every earlier number. For example, if top is 120, then a = 999 and a + 1 = 1000. As
            // text "999" sorts above "1000", so only a numeric maximum gives 1001.
            while (a <= top)
            {
                a = a * 10 + 9;
            }
            // a = 9, 99, ...: as text it is larger than a + 1.
            await Save(client, cust, "13", "2025-04-05", 80, "1", (a + 1).ToString());
            await Save(client, cust, "13", "2025-04-06", 80, "1", a.ToString());
            // A fail with no number is saved after the passes and must leave the next number
            // unchanged.
            await Save(client, cust, "13", "2025-04-07", 50, "2", "");
            Assert.Equal((a + 2).ToString(), await Next(client, "13"));

            // A pass needs its number: one without is refused, and the next number stays.
            var refused = await TestApp.Json(client, "/Level/Save_Level", new Dictionary<string, string>
            {
                { "CTLevel", "13" }, { "CTDate", "2025-04-08" }, { "CTPass", "1" }, { "CTNumber", "" }, { "CustID", cust.ToString() }, { "CTNo", "0" }
            });
            Assert.Equal("fail", refused.GetProperty("result").GetString());
            // The refused save must not use up a number.
            Assert.Equal((a + 2).ToString(), await Next(client, "13"));
        }

        [Fact]
        public async Task Certificate_and_card_read_back_the_member_levels_numbers_and_dates()
        {
            var client = await TestApp.Login();
            int cust = await Member(client, "인증서돌", "LV3");
            // The memo's <br /> comes back in the card's memo cell as line breaks, with a trailing
            // one after the last line.
            await Save(client, cust, "10", "2025-04-05", 55, "2", "", "줄이<br />걸림");
            string n10 = await Next(client, "10");
            await Save(client, cust, "10", "2025-04-25", 90, "1", n10);
            string n9 = await Next(client, "9");
            await Save(client, cust, "9", "2025-05-12", 85, "1", n9);

            // The page's 인증서 button of 10급: ViewExcel, then DownloadView with the fileName it returns.
            var made = await TestApp.Json(client, "/Level/ViewExcel", new Dictionary<string, string>
            {
                { "CustNo", cust.ToString() }, { "sNumber", n10 }, { "sDate", "2025-04-25" }, { "sLevel", "10" }
            });
            string name = made.GetProperty("fileName").GetString();
            Assert.Equal("인증서돌급수인증서.xlsx", name);
            var cert = await TestApp.Xlsx(client, "/Level/DownloadView?fileName=" + System.Uri.EscapeDataString(name));
            // J10 holds the number line, J11 the level, J12 the name with a space between each
            // letter, and J13 the birth date from Member's default.
            Assert.Equal("제  10 급 - " + n10 + " 호", cert.Cells["J10"].Text);
            Assert.Equal("10 급", cert.Cells["J11"].Text);
            Assert.Equal("인 증 서 돌", cert.Cells["J12"].Text);
            Assert.Equal("2016 .03 .04", cert.Cells["J13"].Text);
            // N19 has the Korean form of the certificate date and N25 the English long form.
            Assert.Equal("2025년 04월 25일", cert.Cells["N19"].Text);
            Assert.Equal("April 25, 2025", cert.Cells["N25"].Text);

            // 급수카드: ViewXls, then DownloadView1. 10급: 1차 fail (재), 2차 the score; 9급 1차.
            made = await TestApp.Json(client, "/Level/ViewXls", new Dictionary<string, string> { { "CustNo", cust.ToString() } });
            name = made.GetProperty("fileName").GetString();
            Assert.Equal("인증서돌급수카드.xlsx", name);
            var card = await TestApp.Xlsx(client, "/Level/DownloadView1?fileName=" + System.Uri.EscapeDataString(name));
            Assert.Equal("한빛초 2학년 이름( 인증서돌 )", card.Cells["D4"].Text);
            // The start date on the card is the date of the member's earliest try, not the
            // registration's start.
            Assert.Equal("시작일: 2025년 04월 05일", card.Cells["A4"].Text);
            // Each level takes a pair of rows and its tries run across from column C. A fail shows
            // 재 and a pass shows its score, each above a yy.MM.dd date. 10급 uses rows 6 and 7, and
            // 9급 rows 8 and 9.
            Assert.Equal("재", card.Cells["C6"].Text);
            Assert.Equal("25.04.05", card.Cells["C7"].Text);
            Assert.Equal("90", card.Cells["D6"].Text);
            Assert.Equal("25.04.25", card.Cells["D7"].Text);
            Assert.Equal("85", card.Cells["C8"].Text);
            Assert.Equal("25.05.12", card.Cells["C9"].Text);
            // F6 holds the 10급 fail's memo, with its <br /> turned into line breaks.
            Assert.Equal("줄이\n걸림\n", card.Cells["F6"].Text);
        }

        // The certificate and the card from both screens: the level screen's (Level) and the evaluation list's (RegList).
        private static async Task<OfficeOpenXml.ExcelWorksheet> Download(HttpClient client, string screen, string make, string download, Dictionary<string, string> query)
        {
            // Both screens build the file first and then serve it. Only the JSON key that carries
            // the name differs: fileName on Level and fName on RegList.
            var made = await TestApp.Json(client, "/" + screen + "/" + make, query);
            string name = made.GetProperty(screen == "Level" ? "fileName" : "fName").GetString();
            return await TestApp.Xlsx(client, "/" + screen + "/" + download + "?fileName=" + System.Uri.EscapeDataString(name));
        }

        [Fact]
        public async Task Certificate_of_a_member_saved_without_a_birth_date_leaves_it_blank()
        {
            var client = await TestApp.Login();
            // An empty bir registers the member with no birth date.
            int cust = await Member(client, "박서준", "LV4", "");
            string n10 = await Next(client, "10");
            await Save(client, cust, "10", "2025-04-20", 80, "1", n10);
            foreach (string screen in new[] { "Level", "RegList" })
            {
                var cert = await Download(client, screen, "ViewExcel", "DownloadView", new Dictionary<string, string>
                {
                    { "CustNo", cust.ToString() }, { "sNumber", n10 }, { "sDate", "2025-04-20" }, { "sLevel", "10" }
                });
                Assert.Equal("제  10 급 - " + n10 + " 호", cert.Cells["J10"].Text);
                Assert.Equal("박 서 준", cert.Cells["J12"].Text);
                // On both screens the birth-date cell stays empty instead of failing or showing a
                // placeholder.
                Assert.Equal("", cert.Cells["J13"].Text);
                Assert.Equal("2025년 04월 20일", cert.Cells["N19"].Text);
            }
        }

        [Fact]
        public async Task Two_users_making_certificates_at_once_each_download_their_own()
        {
            // Two logins give two clients with separate sessions.
            var one = await TestApp.Login();
            var two = await TestApp.Login();
            int first = await Member(one, "첫사용자", "LV6");
            int second = await Member(two, "둘사용자", "LV7");
            // Both users make their certificates before either downloads, so the second build
            // cannot overwrite the first unless the file is shared.
            foreach (string screen in new[] { "Level", "RegList" })
            {
                foreach (var (client, cust) in new[] { (one, first), (two, second) })
                {
                    // No try is saved for these members, so the certificate is built only from the
                    // posted number, date and level.
                    await TestApp.Json(client, "/" + screen + "/ViewExcel", new Dictionary<string, string>
                    {
                        { "CustNo", cust.ToString() }, { "sNumber", "1" }, { "sDate", "2025-04-20" }, { "sLevel", "10" }
                    });
                }
                foreach (var (client, name) in new[] { (one, "첫 사 용 자"), (two, "둘 사 용 자") })
                {
                    // Both downloads ask for the same made-up file name and still get their own
                    // member. So DownloadView serves by the caller's session, not by the name
                    // passed.
                    var cert = await TestApp.Xlsx(client, "/" + screen + "/DownloadView?fileName=x.xlsx");
                    Assert.Equal(name, cert.Cells["J12"].Text);
                }
            }
        }

        [Fact]
        public async Task Card_keeps_each_try_and_the_earliest_start_after_a_test_is_entered_again_earlier()
        {
            var client = await TestApp.Login();
            int cust = await Member(client, "다시입력", "LV5");
            // This fail is dated before the registration's start and is still saved.
            await Save(client, cust, "10", "2025-03-18", 55, "2", "");
            string n10 = await Next(client, "10");
            await Save(client, cust, "10", "2025-04-12", 90, "1", n10);
            await Save(client, cust, "9", "2025-05-10", 85, "1", await Next(client, "9"));

            // The edit form keeps the date: the 03-18 try is deleted and entered again as 03-08.
            int late = No(Row(await TestApp.Page(client, "/Level/Index?CustID=" + cust), 1)[0]);
            await TestApp.Json(client, "/Level/Del_Level", new Dictionary<string, string> { { "CTNo", late.ToString() } });
            // Re-entering the try with an earlier date keeps it as 10급 1차, and it becomes the
            // member's earliest try.
            await Save(client, cust, "10", "2025-03-08", 55, "2", "");

            foreach (string screen in new[] { "Level", "RegList" })
            {
                // The card from RegList must match the one from Level cell for cell.
                var card = await Download(client, screen, "ViewXls", "DownloadView1", new Dictionary<string, string> { { "CustNo", cust.ToString() } });
                Assert.Equal("시작일: 2025년 03월 08일", card.Cells["A4"].Text);
                // After the re-entry, the start date and every try pair must still match, with the
                // moved fail in first place.
                Assert.Equal(new[] { "재", "25.03.08", "90", "25.04.12", "85", "25.05.10" },
                    new[] { "C6", "C7", "D6", "D7", "C8", "C9" }.Select(c => card.Cells[c].Text));
            }
        }
    }
}
