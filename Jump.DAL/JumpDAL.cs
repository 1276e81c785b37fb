/*
 * Implements IJumpDAL over JumpDbContext. Each query runs in a short-lived context and first
 * narrows customers, registrations or tests with optional filters, where a null or empty argument
 * means no filter. It then joins them and reshapes the rows into MCustomer, TempModel or YearModel
 * objects whose StrN and IntN slots are listed above each method. Filtering runs in the database,
 * while class and level names and the optional two-key ordering are applied in memory afterwards
 * through shared helpers. LevelRank puts level codes on one ascending scale, which Highest and
 * NextLevel use to find a customer's best pass and the level to test next. Dates are text and are
 * compared as strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jump.BLL;
using Jump.DAL.DataContext;
using Jump.IDAL;
using Jump.Model;

namespace Jump.DAL
{
    public class JumpDAL : IJumpDAL
    {
        // 빈 조건은 조건이 없는 것으로 본다.
        private static bool Has(string s)
        {
            // Whitespace is not empty here, so a single space still applies a filter, e.g.
            // Contains(" ").
            return !string.IsNullOrEmpty(s);
        }

        // 급수 순위: 10급("10")이 1, 1급("1")이 10, 마스터 1..3단("11".."13")이 11..13, 없으면 0
        public static int LevelRank(string code)
        {
            int c;
            // Anything non-numeric or outside 1..13 ranks 0, below every real level, so Highest
            // never prefers it over a real pass.
            if (!int.TryParse(code, out c) || c < 1 || c > 13) return 0;
            return c <= 10 ? 11 - c : c;
        }

        // 합격한 가장 높은 급수 다음에 응시할 급수 코드 (합격이 없으면 10급)
        public static string NextLevel(int heldRank)
        {
            // Capped at 13, so a holder of 마스터 3단 is offered 3단 again. Example: 7급 has rank 4, so
            // r = 5 and the code is 11 - 5 = "6"; rank 0 gives "10" and rank 10 (1급) gives "11".
            // Callers here pass ranks from LevelRank, 0..13.
            int r = Math.Min(heldRank + 1, 13);
            return (r <= 10 ? 11 - r : r).ToString();
        }

        private static string LevelName(string code)
        {
            // Unknown or null codes give "", so an unrecognised level shows as blank.
            return code != null && JumpBLL.Levels.ContainsKey(code) ? JumpBLL.Levels[code] : "";
        }

        // 정렬: Orderby1을 먼저, Orderby2를 다음으로 (JumpBLL.Orders의 키; 이 목록에 없는 키는 무시)
        private static List<T> Sort<T>(List<T> rows, string order1, string order2, Func<string, Func<T, object>> key)
        {
            // OrderBy on a constant key keeps the input order, because LINQ sorting is stable, and
            // yields an IOrderedEnumerable for ThenBy; with no usable key the list comes back in
            // its original order.
            IOrderedEnumerable<T> sorted = rows.OrderBy(r => 0);
            foreach (var order in new[] { order1, order2 })
            {
                // An empty or unknown key adds nothing. Keys compare through
                // Comparer<object>.Default, so each selector must return one comparable type, and
                // selectors negate numbers to sort them descending. Example: order1 "School" and
                // order2 "Name" sort by school, then name, and ties keep the query order.
                var k = Has(order) ? key(order) : null;
                if (k != null) sorted = sorted.ThenBy(k, Comparer<object>.Default);
            }
            return sorted.ToList();
        }

        private static IQueryable<MCustomer> Customers(JumpDbContext db, string CustName, string CustTel, string CustSchool, string CustYear)
        {
            // Only builds a query; callers extend or join it, so these filters run in the
            // database. The phone matches either column, CustYear must match exactly, and the
            // other fields match substrings.
            var c = db.MCustomer.AsQueryable();
            if (Has(CustName)) c = c.Where(a => a.MCust_Name.Contains(CustName));
            if (Has(CustTel)) c = c.Where(a => a.MCust_HTel.Contains(CustTel) || a.MCust_PTel.Contains(CustTel));
            if (Has(CustSchool)) c = c.Where(a => a.MCust_School.Contains(CustSchool));
            if (Has(CustYear)) c = c.Where(a => a.MCust_Year == CustYear);
            return c;
        }

        private static Dictionary<string, string> EduNames(JumpDbContext db)
        {
            var names = new Dictionary<string, string>();
            // Loads every class once. The first name seen wins when codes repeat, and null codes
            // are skipped so the dictionary never receives a null key.
            foreach (var e in db.MCodeItem.ToList())
            {
                if (e.MC_Code != null && !names.ContainsKey(e.MC_Code)) names.Add(e.MC_Code, e.MC_Name);
            }
            return names;
        }

        private static string Get(Dictionary<string, string> map, string key)
        {
            // A missing or null key gives an empty label.
            return key != null && map.ContainsKey(key) ? map[key] : "";
        }

        // 회원별로 합격한 시험들
        private static ILookup<int, MCustTrain> Passes(JumpDbContext db, List<int> custs)
        {
            // Only passes (MCT_Pass "1") of the given customers, fetched in one query. Indexing
            // the lookup with a customer who has none yields an empty sequence, not an exception.
            return db.MCustTrain.Where(t => t.MCT_Pass == "1" && custs.Contains(t.MCT_Cust)).ToList().ToLookup(t => t.MCT_Cust);
        }

        private static MCustTrain Highest(IEnumerable<MCustTrain> passes)
        {
            // Best pass by LevelRank, or null for none; among equal ranks the first in input order
            // wins.
            return passes.OrderByDescending(t => LevelRank(t.MCT_Level)).FirstOrDefault();
        }

        public List<MCustomer> CustAllList(string CustName, string CustTel, string CustMemo, string CustEdu, string CustSchool, string CustYear, string CustMisu, string CustAddr, string CustOrderby1, string CustOrderby2, string CustGubun)
        {
            using (var db = new JumpDbContext())
            {
                var c = Customers(db, CustName, CustTel, CustSchool, CustYear);
                if (Has(CustMemo)) c = c.Where(a => a.MCust_Memo1.Contains(CustMemo) || a.MCust_Memo2.Contains(CustMemo));
                // The customer needs at least one registration in that class.
                if (Has(CustEdu)) c = c.Where(a => db.MCustReg.Any(r => r.MCR_Cust == a.MCust_ID && r.MCR_Code == CustEdu));
                // Tests the customer's total MCust_Misu; values other than "1" and "0" leave it
                // unfiltered.
                if (CustMisu == "1") c = c.Where(a => a.MCust_Misu > 0);
                if (CustMisu == "0") c = c.Where(a => a.MCust_Misu <= 0);
                if (Has(CustAddr)) c = c.Where(a => a.MCust_Addr1.Contains(CustAddr) || a.MCust_Addr2.Contains(CustAddr));
                if (Has(CustGubun)) c = c.Where(a => a.MCust_Gubun == CustGubun);

                // MCust_ID is the base order that Sort keeps for ties; "Misu" negates the balance
                // so larger debts come first.
                return Sort(c.OrderBy(a => a.MCust_ID).ToList(), CustOrderby1, CustOrderby2, o =>
                {
                    switch (o)
                    {
                        case "Name": return a => a.MCust_Name;
                        case "School": return a => a.MCust_School;
                        case "Year": return a => a.MCust_Year;
                        case "Misu": return a => -a.MCust_Misu;
                        default: return null;
                    }
                });
            }
        }

        /// <summary>
        /// A registration paired with its customer, the unit RegRows returns.
        /// </summary>
        private class RegRow
        {
            public MCustReg R { get; set; }
            public MCustomer C { get; set; }
        }

        // 등록리스트들이 같이 쓰는 조건: 등록일, 시작일, 등록종목, 등록의 미수금, 회원명, 전화, 학교, 학년
        private static List<RegRow> RegRows(JumpDbContext db, string RegDate1, string RegDate2, string CustName, string CustTel, string CustEdu, string RegStDate1, string RegStDate2, string CustSchool, string CustYear, string CustMisu)
        {
            var r = db.MCustReg.AsQueryable();
            // Dates compare as text, so this holds only while stored dates share one layout such
            // as yyyy-MM-dd; both bounds are inclusive.
            if (Has(RegDate1)) r = r.Where(a => a.MCR_Date.CompareTo(RegDate1) >= 0);
            if (Has(RegDate2)) r = r.Where(a => a.MCR_Date.CompareTo(RegDate2) <= 0);
            if (Has(RegStDate1)) r = r.Where(a => a.MCR_StDate.CompareTo(RegStDate1) >= 0);
            if (Has(RegStDate2)) r = r.Where(a => a.MCR_StDate.CompareTo(RegStDate2) <= 0);
            if (Has(CustEdu)) r = r.Where(a => a.MCR_Code == CustEdu);
            // Unlike CustAllList, this tests the registration's own MCR_Misu, not the customer's
            // total.
            if (CustMisu == "1") r = r.Where(a => a.MCR_Misu > 0);
            if (CustMisu == "0") r = r.Where(a => a.MCR_Misu <= 0);

            // Inner join: a registration whose customer fails the customer filters, or has no
            // customer row, is dropped. The order by start date, name and number is the tie order
            // Sort keeps.
            var q = from a in r
                    join b in Customers(db, CustName, CustTel, CustSchool, CustYear) on a.MCR_Cust equals b.MCust_ID
                    orderby a.MCR_StDate, b.MCust_Name, a.MCR_No
                    select new RegRow { R = a, C = b };
            return q.ToList();
        }

        /// <summary>
        /// Sort keys fit CustRegList's layout only; the other TempModel lists put different data in
        /// the same StrN slots.
        /// </summary>
        private static Func<TempModel, object> RegOrder(string o)
        {
            switch (o)
            {
                case "Date": return t => t.Str1;
                case "StDate": return t => t.Str2;
                case "Edu": return t => t.Str3;
                case "Name": return t => t.Str4;
                case "School": return t => t.Str5;
                case "Year": return t => t.Str6;
                case "Misu": return t => -t.Int1;
                default: return null;
            }
        }

        // Str1 등록일, Str2 시작일, Str3 등록종목, Str4 회원명, Str5 학교, Str6 학년, Str7 성별, Str8 전화1, Str9 전화2,
        // Str10 주소, Str11 메모, Str12 수금일자, Str13 종목코드, Str14 요일, Str15 시간, Int1 미수금액, Int2 수강금액, Int3 회원번호
        public List<TempModel> CustRegList(string RegDate1, string RegDate2, string CustName, string CustTel, string CustEdu, string RegStDate1, string RegStDate2, string CustSchool, string CustYear, string CustMisu, string CustOrderby1, string CustOrderby2)
        {
            using (var db = new JumpDbContext())
            {
                var edu = EduNames(db);
                // One row per registration. Int1 and Int2 are cast to int, dropping any fraction
                // of the amount, and Str10 joins and trims the address parts, so a null Addr1
                // leaves just Addr2.
                var rows = RegRows(db, RegDate1, RegDate2, CustName, CustTel, CustEdu, RegStDate1, RegStDate2, CustSchool, CustYear, CustMisu).Select(x => new TempModel
                {
                    Str1 = x.R.MCR_Date,
                    Str2 = x.R.MCR_StDate,
                    Str3 = Get(edu, x.R.MCR_Code),
                    Str4 = x.C.MCust_Name,
                    Str5 = x.C.MCust_School,
                    Str6 = x.C.MCust_Year,
                    Str7 = x.C.MCust_Sex,
                    Str8 = x.C.MCust_HTel,
                    Str9 = x.C.MCust_PTel,
                    Str10 = (x.C.MCust_Addr1 + " " + x.C.MCust_Addr2).Trim(),
                    Str11 = x.R.MCR_Memo,
                    Str12 = x.R.MCR_AmtDate,
                    Str13 = x.R.MCR_Code,
                    Str14 = x.R.MCR_Week,
                    Str15 = x.R.MCR_Time,
                    Int1 = (int)x.R.MCR_Misu,
                    Int2 = (int)x.R.MCR_Amt,
                    Int3 = x.C.MCust_ID
                }).ToList();
                return Sort(rows, CustOrderby1, CustOrderby2, RegOrder);
            }
        }

        // 급수평가 사전등록: Str1 반, Str2 응시급수(가진 급수의 다음), Str3 성명, Str4 생년월일, Str5 학교, Str6 학년, Str7 시작일,
        // Str8 합격(빈칸), Str9 가진 급수, Str10 그 번호, Int1 응시료(0), Str11 그 취득일, Str12 비고
        public List<TempModel> PreRegList(string RegDate1, string RegDate2, string CustName, string CustTel, string CustEdu, string RegStDate1, string RegStDate2, string CustSchool, string CustYear, string CustMisu, string CustOrderby1, string CustOrderby2)
        {
            using (var db = new JumpDbContext())
            {
                var edu = EduNames(db);
                // One row per registration, so a customer registered in two classes appears twice.
                var regs = RegRows(db, RegDate1, RegDate2, CustName, CustTel, CustEdu, RegStDate1, RegStDate2, CustSchool, CustYear, CustMisu);
                // Passes for all listed customers are loaded in one query rather than once per
                // row.
                var passes = Passes(db, regs.Select(x => x.C.MCust_ID).Distinct().ToList());
                var rows = new List<TempModel>();
                foreach (var x in regs)
                {
                    // held is the customer's best pass at any date; with none, rank 0 makes the
                    // level to test 10급.
                    var held = Highest(passes[x.C.MCust_ID]);
                    rows.Add(new TempModel
                    {
                        Str1 = Get(edu, x.R.MCR_Code),
                        Str2 = LevelName(NextLevel(held == null ? 0 : LevelRank(held.MCT_Level))),
                        Str3 = x.C.MCust_Name,
                        Str4 = x.C.MCust_Bir,
                        Str5 = x.C.MCust_School,
                        Str6 = x.C.MCust_Year,
                        Str7 = x.R.MCR_StDate,
                        Str8 = "",
                        Str9 = held == null ? "" : LevelName(held.MCT_Level),
                        Str10 = held == null ? "" : held.MCT_Number,
                        Int1 = 0,
                        Str11 = held == null ? "" : held.MCT_Date,
                        Str12 = x.R.MCR_Memo
                    });
                }
                return Sort(rows, CustOrderby1, CustOrderby2, o =>
                {
                    switch (o)
                    {
                        case "Edu": return t => t.Str1;
                        // Level sorts by the rank of the label in Str2, found by looking its name
                        // up in JumpBLL.Levels; a label that is not found ranks 0.
                        case "Level": return t => LevelRank(JumpBLL.Levels.FirstOrDefault(l => l.Value == t.Str2).Key);
                        case "Name": return t => t.Str3;
                        case "School": return t => t.Str5;
                        case "Year": return t => t.Str6;
                        case "StDate": return t => t.Str7;
                        default: return null;
                    }
                });
            }
        }

        // 출석부: Int1 번호(1부터), Str1 이름, Str2..Str11 시작월의 수업일(요일표에 맞는 날, 10개까지), Str12 전화,
        // Str13 반 이름, Str14 요일표(월요일부터 7자리), Str15 시간
        public List<TempModel> RollList(string RegDate1, string RegDate2, string CustName, string CustTel, string CustEdu, string RegStDate1, string RegStDate2, string CustSchool, string CustYear, string CustMisu, string CustOrderby1, string CustOrderby2)
        {
            using (var db = new JumpDbContext())
            {
                var edu = EduNames(db);
                var rows = new List<TempModel>();
                foreach (var x in RegRows(db, RegDate1, RegDate2, CustName, CustTel, CustEdu, RegStDate1, RegStDate2, CustSchool, CustYear, CustMisu))
                {
                    // Padded to seven characters so ClassDays can index Monday to Sunday; null
                    // becomes 0000000 and yields no dates, and a longer value is kept with only
                    // its first seven characters read.
                    string week = (x.R.MCR_Week ?? "").PadRight(7, '0');
                    var days = ClassDays(x.R.MCR_StDate, week);
                    rows.Add(new TempModel
                    {
                        Str1 = x.C.MCust_Name,
                        Str2 = days[0], Str3 = days[1], Str4 = days[2], Str5 = days[3], Str6 = days[4],
                        Str7 = days[5], Str8 = days[6], Str9 = days[7], Str10 = days[8], Str11 = days[9],
                        Str12 = x.C.MCust_HTel,
                        Str13 = Get(edu, x.R.MCR_Code),
                        Str14 = week,
                        Str15 = x.R.MCR_Time
                    });
                }
                // Name is the only sort key here.
                rows = Sort(rows, CustOrderby1, CustOrderby2, o => o == "Name" ? (Func<TempModel, object>)(t => t.Str1) : null);
                // Numbers are assigned after sorting, so Int1 runs 1..n in the final order.
                for (int i = 0; i < rows.Count; i++)
                {
                    rows[i].Int1 = i + 1;
                }
                return rows;
            }
        }

        // 시작일이 든 달에서 요일표(월요일부터)에 맞는 날짜 "M/d", 10칸
        public static string[] ClassDays(string stDate, string week)
        {
            // Ten slots, all set to "" first, so a short month or an unparsable date still leaves
            // every slot a string.
            var days = new string[10];
            for (int i = 0; i < days.Length; i++) days[i] = "";
            DateTime first;
            // Only the year and month (first seven characters) are used, so the day of the start
            // date is ignored; anything shorter or unparsable returns the empty slots. week needs
            // at least seven characters or the indexing below throws.
            if (stDate == null || stDate.Length < 7 || !DateTime.TryParse(stDate.Substring(0, 7) + "-01", out first)) return days;

            int n = 0;
            // Walks day by day through that month and stops at its end or after ten matches.
            for (var d = first; d.Month == first.Month && n < days.Length; d = d.AddDays(1))
            {
                // Converts DayOfWeek, where Sunday is 0, to a Monday-first index: Monday 0,
                // Saturday 5, Sunday (0 + 6) % 7 = 6. With week "1010100" only Mondays, Wednesdays
                // and Fridays match.
                int monFirst = ((int)d.DayOfWeek + 6) % 7;
                // Written as month/day without zero padding.
                if (week[monFirst] == '1') days[n++] = d.Month + "/" + d.Day;
            }
            return days;
        }

        // 회원과 등록종목별 한 행, Cust_1..Cust_12는 RegStDate의 달부터 12개월에 등록이 있으면 "O"
        public List<YearModel> YearRegList(string CustName, string CustTel, string CustEdu, string RegStDate, string CustSchool, string CustYear, string CustMisu, string CustOrderby1, string CustOrderby2)
        {
            // An unparsable RegStDate makes Convert.ToDateTime throw FormatException; an empty one
            // starts at the current month.
            DateTime start = Has(RegStDate) ? Convert.ToDateTime(RegStDate) : DateTime.Now;
            // Twelve yyyy-MM keys, so only the month and year of start matter.
            var months = Enumerable.Range(0, 12).Select(i => start.AddMonths(i).ToString("yyyy-MM")).ToList();
            // to is the month after the last one and serves as an exclusive bound.
            string from = months[0], to = start.AddMonths(12).ToString("yyyy-MM");

            using (var db = new JumpDbContext())
            {
                var edu = EduNames(db);
                // Text comparison against month prefixes: a yyyy-MM-dd start date in the first
                // month sorts after from, and one in the thirteenth month sorts after to, so
                // exactly the twelve months pass.
                var r = db.MCustReg.Where(a => a.MCR_StDate.CompareTo(from) >= 0 && a.MCR_StDate.CompareTo(to) < 0);
                if (Has(CustEdu)) r = r.Where(a => a.MCR_Code == CustEdu);
                var c = Customers(db, CustName, CustTel, CustSchool, CustYear);
                // Tests the customer's total balance, as in CustAllList.
                if (CustMisu == "1") c = c.Where(a => a.MCust_Misu > 0);
                if (CustMisu == "0") c = c.Where(a => a.MCust_Misu <= 0);

                var regs = (from a in r join b in c on a.MCR_Cust equals b.MCust_ID select new RegRow { R = a, C = b }).ToList();
                var rows = new List<YearModel>();
                // One row per customer and class, listed by name before Sort; the month cells come
                // from all of that pair's registrations.
                foreach (var g in regs.GroupBy(x => new { x.C.MCust_ID, x.R.MCR_Code }).OrderBy(g => g.First().C.MCust_Name))
                {
                    var cust = g.First().C;
                    // A month is marked when any of the pair's start dates begins with it.
                    var m = months.Select(mon => g.Any(x => x.R.MCR_StDate.StartsWith(mon)) ? "O" : "").ToArray();
                    rows.Add(new YearModel
                    {
                        Cust_RegName = Get(edu, g.Key.MCR_Code),
                        Cust_Name = cust.MCust_Name,
                        Cust_School = cust.MCust_School,
                        Cust_Year = cust.MCust_Year,
                        Cust_Sex = cust.MCust_Sex == "1" ? "여자" : "남자",
                        Cust_HTel = cust.MCust_HTel,
                        Cust_PTel = cust.MCust_PTel,
                        Cust_Misu = cust.MCust_Misu,
                        Cust_Addr = (cust.MCust_Addr1 + " " + cust.MCust_Addr2).Trim(),
                        Cust_1 = m[0], Cust_2 = m[1], Cust_3 = m[2], Cust_4 = m[3], Cust_5 = m[4], Cust_6 = m[5],
                        Cust_7 = m[6], Cust_8 = m[7], Cust_9 = m[8], Cust_10 = m[9], Cust_11 = m[10], Cust_12 = m[11]
                    });
                }
                return Sort(rows, CustOrderby1, CustOrderby2, o =>
                {
                    switch (o)
                    {
                        case "Edu": return y => y.Cust_RegName;
                        case "Name": return y => y.Cust_Name;
                        case "School": return y => y.Cust_School;
                        case "Year": return y => y.Cust_Year;
                        case "Misu": return y => -y.Cust_Misu;
                        default: return null;
                    }
                });
            }
        }

        // 회원관리 화면의 찾기: Gubun "0" 회원명, "1" 전화번호, "2" 학교, "시작월" 그 달(yyyy-MM)에 시작한 등록; CustEdu는 등록종목
        public List<MCustomer> CustList(string FindStr, string CustEdu, string Gubun)
        {
            using (var db = new JumpDbContext())
            {
                var c = db.MCustomer.AsQueryable();
                var r = db.MCustReg.AsQueryable();
                // Set when either the class filter or the 시작월 search narrows registrations.
                bool byReg = false;
                if (Has(CustEdu))
                {
                    r = r.Where(a => a.MCR_Code == CustEdu);
                    byReg = true;
                }
                if (Has(FindStr))
                {
                    // Any Gubun other than "1", "2" or 시작월, including "0", null or a label such as
                    // 회원명, searches by name.
                    switch (Gubun)
                    {
                        case "1":
                            c = c.Where(a => a.MCust_HTel.Contains(FindStr) || a.MCust_PTel.Contains(FindStr));
                            break;
                        case "2":
                            c = c.Where(a => a.MCust_School.Contains(FindStr));
                            break;
                        // FindStr is a prefix of MCR_StDate, so yyyy-MM selects a month and a full
                        // date selects one day.
                        case "시작월":
                            r = r.Where(a => a.MCR_StDate.StartsWith(FindStr));
                            byReg = true;
                            break;
                        default:
                            c = c.Where(a => a.MCust_Name.Contains(FindStr));
                            break;
                    }
                }
                // Both registration filters apply to the same row: with CustEdu and 시작월 together,
                // a customer needs one registration in that class that starts in that month.
                if (byReg) c = c.Where(a => r.Any(b => b.MCR_Cust == a.MCust_ID));
                // With neither FindStr nor CustEdu every customer is returned, ordered by name,
                // with ties broken by ID.
                return c.OrderBy(a => a.MCust_Name).ThenBy(a => a.MCust_ID).ToList();
            }
        }

        public bool Add_MCust(ViewModel mCustomer)
        {
            using (var db = new JumpDbContext())
            {
                // Inserts the MCustSave object as given; a null model or MCustSave throws before
                // anything is saved.
                db.MCustomer.Add(mCustomer.MCustSave);
                return db.SaveChanges() > 0;
            }
        }

        // 급수평가 목록들의 행: Int1 평가번호(MCT_No), Int2 회원번호, Int3 급수코드, Str1 평가일, Str2 등록종목, Str3 응시급수,
        // Str4 회원명, Str5 학교, Str6 학년, Str7 시작일, Str8 합격/불합격, Str9 점수, Str10 합격한 급수, Str11 일련번호,
        // Str12 입금일자, Str13 응시료, Str14 기취득급수(평가일 전에 합격한 가장 높은 급수), Str15 심사평
        private static List<TempModel> TrainRows(string RegDate1, string RegDate2, string CustName, string CustTel, string CustEdu, string CustSchool, string CustPass, string CustLevel, string CustOrderby1, string CustOrderby2)
        {
            using (var db = new JumpDbContext())
            {
                var t = db.MCustTrain.AsQueryable();
                // Filters apply to the test row itself, so the school here is the MCT_School
                // recorded on the test, not the customer's current school.
                if (Has(RegDate1)) t = t.Where(a => a.MCT_Date.CompareTo(RegDate1) >= 0);
                if (Has(RegDate2)) t = t.Where(a => a.MCT_Date.CompareTo(RegDate2) <= 0);
                if (Has(CustEdu)) t = t.Where(a => a.MCT_Code == CustEdu);
                if (Has(CustSchool)) t = t.Where(a => a.MCT_School.Contains(CustSchool));
                if (Has(CustPass)) t = t.Where(a => a.MCT_Pass == CustPass);
                if (Has(CustLevel)) t = t.Where(a => a.MCT_Level == CustLevel);

                // Customers are filtered by name and phone only; the base order is test date,
                // name, then test number.
                var tests = (from a in t
                             join b in Customers(db, CustName, CustTel, null, null) on a.MCT_Cust equals b.MCust_ID
                             orderby a.MCT_Date, b.MCust_Name, a.MCT_No
                             select new { a, b.MCust_Name }).ToList();
                var edu = EduNames(db);
                var passes = Passes(db, tests.Select(x => x.a.MCT_Cust).Distinct().ToList());

                var rows = tests.Select(x =>
                {
                    // held is the best pass dated strictly before this test, so neither the test
                    // itself nor other same-day passes count.
                    var held = Highest(passes[x.a.MCT_Cust].Where(p => p.MCT_Date.CompareTo(x.a.MCT_Date) < 0));
                    int code;
                    // Int3 gets the numeric level code, or 0 when MCT_Level is not a number.
                    int.TryParse(x.a.MCT_Level, out code);
                    // Str8 and Str10 treat every MCT_Pass other than "1", empty included, as a
                    // fail.
                    return new TempModel
                    {
                        Int1 = x.a.MCT_No,
                        Int2 = x.a.MCT_Cust,
                        Int3 = code,
                        Str1 = x.a.MCT_Date,
                        Str2 = Get(edu, x.a.MCT_Code),
                        Str3 = LevelName(x.a.MCT_Level),
                        Str4 = x.MCust_Name,
                        Str5 = x.a.MCT_School,
                        Str6 = x.a.MCT_Year,
                        Str7 = x.a.MCT_StDate,
                        Str8 = x.a.MCT_Pass == "1" ? "합격" : "불합격",
                        Str9 = x.a.MCT_Hap.ToString(),
                        Str10 = x.a.MCT_Pass == "1" ? LevelName(x.a.MCT_Level) : "",
                        Str11 = x.a.MCT_Number,
                        Str12 = x.a.MCT_AmtDate,
                        Str13 = x.a.MCT_Amt.ToString(),
                        Str14 = held == null ? "" : LevelName(held.MCT_Level),
                        Str15 = x.a.MCT_Memo
                    };
                }).ToList();

                return Sort(rows, CustOrderby1, CustOrderby2, o =>
                {
                    switch (o)
                    {
                        case "Date": return r => r.Str1;
                        case "Edu": return r => r.Str2;
                        // Level sorts by rank, lowest level first.
                        case "Level": return r => LevelRank(r.Int3.ToString());
                        case "Name": return r => r.Str4;
                        case "School": return r => r.Str5;
                        case "Year": return r => r.Str6;
                        default: return null;
                    }
                });
            }
        }

        public List<TempModel> PassList(string RegDate1, string RegDate2, string CustName, string CustTel, string CustEdu, string CustSchool, string CustPass, string CustLevel, string CustOrderby1, string CustOrderby2)
        {
            // Returns the same rows as LevelList.
            return TrainRows(RegDate1, RegDate2, CustName, CustTel, CustEdu, CustSchool, CustPass, CustLevel, CustOrderby1, CustOrderby2);
        }

        public List<TempModel> LevelList(string RegDate1, string RegDate2, string CustName, string CustTel, string CustEdu, string CustSchool, string CustPass, string CustLevel, string CustOrderby1, string CustOrderby2)
        {
            return TrainRows(RegDate1, RegDate2, CustName, CustTel, CustEdu, CustSchool, CustPass, CustLevel, CustOrderby1, CustOrderby2);
        }

        // 급수평가표: 평가일 순으로, Int3은 평가일마다 1, 2, 3 ... (같은 날은 같은 번호)
        public List<TempModel> PyoList(string RegDate1, string RegDate2, string CustName, string CustTel, string CustEdu, string CustSchool, string CustPass, string CustLevel, string CustOrderby1, string CustOrderby2)
        {
            // Re-sorted by test date after TrainRows' own Sort; OrderBy is stable, so the chosen
            // order still holds within each date.
            var rows = TrainRows(RegDate1, RegDate2, CustName, CustTel, CustEdu, CustSchool, CustPass, CustLevel, CustOrderby1, CustOrderby2).OrderBy(r => r.Str1).ToList();
            var dates = rows.Select(r => r.Str1).Distinct().ToList();
            foreach (var r in rows)
            {
                // Overwrites Int3 with the date's ordinal, e.g. dates A, A, B give 1, 1, 2; the
                // level code it held is lost.
                r.Int3 = dates.IndexOf(r.Str1) + 1;
            }
            return rows;
        }

        // 급수별 합격 인원 한 행: Str1..Str13은 급수코드 "1".."13"(1급..10급, 마스터 1..3단)의 합격 수
        public List<TempModel> LevelNumber(string RegDate1, string RegDate2, string CustName, string CustTel, string CustEdu, string CustSchool, string CustMisu)
        {
            using (var db = new JumpDbContext())
            {
                // Passes only; the customer filter below uses the customer's total balance.
                var t = db.MCustTrain.Where(a => a.MCT_Pass == "1");
                if (Has(RegDate1)) t = t.Where(a => a.MCT_Date.CompareTo(RegDate1) >= 0);
                if (Has(RegDate2)) t = t.Where(a => a.MCT_Date.CompareTo(RegDate2) <= 0);
                if (Has(CustEdu)) t = t.Where(a => a.MCT_Code == CustEdu);
                if (Has(CustSchool)) t = t.Where(a => a.MCT_School.Contains(CustSchool));
                var c = Customers(db, CustName, CustTel, null, null);
                if (CustMisu == "1") c = c.Where(a => a.MCust_Misu > 0);
                if (CustMisu == "0") c = c.Where(a => a.MCust_Misu <= 0);

                // Counted in memory by level code; codes outside 1..13 are counted but never
                // output, and a code with no passes reads "0".
                var counts = (from a in t join b in c on a.MCT_Cust equals b.MCust_ID select a.MCT_Level).ToList()
                    .GroupBy(l => l).ToDictionary(g => g.Key, g => g.Count().ToString());
                Func<string, string> n = code => counts.ContainsKey(code) ? counts[code] : "0";

                return new List<TempModel>
                {
                    new TempModel
                    {
                        Str1 = n("1"), Str2 = n("2"), Str3 = n("3"), Str4 = n("4"), Str5 = n("5"), Str6 = n("6"), Str7 = n("7"),
                        Str8 = n("8"), Str9 = n("9"), Str10 = n("10"), Str11 = n("11"), Str12 = n("12"), Str13 = n("13")
                    }
                };
            }
        }

        // 그 달(RegDate의 yyyy-MM)에 시작한 등록: Int1 회원번호, Int2 그 등록의 급수평가 번호(MCT_No, 없으면 0), Int3 점수,
        // Str1 시작일, Str2 등록종목, Str3 회원명, Str4 학교, Str5 학년, Str6 종목코드, Str7 응시급수 코드(평가가 없으면 가진 급수의 다음),
        // Str8 그 이름, Str9 평가일, Str10 합격("1")/불합격·미판정("2"), Str11 일련번호
        public List<TempModel> RegAll(string RegDate, string CustEdu)
        {
            // RegDate's first seven characters pick the month; an empty or shorter value means the
            // current month.
            string month = Has(RegDate) && RegDate.Length >= 7 ? RegDate.Substring(0, 7) : DateTime.Now.ToString("yyyy-MM");
            using (var db = new JumpDbContext())
            {
                var edu = EduNames(db);
                // No customer filters apply; every registration starting in that month is listed,
                // ordered by class code, name and number.
                var r = db.MCustReg.Where(a => a.MCR_StDate.StartsWith(month));
                if (Has(CustEdu)) r = r.Where(a => a.MCR_Code == CustEdu);
                var regs = (from a in r join b in db.MCustomer on a.MCR_Cust equals b.MCust_ID
                            orderby a.MCR_Code, b.MCust_Name, a.MCR_No
                            select new RegRow { R = a, C = b }).ToList();
                var custs = regs.Select(x => x.C.MCust_ID).Distinct().ToList();
                // All tests of these customers are loaded once and matched to registrations in
                // memory.
                var tests = db.MCustTrain.Where(t => custs.Contains(t.MCT_Cust)).ToList();

                var rows = new List<TempModel>();
                foreach (var x in regs)
                {
                    // A registration's test has the same customer and the same start date; if
                    // several exist, the highest MCT_No wins, and two registrations of one
                    // customer with the same start date share it.
                    var entry = tests.Where(t => t.MCT_Cust == x.C.MCust_ID && t.MCT_StDate == x.R.MCR_StDate).OrderByDescending(t => t.MCT_No).FirstOrDefault();
                    // held excludes that test but counts passes of any date, later ones included.
                    var held = Highest(tests.Where(t => t.MCT_Cust == x.C.MCust_ID && t.MCT_Pass == "1" && t != entry));
                    // With a test its own level is used; without one, the level after held, e.g. a
                    // best pass of 7급 gives "6".
                    string level = entry != null ? entry.MCT_Level : NextLevel(held == null ? 0 : LevelRank(held.MCT_Level));
                    rows.Add(new TempModel
                    {
                        Int1 = x.C.MCust_ID,
                        Int2 = entry == null ? 0 : entry.MCT_No,
                        Int3 = entry == null ? 0 : (int)entry.MCT_Hap,
                        Str1 = x.R.MCR_StDate,
                        Str2 = Get(edu, x.R.MCR_Code),
                        Str3 = x.C.MCust_Name,
                        Str4 = x.C.MCust_School,
                        Str5 = x.C.MCust_Year,
                        Str6 = x.R.MCR_Code,
                        Str7 = level,
                        Str8 = LevelName(level),
                        Str9 = entry == null ? "" : entry.MCT_Date,
                        Str10 = entry == null ? "" : entry.MCT_Pass,
                        Str11 = entry == null ? "" : entry.MCT_Number
                    });
                }
                // Rows keep the query order, since this list takes no sort keys.
                return rows;
            }
        }

        // 급수 취득자: Int1 회원번호, Int2 MCT_No, Str1 회원명, Str2 학교, Str3 취득급수, Str4 급수번호, Str5 취득일, Str6 수강반, Str7 비고
        public List<TempModel> NumberList(string CustLevel)
        {
            using (var db = new JumpDbContext())
            {
                var edu = EduNames(db);
                var t = db.MCustTrain.Where(a => a.MCT_Pass == "1");
                if (Has(CustLevel)) t = t.Where(a => a.MCT_Level == CustLevel);
                // Inner join: a pass whose customer row is missing is dropped.
                var tests = (from a in t join b in db.MCustomer on a.MCT_Cust equals b.MCust_ID select new { a, b.MCust_Name }).ToList();

                // Ordered by level rank, then by serial number as a number, so "2" comes before
                // "10"; a serial that is not a number goes last.
                return tests.OrderBy(x => LevelRank(x.a.MCT_Level)).ThenBy(x =>
                {
                    int number;
                    return int.TryParse(x.a.MCT_Number, out number) ? number : int.MaxValue;
                }).Select(x => new TempModel
                {
                    Int1 = x.a.MCT_Cust,
                    Int2 = x.a.MCT_No,
                    Str1 = x.MCust_Name,
                    Str2 = x.a.MCT_School,
                    Str3 = LevelName(x.a.MCT_Level),
                    Str4 = x.a.MCT_Number,
                    Str5 = x.a.MCT_Date,
                    Str6 = Get(edu, x.a.MCT_Code),
                    Str7 = x.a.MCT_Memo
                }).ToList();
            }
        }

        // all이 false면 로그인한 사원(loginKey) 자신만
        public List<Code_Sawon> Sawon_List(string SawonName, string SawonLevel, bool all, int loginKey)
        {
            using (var db = new JumpDbContext())
            {
                var q = db.Code_Sawon.AsQueryable();
                if (!all) q = q.Where(s => s.Sawon_No == loginKey);
                // The name matches a substring and the level exactly; results are ordered by staff
                // number.
                if (Has(SawonName)) q = q.Where(s => s.Sawon_Name.Contains(SawonName));
                if (Has(SawonLevel)) q = q.Where(s => s.Sawon_Level == SawonLevel);
                return q.OrderBy(s => s.Sawon_No).ToList();
            }
        }

        public bool Add_Sawon(Code_Sawon sawon)
        {
            using (var db = new JumpDbContext())
            {
                db.Code_Sawon.Add(sawon);
                return db.SaveChanges() > 0;
            }
        }

        public bool Modify_Sawon(Code_Sawon sawon)
        {
            using (var db = new JumpDbContext())
            {
                // A number with no row returns false without attempting the update.
                if (!db.Code_Sawon.Any(s => s.Sawon_No == sawon.Sawon_No)) return false;
                // Update marks every column modified, so all fields of sawon, nulls included,
                // overwrite the stored row.
                db.Code_Sawon.Update(sawon);
                return db.SaveChanges() > 0;
            }
        }

        public bool Delete_Sawon(int sawonNo)
        {
            using (var db = new JumpDbContext())
            {
                // Returns false when no row has that number.
                var sawon = db.Code_Sawon.SingleOrDefault(s => s.Sawon_No == sawonNo);
                if (sawon == null) return false;
                db.Code_Sawon.Remove(sawon);
                return db.SaveChanges() > 0;
            }
        }
    }
}
