/*
 * Drives the Customer, Report and export actions over HTTP against a small data set that Start
 * seeds once, then checks HTML row order, Excel cells and PDF text. Queries filter by School so
 * that rows from other test classes stay out. Each export is checked by calling its ExportExcel
 * action first and its Download action after. InOrder compares the positions of "<td>name</td>"
 * cells, and Q and U turn one query string into form fields or an escaped URL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Jump.Tests
{
    // Customer screens, on members entered through the member screen.
    public class CustomerTests
    {
        /// <summary>
        /// Only the seeded members have this school. The next-month test gives its member another
        /// school so that it never enters these lists.
        /// </summary>
        private const string School = "고객초";
        /// <summary>
        /// One permit: concurrent Start calls seed one after another, and the second finds seeded
        /// already true.
        /// </summary>
        private static readonly SemaphoreSlim gate = new SemaphoreSlim(1);
        /// <summary>
        /// Set only after every seeding call has returned, so an exception leaves it false and the
        /// next Start seeds again.
        /// </summary>
        private static bool seeded;

        // 홍누리 남 3학년: CU1 3월(등록일 2/25, 미수 30000), 4월; 김바다 여 4학년 비수강: CU2 3월; 이하늘 여 3학년: CU1 4월(미수 10000)
        private static async Task<HttpClient> Start()
        {
            var client = await TestApp.Login();
            await gate.WaitAsync();
            try
            {
                if (!seeded)
                {
                    // CU1 takes TestApp.AddEdu's default time and week, which the roll test reads
                    // back as 월,수,금 16:00. CU2's "0101000", read from Monday, means Tuesday and
                    // Thursday.
                    await TestApp.AddEdu(client, "CU1", "고객반A", 30000);
                    await TestApp.AddEdu(client, "CU2", "고객반B", 20000, "17:00", "0101000");
                    int hong = await TestApp.AddCust(client, "홍누리", School, "3", "0", "010-5105-0001");
                    // The trailing "1" makes 김바다 비수강, which the member Excel shows in column C.
                    int kim = await TestApp.AddCust(client, "김바다", School, "4", "1", "010-5105-0002", "1");
                    int lee = await TestApp.AddCust(client, "이하늘", School, "3", "1", "010-5105-0003");
                    // Hong's March registration is dated 2031-02-25 and owes 30000. The Excel
                    // exports and the registration-date filter in the last test rely on both
                    // values.
                    await TestApp.AddReg(client, hong, "CU1", "2031-03-01", 30000, 30000, "2031-02-25");
                    await TestApp.AddReg(client, hong, "CU1", "2031-04-01", 30000, 0);
                    await TestApp.AddReg(client, kim, "CU2", "2031-03-01", 20000, 0, null, "17:00", "0101000");
                    // 이하늘 owes 10000, so sorting by Misu puts her after 홍누리, who owes 30000.
                    await TestApp.AddReg(client, lee, "CU1", "2031-04-01", 30000, 10000);
                    seeded = true;
                }
            }
            finally
            {
                gate.Release();
            }
            return client;
        }

        private static Dictionary<string, string> Q(string query)
        {
            // Splits on '&' and then on '=', so a value cannot contain either sign, and a repeated
            // key throws in ToDictionary. Values stay unescaped here.
            return query.Split('&').Select(p => p.Split('=')).ToDictionary(p => p[0], p => p[1]);
        }

        private static string U(string path, string query)
        {
            // Rebuilds the query with each value percent-escaped, so Korean school and member
            // names reach the server intact.
            return path + "?" + string.Join("&", Q(query).Select(p => p.Key + "=" + Uri.EscapeDataString(p.Value)));
        }

        private static void InOrder(string page, params string[] names)
        {
            // Takes the first cell for each name. A missing name gives -1 and fails the test, and
            // the positions must rise: 이하늘 at 120 and 홍누리 at 480 pass, the reverse fails.
            var at = names.Select(n => page.IndexOf("<td>" + n + "</td>")).ToList();
            Assert.DoesNotContain(-1, at);
            Assert.Equal(at.OrderBy(i => i), at);
        }

        [Fact]
        public async Task Member_list_filters_orders_and_gives_its_excel_and_pdf()
        {
            var client = await Start();
            // Year 3 and class CU1 leave 홍누리 and 이하늘, since 김바다 is year 4 in CU2. Sorting by name
            // puts 이 before 홍.
            string q = "CustSchool=" + School + "&CustYear=3&CustEdu=CU1&CustOrderby1=Name";
            string page = await TestApp.Page(client, U("/Customer/Index", "gubun=1&" + q));
            InOrder(page, "이하늘", "홍누리");
            Assert.DoesNotContain("김바다", page);
            Assert.Contains("<option value=\"CU1\" selected=\"selected\">고객반A</option>", page);
            Assert.DoesNotContain("<option value=\"Level\"", page); // 회원리스트는 급수로 정렬하지 않는다

            // Without the year and class filters, all three school members are exported. An empty
            // A5 shows there are exactly three rows after the header.
            await TestApp.Json(client, "/Customer/ExportExcel", Q("CustSchool=" + School + "&CustOrderby1=Name"));
            var ws = await TestApp.Xlsx(client, "/Customer/Download");
            Assert.Equal(new[] { "김바다", "비수강", "여자" }, new[] { ws.Cells["A2"].Text, ws.Cells["C2"].Text, ws.Cells["E2"].Text });
            // K4 holds 30000, which matches the 30000 owed on 홍누리's March registration plus the 0
            // on April.
            Assert.Equal(new[] { "홍누리", "수강", "남자", "30000", "010-5105-0001" }, new[] { ws.Cells["A4"].Text, ws.Cells["C4"].Text, ws.Cells["E4"].Text, ws.Cells["K4"].Text, ws.Cells["G4"].Text });
            Assert.Equal("", ws.Cells["A5"].Text);

            string pdf = await TestApp.PdfText(client, U("/Report/MCustomer", "CustSchool=" + School + "&CustGubun=1"));
            Assert.Contains("김바다", pdf);
            Assert.DoesNotContain("홍누리", pdf);
        }

        [Fact]
        public async Task Registration_list_shows_a_month_and_gives_its_three_excels_and_pdf()
        {
            var client = await Start();
            // The March start-date range keeps the March rows of 홍누리 and 김바다; 이하늘 only starts in
            // April.
            string q = "CustSchool=" + School + "&RegStDate1=2031-03-01&RegStDate2=2031-03-31&CustOrderby1=Name";
            string page = await TestApp.Page(client, U("/Customer/RegList", "gubun=1&" + q));
            InOrder(page, "김바다", "홍누리");
            Assert.DoesNotContain("이하늘", page);

            await TestApp.Json(client, "/Customer/ExportExcel1", Q(q));
            var ws = await TestApp.Xlsx(client, "/Customer/Download1");
            Assert.Equal(new[] { "김바다", "고객반B", "여자" }, new[] { ws.Cells["D2"].Text, ws.Cells["C2"].Text, ws.Cells["G2"].Text });
            // Row 3 starts with the registration date 2031-02-25 in column A and the start date
            // 2031-03-01 in column B.
            Assert.Equal(new[] { "2031-02-25", "2031-03-01", "홍누리", "남자", "30000" }, new[] { ws.Cells["A3"].Text, ws.Cells["B3"].Text, ws.Cells["D3"].Text, ws.Cells["G3"].Text, ws.Cells["J3"].Text });
            Assert.Equal("", ws.Cells["D4"].Text);

            await TestApp.Json(client, "/Customer/ExportExcel2", Q(q));
            ws = await TestApp.Xlsx(client, "/Customer/Download2");
            Assert.Equal(new[] { "고객반A", "10급", "홍누리", "2017-05-06" }, new[] { ws.Cells["A3"].Text, ws.Cells["B3"].Text, ws.Cells["C3"].Text, ws.Cells["D3"].Text });

            await TestApp.Json(client, "/Customer/ExportExcel3", Q(q));
            ws = await TestApp.Xlsx(client, "/Customer/Download3");
            // The third export gives 홍누리's start date in column E and the two 30000 amounts seeded
            // for March in columns G and H.
            Assert.Equal(new[] { "고객반A", "홍누리", "2031-03-01", "30000", "30000" }, new[] { ws.Cells["A3"].Text, ws.Cells["B3"].Text, ws.Cells["E3"].Text, ws.Cells["G3"].Text, ws.Cells["H3"].Text });

            string pdf = await TestApp.PdfText(client, U("/Report/MRegList", q));
            Assert.Contains("홍누리", pdf);
            Assert.Contains("김바다", pdf);
            Assert.DoesNotContain("이하늘", pdf);
        }

        [Fact]
        public async Task Next_month_is_added_once_from_the_list_and_moves_the_misu()
        {
            var client = await Start();
            // A separate school keeps 최봄 out of the seeded lists and out of the other tests'
            // orders.
            int cust = await TestApp.AddCust(client, "최봄", "고객추가초", "2", "1", "010-5105-0004");
            // May is registered with 0 owed, so any misu seen later comes from AddReg.
            await TestApp.AddReg(client, cust, "CU2", "2031-05-01", 20000, 0, null, "17:00", "0101000");
            string q = "gubun=1&CustName=최봄";
            // The list row carries the member, start month and class as data attributes, the same
            // values that the add-next-month request below sends back.
            Assert.Contains("data-cust=\"" + cust + "\" data-stdate=\"2031-05-01\" data-code=\"CU2\"", await TestApp.Page(client, U("/Customer/RegList", q)));

            var classes = await TestApp.Json(client, "/Customer/List_Reg");
            Assert.Contains("CU2", classes.GetProperty("code").EnumerateArray().Select(c => c.GetString()));
            var edu = await TestApp.Json(client, "/MCust/Edu_Amt", Q("eCode=CU2"));
            // The request is built as the screen would build it: the class comes from List_Reg,
            // then its time, week and amount come from Edu_Amt.
            var add = Q("TStDate=2031-05-01&TCode=CU2&TTime=" + edu.GetProperty("edu_Time").GetString() + "&TWeek=" + edu.GetProperty("edu_Mon").GetString()
                + "&TCust=" + cust + "&TAmt=" + edu.GetProperty("edu_Amt").GetDouble());

            // success is 1, and misu goes from 0 to 20000, CU2's amount, for the new June row.
            Assert.Equal(1, (await TestApp.Json(client, "/Customer/AddReg", add)).GetProperty("success").GetInt32());
            Assert.Equal(20000, await TestApp.Misu(cust));
            // Sending the same request again returns 0 and leaves misu at 20000: a month already
            // present is not added twice.
            Assert.Equal(0, (await TestApp.Json(client, "/Customer/AddReg", add)).GetProperty("success").GetInt32());
            Assert.Equal(20000, await TestApp.Misu(cust));
            // TStDate was 2031-05-01, and the added row is 2031-06-01, the following month.
            Assert.Contains("<td>2031-06-01</td>", await TestApp.Page(client, U("/Customer/RegList", q + "&RegStDate1=2031-06-01")));
        }

        [Fact]
        public async Task Attendance_roll_has_the_class_days_and_names()
        {
            var client = await Start();
            // Only 홍누리 has a CU1 registration starting in March; 이하늘's CU1 registration starts in
            // April.
            var r = await TestApp.Json(client, "/Customer/PrnRoll", Q("RegDate1=2031-01-01&RegStDate1=2031-03-01&RegStDate2=2031-03-31&CustEdu=CU1&CustSchool=" + School));
            string fileName = r.GetProperty("fileName").GetString();
            Assert.Equal("01출석부.xlsx", fileName);
            var ws = await TestApp.Xlsx(client, "/Customer/Download5?fileName=" + Uri.EscapeDataString(fileName));
            Assert.Equal("2031-03월 고객반A 어린이 음악줄넘기교실", ws.Cells["A2"].Text);
            Assert.Equal("고객반A / 월,수,금 16:00", ws.Cells["A7"].Text);
            // March 1, 2031 is a Saturday, so the Monday, Wednesday and Friday class days run 3/3,
            // 3/5, 3/7 and on to 3/31. The ten columns C to L hold the first ten, ending at 3/24.
            Assert.Equal(new[] { "3/3", "3/5", "3/24" }, new[] { ws.Cells["C9"].Text, ws.Cells["D9"].Text, ws.Cells["L9"].Text });
            // Row 9 holds the dates, row 10 the one member with his phone in column M, and row 11
            // is empty.
            Assert.Equal(new[] { "", "홍누리", "010-5105-0001", "" }, new[] { ws.Cells["B9"].Text, ws.Cells["B10"].Text, ws.Cells["M10"].Text, ws.Cells["B11"].Text });
        }

        [Fact]
        public async Task Sign_list_shows_the_class_and_gives_its_pdf()
        {
            var client = await Start();
            string q = "CustSchool=" + School + "&CustEdu=CU2";
            string page = await TestApp.Page(client, U("/Customer/RegListSign", "gubun=1&" + q));
            Assert.Contains("<td>김바다</td>", page);
            Assert.DoesNotContain("홍누리", page);

            string pdf = await TestApp.PdfText(client, U("/Report/MRegListSign", q));
            Assert.Contains("김바다", pdf);
            Assert.Contains("서명", pdf);
            Assert.DoesNotContain("홍누리", pdf);
        }

        [Fact]
        public async Task Year_list_marks_twelve_months_and_gives_its_excel()
        {
            var client = await Start();
            string q = "CustSchool=" + School + "&RegStDate=2031-02-01&CustOrderby1=Name";
            string page = await TestApp.Page(client, U("/Customer/RegListYear", "gubun=1&" + q));
            Assert.Contains("<th>2031-02</th>", page);
            Assert.Contains("<th>2032-01</th>", page);
            InOrder(page, "김바다", "이하늘", "홍누리");

            await TestApp.Json(client, "/Customer/ExportExcel4", Q(q));
            var ws = await TestApp.Xlsx(client, "/Customer/Download4");
            // J to U are the twelve month columns, so K is 2031-03 and L is 2031-04. 김바다 is marked
            // only in March, 이하늘 only in April, and 홍누리 in both.
            Assert.Equal(new[] { "2031-02", "2032-01" }, new[] { ws.Cells["J1"].Text, ws.Cells["U1"].Text });
            Assert.Equal(new[] { "김바다", "여자", "O", "" }, new[] { ws.Cells["B2"].Text, ws.Cells["E2"].Text, ws.Cells["K2"].Text, ws.Cells["L2"].Text });
            Assert.Equal(new[] { "이하늘", "", "O" }, new[] { ws.Cells["B3"].Text, ws.Cells["K3"].Text, ws.Cells["L3"].Text });
            Assert.Equal(new[] { "홍누리", "O", "O" }, new[] { ws.Cells["B4"].Text, ws.Cells["K4"].Text, ws.Cells["L4"].Text });
        }

        // Filters and orders the lists rest on; the screens before a search have no rows.
        [Fact]
        public async Task Filters_and_orders_pick_the_right_rows()
        {
            var client = await Start();
            // CustMisu=1 keeps members who owe something. Sorting by Misu puts 홍누리 (30000) before
            // 이하늘 (10000), and 김바다, who owes nothing, drops out.
            string members = await TestApp.Page(client, U("/Customer/Index", "gubun=1&CustSchool=" + School + "&CustMisu=1&CustOrderby1=Misu"));
            InOrder(members, "홍누리", "이하늘");
            Assert.DoesNotContain("김바다", members);

            string regs = await TestApp.Page(client, U("/Customer/RegList", "gubun=1&CustSchool=" + School + "&CustMisu=1&CustOrderby1=Misu"));
            InOrder(regs, "홍누리", "이하늘");
            Assert.DoesNotContain("김바다", regs);
            // The RegDate range filters on registration date: only 홍누리's March row has one inside
            // February, 2031-02-25.
            regs = await TestApp.Page(client, U("/Customer/RegList", "gubun=1&RegDate1=2031-02-01&RegDate2=2031-02-28&CustSchool=" + School));
            Assert.Contains("홍누리", regs);
            Assert.DoesNotContain("이하늘", regs);
            // The phone filter matches part of a number; 5105-0002 is 김바다's.
            regs = await TestApp.Page(client, U("/Customer/RegListSign", "gubun=1&CustTel=5105-0002"));
            Assert.Contains("김바다", regs);
            Assert.DoesNotContain("홍누리", regs);

            string year = await TestApp.Page(client, U("/Customer/RegListYear", "gubun=1&RegStDate=2031-02-01&CustSchool=" + School + "&CustYear=3&CustOrderby1=Name"));
            InOrder(year, "이하늘", "홍누리");
            Assert.DoesNotContain("김바다", year);

            // None of these URLs carries gubun=1, which every search above sends.
            foreach (var screen in new[] { "/Customer/Index", "/Customer/RegList", "/Customer/RegListSign", "/Customer/RegListYear" })
            {
                Assert.DoesNotContain("홍누리", await TestApp.Page(client, screen));
            }
        }
    }
}
