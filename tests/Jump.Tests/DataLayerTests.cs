/*
 * Seeds two classes, three members, five registrations and three level tests through the HTTP
 * actions. The tests then call JumpBLL's list methods directly through TestApp.Bll() and compare
 * joined names or fields. Every query passes the name prefix "DL", so only these members count.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Jump.Tests
{
    // The rules of JumpBLL's lists, on data entered through the screens' own actions.
    public class DataLayerTests
    {
        /// <summary>
        /// Member ids returned by AddCust; once m1 is above 0, Seed returns at once.
        /// </summary>
        private static int m1, m2, m3;

        private static async Task Seed()
        {
            if (m1 > 0) return;
            var c = await TestApp.Login();
            await TestApp.AddEdu(c, "DLA", "DL줄넘기A", 50000, "16:00", "1010100");
            await TestApp.AddEdu(c, "DLB", "DL줄넘기B", 40000, "17:00", "0101000");
            m1 = await TestApp.AddCust(c, "DL가나", "DL초A", "2", "0", "010-7100-0001", "0");
            m2 = await TestApp.AddCust(c, "DL다라", "DL초B", "3", "1", "010-7100-0002", "1");
            m3 = await TestApp.AddCust(c, "DL마바", "DL초A", "3", "0", "010-7100-0003", "0");
            // The fifth AddReg argument is the amount owed. m1 ends up owing 20000, m2 owes 40000
            // and m3 owes nothing, which the misu filters and sorts below rely on.
            await TestApp.AddReg(c, m1, "DLA", "2025-11-03", 50000, 0, "2025-11-01");
            await TestApp.AddReg(c, m1, "DLA", "2026-01-05", 30000, 20000, "2026-01-02");
            await TestApp.AddReg(c, m2, "DLB", "2025-12-01", 0, 40000, "2025-11-28");
            await TestApp.AddReg(c, m3, "DLA", "2026-03-02", 50000, 0, "2026-03-01");
            // m3's November 2026 start is the thirteenth month after 2025-11, outside the year
            // list tested below.
            await TestApp.AddReg(c, m3, "DLA", "2026-11-02", 50000, 0, "2026-11-01");
            // Each entry is member, level, test date, pass ("1" pass, "2" fail) and number. m1
            // passes 10급 and then fails 9급.
            foreach (var t in new[] { new[] { "" + m1, "10", "2026-01-10", "1", "1" }, new[] { "" + m1, "9", "2026-01-20", "2", "" }, new[] { "" + m3, "10", "2026-03-15", "1", "2" } })
            {
                var r = await TestApp.Json(c, "/Level/Save_Level", new Dictionary<string, string>
                {
                    { "CTLevel", t[1] }, { "CTDate", t[2] }, { "CTHap", "80" }, { "CTPass", t[3] }, { "CTAmtDate", t[2] },
                    { "CTAmt", "10000" }, { "CTNumber", t[4] }, { "CTMemo", "" }, { "CustID", t[0] }, { "CTNo", "0" }
                });
                Assert.Equal("success", r.GetProperty("result").GetString());
            }
        }

        private static string Names(IEnumerable<string> names)
        {
            return string.Join(",", names);
        }

        [Fact]
        public async Task Member_list_filters_and_orders()
        {
            await Seed();
            var b = TestApp.Bll();
            System.Func<string, string, string, string, string, string, string, string, string, string> all =
                (tel, edu, school, year, misu, o1, o2, gubun, name) => Names(b.CustAllList(name ?? "DL", tel, null, edu, school, year, misu, null, o1, o2, gubun).Select(m => m.MCust_Name));

            Assert.Equal("DL다라", all("7100-0002", null, null, null, null, null, null, null, null));
            Assert.Equal("DL다라", all(null, "DLB", null, null, null, null, null, null, null));
            Assert.Equal("DL가나,DL마바", all(null, null, "DL초A", null, null, "Name", null, null, null));
            Assert.Equal("DL다라,DL마바", all(null, null, null, "3", null, "Name", null, null, null));
            // Misu "1" keeps members who owe, largest first: DL다라 with 40000, then DL가나 with
            // 20000.
            Assert.Equal("DL다라,DL가나", all(null, null, null, null, "1", "Misu", null, null, null));
            Assert.Equal("DL마바", all(null, null, null, null, "0", null, null, null, null));
            Assert.Equal("DL다라", all(null, null, null, null, null, null, null, "1", null));
            // Sorted by school first, then by misu descending within DL초A: DL가나 (20000) before
            // DL마바 (0), then DL초B.
            Assert.Equal("DL가나,DL마바,DL다라", all(null, null, null, null, null, "School", "Misu", null, null));
            Assert.Equal("DL가나,DL다라,DL마바", all(null, null, null, null, null, "Year", "Name", null, null));
        }

        [Fact]
        public async Task Registration_list_filters_dates_misu_and_orders()
        {
            await Seed();
            var b = TestApp.Bll();
            // The first date pair filters on registration date. m2's December start was registered
            // 2025-11-28 and drops out, leaving m1's row registered 2026-01-02.
            var byDate = b.CustRegList("2025-12-01", "2026-01-31", "DL", null, null, null, null, null, null, null, null, null);
            // Int1 is the 20000 owed and Int2 the 30000 amount, the reverse of the order AddReg
            // takes them in.
            Assert.Equal("DL가나 2026-01-05 DL줄넘기A 20000 30000 2026-01-02", string.Join(";", byDate.Select(r => r.Str4 + " " + r.Str2 + " " + r.Str3 + " " + r.Int1 + " " + r.Int2 + " " + r.Str12)));
            Assert.Equal(m1, byDate[0].Int3);
            // The sixth and seventh arguments filter on start date; m1's 2025-11-03 and m3's
            // 2026-11-02 fall outside the range.
            Assert.Equal("DL다라,DL가나,DL마바", Names(b.CustRegList(null, null, "DL", null, null, "2025-12-01", "2026-03-31", null, null, null, "StDate", null).Select(r => r.Str4)));
            Assert.Equal("DL다라,DL가나", Names(b.CustRegList(null, null, "DL", null, null, null, null, null, null, "1", "Misu", null).Select(r => r.Str4)));
            // Sorted by name and then by StDate, with one row per registration, so DL가나's two
            // starts come first.
            Assert.Equal("2025-11-03,2026-01-05,2025-12-01,2026-03-02,2026-11-02", Names(b.CustRegList(null, null, "DL", null, null, null, null, null, null, null, "Name", "StDate").Select(r => r.Str2)));
        }

        [Fact]
        public async Task Year_list_marks_twelve_months_from_the_start_month()
        {
            await Seed();
            // Cust_1 is 2025-11, Cust_3 is 2026-01 and Cust_5 is 2026-03. Cust_12 is 2026-10, so
            // m3's 2026-11 start has no column.
            var rows = TestApp.Bll().YearRegList("DL", null, null, "2025-11-01", null, null, null, "Name", null);
            Assert.Equal("DL가나,DL다라,DL마바", Names(rows.Select(r => r.Cust_Name)));
            Assert.Equal("O,,O", rows[0].Cust_1 + "," + rows[0].Cust_2 + "," + rows[0].Cust_3);
            Assert.Equal("O", rows[1].Cust_2);
            Assert.Equal("여자", rows[1].Cust_Sex);
            Assert.Equal("O,", rows[2].Cust_5 + "," + rows[2].Cust_12);
        }

        [Fact]
        public async Task Roll_numbers_members_and_lists_the_class_days_of_the_month()
        {
            await Seed();
            var rows = TestApp.Bll().RollList(null, null, "DL", null, "DLA", "2026-03-01", "2026-03-31", null, null, null, null, null);
            var r = Assert.Single(rows);
            Assert.Equal(1, r.Int1);
            Assert.Equal("DL마바 DL줄넘기A 1010100 16:00", r.Str1 + " " + r.Str13 + " " + r.Str14 + " " + r.Str15);
            // DLA meets Monday, Wednesday and Friday. March 2026 has thirteen such days starting
            // 3/2, and Str2 to Str11 keep the first ten, up to 3/23.
            Assert.Equal("3/2,3/4,3/6,3/9,3/11,3/13,3/16,3/18,3/20,3/23", Names(new[] { r.Str2, r.Str3, r.Str4, r.Str5, r.Str6, r.Str7, r.Str8, r.Str9, r.Str10, r.Str11 }));
            // Int1 numbers the rows from 1 in list order: m1's November row, then m2's December
            // row.
            Assert.Equal(new[] { 1, 2 }, TestApp.Bll().RollList(null, null, "DL", null, null, "2025-11-01", "2025-12-31", null, null, null, "Name", null).Select(x => x.Int1));
        }

        [Fact]
        public async Task Member_search_by_start_month_and_class()
        {
            await Seed();
            var b = TestApp.Bll();
            // With "시작월", the first argument is a start month, so the DL prefix is applied here
            // instead. m2 is the only DL member starting in 2025-12.
            Assert.Equal("DL다라", Names(b.CustList("2025-12", null, "시작월").Select(m => m.MCust_Name).Where(n => n.StartsWith("DL"))));
            // The name prefix DL and class DLB leave only m2.
            Assert.Equal("DL다라", Names(b.CustList("DL", "DLB", "0").Select(m => m.MCust_Name)));
        }

        [Fact]
        public async Task Level_lists_group_by_level_and_test_date()
        {
            await Seed();
            var b = TestApp.Bll();
            var counts = Assert.Single(b.LevelNumber(null, null, "DL", null, null, null, null));
            // Both 10급 tests passed and give 2, while the one 9급 test failed and gives 0.
            Assert.Equal("2,0", counts.Str10 + "," + counts.Str9);

            var pyo = b.PyoList(null, null, "DL", null, null, null, null, null, null, null);
            // One row per test in date order, with Int3 numbering them from 1.
            Assert.Equal("1 2026-01-10,2 2026-01-20,3 2026-03-15", Names(pyo.Select(r => r.Int3 + " " + r.Str1)));

            // Pass "2" leaves only m1's failed 9급 test. Str14 shows 10급, the level m1 passed ten
            // days earlier.
            var fail = Assert.Single(b.PassList(null, null, "DL", null, null, null, "2", null, null, null));
            Assert.Equal("9급 불합격 10급", fail.Str3 + " " + fail.Str8 + " " + fail.Str14);
            Assert.Equal("DL가나,DL마바", Names(b.PassList(null, null, "DL", null, null, null, null, "10", "Name", null).Select(r => r.Str4)));

            var pre = Assert.Single(b.PreRegList(null, null, "DL", null, null, "2026-03-01", "2026-03-31", null, null, null, null, null));
            // m3 starts in March holding 10급, with number "2" from its March test. Str2 shows 9급,
            // the next level up.
            Assert.Equal("9급 10급 2", pre.Str2 + " " + pre.Str9 + " " + pre.Str10);
        }
    }
}
