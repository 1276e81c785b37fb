/*
 * Checks the member screen MCust/Index and its JSON actions against exact rendered markup. It
 * covers class upkeep (Save_Edu, Edu_Amt, Del_Edu), members (Save_Cust, the Index form post,
 * Del_Cust), registrations and misu (Modify_Reg, Del_Reg), and the ledger workbook. Search builds
 * a list query, Link is the encoded fragment each member row links with, and Key pulls a row's
 * hidden key out of the page so later calls can target that row. The last test opens JumpDbContext
 * directly to confirm the database rows are gone.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Jump.DAL.DataContext;
using Xunit;

namespace Jump.Tests
{
    // The member screen MCust/Index (the compiled page) and MCustController's jobs.
    public class MCustTests
    {
        private static string Search(string gubun, string find, string edu = "")
        {
            // xGubun=1 asks for the search list. Gubun must be one of the Gubun select's option
            // values, and an empty CustEdu means every class.
            return "/MCust/Index?xGubun=1&Gubun=" + gubun + "&FindStr=" + find + "&CustEdu=" + edu;
        }

        private static string Link(int cust)
        {
            // The ampersands are HTML-encoded, as they appear in the rendered href. The trailing
            // separator keeps the link for key 12 from also matching 123.
            return "xGubun=2&amp;CustID=" + cust + "&amp;";
        }

        // The hidden key (eNo, sNo) of the table row whose markup goes on with the given text.
        private static string Key(string page, string name, string next)
        {
            // The hidden input must be followed directly by next, so the key returned is the one
            // on the row whose markup goes on with that text. If no row matches, the result is an
            // empty string.
            return Regex.Match(page, "name=\"" + name + "\" type=\"hidden\" value=\"(\\d+)\" />" + Regex.Escape(next)).Groups[1].Value;
        }

        [Fact]
        public async Task Page_renders_the_search_form_with_its_selects_and_keeps_the_search()
        {
            var client = await TestApp.Login();
            string page = await TestApp.Page(client, "/MCust/Index");
            // The search form submits by GET to the site root.
            Assert.Contains("<form class=\"form-group\" method=\"get\" action=\"/\">", page);
            Assert.Contains("name=\"xGubun\" value=\"1\"", page);
            // The default page selects the first option of each select, so with no query the
            // search is by member name.
            Assert.Contains("<select name=\"Gubun\"><option value=\"회원명\" selected=\"selected\">회원명</option><option value=\"전화번호\">전화번호</option><option value=\"학교\">학교</option><option value=\"시작월\">시작월</option></select>", page);
            Assert.Contains("<select name=\"CustEdu\"><option value=\"\" selected=\"selected\">전체</option>", page);
            Assert.Contains("<select name=\"CustSex\"><option value=\"0\" selected=\"selected\">남</option><option value=\"1\">여</option></select>", page);
            Assert.Contains("<option value=\"12\">12</option></select>", page);
            Assert.Contains("href=\"/?xGubun=2&amp;CustName=%EC%8B%A0%EA%B7%9C%ED%9A%8C%EC%9B%90\">신규회원</a>", page);
            Assert.Contains("<script src=\"/js/mcust.js\"", page);

            // The search text is HTML-encoded when it is echoed back, and the chosen Gubun stays
            // selected.
            page = await TestApp.Page(client, Search("학교", "없는학교<x>"));
            Assert.Contains("<option value=\"학교\" selected=\"selected\">학교</option>", page);
            Assert.Contains("name=\"FindStr\" value=\"없는학교&lt;x&gt;\"", page);

            // xGubun=2 with no CustID opens a new-member form: CustID is 0 and the name is taken
            // from the query.
            page = await TestApp.Page(client, "/MCust/Index?xGubun=2&CustName=신규회원");
            Assert.Contains("<input name=\"CustName\" required value=\"신규회원\" />", page);
            Assert.Contains("<input name=\"CustID\" type=\"hidden\" value=\"0\" />", page);
        }

        [Fact]
        public async Task Classes_are_added_changed_and_deleted_and_a_taken_code_is_refused()
        {
            var client = await TestApp.Login();
            await TestApp.AddEdu(client, "MCA1", "관리반1", 40000);
            await TestApp.AddEdu(client, "MCA2", "관리반2", 50000);
            // eNo 0 asks for a new class, and reusing an existing code is refused with a message
            // in r instead of "success".
            var dup = await TestApp.Json(client, "/MCust/Save_Edu", new Dictionary<string, string> { { "eCode", "MCA1" }, { "eName", "x" }, { "eAmt", "1" }, { "eTime", "" }, { "eMon", "" }, { "eNo", "0" } });
            Assert.Equal("동일한 에듀 코드가 존재합니다.", dup.GetProperty("r").GetString());

            string page = await TestApp.Page(client, "/MCust/Index");
            // This finds the key of MCA2's row by the code input that follows it.
            string no = Key(page, "eNo", "<input name=\"eCode\" size=\"6\" required value=\"MCA2\"");
            var r = await TestApp.Json(client, "/MCust/Save_Edu", new Dictionary<string, string> { { "eCode", "MCA2" }, { "eName", "관리반2바뀜" }, { "eAmt", "70000" }, { "eTime", "17:00" }, { "eMon", "0101000" }, { "eNo", no } });
            Assert.Equal("success", r.GetProperty("r").GetString());
            page = await TestApp.Page(client, "/MCust/Index");
            Assert.Contains("<option value=\"MCA2\">관리반2바뀜</option>", page);
            // Changing the same row's code to one that another row already holds is refused as
            // well.
            var taken = await TestApp.Json(client, "/MCust/Save_Edu", new Dictionary<string, string> { { "eCode", "MCA1" }, { "eName", "관리반2바뀜" }, { "eAmt", "70000" }, { "eTime", "17:00" }, { "eMon", "0101000" }, { "eNo", no } });
            Assert.Equal("동일한 에듀 코드가 존재합니다.", taken.GetProperty("r").GetString());

            // Edu_Amt reads back the fee and the eMon string that were saved.
            var amt = await TestApp.Json(client, "/MCust/Edu_Amt", new Dictionary<string, string> { { "eCode", "MCA2" } });
            Assert.Equal(70000, amt.GetProperty("edu_Amt").GetDouble());
            Assert.Equal("0101000", amt.GetProperty("edu_Mon").GetString());

            // Del_Edu takes the row key, and the class leaves the select options.
            await TestApp.Json(client, "/MCust/Del_Edu", new Dictionary<string, string> { { "eNo", no } });
            Assert.DoesNotContain("value=\"MCA2\"", await TestApp.Page(client, "/MCust/Index"));
        }

        [Fact]
        public async Task Members_saved_are_found_by_name_phone_and_school_and_one_opens_with_its_level_grid()
        {
            var client = await TestApp.Login();
            int a = await TestApp.AddCust(client, "회원관리갑", "관리초", "2", "0", "010-4040-0001");
            int b = await TestApp.AddCust(client, "회원관리을", "관리중", "1", "1", "010-4040-0002");
            // A non-zero CustID makes Save_Cust change that member. The key it returns in cid is
            // the same one.
            var r = await TestApp.Json(client, "/MCust/Save_Cust", new Dictionary<string, string>
            {
                { "CustID", a.ToString() }, { "CustName", "회원관리갑" }, { "CustSchool", "관리초등" }, { "CustYear", "5" }, { "CustTel1", "010-4040-0001" },
                { "CustAddr1", "부산시" }, { "CustMemo1", "바뀜" }, { "CustSex", "0" }, { "CustGubun", "1" }
            });
            Assert.Equal(a, r.GetProperty("cid").GetInt32());

            // Each search matches part of the field: the shared name prefix finds both members and
            // part of a phone number finds one. The school search uses the changed school, which
            // only the first member now has.
            string byName = await TestApp.Page(client, Search("회원명", "회원관리"));
            string byTel = await TestApp.Page(client, Search("전화번호", "4040-0002"));
            string bySchool = await TestApp.Page(client, Search("학교", "관리초등"));
            Assert.Contains(Link(a), byName);
            Assert.Contains(Link(b), byName);
            Assert.Contains(Link(b), byTel);
            Assert.DoesNotContain(Link(a), byTel);
            Assert.Contains(Link(a), bySchool);
            Assert.DoesNotContain(Link(b), bySchool);

            // The two tries go through Level/Save_Level as a GET query string, with no check of
            // the result.
            foreach (var t in new[] { "2031-01-05&CTHap=70&CTPass=2", "2031-02-05&CTHap=90&CTPass=1&CTNumber=7" })
            {
                await client.GetAsync("/Level/Save_Level?CTLevel=10&CTDate=" + t + "&CTAmtDate=&CTAmt=0&CTMemo=&CustID=" + a + "&CTNo=0");
            }
            string page = await TestApp.Page(client, "/MCust/Index?xGubun=2&CustID=" + a);
            Assert.Contains("<input name=\"CustSchool\" value=\"관리초등\" />", page);
            Assert.Contains("<input name=\"CustMemo1\" size=\"30\" value=\"바뀜\" />", page);
            Assert.Contains("<option value=\"5\" selected=\"selected\">5</option>", page);
            // CustGubun 1, saved above, is shown selected as 비수강.
            Assert.Contains("<option value=\"1\" selected=\"selected\">비수강</option>", page);
            // The member form links to the Level screen for the same member.
            Assert.Contains("href=\"/Level?CustID=" + a + "\">급수관리</a>", page);
            // 10급 is the first column: its first try failed, the second passed with number 7.
            Assert.Contains("<tr><th>1차</th><td>2031-01-05<br />70 / <br />불합격</td>", page);
            Assert.Contains("<tr><th>2차</th><td>2031-02-05<br />90 / 7<br />합격</td>", page);
        }

        [Fact]
        public async Task Index_post_adds_a_member_and_one_without_a_name_stays()
        {
            var client = await TestApp.Login();
            // The form posts fields under the MCustSave prefix, together with sGubun.
            var form = new Dictionary<string, string> { { "sGubun", "1" }, { "MCustSave.MCust_ID", "0" }, { "MCustSave.MCust_Name", "회원관리폼" }, { "MCustSave.MCust_Sex", "1" } };
            var res = await TestApp.PostForm(client, "/MCust/Index", form);
            // A successful save answers with a redirect, and the new member can then be found by
            // name.
            Assert.Equal(HttpStatusCode.Redirect, res.StatusCode);
            Assert.Contains(">회원관리폼</a>", await TestApp.Page(client, Search("회원명", "회원관리폼")));

            form.Remove("MCustSave.MCust_Name");
            res = await TestApp.PostForm(client, "/MCust/Index", form);
            // With no name the save does not happen. The same request answers 200 with the form
            // page rendered again, which the CustEdu select confirms.
            Assert.Equal(HttpStatusCode.OK, res.StatusCode);
            Assert.Contains("name=\"CustEdu\"", await res.Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task Registrations_move_the_misu_and_find_the_member_by_month_and_class()
        {
            var client = await TestApp.Login();
            await TestApp.AddEdu(client, "MCA4", "관리반4", 50000);
            int c = await TestApp.AddCust(client, "회원관리병");
            // Two registrations leave 20000 and 10000 unpaid.
            await TestApp.AddReg(client, c, "MCA4", "2032-05-01", 50000, 20000);
            await TestApp.AddReg(client, c, "MCA4", "2032-06-01", 50000, 10000);
            string page = await TestApp.Page(client, "/MCust/Index?xGubun=2&CustID=" + c);
            // The misu on the member page is the sum over its registrations: 20000 + 10000 =
            // 30000.
            Assert.Contains("<b id=\"custMisu\">30000</b>", page);
            // Searching by 시작월 finds the member through a registration that starts in that month.
            // An empty name with a class code finds it through that class.
            Assert.Contains(Link(c), await TestApp.Page(client, Search("시작월", "2032-06")));
            Assert.Contains(Link(c), await TestApp.Page(client, Search("회원명", "", "MCA4")));

            // Each registration's hidden sNo is found by the start-date cell that follows it.
            string may = Key(page, "sNo", "2032-05-01</td>"), june = Key(page, "sNo", "2032-06-01</td>");
            await TestApp.Json(client, "/MCust/Modify_Reg", new Dictionary<string, string> { { "sNo", may }, { "sCode", "MCA4" }, { "sDate", "2032-05-03" }, { "sAmt", "50000" }, { "sMisu", "5000" }, { "sMemo", "일부수금" } });
            // Lowering May's misu from 20000 to 5000 gives 5000 + 10000 = 15000.
            Assert.Equal(15000, await TestApp.Misu(c));
            // Del_Reg takes the key as eNo. After deleting June only May's 5000 is left, and the
            // month search no longer finds the member.
            await TestApp.Json(client, "/MCust/Del_Reg", new Dictionary<string, string> { { "eNo", june } });
            page = await TestApp.Page(client, "/MCust/Index?xGubun=2&CustID=" + c);
            Assert.Contains("<b id=\"custMisu\">5000</b>", page);
            Assert.Contains("<input name=\"sMemo\" value=\"일부수금\" />", page);
            Assert.DoesNotContain(Link(c), await TestApp.Page(client, Search("시작월", "2032-06")));
        }

        [Fact]
        public async Task Ledger_xlsx_holds_the_member_and_its_registrations()
        {
            var client = await TestApp.Login();
            await TestApp.AddEdu(client, "MCA5", "관리반5", 30000);
            int d = await TestApp.AddCust(client, "회원관리정", "관리고", "4", "1", "010-4040-0004");
            await TestApp.AddReg(client, d, "MCA5", "2032-05-01", 30000, 0);
            // ViewExcel gets the member fields from the request and also reads the member's
            // registrations by CustNo.
            var f = await TestApp.Json(client, "/MCust/ViewExcel", new Dictionary<string, string>
            {
                { "CustNo", d.ToString() }, { "CustName", "회원관리정" }, { "CustSex", "1" }, { "CustSchool", "관리고" }, { "CustYear", "4" }, { "CustHTel", "010-4040-0004" }, { "CustAddr", "서울시 1동" }
            });
            string file = f.GetProperty("f").GetString();
            Assert.Equal("회원관리정개별관리대장.xlsx", file);
            // The file name is passed without URL-escaping here.
            var sheet = await TestApp.Xlsx(client, "/MCust/DownloadView?fileName=" + file);
            Assert.Equal("회원관리정 개별관리대장", sheet.Cells["A1"].Text);
            // Sex 1 is written as 여. A3 holds the registration's start date and A6 its year.
            Assert.Equal(new[] { "회원관리정", "여", "관리고", "4", "010-4040-0004", "서울시 1동", "2032-05-01", "2032" },
                new[] { "B3", "D3", "E3", "G3", "H3", "J3", "A3", "A6" }.Select(x => sheet.Cells[x].Text));
            // The registration cell puts the class name, the yy-MM-dd start date and 신규 on
            // separate lines.
            Assert.Equal("관리반5\n32-05-01\n신규", sheet.Cells["F6"].Text);
        }

        [Fact]
        public async Task Deleting_a_member_removes_it_with_its_registrations()
        {
            var client = await TestApp.Login();
            int e = await TestApp.AddCust(client, "회원관리무");
            // The registration names a class code that no test step adds.
            await TestApp.AddReg(client, e, "MCA6", "2032-07-01", 30000, 10000);
            var r = await TestApp.Json(client, "/MCust/Del_Cust", new Dictionary<string, string> { { "CustID", e.ToString() } });
            Assert.Equal("success", r.GetProperty("r").GetString());
            Assert.DoesNotContain(Link(e), await TestApp.Page(client, Search("회원명", "회원관리무")));
            // With the member gone, the member view renders no registration table.
            Assert.DoesNotContain("regTable", await TestApp.Page(client, "/MCust/Index?xGubun=2&CustID=" + e));
            using (var db = new JumpDbContext())
            {
                // Del_Cust also removes the member's registrations from the database, not just
                // from the page.
                Assert.False(db.MCustReg.Any(x => x.MCR_Cust == e));
            }
        }
    }
}
