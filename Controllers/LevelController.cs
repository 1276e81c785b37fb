/*
 * Keeps each customer's level (급) attempt records in an ASP.NET Core MVC app. JSON actions find,
 * add, edit and delete MCustTrain rows, and two export actions fill Excel templates, one with a
 * certificate and one with a level card of all attempts. Index hands the view a grid of ViewBag
 * values built by GetTemp_Qry, which flattens each level's first three attempts. Exporting takes
 * two calls in the same session: ViewExcel or ViewXls writes a workbook to a path that
 * OnActionExecuting ends with the session id and replies with a suggested file name, then
 * DownloadView or DownloadView1 sends that file and deletes it. Database work opens a
 * JumpDbContext in a using block, so no context outlives one call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using Jump.BLL;
using Jump.Model;
using System.IO;
using Microsoft.AspNetCore.Hosting;
using OfficeOpenXml;
using Rotativa.AspNetCore;
using Jump.DAL.DataContext;
using Microsoft.AspNetCore.Http;

namespace Jump.MVC6.Controllers
{
    /// <summary>
    /// ASP.NET Core builds a new controller for each request, so the constructor and
    /// OnActionExecuting run again before every action and add the session suffix once per request.
    /// Export and download actions therefore never share an instance. They meet only through the
    /// file whose path both build from the web root, the template name and the session id.
    /// </summary>
    public class LevelController : Controller
    {
        /// <summary>
        /// Only the constructor reads this, to get WebRootPath for the two export paths.
        /// IHostingEnvironment is an obsolete ASP.NET Core interface, and marking the members that
        /// use it [Obsolete] stops the compiler from warning at those uses.
        /// </summary>
        [Obsolete]
        public readonly IHostingEnvironment _hostingEnvironment;
        /// <summary>
        /// Full path of the certificate workbook that ViewExcel writes and DownloadView reads and
        /// then deletes. The constructor builds it, then OnActionExecuting adds "." and the session
        /// id, so a download finds the file only when it comes from the same session as the export.
        /// </summary>
        public string _viewPath;
        /// <summary>
        /// Template name used only to build _viewPath. ViewExcel opens the template through its own
        /// relative path, not through this field.
        /// </summary>
        public string _viewName = "MLevel.xlsx";
        /// <summary>
        /// Path of the level-card workbook, built the same way as _viewPath but from _viewName1.
        /// ViewXls writes it and DownloadView1 reads and deletes it.
        /// </summary>
        public string _viewPath1;
        public string _viewName1 = "MLevelCard.xlsx";

        [Obsolete]
        public LevelController(IHostingEnvironment hostingEnvironment)
        {
            _hostingEnvironment = hostingEnvironment;
            _viewName = "MLevel.xlsx";
            // With web root R the path becomes R, a slash, then "/css/MLevel.xlsx", because
            // string.Format adds its own separator before a piece that already starts with a
            // slash. The template that ViewExcel reads has the same file name, but the session
            // suffix added later makes the output a different file from the template.
            _viewPath = string.Format("{0}/{1}", _hostingEnvironment.WebRootPath, "/css/" + _viewName);
            _viewName1 = "MLevelCard.xlsx";
            _viewPath1 = string.Format("{0}/{1}", _hostingEnvironment.WebRootPath, "/css/" + _viewName1);
        }

        // 로그인하지 않은 요청은 로그인 화면으로 보낸다. 내보낸 파일은 세션마다 따로 둔다.
        public override void OnActionExecuting(Microsoft.AspNetCore.Mvc.Filters.ActionExecutingContext context)
        {
            // A session counts as logged in only when it holds an integer under USE_LOGIN_KEY; the
            // value itself is not checked. Setting context.Result stops the action and sends the
            // redirect instead, which covers every JSON and download action as well as Index.
            if (HttpContext.Session.GetInt32("USE_LOGIN_KEY") == null)
            {
                // The redirect goes to the Login action of the Account controller with no route
                // values, so the page the user asked for is not passed along.
                context.Result = RedirectToAction("Login", "Account");
            }
            // The suffix is added on every request, including redirected ones. Session.Id stays
            // the same for a session, so for session S a path ending in MLevel.xlsx ends in
            // MLevel.xlsx.S on both the export call and the later download call. Adding it twice
            // in one request would break that match, and it cannot happen while each request gets
            // a fresh controller.
            _viewPath += "." + HttpContext.Session.Id;
            _viewPath1 += "." + HttpContext.Session.Id;
        }

        /// <summary>
        /// Index takes CustID from the request to choose whose records to show. With no value,
        /// model binding leaves it 0 and the grid shows only records stored for customer 0.
        /// </summary>
        public IActionResult Index(int CustID)
        {
            // Same session test as in OnActionExecuting. If it fails here the user goes to
            // Account/Login; otherwise the view is built.
            if (HttpContext.Session.GetInt32("USE_LOGIN_KEY") == null)
            {
                return RedirectToAction("Login", "Account");
            }
            else
            {
                ViewBag.CustID = CustID;
                // GetTemp_Qry fills ViewBag and must run before View(), so the grid values are in
                // place when the view renders.
                GetTemp_Qry(CustID);
                return View();
            }
        }
        /// <summary>
        /// Suggests the next certificate number for a level: one more than the highest number among
        /// passed records of that level, or 1 when there are none. Example: passed level "5"
        /// records numbered "7", "12" and "9" give 13. The level is compared as a string, so sLevel
        /// must be written the way Save_Level stores it, such as "12", not "012".
        /// </summary>
        public JsonResult Max_MCT(string sLevel)
        {
            // The context is disposed at the end of this using block, so no tracked entity
            // outlives the call.
            using (JumpDbContext ctx = new JumpDbContext())
            {
                // Converting MCT_Number to int inside the ordering makes the sort numeric, so "12"
                // ranks above "9"; as plain strings "9" would come first and the answer would be
                // 10. Only rows with MCT_Pass "1" count, and for rows written through Save_Level
                // those are the rows that must hold a whole number.
                IQueryable<MCustTrain> MT = ctx.MCustTrain.OrderByDescending(a => Convert.ToInt32(a.MCT_Number)).Where(a => a.MCT_Level == sLevel).Where(a => a.MCT_Pass == "1");
                int iMax = 1;
                // Only the first and highest row is read, and the loop leaves after one pass. The
                // reply always carries result "success" with the number in data.
                foreach (MCustTrain tr in MT)
                {
                    iMax = Convert.ToInt32(tr.MCT_Number);
                    iMax++;
                    break;
                }
                var result = new { data = iMax, result = "success" };
                return Json(result);
            }
        }

        /// <summary>
        /// Returns one training record's editable fields as JSON, looked up by MCT_No.
        /// SingleOrDefault throws if more than one row matches and returns null when none does.
        /// </summary>
        public JsonResult Find_Mod(int CTNo)
        {
            using (JumpDbContext ctx = new JumpDbContext())
            {
                var MT = ctx.MCustTrain.SingleOrDefault(a => a.MCT_No.Equals(CTNo));
                if (MT != null)
                {
                    // The reply leaves out the level, the customer and the copied registration
                    // fields, which an edit through Save_Level does not change either.
                    var result = new { MCT_Date = MT.MCT_Date, MCT_Hap = MT.MCT_Hap, MCT_Pass = MT.MCT_Pass, MCT_AmtDate = MT.MCT_AmtDate, MCT_Amt = MT.MCT_Amt, MCT_Number = MT.MCT_Number, MCT_Memo = MT.MCT_Memo, result = "success" };
                    return Json(result);
                }
                else
                {
                    // An unknown CTNo, such as the 0 that GetTemp_Qry puts in empty num slots,
                    // gets blank defaults with MCT_Pass "1" and MCT_Amt 0, still marked "success".
                    // This case shows only through the empty MCT_Date and MCT_Number. Save_Level
                    // treats CTNo 0 as an insert rather than an update.
                    var result = new { MCT_Date = "", MCT_Hap = "", MCT_Pass = "1", MCT_AmtDate = "", MCT_Amt = 0, MCT_Number = "", MCT_Memo = "", result = "success" };
                    return Json(result);
                }
            }
        }

        /// <summary>
        /// Deletes one training record by MCT_No. The reply is "success" only when SaveChanges
        /// reports at least one affected row; an unknown number returns "fail" without writing
        /// anything.
        /// </summary>
        public JsonResult Del_Level(int CTNo)
        {
            using (JumpDbContext ctx = new JumpDbContext())
            {
                var MT = ctx.MCustTrain.SingleOrDefault(m => m.MCT_No == CTNo);
                if (MT != null)
                {
                    // Remove only marks the row as deleted. Nothing reaches the database until
                    // SaveChanges on the next line.
                    ctx.Remove(MT);
                    if (ctx.SaveChanges() > 0)
                    {
                        var result = new { data = 0, result = "success" };
                        return Json(result);
                    }
                    else
                    {
                        var result = new { data = 0, result = "fail" };
                        return Json(result);
                    }
                }
                else
                {
                    var result = new { data = 0, result = "fail" };
                    return Json(result);
                }
            }
        }

        /// <summary>
        /// Creates a training record when CTNo is 0 and otherwise edits the record with that
        /// MCT_No. Every reply carries data 0 and result "success" or "fail". CTLevel, CTDate and
        /// CustID are used only on insert; an edit keeps the stored level, date and customer.
        /// </summary>
        public JsonResult Save_Level(int CTLevel, string CTDate, double CTHap, string CTPass, string CTAmtDate, double CTAmt, string CTNumber, string CTMemo, int CustID, int CTNo)
        {
            // Runs before both branches. A passed attempt must carry a whole-number certificate
            // number, because GetTemp_Qry and Max_MCT convert MCT_Number of passed records with
            // Convert.ToInt32. "12" is accepted; "12a", "" or null returns "fail" before any
            // database work. Attempts that did not pass skip this check.
            if (CTPass == "1" && !int.TryParse(CTNumber, out _))
            {
                var result = new { data = 0, result = "fail" };
                return Json(result);
            }
            // CTNo 0 selects the insert path. Any other value must match an existing MCT_No, or
            // the call answers "fail".
            if (CTNo == 0)
            {
                using (JumpDbContext ctx = new JumpDbContext())
                {
                    // Finds the registration that applies to the attempt: registrations joined to
                    // their customer, newest start date first, limited to this customer and to
                    // start months no later than the attempt's month. The month test compares the
                    // first seven characters as strings. That gives the right order only while
                    // both dates use the same zero-padded year-month layout, and it needs CTDate
                    // and MCR_StDate to have at least seven characters.
                    var query1 = ctx.MCustReg.Join(ctx.MCustomer, s => s.MCR_Cust, a => a.MCust_ID, (s, a) => new { s1 = s, a1 = a }).Distinct();
                    query1 = query1.OrderByDescending(s => s.s1.MCR_StDate);
                    // Example: if CTDate's first seven characters form the year-month P, a
                    // registration whose prefix sorts after P is dropped and one equal to P is
                    // kept. Among the kept ones, the latest start date comes first because of the
                    // descending sort above.
                    query1 = query1.Where(s => s.s1.MCR_StDate.Substring(0, 7).CompareTo(CTDate.Substring(0, 7)) <= 0);
                    query1 = query1.Where(s => s.s1.MCR_Cust == CustID);

                    string reCode = "";
                    string school = "";
                    string year = "";
                    string startdate = "";
                    if (query1 != null)
                    {
                        // Only the first row is read. When no registration qualifies, the code,
                        // school, year and start date stay empty strings and the insert still goes
                        // ahead with them.
                        foreach (var item in query1)
                        {
                            reCode = item.s1.MCR_Code;
                            school = item.a1.MCust_School;
                            year = item.a1.MCust_Year;
                            startdate = item.s1.MCR_StDate;
                            break;
                        }
                    }

                    // On insert, an attempt that did not pass is stored without a certificate
                    // number, whatever the form sent.
                    if (CTPass != "1")
                    {
                        CTNumber = "";
                    }

                    // The registration code, school, year and start date are copied into the
                    // record at save time, so later edits to the customer or registration leave
                    // existing training rows as they were. CTLevel is stored as its decimal text,
                    // e.g. 12 becomes "12", which is the form GetTemp_Qry, ViewXls and Max_MCT
                    // compare against.
                    MCustTrain tr = new MCustTrain
                    {
                        MCT_Amt = CTAmt,
                        MCT_AmtDate = CTAmtDate,
                        MCT_Date = CTDate,
                        MCT_Hap = CTHap,
                        MCT_Level = Convert.ToString(CTLevel),
                        MCT_Memo = CTMemo,
                        MCT_Number = CTNumber,
                        MCT_Pass = CTPass,
                        MCT_Code = reCode,
                        MCT_Cust = CustID,
                        MCT_School = school,
                        MCT_StDate = startdate,
                        MCT_Year = year
                    };
                    // Add only marks the new row for insertion; SaveChanges below sends it and
                    // fills in the generated values.
                    ctx.Add(tr);
                    // SaveChanges returns the number of rows written, and anything above zero
                    // counts as success. A database exception is not caught here, so the action
                    // ends with an error instead of a JSON "fail".
                    if (ctx.SaveChanges() > 0)
                    {
                        var result = new { data = 0, result = "success" };
                        return Json(result);
                    }
                    else
                    {
                        var result = new { data = 0, result = "fail" };
                        return Json(result);
                    }
                }
            }
            else
            {
                using (JumpDbContext ctx = new JumpDbContext())
                {
                    // The edit path loads the row by MCT_No and overwrites only MCT_Amt,
                    // MCT_AmtDate, MCT_Hap, MCT_Memo, MCT_Number and MCT_Pass. Unlike the insert
                    // path, CTNumber is stored as sent even when CTPass is not "1".
                    var Tr = ctx.MCustTrain.SingleOrDefault(n=>n.MCT_No==CTNo);
                    if (Tr != null)
                    {
                        Tr.MCT_Amt = CTAmt;
                        Tr.MCT_AmtDate = CTAmtDate;
                        Tr.MCT_Hap = CTHap;
                        Tr.MCT_Memo = CTMemo;
                        Tr.MCT_Number = CTNumber;
                        Tr.MCT_Pass = CTPass;

                        // The entity is already tracked from SingleOrDefault. Update marks all of
                        // its properties as modified, so the UPDATE writes every column, including
                        // those left untouched above, with their loaded values.
                        ctx.Update(Tr);
                        if (ctx.SaveChanges() > 0)
                        {
                            var result = new { data = 0, result = "success" };
                            return Json(result);
                        }
                        else
                        {
                            var result = new { data = 0, result = "fail" };
                            return Json(result);
                        }
                    }
                    else
                    {
                        // A CTNo that matches no row answers "fail" without writing.
                        var result = new { data = 0, result = "fail" };
                        return Json(result);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the level grid for one customer. For each level "1" to "13" it keeps up to the
        /// first three attempts in date order and puts them in ViewBag. strA_L holds the display
        /// text, numA_L the record's MCT_No, and pass_L the certificate number of the latest passed
        /// attempt among those three, where A is the attempt position 1–3 and L the level.
        /// </summary>
        private void GetTemp_Qry(int CustID)
        {
            using (JumpDbContext ctx = new JumpDbContext())
            {
                // Sorting by level first keeps each level's rows next to each other, which the
                // position counter below depends on. Within a level, rows run by date and then by
                // MCT_No. Level is a string column, so levels come out in text order, but the grid
                // only needs each level to form one unbroken run.
                var MT = ctx.MCustTrain.Where(a => a.MCT_Cust.Equals(CustID)).OrderByDescending(a => a.MCT_Level).ThenBy(a => a.MCT_Date).ThenBy(a => a.MCT_No);
                // Each str slot stays "" when its level has no attempt at that position.
                string str1_1 = "";
                string str1_2 = "";
                string str1_3 = "";
                string str1_4 = "";
                string str1_5 = "";
                string str1_6 = "";
                string str1_7 = "";
                string str1_8 = "";
                string str1_9 = "";
                string str1_10 = "";
                string str1_11 = "";
                string str1_12 = "";
                string str1_13 = "";

                string str2_1 = "";
                string str2_2 = "";
                string str2_3 = "";
                string str2_4 = "";
                string str2_5 = "";
                string str2_6 = "";
                string str2_7 = "";
                string str2_8 = "";
                string str2_9 = "";
                string str2_10 = "";
                string str2_11 = "";
                string str2_12 = "";
                string str2_13 = "";

                string str3_1 = "";
                string str3_2 = "";
                string str3_3 = "";
                string str3_4 = "";
                string str3_5 = "";
                string str3_6 = "";
                string str3_7 = "";
                string str3_8 = "";
                string str3_9 = "";
                string str3_10 = "";
                string str3_11 = "";
                string str3_12 = "";
                string str3_13 = "";

                // A num slot stays 0 when its attempt does not exist. 0 is also the CTNo that
                // Save_Level treats as an insert and that Find_Mod answers with blank defaults.
                int num1_1 = 0;
                int num1_2 = 0;
                int num1_3 = 0;
                int num1_4 = 0;
                int num1_5 = 0;
                int num1_6 = 0;
                int num1_7 = 0;
                int num1_8 = 0;
                int num1_9 = 0;
                int num1_10 = 0;
                int num1_11 = 0;
                int num1_12 = 0;
                int num1_13 = 0;

                int num2_1 = 0;
                int num2_2 = 0;
                int num2_3 = 0;
                int num2_4 = 0;
                int num2_5 = 0;
                int num2_6 = 0;
                int num2_7 = 0;
                int num2_8 = 0;
                int num2_9 = 0;
                int num2_10 = 0;
                int num2_11 = 0;
                int num2_12 = 0;
                int num2_13 = 0;

                int num3_1 = 0;
                int num3_2 = 0;
                int num3_3 = 0;
                int num3_4 = 0;
                int num3_5 = 0;
                int num3_6 = 0;
                int num3_7 = 0;
                int num3_8 = 0;
                int num3_9 = 0;
                int num3_10 = 0;
                int num3_11 = 0;
                int num3_12 = 0;
                int num3_13 = 0;

                // pass slots stay 0 unless one of the level's first three attempts passed. A later
                // passed attempt overwrites the number of an earlier one.
                int pass_1 = 0;
                int pass_2 = 0;
                int pass_3 = 0;
                int pass_4 = 0;
                int pass_5 = 0;
                int pass_6 = 0;
                int pass_7 = 0;
                int pass_8 = 0;
                int pass_9 = 0;
                int pass_10 = 0;
                int pass_11 = 0;
                int pass_12 = 0;
                int pass_13 = 0;

                if (MT != null)
                {
                    // intCnt is the 1-based position of the current row within its level run.
                    // Example: rows with levels "3","3","3","3","2" get positions 1, 2, 3, 4 and
                    // 1; the fourth level-3 row matches no branch and does not appear in the grid.
                    int intCnt = 1;
                    string groupLevel = "";
                    foreach (MCustTrain tr in MT)
                    {
                        // The empty-string guard only skips the reset on the very first row, where
                        // intCnt already starts at 1.
                        if (groupLevel != "" && groupLevel != tr.MCT_Level)
                        {
                            intCnt = 1;
                        }
                        groupLevel = tr.MCT_Level;
                        // Each case writes the same three kinds of slot for its own level. A level
                        // text outside "1" to "13" matches no case and writes nothing, but still
                        // advances intCnt.
                        switch (tr.MCT_Level)
                        {
                            case "10":
                                if (intCnt == 1)
                                {
                                    num1_10 = tr.MCT_No;
                                    if (tr.MCT_Pass == "1")
                                    {
                                        // The display text joins the date, a line-break tag,
                                        // MCT_Hap, " / ", the certificate number, another break
                                        // and the pass label. Example: date D, MCT_Hap 85 and
                                        // number "7" on a passed row give D + "<br />85 / 7<br
                                        // />합격".
                                        str1_10 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />합격";
                                        // Convert.ToInt32 throws on text that is not an integer,
                                        // so Index depends on passed rows holding whole numbers,
                                        // which Save_Level enforces for the rows it writes.
                                        pass_10 = Convert.ToInt32(tr.MCT_Number);
                                    }
                                    else
                                    {
                                        // Rows that did not pass use the same layout with the
                                        // other label. Rows inserted that way have an empty
                                        // number, e.g. D + "<br />85 / <br />불합격".
                                        str1_10 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (intCnt == 2)
                                {
                                    // Position 2 fills the second row of slots for level 10. A
                                    // pass here replaces any pass_10 value set at position 1.
                                    num2_10 = tr.MCT_No;
                                    if (tr.MCT_Pass == "1")
                                    {
                                        str2_10 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />합격";
                                        pass_10 = Convert.ToInt32(tr.MCT_Number);
                                    }
                                    else
                                    {
                                        str2_10 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (intCnt == 3)
                                {
                                    // Position 3 is the last one kept. Any further level-10 rows
                                    // fall through all three branches.
                                    num3_10 = tr.MCT_No;
                                    if (tr.MCT_Pass == "1")
                                    {
                                        str3_10 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />합격";
                                        pass_10 = Convert.ToInt32(tr.MCT_Number);
                                    }
                                    else
                                    {
                                        str3_10 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />불합격";
                                    }
                                }
                                break;
                            // Level "9" and every case below repeat the level-10 layout with their
                            // own slot suffix; only the suffix differs.
                            case "9":
                                if (intCnt == 1)
                                {
                                    num1_9 = tr.MCT_No;
                                    if (tr.MCT_Pass == "1")
                                    {
                                        str1_9 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />합격";
                                        pass_9 = Convert.ToInt32(tr.MCT_Number);
                                    }
                                    else
                                    {
                                        str1_9 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (intCnt == 2)
                                {
                                    num2_9 = tr.MCT_No;
                                    if (tr.MCT_Pass == "1")
                                    {
                                        str2_9 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />합격";
                                        pass_9 = Convert.ToInt32(tr.MCT_Number);
                                    }
                                    else
                                    {
                                        str2_9 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (intCnt == 3)
                                {
                                    num3_9 = tr.MCT_No;
                                    if (tr.MCT_Pass == "1")
                                    {
                                        str3_9 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />합격";
                                        pass_9 = Convert.ToInt32(tr.MCT_Number);
                                    }
                                    else
                                    {
                                        str3_9 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />불합격";
                                    }
                                }
                                break;
                            case "8":
                                if (intCnt == 1)
                                {
                                    num1_8 = tr.MCT_No;
                                    if (tr.MCT_Pass == "1")
                                    {
                                        str1_8 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />합격";
                                        pass_8 = Convert.ToInt32(tr.MCT_Number);
                                    }
                                    else
                                    {
                                        str1_8 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (intCnt == 2)
                                {
                                    num2_8 = tr.MCT_No;
                                    if (tr.MCT_Pass == "1")
                                    {
                                        str2_8 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />합격";
                                        pass_8 = Convert.ToInt32(tr.MCT_Number);
                                    }
                                    else
                                    {
                                        str2_8 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (intCnt == 3)
                                {
                                    num3_8 = tr.MCT_No;
                                    if (tr.MCT_Pass == "1")
                                    {
                                        str3_8 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />합격";
                                        pass_8 = Convert.ToInt32(tr.MCT_Number);
                                    }
                                    else
                                    {
                                        str3_8 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />불합격";
                                    }
                                }
                                break;
                            case "7":
                                if (intCnt == 1)
                                {
                                    num1_7 = tr.MCT_No;
                                    if (tr.MCT_Pass == "1")
                                    {
                                        str1_7 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />합격";
                                        pass_7 = Convert.ToInt32(tr.MCT_Number);
                                    }
                                    else
                                    {
                                        str1_7 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (intCnt == 2)
                                {
                                    num2_7 = tr.MCT_No;
                                    if (tr.MCT_Pass == "1")
                                    {
                                        str2_7 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />합격";
                                        pass_7 = Convert.ToInt32(tr.MCT_Number);
                                    }
                                    else
                                    {
                                        str2_7 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (intCnt == 3)
                                {
                                    num3_7 = tr.MCT_No;
                                    if (tr.MCT_Pass == "1")
                                    {
                                        str3_7 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />합격";
                                        pass_7 = Convert.ToInt32(tr.MCT_Number);
                                    }
                                    else
                                    {
                                        str3_7 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />불합격";
                                    }
                                }
                                break;
                            case "6":
                                if (intCnt == 1)
                                {
                                    num1_6 = tr.MCT_No;
                                    if (tr.MCT_Pass == "1")
                                    {
                                        str1_6 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />합격";
                                        pass_6 = Convert.ToInt32(tr.MCT_Number);
                                    }
                                    else
                                    {
                                        str1_6 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (intCnt == 2)
                                {
                                    num2_6 = tr.MCT_No;
                                    if (tr.MCT_Pass == "1")
                                    {
                                        str2_6 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />합격";
                                        pass_6 = Convert.ToInt32(tr.MCT_Number);
                                    }
                                    else
                                    {
                                        str2_6 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (intCnt == 3)
                                {
                                    num3_6 = tr.MCT_No;
                                    if (tr.MCT_Pass == "1")
                                    {
                                        str3_6 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />합격";
                                        pass_6 = Convert.ToInt32(tr.MCT_Number);
                                    }
                                    else
                                    {
                                        str3_6 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />불합격";
                                    }
                                }
                                break;
                            case "5":
                                if (intCnt == 1)
                                {
                                    num1_5 = tr.MCT_No;
                                    if (tr.MCT_Pass == "1")
                                    {
                                        str1_5 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />합격";
                                        pass_5 = Convert.ToInt32(tr.MCT_Number);
                                    }
                                    else
                                    {
                                        str1_5 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (intCnt == 2)
                                {
                                    num2_5 = tr.MCT_No;
                                    if (tr.MCT_Pass == "1")
                                    {
                                        str2_5 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />합격";
                                        pass_5 = Convert.ToInt32(tr.MCT_Number);
                                    }
                                    else
                                    {
                                        str2_5 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (intCnt == 3)
                                {
                                    num3_5 = tr.MCT_No;
                                    if (tr.MCT_Pass == "1")
                                    {
                                        str3_5 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />합격";
                                        pass_5 = Convert.ToInt32(tr.MCT_Number);
                                    }
                                    else
                                    {
                                        str3_5 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />불합격";
                                    }
                                }
                                break;
                            case "4":
                                if (intCnt == 1)
                                {
                                    num1_4 = tr.MCT_No;
                                    if (tr.MCT_Pass == "1")
                                    {
                                        str1_4 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />합격";
                                        pass_4 = Convert.ToInt32(tr.MCT_Number);
                                    }
                                    else
                                    {
                                        str1_4 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (intCnt == 2)
                                {
                                    num2_4 = tr.MCT_No;
                                    if (tr.MCT_Pass == "1")
                                    {
                                        str2_4 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />합격";
                                        pass_4 = Convert.ToInt32(tr.MCT_Number);
                                    }
                                    else
                                    {
                                        str2_4 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (intCnt == 3)
                                {
                                    num3_4 = tr.MCT_No;
                                    if (tr.MCT_Pass == "1")
                                    {
                                        str3_4 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />합격";
                                        pass_4 = Convert.ToInt32(tr.MCT_Number);
                                    }
                                    else
                                    {
                                        str3_4 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />불합격";
                                    }
                                }
                                break;
                            case "3":
                                if (intCnt == 1)
                                {
                                    num1_3 = tr.MCT_No;
                                    if (tr.MCT_Pass == "1")
                                    {
                                        str1_3 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />합격";
                                        pass_3 = Convert.ToInt32(tr.MCT_Number);
                                    }
                                    else
                                    {
                                        str1_3 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (intCnt == 2)
                                {
                                    num2_3 = tr.MCT_No;
                                    if (tr.MCT_Pass == "1")
                                    {
                                        str2_3 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />합격";
                                        pass_3 = Convert.ToInt32(tr.MCT_Number);
                                    }
                                    else
                                    {
                                        str2_3 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (intCnt == 3)
                                {
                                    num3_3 = tr.MCT_No;
                                    if (tr.MCT_Pass == "1")
                                    {
                                        str3_3 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />합격";
                                        pass_3 = Convert.ToInt32(tr.MCT_Number);
                                    }
                                    else
                                    {
                                        str3_3 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />불합격";
                                    }
                                }
                                break;
                            case "2":
                                if (intCnt == 1)
                                {
                                    num1_2 = tr.MCT_No;
                                    if (tr.MCT_Pass == "1")
                                    {
                                        str1_2 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />합격";
                                        pass_2 = Convert.ToInt32(tr.MCT_Number);
                                    }
                                    else
                                    {
                                        str1_2 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (intCnt == 2)
                                {
                                    num2_2 = tr.MCT_No;
                                    if (tr.MCT_Pass == "1")
                                    {
                                        str2_2 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />합격";
                                        pass_2 = Convert.ToInt32(tr.MCT_Number);
                                    }
                                    else
                                    {
                                        str2_2 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (intCnt == 3)
                                {
                                    num3_2 = tr.MCT_No;
                                    if (tr.MCT_Pass == "1")
                                    {
                                        str3_2 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />합격";
                                        pass_2 = Convert.ToInt32(tr.MCT_Number);
                                    }
                                    else
                                    {
                                        str3_2 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />불합격";
                                    }
                                }
                                break;
                            case "1":
                                if (intCnt == 1)
                                {
                                    num1_1 = tr.MCT_No;
                                    if (tr.MCT_Pass == "1")
                                    {
                                        str1_1 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />합격";
                                        pass_1 = Convert.ToInt32(tr.MCT_Number);
                                    }
                                    else
                                    {
                                        str1_1 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (intCnt == 2)
                                {
                                    num2_1 = tr.MCT_No;
                                    if (tr.MCT_Pass == "1")
                                    {
                                        str2_1 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />합격";
                                        pass_1 = Convert.ToInt32(tr.MCT_Number);
                                    }
                                    else
                                    {
                                        str2_1 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (intCnt == 3)
                                {
                                    num3_1 = tr.MCT_No;
                                    if (tr.MCT_Pass == "1")
                                    {
                                        str3_1 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />합격";
                                        pass_1 = Convert.ToInt32(tr.MCT_Number);
                                    }
                                    else
                                    {
                                        str3_1 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />불합격";
                                    }
                                }
                                break;
                            // Levels "11" to "13" come after "1" in the switch, but case order has
                            // no effect because each case matches exactly one level string.
                            case "11":
                                if (intCnt == 1)
                                {
                                    num1_11 = tr.MCT_No;
                                    if (tr.MCT_Pass == "1")
                                    {
                                        str1_11 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />합격";
                                        pass_11 = Convert.ToInt32(tr.MCT_Number);
                                    }
                                    else
                                    {
                                        str1_11 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (intCnt == 2)
                                {
                                    num2_11 = tr.MCT_No;
                                    if (tr.MCT_Pass == "1")
                                    {
                                        str2_11 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />합격";
                                        pass_11 = Convert.ToInt32(tr.MCT_Number);
                                    }
                                    else
                                    {
                                        str2_11 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (intCnt == 3)
                                {
                                    num3_11 = tr.MCT_No;
                                    if (tr.MCT_Pass == "1")
                                    {
                                        str3_11 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />합격";
                                        pass_11 = Convert.ToInt32(tr.MCT_Number);
                                    }
                                    else
                                    {
                                        str3_11 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />불합격";
                                    }
                                }
                                break;
                            case "12":
                                if (intCnt == 1)
                                {
                                    num1_12 = tr.MCT_No;
                                    if (tr.MCT_Pass == "1")
                                    {
                                        str1_12 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />합격";
                                        pass_12 = Convert.ToInt32(tr.MCT_Number);
                                    }
                                    else
                                    {
                                        str1_12 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (intCnt == 2)
                                {
                                    num2_12 = tr.MCT_No;
                                    if (tr.MCT_Pass == "1")
                                    {
                                        str2_12 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />합격";
                                        pass_12 = Convert.ToInt32(tr.MCT_Number);
                                    }
                                    else
                                    {
                                        str2_12 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (intCnt == 3)
                                {
                                    num3_12 = tr.MCT_No;
                                    if (tr.MCT_Pass == "1")
                                    {
                                        str3_12 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />합격";
                                        pass_12 = Convert.ToInt32(tr.MCT_Number);
                                    }
                                    else
                                    {
                                        str3_12 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />불합격";
                                    }
                                }
                                break;
                            case "13":
                                if (intCnt == 1)
                                {
                                    num1_13 = tr.MCT_No;
                                    if (tr.MCT_Pass == "1")
                                    {
                                        str1_13 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />합격";
                                        pass_13 = Convert.ToInt32(tr.MCT_Number);
                                    }
                                    else
                                    {
                                        str1_13 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (intCnt == 2)
                                {
                                    num2_13 = tr.MCT_No;
                                    if (tr.MCT_Pass == "1")
                                    {
                                        str2_13 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />합격";
                                        pass_13 = Convert.ToInt32(tr.MCT_Number);
                                    }
                                    else
                                    {
                                        str2_13 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (intCnt == 3)
                                {
                                    num3_13 = tr.MCT_No;
                                    if (tr.MCT_Pass == "1")
                                    {
                                        str3_13 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />합격";
                                        pass_13 = Convert.ToInt32(tr.MCT_Number);
                                    }
                                    else
                                    {
                                        str3_13 = tr.MCT_Date + "<br />" + tr.MCT_Hap + " / " + tr.MCT_Number + "<br />불합격";
                                    }
                                }
                                break;
                        }
                        // Advanced after every row, whether or not a slot was written, so
                        // positions keep counting past 3 until the level changes.
                        intCnt++;
                    }
                }
                // The ViewBag keys copy the local names: 39 str, 39 num and 13 pass entries. Any
                // view reading them must use these exact names.
                ViewBag.str1_1 = str1_1;
                ViewBag.str1_2 = str1_2;
                ViewBag.str1_3 = str1_3;
                ViewBag.str1_4 = str1_4;
                ViewBag.str1_5 = str1_5;
                ViewBag.str1_6 = str1_6;
                ViewBag.str1_7 = str1_7;
                ViewBag.str1_8 = str1_8;
                ViewBag.str1_9 = str1_9;
                ViewBag.str1_10 = str1_10;
                ViewBag.str1_11 = str1_11;
                ViewBag.str1_12 = str1_12;
                ViewBag.str1_13 = str1_13;

                ViewBag.str2_1 = str2_1;
                ViewBag.str2_2 = str2_2;
                ViewBag.str2_3 = str2_3;
                ViewBag.str2_4 = str2_4;
                ViewBag.str2_5 = str2_5;
                ViewBag.str2_6 = str2_6;
                ViewBag.str2_7 = str2_7;
                ViewBag.str2_8 = str2_8;
                ViewBag.str2_9 = str2_9;
                ViewBag.str2_10 = str2_10;
                ViewBag.str2_11 = str2_11;
                ViewBag.str2_12 = str2_12;
                ViewBag.str2_13 = str2_13;

                ViewBag.str3_1 = str3_1;
                ViewBag.str3_2 = str3_2;
                ViewBag.str3_3 = str3_3;
                ViewBag.str3_4 = str3_4;
                ViewBag.str3_5 = str3_5;
                ViewBag.str3_6 = str3_6;
                ViewBag.str3_7 = str3_7;
                ViewBag.str3_8 = str3_8;
                ViewBag.str3_9 = str3_9;
                ViewBag.str3_10 = str3_10;
                ViewBag.str3_11 = str3_11;
                ViewBag.str3_12 = str3_12;
                ViewBag.str3_13 = str3_13;

                // num entries carry MCT_No values, the same numbers that Find_Mod, Del_Level and
                // Save_Level take as CTNo.
                ViewBag.num1_1 = num1_1;
                ViewBag.num1_2 = num1_2;
                ViewBag.num1_3 = num1_3;
                ViewBag.num1_4 = num1_4;
                ViewBag.num1_5 = num1_5;
                ViewBag.num1_6 = num1_6;
                ViewBag.num1_7 = num1_7;
                ViewBag.num1_8 = num1_8;
                ViewBag.num1_9 = num1_9;
                ViewBag.num1_10 = num1_10;
                ViewBag.num1_11 = num1_11;
                ViewBag.num1_12 = num1_12;
                ViewBag.num1_13 = num1_13;

                ViewBag.num2_1 = num2_1;
                ViewBag.num2_2 = num2_2;
                ViewBag.num2_3 = num2_3;
                ViewBag.num2_4 = num2_4;
                ViewBag.num2_5 = num2_5;
                ViewBag.num2_6 = num2_6;
                ViewBag.num2_7 = num2_7;
                ViewBag.num2_8 = num2_8;
                ViewBag.num2_9 = num2_9;
                ViewBag.num2_10 = num2_10;
                ViewBag.num2_11 = num2_11;
                ViewBag.num2_12 = num2_12;
                ViewBag.num2_13 = num2_13;

                ViewBag.num3_1 = num3_1;
                ViewBag.num3_2 = num3_2;
                ViewBag.num3_3 = num3_3;
                ViewBag.num3_4 = num3_4;
                ViewBag.num3_5 = num3_5;
                ViewBag.num3_6 = num3_6;
                ViewBag.num3_7 = num3_7;
                ViewBag.num3_8 = num3_8;
                ViewBag.num3_9 = num3_9;
                ViewBag.num3_10 = num3_10;
                ViewBag.num3_11 = num3_11;
                ViewBag.num3_12 = num3_12;
                ViewBag.num3_13 = num3_13;

                // pass entries are integers, 0 when the level has no passed attempt among its
                // first three.
                ViewBag.pass_1 = pass_1;
                ViewBag.pass_2 = pass_2;
                ViewBag.pass_3 = pass_3;
                ViewBag.pass_4 = pass_4;
                ViewBag.pass_5 = pass_5;
                ViewBag.pass_6 = pass_6;
                ViewBag.pass_7 = pass_7;
                ViewBag.pass_8 = pass_8;
                ViewBag.pass_9 = pass_9;
                ViewBag.pass_10 = pass_10;
                ViewBag.pass_11 = pass_11;
                ViewBag.pass_12 = pass_12;
                ViewBag.pass_13 = pass_13;
            }
        }

        /// <summary>
        /// Fills the certificate template for one customer and level and saves it under _viewPath;
        /// the JSON reply carries the name to offer when DownloadView is called. An sLevel above 10
        /// is printed as a master rank, and sNumber goes into the number line as given. sDate must
        /// be at least ten characters, with year, month and day at characters 0–3, 5–6 and 8–9.
        /// </summary>
        public ActionResult ViewExcel(int CustNo, string sNumber, string sDate, int sLevel)
        {
            // The template is opened through a path relative to the process working directory,
            // while the output goes to _viewPath under WebRootPath. SaveAs writes a new file there
            // and leaves the template unchanged.
            FileInfo fi1 = new FileInfo("./wwwroot/css/MLevel.xlsx");
            using (ExcelPackage package = new ExcelPackage(fi1))
            {
                ExcelWorksheet workSheet = null;

                workSheet = package.Workbook.Worksheets["Sheet1"];

                // The six output cells are blanked first and rewritten at the end. When the
                // customer is missing they end up as empty strings.
                workSheet.Cells["J10"].Value = "";
                workSheet.Cells["J11"].Value = "";
                workSheet.Cells["J12"].Value = "";
                workSheet.Cells["J13"].Value = "";
                workSheet.Cells["N19"].Value = "";
                workSheet.Cells["N25"].Value = "";

                string strNo = "";
                string strname = "";
                string spacedName = "";
                string level = "";
                string birdate = "";
                string korDate = "";
                string engDate = "";
                using (JumpDbContext ctx = new JumpDbContext())
                {
                    // When no customer has this ID, every field stays empty, but the workbook is
                    // still saved and FileName in the reply is only the fixed suffix.
                    var mCust = ctx.MCustomer.SingleOrDefault(s => s.MCust_ID == CustNo);
                    if (mCust != null)
                    {
                        strname = mCust.MCust_Name;
                        // Builds the name with a space before each character, then drops the
                        // leading one. Example: a three-character name "ABC" becomes " A B C" and
                        // then "A B C". This needs MCust_Name to be non-null, since Length is read
                        // directly.
                        if (mCust.MCust_Name.Length != 0)
                        {
                            // Length counts UTF-16 code units, and each loop step takes one unit
                            // with Substring(lpnum2, 1).
                            int Cntname = mCust.MCust_Name.Length;
                            int lpnum2 = 0;
                            while (lpnum2 < Cntname)
                            {
                                spacedName = spacedName + " " + mCust.MCust_Name.Substring(lpnum2, 1);
                                lpnum2++;
                            }

                            if (spacedName != "")
                            {
                                // Substring from index 1 with length Length − 1 removes exactly
                                // the first space. For " A B C", length 6, that is Substring(1,
                                // 5), giving "A B C".
                                string myStr = spacedName;
                                int myLen = spacedName.Length;
                                int myStart = 1;
                                int myEnd = myLen - myStart;
                                spacedName = myStr.Substring(myStart, myEnd);
                            }
                        }

                        // Example: sLevel 12 gives a number line with "M2" and the level text "마스터
                        // 2 단"; sLevel 5 gives "5 급" with the plain number line. sLevel 10 still
                        // takes the plain branch.
                        if (sLevel > 10)
                        {
                            strNo = "제  M" + (sLevel - 10) + " - " + sNumber + " 호";
                            level = "마스터 " + (sLevel - 10) + " 단";
                        }
                        else
                        {
                            strNo = "제  " + sLevel + " 급 - " + sNumber + " 호";
                            level = sLevel + " 급";
                        }

                        // The null-conditional makes a null birth date fail the test, so a null or
                        // any value not exactly ten characters leaves the birth cell empty.
                        // Otherwise characters 0–3, 5–6 and 8–9 are joined with " ." between them,
                        // e.g. year Y, month M and day D give "Y .M .D".
                        if (mCust.MCust_Bir?.Length == 10)
                        {
                            birdate = mCust.MCust_Bir.Substring(0, 4) + " ." + mCust.MCust_Bir.Substring(5, 2) + " ." + mCust.MCust_Bir.Substring(8, 2);
                        }

                        // The Korean date line uses the same three slices, with 년, 월 and 일 after
                        // the year, month and day.
                        korDate = sDate.Substring(0, 4) + "년 " + sDate.Substring(5, 2) + "월 " + sDate.Substring(8, 2) + "일";
                        // Month text "01" to "12" maps to an English month name. Any other month
                        // text leaves engDate empty, so the final line starts with a space.
                        switch (sDate.Substring(5, 2))
                        {
                            case "01":
                                engDate = "January";
                                break;
                            case "02":
                                engDate = "February";
                                break;
                            case "03":
                                engDate = "March";
                                break;
                            case "04":
                                engDate = "April";
                                break;
                            case "05":
                                engDate = "May";
                                break;
                            case "06":
                                engDate = "June";
                                break;
                            case "07":
                                engDate = "July";
                                break;
                            case "08":
                                engDate = "August";
                                break;
                            case "09":
                                engDate = "September";
                                break;
                            case "10":
                                engDate = "October";
                                break;
                            case "11":
                                engDate = "November";
                                break;
                            case "12":
                                engDate = "December";
                                break;
                        }
                        // Example: month "03" and day "07" give "March 07, " followed by the year;
                        // the day keeps its leading zero.
                        engDate = engDate + " " + sDate.Substring(8, 2) + ", " + sDate.Substring(0, 4);
                    }
                    // These writes happen whether or not the customer was found, so the saved
                    // workbook never keeps the template's own values in these cells.
                    workSheet.Cells["J10"].Value = strNo;
                    workSheet.Cells["J11"].Value = level;
                    workSheet.Cells["J12"].Value = spacedName;
                    workSheet.Cells["J13"].Value = birdate;
                    workSheet.Cells["N19"].Value = korDate;
                    workSheet.Cells["N25"].Value = engDate;

                    package.SaveAs(new FileInfo(_viewPath));
                    // FileName is only a suggested download name, the customer's name plus the
                    // certificate suffix. The saved file stays at _viewPath until DownloadView
                    // reads and deletes it.
                    var result = new { FileName = strname + "급수인증서.xlsx", Errors = "you can return the errors here!" };
                    return Json(result);
                }
            }
        }

        /// <summary>
        /// Fills the level-card template with every attempt of one customer and saves it under
        /// _viewPath1. Like ViewExcel, it replies with a suggested file name for DownloadView1. The
        /// card has one block for levels 10 down to 1 and a second for levels 11 to 13, each level
        /// with two attempt columns and one memo column.
        /// </summary>
        public ActionResult ViewXls(int CustNo)
        {
            FileInfo fi1 = new FileInfo("./wwwroot/css/MLevelCard.xlsx");
            using (ExcelPackage package = new ExcelPackage(fi1))
            {
                ExcelWorksheet workSheet = null;

                workSheet = package.Workbook.Worksheets["Sheet1"];

                string FileN = "";
                string strschool = "";
                using (JumpDbContext ctx = new JumpDbContext())
                {
                    // SingleOrDefault returns null for an unknown ID, which leaves the header text
                    // and FileN empty.
                    var mCust = ctx.MCustomer.SingleOrDefault(s => s.MCust_ID == CustNo);

                    if (mCust != null)
                    {
                        FileN = mCust.MCust_Name;
                        // The header text is the school, a space, the year followed by 학년, and the
                        // name inside 이름( ).
                        strschool = mCust.MCust_School + " " + mCust.MCust_Year + "학년 이름( " + mCust.MCust_Name + " )";
                    }

                    // Same order as GetTemp_Qry, so within a level the first two rows by date fill
                    // columns C and D.
                    var MT = ctx.MCustTrain.Where(a => a.MCT_Cust.Equals(CustNo)).OrderByDescending(a => a.MCT_Level).ThenBy(a => a.MCT_Date).ThenBy(a => a.MCT_No);
                    // Min over the date strings picks the alphabetically smallest, which is the
                    // earliest date as long as all dates share one zero-padded layout. It runs as
                    // its own query before the loop.
                    string firstDate = MT.Min(a => a.MCT_Date);
                    string grouplv = "";
                    int seqCnt = 0;
                    // One memo buffer per level, filled during the loop and written to column F
                    // afterwards.
                    string strmemo13 = "", strmemo12 = "", strmemo11 = "";
                    string strmemo10 = "", strmemo9 = "", strmemo8 = "", strmemo7 = "";
                    string strmemo6 = "", strmemo5 = "", strmemo4 = "", strmemo3 = "";
                    string strmemo2 = "", strmemo1 = "", strsday = "";
                    // All output cells are blanked first: the two header cells, the thirteen memo
                    // cells in column F, and the score and date rows in columns C and D for all
                    // thirteen levels. Cells with no data therefore end up empty instead of
                    // keeping the template's contents. A29 and D29 are not in this list, but they
                    // are always written below.
                    workSheet.Cells["A4"].Value = "";
                    workSheet.Cells["D4"].Value = "";
                    workSheet.Cells["F6"].Value = "";
                    workSheet.Cells["F8"].Value = "";
                    workSheet.Cells["F10"].Value = "";
                    workSheet.Cells["F12"].Value = "";
                    workSheet.Cells["F14"].Value = "";
                    workSheet.Cells["F16"].Value = "";
                    workSheet.Cells["F18"].Value = "";
                    workSheet.Cells["F20"].Value = "";
                    workSheet.Cells["F22"].Value = "";
                    workSheet.Cells["F24"].Value = "";
                    workSheet.Cells["F31"].Value = "";
                    workSheet.Cells["F33"].Value = "";
                    workSheet.Cells["F35"].Value = "";
                    workSheet.Cells["C6"].Value = "";
                    workSheet.Cells["C8"].Value = "";
                    workSheet.Cells["C10"].Value = "";
                    workSheet.Cells["C12"].Value = "";
                    workSheet.Cells["C14"].Value = "";
                    workSheet.Cells["C16"].Value = "";
                    workSheet.Cells["C18"].Value = "";
                    workSheet.Cells["C20"].Value = "";
                    workSheet.Cells["C22"].Value = "";
                    workSheet.Cells["C24"].Value = "";
                    workSheet.Cells["C31"].Value = "";
                    workSheet.Cells["C33"].Value = "";
                    workSheet.Cells["C35"].Value = "";
                    workSheet.Cells["D6"].Value = "";
                    workSheet.Cells["D8"].Value = "";
                    workSheet.Cells["D10"].Value = "";
                    workSheet.Cells["D12"].Value = "";
                    workSheet.Cells["D14"].Value = "";
                    workSheet.Cells["D16"].Value = "";
                    workSheet.Cells["D18"].Value = "";
                    workSheet.Cells["D20"].Value = "";
                    workSheet.Cells["D22"].Value = "";
                    workSheet.Cells["D24"].Value = "";
                    workSheet.Cells["D31"].Value = "";
                    workSheet.Cells["D33"].Value = "";
                    workSheet.Cells["D35"].Value = "";
                    workSheet.Cells["C7"].Value = "";
                    workSheet.Cells["C9"].Value = "";
                    workSheet.Cells["C11"].Value = "";
                    workSheet.Cells["C13"].Value = "";
                    workSheet.Cells["C15"].Value = "";
                    workSheet.Cells["C17"].Value = "";
                    workSheet.Cells["C19"].Value = "";
                    workSheet.Cells["C21"].Value = "";
                    workSheet.Cells["C23"].Value = "";
                    workSheet.Cells["C25"].Value = "";
                    workSheet.Cells["C32"].Value = "";
                    workSheet.Cells["C34"].Value = "";
                    workSheet.Cells["C36"].Value = "";
                    workSheet.Cells["D7"].Value = "";
                    workSheet.Cells["D9"].Value = "";
                    workSheet.Cells["D11"].Value = "";
                    workSheet.Cells["D13"].Value = "";
                    workSheet.Cells["D15"].Value = "";
                    workSheet.Cells["D17"].Value = "";
                    workSheet.Cells["D19"].Value = "";
                    workSheet.Cells["D21"].Value = "";
                    workSheet.Cells["D23"].Value = "";
                    workSheet.Cells["D25"].Value = "";
                    workSheet.Cells["D32"].Value = "";
                    workSheet.Cells["D34"].Value = "";
                    workSheet.Cells["D36"].Value = "";

                    if (MT != null)
                    {
                        // Rows arrive level by level, so one pass fills both blocks and collects
                        // all memos.
                        foreach (MCustTrain tr in MT)
                        {
                            // The start-date line is built on the first row only, and from
                            // firstDate rather than from that row. With no rows at all it stays
                            // empty, so A4 and A29 are blank.
                            if (strsday == "")
                            {
                                strsday = "시작일: " + firstDate.Substring(0, 4) + "년 " + firstDate.Substring(5, 2) + "월 " + firstDate.Substring(8, 2) + "일";
                            }
                            // seqCnt restarts at 1 whenever the level changes and otherwise counts
                            // up. Example: levels "7","7","7","6" give 1, 2, 3 and 1; the third
                            // level-7 row adds only its memo.
                            if (grouplv != tr.MCT_Level)
                            {
                                seqCnt = 1;
                                grouplv = tr.MCT_Level;
                            }
                            else
                            {
                                seqCnt = seqCnt + 1;
                            }

                            // Cell map: a level L from 1 to 10 uses score row 6 + 2×(10 − L) and
                            // the date row just below, so level 10 uses rows 6 and 7 and level 4
                            // uses 18 and 19. Levels 11, 12 and 13 use rows 31/32, 33/34 and
                            // 35/36. Column C holds the first attempt, D the second, and F on the
                            // score row the memos.
                            switch (tr.MCT_Level)
                            {
                                case "13":
                                    // Every attempt of the level adds its memo, not only the first
                                    // two. "<br />" becomes a newline and each memo ends with one.
                                    // Example: memos "a<br />b" and "c" give "a\nb\nc\n".
                                    if (!String.IsNullOrEmpty(tr.MCT_Memo))
                                    {
                                        strmemo13 = strmemo13 + tr.MCT_Memo.Replace("<br />", "\n") + "\n";
                                    }
                                    // Only positions 1 and 2 are written; later attempts have no
                                    // cell.
                                    switch (seqCnt)
                                    {
                                        case 1:
                                            // The date shows the last two year digits, the month
                                            // and the day joined by dots, taken from characters
                                            // 2–3, 5–6 and 8–9, so MCT_Date must be at least ten
                                            // characters.
                                            workSheet.Cells["C36"].Value = tr.MCT_Date.Substring(2, 2) + "." + tr.MCT_Date.Substring(5, 2) + "." + tr.MCT_Date.Substring(8, 2);
                                            if (tr.MCT_Pass == "1")
                                            {
                                                // A passed attempt shows its MCT_Hap value in the
                                                // score row; any other value of MCT_Pass shows "재".
                                                workSheet.Cells["C35"].Value = tr.MCT_Hap;
                                            }
                                            else
                                            {
                                                workSheet.Cells["C35"].Value = "재";
                                            }
                                            break;
                                        // Position 2 goes to column D on the same pair of rows.
                                        case 2:
                                            workSheet.Cells["D36"].Value = tr.MCT_Date.Substring(2, 2) + "." + tr.MCT_Date.Substring(5, 2) + "." + tr.MCT_Date.Substring(8, 2);
                                            if (tr.MCT_Pass == "1")
                                            {
                                                workSheet.Cells["D35"].Value = tr.MCT_Hap;
                                            }
                                            else
                                            {
                                                workSheet.Cells["D35"].Value = "재";
                                            }
                                            break;
                                    }
                                    break;
                                // Level 12 follows the same pattern on rows 33 and 34.
                                case "12":
                                    if (!String.IsNullOrEmpty(tr.MCT_Memo))
                                    {
                                        strmemo12 = strmemo12 + tr.MCT_Memo.Replace("<br />", "\n") + "\n";
                                    }
                                    switch (seqCnt)
                                    {
                                        case 1:
                                            workSheet.Cells["C34"].Value = tr.MCT_Date.Substring(2, 2) + "." + tr.MCT_Date.Substring(5, 2) + "." + tr.MCT_Date.Substring(8, 2);
                                            if (tr.MCT_Pass == "1")
                                            {
                                                workSheet.Cells["C33"].Value = tr.MCT_Hap;
                                            }
                                            else
                                            {
                                                workSheet.Cells["C33"].Value = "재";
                                            }
                                            break;
                                        case 2:
                                            workSheet.Cells["D34"].Value = tr.MCT_Date.Substring(2, 2) + "." + tr.MCT_Date.Substring(5, 2) + "." + tr.MCT_Date.Substring(8, 2);
                                            if (tr.MCT_Pass == "1")
                                            {
                                                workSheet.Cells["D33"].Value = tr.MCT_Hap;
                                            }
                                            else
                                            {
                                                workSheet.Cells["D33"].Value = "재";
                                            }
                                            break;
                                    }
                                    break;
                                // Level 11 opens the second block on rows 31 and 32.
                                case "11":
                                    if (!String.IsNullOrEmpty(tr.MCT_Memo))
                                    {
                                        strmemo11 = strmemo11 + tr.MCT_Memo.Replace("<br />", "\n") + "\n";
                                    }
                                    switch (seqCnt)
                                    {
                                        case 1:
                                            workSheet.Cells["C32"].Value = tr.MCT_Date.Substring(2, 2) + "." + tr.MCT_Date.Substring(5, 2) + "." + tr.MCT_Date.Substring(8, 2);
                                            if (tr.MCT_Pass == "1")
                                            {
                                                workSheet.Cells["C31"].Value = tr.MCT_Hap;
                                            }
                                            else
                                            {
                                                workSheet.Cells["C31"].Value = "재";
                                            }
                                            break;
                                        case 2:
                                            workSheet.Cells["D32"].Value = tr.MCT_Date.Substring(2, 2) + "." + tr.MCT_Date.Substring(5, 2) + "." + tr.MCT_Date.Substring(8, 2);
                                            if (tr.MCT_Pass == "1")
                                            {
                                                workSheet.Cells["D31"].Value = tr.MCT_Hap;
                                            }
                                            else
                                            {
                                                workSheet.Cells["D31"].Value = "재";
                                            }
                                            break;
                                    }
                                    break;
                                // Level 10 is the top row pair of the first block, rows 6 and 7;
                                // each lower level moves two rows down.
                                case "10":
                                    if (!String.IsNullOrEmpty(tr.MCT_Memo))
                                    {
                                        strmemo10 = strmemo10 + tr.MCT_Memo.Replace("<br />", "\n") + "\n";
                                    }
                                    switch (seqCnt)
                                    {
                                        case 1:
                                            workSheet.Cells["C7"].Value = tr.MCT_Date.Substring(2, 2) + "." + tr.MCT_Date.Substring(5, 2) + "." + tr.MCT_Date.Substring(8, 2);
                                            if (tr.MCT_Pass == "1")
                                            {
                                                workSheet.Cells["C6"].Value = tr.MCT_Hap;
                                            }
                                            else
                                            {
                                                workSheet.Cells["C6"].Value = "재";
                                            }
                                            break;
                                        case 2:
                                            workSheet.Cells["D7"].Value = tr.MCT_Date.Substring(2, 2) + "." + tr.MCT_Date.Substring(5, 2) + "." + tr.MCT_Date.Substring(8, 2);
                                            if (tr.MCT_Pass == "1")
                                            {
                                                workSheet.Cells["D6"].Value = tr.MCT_Hap;
                                            }
                                            else
                                            {
                                                workSheet.Cells["D6"].Value = "재";
                                            }
                                            break;
                                    }
                                    break;
                                case "9":
                                    if (!String.IsNullOrEmpty(tr.MCT_Memo))
                                    {
                                        strmemo9 = strmemo9 + tr.MCT_Memo.Replace("<br />", "\n") + "\n";
                                    }
                                    switch (seqCnt)
                                    {
                                        case 1:
                                            workSheet.Cells["C9"].Value = tr.MCT_Date.Substring(2, 2) + "." + tr.MCT_Date.Substring(5, 2) + "." + tr.MCT_Date.Substring(8, 2);
                                            if (tr.MCT_Pass == "1")
                                            {
                                                workSheet.Cells["C8"].Value = tr.MCT_Hap;
                                            }
                                            else
                                            {
                                                workSheet.Cells["C8"].Value = "재";
                                            }
                                            break;
                                        case 2:
                                            workSheet.Cells["D9"].Value = tr.MCT_Date.Substring(2, 2) + "." + tr.MCT_Date.Substring(5, 2) + "." + tr.MCT_Date.Substring(8, 2);
                                            if (tr.MCT_Pass == "1")
                                            {
                                                workSheet.Cells["D8"].Value = tr.MCT_Hap;
                                            }
                                            else
                                            {
                                                workSheet.Cells["D8"].Value = "재";
                                            }
                                            break;
                                    }
                                    break;
                                case "8":
                                    if (!String.IsNullOrEmpty(tr.MCT_Memo))
                                    {
                                        strmemo8 = strmemo8 + tr.MCT_Memo.Replace("<br />", "\n") + "\n";
                                    }
                                    switch (seqCnt)
                                    {
                                        case 1:
                                            workSheet.Cells["C11"].Value = tr.MCT_Date.Substring(2, 2) + "." + tr.MCT_Date.Substring(5, 2) + "." + tr.MCT_Date.Substring(8, 2);
                                            if (tr.MCT_Pass == "1")
                                            {
                                                workSheet.Cells["C10"].Value = tr.MCT_Hap;
                                            }
                                            else
                                            {
                                                workSheet.Cells["C10"].Value = "재";
                                            }
                                            break;
                                        case 2:
                                            workSheet.Cells["D11"].Value = tr.MCT_Date.Substring(2, 2) + "." + tr.MCT_Date.Substring(5, 2) + "." + tr.MCT_Date.Substring(8, 2);
                                            if (tr.MCT_Pass == "1")
                                            {
                                                workSheet.Cells["D10"].Value = tr.MCT_Hap;
                                            }
                                            else
                                            {
                                                workSheet.Cells["D10"].Value = "재";
                                            }
                                            break;
                                    }
                                    break;
                                case "7":
                                    if (!String.IsNullOrEmpty(tr.MCT_Memo))
                                    {
                                        strmemo7 = strmemo7 + tr.MCT_Memo.Replace("<br />", "\n") + "\n";
                                    }
                                    switch (seqCnt)
                                    {
                                        case 1:
                                            workSheet.Cells["C13"].Value = tr.MCT_Date.Substring(2, 2) + "." + tr.MCT_Date.Substring(5, 2) + "." + tr.MCT_Date.Substring(8, 2);
                                            if (tr.MCT_Pass == "1")
                                            {
                                                workSheet.Cells["C12"].Value = tr.MCT_Hap;
                                            }
                                            else
                                            {
                                                workSheet.Cells["C12"].Value = "재";
                                            }
                                            break;
                                        case 2:
                                            workSheet.Cells["D13"].Value = tr.MCT_Date.Substring(2, 2) + "." + tr.MCT_Date.Substring(5, 2) + "." + tr.MCT_Date.Substring(8, 2);
                                            if (tr.MCT_Pass == "1")
                                            {
                                                workSheet.Cells["D12"].Value = tr.MCT_Hap;
                                            }
                                            else
                                            {
                                                workSheet.Cells["D12"].Value = "재";
                                            }
                                            break;
                                    }
                                    break;
                                case "6":
                                    if (!String.IsNullOrEmpty(tr.MCT_Memo))
                                    {
                                        strmemo6 = strmemo6 + tr.MCT_Memo.Replace("<br />", "\n") + "\n";
                                    }
                                    switch (seqCnt)
                                    {
                                        case 1:
                                            workSheet.Cells["C15"].Value = tr.MCT_Date.Substring(2, 2) + "." + tr.MCT_Date.Substring(5, 2) + "." + tr.MCT_Date.Substring(8, 2);
                                            if (tr.MCT_Pass == "1")
                                            {
                                                workSheet.Cells["C14"].Value = tr.MCT_Hap;
                                            }
                                            else
                                            {
                                                workSheet.Cells["C14"].Value = "재";
                                            }
                                            break;
                                        case 2:
                                            workSheet.Cells["D15"].Value = tr.MCT_Date.Substring(2, 2) + "." + tr.MCT_Date.Substring(5, 2) + "." + tr.MCT_Date.Substring(8, 2);
                                            if (tr.MCT_Pass == "1")
                                            {
                                                workSheet.Cells["D14"].Value = tr.MCT_Hap;
                                            }
                                            else
                                            {
                                                workSheet.Cells["D14"].Value = "재";
                                            }
                                            break;
                                    }
                                    break;
                                case "5":
                                    if (!String.IsNullOrEmpty(tr.MCT_Memo))
                                    {
                                        strmemo5 = strmemo5 + tr.MCT_Memo.Replace("<br />", "\n") + "\n";
                                    }
                                    switch (seqCnt)
                                    {
                                        case 1:
                                            workSheet.Cells["C17"].Value = tr.MCT_Date.Substring(2, 2) + "." + tr.MCT_Date.Substring(5, 2) + "." + tr.MCT_Date.Substring(8, 2);
                                            if (tr.MCT_Pass == "1")
                                            {
                                                workSheet.Cells["C16"].Value = tr.MCT_Hap;
                                            }
                                            else
                                            {
                                                workSheet.Cells["C16"].Value = "재";
                                            }
                                            break;
                                        case 2:
                                            workSheet.Cells["D17"].Value = tr.MCT_Date.Substring(2, 2) + "." + tr.MCT_Date.Substring(5, 2) + "." + tr.MCT_Date.Substring(8, 2);
                                            if (tr.MCT_Pass == "1")
                                            {
                                                workSheet.Cells["D16"].Value = tr.MCT_Hap;
                                            }
                                            else
                                            {
                                                workSheet.Cells["D16"].Value = "재";
                                            }
                                            break;
                                    }
                                    break;
                                case "4":
                                    if (!String.IsNullOrEmpty(tr.MCT_Memo))
                                    {
                                        strmemo4 = strmemo4 + tr.MCT_Memo.Replace("<br />", "\n") + "\n";
                                    }
                                    switch (seqCnt)
                                    {
                                        case 1:
                                            workSheet.Cells["C19"].Value = tr.MCT_Date.Substring(2, 2) + "." + tr.MCT_Date.Substring(5, 2) + "." + tr.MCT_Date.Substring(8, 2);
                                            if (tr.MCT_Pass == "1")
                                            {
                                                workSheet.Cells["C18"].Value = tr.MCT_Hap;
                                            }
                                            else
                                            {
                                                workSheet.Cells["C18"].Value = "재";
                                            }
                                            break;
                                        case 2:
                                            workSheet.Cells["D19"].Value = tr.MCT_Date.Substring(2, 2) + "." + tr.MCT_Date.Substring(5, 2) + "." + tr.MCT_Date.Substring(8, 2);
                                            if (tr.MCT_Pass == "1")
                                            {
                                                workSheet.Cells["D18"].Value = tr.MCT_Hap;
                                            }
                                            else
                                            {
                                                workSheet.Cells["D18"].Value = "재";
                                            }
                                            break;
                                    }
                                    break;
                                case "3":
                                    if (!String.IsNullOrEmpty(tr.MCT_Memo))
                                    {
                                        strmemo3 = strmemo3 + tr.MCT_Memo.Replace("<br />", "\n") + "\n";
                                    }
                                    switch (seqCnt)
                                    {
                                        case 1:
                                            workSheet.Cells["C21"].Value = tr.MCT_Date.Substring(2, 2) + "." + tr.MCT_Date.Substring(5, 2) + "." + tr.MCT_Date.Substring(8, 2);
                                            if (tr.MCT_Pass == "1")
                                            {
                                                workSheet.Cells["C20"].Value = tr.MCT_Hap;
                                            }
                                            else
                                            {
                                                workSheet.Cells["C20"].Value = "재";
                                            }
                                            break;
                                        case 2:
                                            workSheet.Cells["D21"].Value = tr.MCT_Date.Substring(2, 2) + "." + tr.MCT_Date.Substring(5, 2) + "." + tr.MCT_Date.Substring(8, 2);
                                            if (tr.MCT_Pass == "1")
                                            {
                                                workSheet.Cells["D20"].Value = tr.MCT_Hap;
                                            }
                                            else
                                            {
                                                workSheet.Cells["D20"].Value = "재";
                                            }
                                            break;
                                    }
                                    break;
                                case "2":
                                    if (!String.IsNullOrEmpty(tr.MCT_Memo))
                                    {
                                        strmemo2 = strmemo2 + tr.MCT_Memo.Replace("<br />", "\n") + "\n";
                                    }
                                    switch (seqCnt)
                                    {
                                        case 1:
                                            workSheet.Cells["C23"].Value = tr.MCT_Date.Substring(2, 2) + "." + tr.MCT_Date.Substring(5, 2) + "." + tr.MCT_Date.Substring(8, 2);
                                            if (tr.MCT_Pass == "1")
                                            {
                                                workSheet.Cells["C22"].Value = tr.MCT_Hap;
                                            }
                                            else
                                            {
                                                workSheet.Cells["C22"].Value = "재";
                                            }
                                            break;
                                        case 2:
                                            workSheet.Cells["D23"].Value = tr.MCT_Date.Substring(2, 2) + "." + tr.MCT_Date.Substring(5, 2) + "." + tr.MCT_Date.Substring(8, 2);
                                            if (tr.MCT_Pass == "1")
                                            {
                                                workSheet.Cells["D22"].Value = tr.MCT_Hap;
                                            }
                                            else
                                            {
                                                workSheet.Cells["D22"].Value = "재";
                                            }
                                            break;
                                    }
                                    break;
                                // Level 1 is the last pair of the first block, rows 24 and 25.
                                case "1":
                                    if (!String.IsNullOrEmpty(tr.MCT_Memo))
                                    {
                                        strmemo1 = strmemo1 + tr.MCT_Memo.Replace("<br />", "\n") + "\n";
                                    }
                                    switch (seqCnt)
                                    {
                                        case 1:
                                            workSheet.Cells["C25"].Value = tr.MCT_Date.Substring(2, 2) + "." + tr.MCT_Date.Substring(5, 2) + "." + tr.MCT_Date.Substring(8, 2);
                                            if (tr.MCT_Pass == "1")
                                            {
                                                workSheet.Cells["C24"].Value = tr.MCT_Hap;
                                            }
                                            else
                                            {
                                                workSheet.Cells["C24"].Value = "재";
                                            }
                                            break;
                                        case 2:
                                            workSheet.Cells["D25"].Value = tr.MCT_Date.Substring(2, 2) + "." + tr.MCT_Date.Substring(5, 2) + "." + tr.MCT_Date.Substring(8, 2);
                                            if (tr.MCT_Pass == "1")
                                            {
                                                workSheet.Cells["D24"].Value = tr.MCT_Hap;
                                            }
                                            else
                                            {
                                                workSheet.Cells["D24"].Value = "재";
                                            }
                                            break;
                                    }
                                    break;
                            }
                        }
                    }
                    // The same header goes to row 4 and row 29, once above each block.
                    workSheet.Cells["A4"].Value = strsday;
                    workSheet.Cells["D4"].Value = strschool;
                    workSheet.Cells["A29"].Value = strsday;
                    workSheet.Cells["D29"].Value = strschool;

                    // WrapText lets the newline-separated memos show on separate lines within the
                    // cell.
                    workSheet.Cells["F35"].Style.WrapText = true;
                    workSheet.Cells["F35"].Value = strmemo13;
                    workSheet.Cells["F33"].Style.WrapText = true;
                    workSheet.Cells["F33"].Value = strmemo12;
                    workSheet.Cells["F31"].Style.WrapText = true;
                    workSheet.Cells["F31"].Value = strmemo11;
                    workSheet.Cells["F24"].Style.WrapText = true;
                    workSheet.Cells["F24"].Value = strmemo1;
                    workSheet.Cells["F22"].Style.WrapText = true;
                    workSheet.Cells["F22"].Value = strmemo2;
                    workSheet.Cells["F20"].Style.WrapText = true;
                    workSheet.Cells["F20"].Value = strmemo3;
                    workSheet.Cells["F18"].Style.WrapText = true;
                    workSheet.Cells["F18"].Value = strmemo4;
                    workSheet.Cells["F16"].Style.WrapText = true;
                    workSheet.Cells["F16"].Value = strmemo5;
                    workSheet.Cells["F14"].Style.WrapText = true;
                    workSheet.Cells["F14"].Value = strmemo6;
                    workSheet.Cells["F12"].Style.WrapText = true;
                    workSheet.Cells["F12"].Value = strmemo7;
                    workSheet.Cells["F10"].Style.WrapText = true;
                    workSheet.Cells["F10"].Value = strmemo8;
                    workSheet.Cells["F8"].Style.WrapText = true;
                    workSheet.Cells["F8"].Value = strmemo9;
                    workSheet.Cells["F6"].Style.WrapText = true;
                    // Memo cells are written after the loop because each holds text gathered from
                    // all of its level's rows.
                    workSheet.Cells["F6"].Value = strmemo10;
                    package.SaveAs(new FileInfo(_viewPath1));
                    // The saved file stays at _viewPath1. FileN only suggests the download name,
                    // the customer's name followed by the card suffix.
                    FileN = FileN + "급수카드.xlsx";

                    var result = new { FileName = FileN, Errors = "you can return the errors here!" };
                    return Json(result);
                }
            }
        }

        /// <summary>
        /// Sends the certificate workbook that ViewExcel saved in this session and deletes it, so
        /// each export can be downloaded once. A second call, or one with no prior export, finds no
        /// file and ReadAllBytes throws FileNotFoundException. fileName only sets the name offered
        /// to the browser; which file is read is fixed by _viewPath.
        /// </summary>
        [HttpGet]
        public ActionResult DownloadView(string fileName)
        {
            // The whole file is read into memory before the delete, which is why it can be removed
            // before the response is sent.
            byte[] contents = System.IO.File.ReadAllBytes(_viewPath);
            System.IO.File.Delete(_viewPath);
            return File(contents, "application/vnd.ms-excel", fileName);
        }

        /// <summary>
        /// Same read, delete and send sequence for the level card that ViewXls saved under
        /// _viewPath1. Like DownloadView, it serves one download per export, from the same session
        /// only.
        /// </summary>
        [HttpGet]
        public ActionResult DownloadView1(string fileName)
        {
            byte[] contents = System.IO.File.ReadAllBytes(_viewPath1);
            System.IO.File.Delete(_viewPath1);
            return File(contents, "application/vnd.ms-excel", fileName);
        }
    }
}
