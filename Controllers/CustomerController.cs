/*
 * Serves the customer and registration screens, JSON endpoints, Excel exports and an attendance
 * sheet built from a workbook template, pulling most row data from the injected JumpBLL and some
 * directly from JumpDbContext. Each list action renders a view, re-runs its query only when gubun
 * is "1", and echoes the filters back through ViewBag. Each export runs the same query as its list
 * screen, writes an EPPlus workbook to a per-session file under the web root, and returns JSON
 * naming the file. The client must then call the matching Download action, which reads that file,
 * deletes it and streams the bytes. The path fields set in the constructor get a session suffix in
 * OnActionExecuting before any action runs, which is what keeps the export and download of one
 * session paired.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Jump.BLL;
using Jump.DAL.DataContext;
using Jump.Model;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using OfficeOpenXml;
using Rotativa.AspNetCore;


namespace Jump.MVC6.Controllers
{
    /// <summary>
    /// MVC controller whose path fields are built per instance, so every request computes its own
    /// per-session paths before the action body uses them.
    /// </summary>
    public class CustomerController : Controller
    {
        [Obsolete]
        public readonly IHostingEnvironment _hostingEnvironment;
        /// <summary>
        /// Each _fileNameN is the download name sent to the browser, and the matching _filePathN is
        /// where the ExportExcelN/DownloadN pair writes and reads the temporary workbook.
        /// </summary>
        public string _fileName, _filePath;
        public string _fileName1, _filePath1;
        public string _fileName2, _filePath2;
        public string _fileName3, _filePath3;
        public string _fileName4, _filePath4;
        public string _viewName1, _viewPath1;
        
        /// <summary>
        /// Query service behind every list and export; the JSON endpoints and GetCodeItems open
        /// their own JumpDbContext instead.
        /// </summary>
        private readonly JumpBLL _custList;

        [Obsolete]
        public CustomerController(IHostingEnvironment hostingEnvironment,
            JumpBLL custList)
        {
            // The paths here are only the base form under WebRootPath; they are incomplete until
            // OnActionExecuting appends the session suffix.
            _hostingEnvironment = hostingEnvironment;
            _fileName = "회원리스트.xlsx";
            _filePath = string.Format("{0}/{1}", _hostingEnvironment.WebRootPath, _fileName);

            _fileName1 = "등록리스트.xlsx";
            _filePath1 = string.Format("{0}/{1}", _hostingEnvironment.WebRootPath, _fileName1);

            _fileName2 = "사전등록리스트.xlsx";
            _filePath2 = string.Format("{0}/{1}", _hostingEnvironment.WebRootPath, _fileName2);

            _fileName3 = "등록리스트-수강.xlsx";
            _filePath3 = string.Format("{0}/{1}", _hostingEnvironment.WebRootPath, _fileName3);

            _fileName4 = "년간등록리스트.xlsx";
            _filePath4 = string.Format("{0}/{1}", _hostingEnvironment.WebRootPath, _fileName4);

            _viewName1 = "MLevelRoll.xlsx";
            // Target for the filled attendance workbook from PrnRoll; the template itself is read
            // from a separate relative path, so it is never overwritten.
            _viewPath1 = string.Format("{0}/{1}", _hostingEnvironment.WebRootPath, "/css/"+_viewName1);

            _custList = custList;
        }

        // 로그인하지 않은 요청은 로그인 화면으로 보낸다. 내보낸 파일은 세션마다 따로 둔다.
        public override void OnActionExecuting(Microsoft.AspNetCore.Mvc.Filters.ActionExecutingContext context)
        {
            // Setting context.Result stops the action from running, but the rest of this method
            // still runs and appends the suffix either way.
            if (HttpContext.Session.GetInt32("USE_LOGIN_KEY") == null)
            {
                context.Result = RedirectToAction("Login", "Account");
            }
            // A base path ending in "name.xlsx" becomes "name.xlsx.<session id>" on disk, so
            // concurrent sessions exporting the same report write different files while the
            // download name stays the plain _fileNameN.
            string session = "." + HttpContext.Session.Id;
            _filePath += session;
            _filePath1 += session;
            _filePath2 += session;
            _filePath3 += session;
            _filePath4 += session;
            _viewPath1 += session;
        }

        // GET: /<controller>/
        public IActionResult Index(string gubun, string CustName, string CustTel, string CustMemo,
            string CustEdu, string CustSchool, string CustYear, string CustMisu,
            string CustAddr, string CustOrderby1, string CustOrderby2, string CustGubun)
        {
            // Repeats the login check even though OnActionExecuting already redirects anonymous
            // requests.
            if (HttpContext.Session.GetInt32("USE_LOGIN_KEY") == null)
            {
                return RedirectToAction("Login", "Account");
            }
            else
            {
                // Only gubun "1" runs the search; any other value, including null on first load,
                // shows the form with code items and no customer rows.
                if (gubun == "1")
                {
                    var custs = _custList.CustAllList(CustName, CustTel, CustMemo, CustEdu, CustSchool,
                        CustYear, CustMisu, CustAddr, CustOrderby1, CustOrderby2, CustGubun);

                    var model = new ViewModel
                    {
                        MCodeItems = GetCodeItems(),
                        MCustomers = custs
                    };

                    // The filters go back through ViewBag so the view can refill the search form
                    // with what was just searched.
                    ViewBag.CustName = CustName;
                    ViewBag.CustTel = CustTel;
                    ViewBag.CustMemo = CustMemo;
                    ViewBag.CustEdu = CustEdu;
                    ViewBag.CustSchool = CustSchool;
                    ViewBag.CustYear = CustYear;
                    ViewBag.CustMisu = CustMisu;
                    ViewBag.CustAddr = CustAddr;
                    ViewBag.CustOrderby1 = CustOrderby1;
                    ViewBag.CustOrderby2 = CustOrderby2;
                    ViewBag.CustGubun = CustGubun;

                    return View(model);
                }
                else
                {
                    // MCustomers is null rather than empty, so the view has to tell the no-search
                    // state apart from an empty result.
                    var model = new ViewModel
                    {
                        MCodeItems = GetCodeItems(),
                        MCustomers = null
                    };
                    ViewBag.tSql = "";

                    return View(model);
                }
            }
        }

        /// <summary>
        /// Registration list screen; with gubun "1" it queries CustRegList and hands the rows to
        /// the view as Temp_Qrys together with the code items.
        /// </summary>
        public IActionResult RegList(string gubun, string RegDate1, string RegDate2,
            string CustName, string CustTel, string CustEdu,
            string RegStDate1, string RegStDate2, string CustSchool, string CustYear, string CustMisu,
            string CustOrderby1, string CustOrderby2)
        {
            if (HttpContext.Session.GetInt32("USE_LOGIN_KEY") == null)
            {
                return RedirectToAction("Login", "Account");
            }
            else
            {
                if (gubun == "1")
                {
                    var custs = _custList.CustRegList(RegDate1, RegDate2,
                        CustName, CustTel, CustEdu,
                        RegStDate1, RegStDate2, CustSchool, CustYear, CustMisu,
                        CustOrderby1, CustOrderby2);

                    var model = new RegModel
                    {
                        MCodeItems = GetCodeItems(),
                        Temp_Qrys = custs
                    };

                    ViewBag.RegDate1 = RegDate1;
                    ViewBag.RegDate2 = RegDate2;
                    ViewBag.RegStDate1 = RegStDate1;
                    ViewBag.RegStDate2 = RegStDate2;
                    ViewBag.CustName = CustName;
                    ViewBag.CustTel = CustTel;
                    ViewBag.CustEdu = CustEdu;
                    ViewBag.CustSchool = CustSchool;
                    ViewBag.CustYear = CustYear;
                    ViewBag.CustMisu = CustMisu;
                    ViewBag.CustOrderby1 = CustOrderby1;
                    ViewBag.CustOrderby2 = CustOrderby2;
                    return View(model);
                }
                else
                {
                    var model = new RegModel
                    {
                        MCodeItems = GetCodeItems(),
                        Temp_Qrys = null
                    };
                    ViewBag.tSql = "";

                    return View(model);
                }
            }
        }

        /// <summary>
        /// Same query and ViewBag echo as RegList; only the view rendered differs, chosen by this
        /// action's name.
        /// </summary>
        public IActionResult RegListSign(string gubun, string RegDate1, string RegDate2,
            string CustName, string CustTel, string CustEdu,
            string RegStDate1, string RegStDate2, string CustSchool, string CustYear, string CustMisu,
            string CustOrderby1, string CustOrderby2)
        {
            if (HttpContext.Session.GetInt32("USE_LOGIN_KEY") == null)
            {
                return RedirectToAction("Login", "Account");
            }
            else
            {
                if (gubun == "1")
                {
                    var custs = _custList.CustRegList(RegDate1, RegDate2,
                        CustName, CustTel, CustEdu,
                        RegStDate1, RegStDate2, CustSchool, CustYear, CustMisu,
                        CustOrderby1, CustOrderby2);

                    var model = new RegModel
                    {
                        MCodeItems = GetCodeItems(),
                        Temp_Qrys = custs
                    };

                    ViewBag.RegDate1 = RegDate1;
                    ViewBag.RegDate2 = RegDate2;
                    ViewBag.RegStDate1 = RegStDate1;
                    ViewBag.RegStDate2 = RegStDate2;
                    ViewBag.CustName = CustName;
                    ViewBag.CustTel = CustTel;
                    ViewBag.CustEdu = CustEdu;
                    ViewBag.CustSchool = CustSchool;
                    ViewBag.CustYear = CustYear;
                    ViewBag.CustMisu = CustMisu;
                    ViewBag.CustOrderby1 = CustOrderby1;
                    ViewBag.CustOrderby2 = CustOrderby2;
                    return View(model);
                }
                else
                {
                    var model = new RegModel
                    {
                        MCodeItems = GetCodeItems(),
                        Temp_Qrys = null
                    };
                    ViewBag.tSql = "";

                    return View(model);
                }
            }
        }

        public IActionResult RegListYear(string gubun,
            string CustName, string CustTel, string CustEdu,
            string RegStDate, string CustSchool, string CustYear, string CustMisu,
            string CustOrderby1, string CustOrderby2)
        {
            if (HttpContext.Session.GetInt32("USE_LOGIN_KEY") == null)
            {
                return RedirectToAction("Login", "Account");
            }
            else
            {
                // Unlike the other list actions, the filters are echoed before the branch, so the
                // form is refilled even when no search runs.
                ViewBag.RegStDate = RegStDate;
                ViewBag.CustName = CustName;
                ViewBag.CustTel = CustTel;
                ViewBag.CustEdu = CustEdu;
                ViewBag.CustSchool = CustSchool;
                ViewBag.CustYear = CustYear;
                ViewBag.CustMisu = CustMisu;
                ViewBag.CustOrderby1 = CustOrderby1;
                ViewBag.CustOrderby2 = CustOrderby2;

                if (gubun == "1")
                {
                    var custs = _custList.YearRegList(
                        CustName, CustTel, CustEdu,
                        RegStDate, CustSchool, CustYear, CustMisu,
                        CustOrderby1, CustOrderby2);

                    // The YearRegList result itself is the view model here, not a wrapper with
                    // code items.
                    return View(custs);
                }
                else
                {
                    
                    // Renders the same view with a null model when no search was asked for.
                    return View();
                }
            }
        }

        /// <summary>
        /// Creates the next month's registration for one customer unless one already exists, and
        /// adds TAmt to that customer's MCust_Misu; returns Success 1 when it inserts and 0 when it
        /// skips.
        /// </summary>
        public JsonResult AddReg(string TStDate, string TCode,
           string TTime, string TWeek, int TCust, double TAmt)
        {
            using (JumpDbContext db = new JumpDbContext())
            {
               
                // Convert.ToDateTime throws FormatException on text it cannot parse, which
                // surfaces as a server error rather than a JSON answer.
                DateTime tmpDate = Convert.ToDateTime(TStDate);
                // The new registration starts one month after TStDate and its end date is one
                // month after that; AddMonths clamps the day, so the 31st moved into a 30-day
                // month lands on the 30th.
                tmpDate = tmpDate.AddMonths(1);
                DateTime tmpDate1 = tmpDate.AddMonths(1);

                string Reg_StDate = tmpDate.ToString("yyyy-MM-dd");
                string Reg_FiDate = tmpDate1.ToString("yyyy-MM-dd");
                string today = DateTime.Now.ToString("yyyy-MM-dd");

                var regs = from a in db.MCustReg
                           select a;

                // With an empty TCode the code filter is skipped, so any registration of this
                // customer in that month counts as a duplicate.
                if (!String.IsNullOrEmpty(TCode))
                {
                    regs = regs.Where(a => a.MCR_Code.Equals(TCode));
                }

                // Compares only the "yyyy-MM" prefix, so the duplicate check works per calendar
                // month and relies on MCR_StDate being stored in the same yyyy-MM-dd shape.
                regs = regs.Where(a => a.MCR_StDate.Substring(0, 7).Equals(Reg_StDate.Substring(0, 7)));
                regs = regs.Where(a => a.MCR_Cust.Equals(TCust));

                if (regs == null || regs.Count() == 0)
                {
                    var mCust = (from s in db.MCustomer
                                 where s.MCust_ID.Equals(TCust)
                                 select s).SingleOrDefault();
                    if (mCust != null)
                    {
                        // The customer balance is saved in its own SaveChanges call before the
                        // registration is added; a missing customer skips this step, but the
                        // registration below is still inserted.
                        mCust.MCust_Misu = mCust.MCust_Misu + TAmt;
                        db.Update(mCust);
                        db.SaveChanges();
                    }

                    // The new row records nothing paid yet: MCR_Amt is 0, and the full TAmt goes
                    // to MCR_Misu, matching the increase to the customer's balance.
                    MCustReg reg = new MCustReg();
                    reg.MCR_Amt = 0;
                    reg.MCR_AmtDate = today;
                    reg.MCR_Code = TCode;
                    reg.MCR_Cust = TCust;
                    reg.MCR_Date = today;
                    reg.MCR_FiDate = Reg_FiDate;
                    reg.MCR_Memo = "";
                    reg.MCR_Misu = TAmt;
                    reg.MCR_StDate = Reg_StDate;
                    reg.MCR_Time = TTime;
                    reg.MCR_Week = TWeek;

                    db.Add(reg);
                    db.SaveChanges();
                    return Json(new { Success = 1 });
                }
                else
                {
                    // A registration for this customer, month and code (when given) already
                    // exists, so nothing is changed.
                    return Json(new { Success = 0 });
                }
            }
        }

        //Json stream 반환
        public JsonResult List_Reg()
        {
            // Returns the code list in one of three JSON shapes, so the client has to branch on
            // the shape and not only on Success.
            string Code = "";
            string Name = "";

            using (JumpDbContext db = new JumpDbContext())
            {
                var codeItems = from a in db.MCodeItem
                                select a;

                // Each Count() call sends its own query, so up to two count queries run before the
                // rows are read.
                if (codeItems.Count() == 0)
                {
                    // Empty table: Success is 0, and Code and Name are empty strings.
                    var data = new { Success = 0, Resault = "blank", Code = "", Name = "" };

                    return Json(data);
                }
                else if (codeItems.Count() == 1)
                {
                    // Exactly one item: Success is the string "one", and Code and Name are single
                    // strings instead of lists.
                    foreach (var a in codeItems)
                    {
                        Code = a.MC_Code;
                        Name = a.MC_Name;
                    }

                    var data = new { Success = "one", Code = Code, Name = Name };
                    return Json(data);
                }
                else
                {
                    // Two or more items: parallel Code and Name lists in query order, with no
                    // Success field at all.
                    List<string> lstCode = new List<string>();
                    List<string> lstName = new List<string>();

                    foreach (var item in codeItems)
                    {
                        lstCode.Add(item.MC_Code);
                        lstName.Add(item.MC_Name);
                    }

                    var data = new { Code = lstCode, Name = lstName };
                    return Json(data);
                }
            }
        }
        
        /// <summary>
        /// Loads every code item sorted by MC_Code for the search forms' drop-downs.
        /// </summary>
        private List<MCodeItem> GetCodeItems()
        {
            using (JumpDbContext db = new JumpDbContext())
            {
                var codeItems = from a in db.MCodeItem
                                orderby a.MC_Code
                                select a;

                // ToList runs the query before the using block disposes the context; returning the
                // query itself would fail once it was enumerated after disposal.
                return codeItems.ToList();
            }
        }

        /// <summary>
        /// Exports the same customer search as Index to a 13-column sheet saved at _filePath; the
        /// client must call Download afterwards to fetch it.
        /// </summary>
        public ActionResult ExportExcel(string CustName, string CustTel, string CustMemo,
            string CustEdu, string CustSchool, string CustYear, string CustMisu,
            string CustAddr, string CustOrderby1, string CustOrderby2, string CustGubun)
        {
            var custs = _custList.CustAllList(CustName, CustTel, CustMemo, CustEdu, CustSchool,
                CustYear, CustMisu, CustAddr, CustOrderby1, CustOrderby2, CustGubun);

            var headings = new List<string>() {
                "회원명", "학교명", "등록구분", "학년", "성별", "생년월일",
            "전화번호1", "전화1메모", "전화번호2", "전화2메모", "미수금액", "주소", "메모"
            };

            string strMsg;

            using (ExcelPackage excelPackage = new ExcelPackage())
            {
                ExcelWorksheet workSheet = excelPackage.Workbook.Worksheets.Add("CustList");

                // Styles header cells A1 to M1, one for each of the 13 headings below; this count
                // has to change together with the headings list.
                using (ExcelRange range = workSheet.Cells[1, 1, 1, 13])
                {

                    range.Style.Font.Bold = true;

                    range.Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;

                    range.Style.Fill.BackgroundColor.SetColor(System.Drawing.Color.White);

                }

                // EPPlus cells are 1-based, so heading i goes to column i + 1 on row 1.
                for (int i = 0; i < headings.Count(); i++)
                {

                    workSheet.Cells[1, i + 1].Value = headings[i];

                }

                // Data rows start at row 2, directly under the header.
                int count = 2;

                foreach (var cal in custs)
                {
                    workSheet.Cells["A" + count].Value = cal.MCust_Name;
                    workSheet.Cells["B" + count].Value = cal.MCust_School;
                    // MCust_Gubun "0" maps to the first label, and any other value, including
                    // null, maps to the second.
                    workSheet.Cells["C" + count].Value = cal.MCust_Gubun == "0" ? "수강" : "비수강";
                    workSheet.Cells["D" + count].Value = cal.MCust_Year;
                    // MCust_Sex "1" maps to the first label, and every other value to the second.
                    workSheet.Cells["E" + count].Value = (cal.MCust_Sex == "1") ? "여자" : "남자";
                    workSheet.Cells["F" + count].Value = cal.MCust_Bir;
                    workSheet.Cells["G" + count].Value = cal.MCust_HTel;
                    workSheet.Cells["H" + count].Value = cal.MCust_TelMemo1;
                    workSheet.Cells["I" + count].Value = cal.MCust_PTel;
                    workSheet.Cells["J" + count].Value = cal.MCust_TelMemo2;
                    workSheet.Cells["K" + count].Value = cal.MCust_Misu;
                    // The two address parts are joined with a space, so a row with both parts null
                    // still gets a single space.
                    workSheet.Cells["L" + count].Value = cal.MCust_Addr1 + " " + cal.MCust_Addr2;
                    workSheet.Cells["M" + count].Value = cal.MCust_Memo1;

                    count++;
                }

                // FileMode.Create replaces any file left by an earlier export in the same session
                // that was never downloaded.
                using (var fs = new FileStream(_filePath, FileMode.Create, FileAccess.ReadWrite))
                {
                    excelPackage.SaveAs(fs);
                }
            }
            
            strMsg = "you can return the errors here!";
            // Message is always this fixed text; the client only needs FileName to call Download.
            return Json(new { FileName = _fileName, Message = strMsg });
        }

        /// <summary>
        /// Sends the file written by ExportExcel and deletes it first, so each export can be
        /// downloaded once; a second call, or a call with no prior export, makes ReadAllBytes throw
        /// FileNotFoundException.
        /// </summary>
        [HttpGet]
        public ActionResult Download()
        {
            var fileBytes = System.IO.File.ReadAllBytes(_filePath);

            System.IO.File.Delete(_filePath);

            return File(fileBytes, "application/vnd.ms-excel", _fileName);
        }

        //------------------------------------------------------------------------

        public ActionResult ExportExcel1(string RegDate1, string RegDate2,
            string CustName, string CustTel, string CustEdu,
            string RegStDate1, string RegStDate2, string CustSchool, string CustYear, string CustMisu,
            string CustOrderby1, string CustOrderby2)
        {
            // Exports the CustRegList search behind RegList to a 12-column sheet; the Str and Int
            // fields fill columns in order, except that column G is turned into a label.
            var custs = _custList.CustRegList(RegDate1, RegDate2,
                        CustName, CustTel, CustEdu,
                        RegStDate1, RegStDate2, CustSchool, CustYear, CustMisu,
                        CustOrderby1, CustOrderby2);

            var headings = new List<string>() {
                "등록일", "시작일", "등록종목", "회원명", "학교명", "학년", "성별",
            "전화번호1", "전화번호2",  "미수금액", "주소", "메모"
            };

            string strMsg;

            using (ExcelPackage excelPackage = new ExcelPackage())
            {
                ExcelWorksheet workSheet = excelPackage.Workbook.Worksheets.Add("RegList");

                using (ExcelRange range = workSheet.Cells[1, 1, 1, 12])
                {

                    range.Style.Font.Bold = true;

                    range.Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;

                    range.Style.Fill.BackgroundColor.SetColor(System.Drawing.Color.White);

                }

                for (int i = 0; i < headings.Count(); i++)
                {

                    workSheet.Cells[1, i + 1].Value = headings[i];

                }

                int count = 2;

                foreach (var cal in custs)
                {
                    workSheet.Cells["A" + count].Value = cal.Str1;
                    workSheet.Cells["B" + count].Value = cal.Str2;
                    workSheet.Cells["C" + count].Value = cal.Str3;
                    workSheet.Cells["D" + count].Value = cal.Str4;
                    workSheet.Cells["E" + count].Value = cal.Str5;
                    workSheet.Cells["F" + count].Value = cal.Str6;
                    // Str7 "0" maps to the first label, and any other value to the second.
                    if (cal.Str7 == "0")
                    {
                        workSheet.Cells["G" + count].Value = "남자";
                    }
                    else
                    {
                        workSheet.Cells["G" + count].Value = "여자";
                    }
                    
                    workSheet.Cells["H" + count].Value = cal.Str8;
                    workSheet.Cells["I" + count].Value = cal.Str9;
                    workSheet.Cells["J" + count].Value = cal.Int1;
                    workSheet.Cells["K" + count].Value = cal.Str10;
                    workSheet.Cells["L" + count].Value = cal.Str11;
                    count++;
                }

                // The sheet is written to _filePath1 and fetched once by Download1.
                using (var fs = new FileStream(_filePath1, FileMode.Create, FileAccess.ReadWrite))
                {
                    excelPackage.SaveAs(fs);
                }

            }

            

            strMsg = "you can return the errors here!";
            return Json(new { FileName = _fileName1, Message = strMsg });
        }

        [HttpGet]
        public ActionResult Download1()
        {
            // Reads and deletes the RegList export, following the same single-use rule as
            // Download.
            var fileBytes = System.IO.File.ReadAllBytes(_filePath1);

            System.IO.File.Delete(_filePath1);

            return File(fileBytes, "application/vnd.ms-excel", _fileName1);
        }

        //--------------------------------------------------------------------------

        public ActionResult ExportExcel2(string RegDate1, string RegDate2,
            string CustName, string CustTel, string CustEdu,
            string RegStDate1, string RegStDate2, string CustSchool, string CustYear, string CustMisu,
            string CustOrderby1, string CustOrderby2)
        {
            // Uses PreRegList rather than CustRegList but takes the same filter set; columns A to
            // M take Str1 to Str10, Int1, Str11 and Str12, in that order.
            var custs = _custList.PreRegList(RegDate1, RegDate2,
                        CustName, CustTel, CustEdu,
                        RegStDate1, RegStDate2, CustSchool, CustYear, CustMisu,
                        CustOrderby1, CustOrderby2);

            var headings = new List<string>() {
                "반", "응시급수", "성명", "생년월일", "학교", "학년", "시작년월일",
            "합격", "급수", "번호", "응시료", "기취득일자", "비고"
            };

            string strMsg;

            using (ExcelPackage excelPackage = new ExcelPackage())
            {
                ExcelWorksheet workSheet = excelPackage.Workbook.Worksheets.Add("PreRegList");

                using (ExcelRange range = workSheet.Cells[1, 1, 1, 13])
                {

                    range.Style.Font.Bold = true;

                    range.Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;

                    range.Style.Fill.BackgroundColor.SetColor(System.Drawing.Color.White);

                }

                for (int i = 0; i < headings.Count(); i++)
                {

                    workSheet.Cells[1, i + 1].Value = headings[i];

                }

                int count = 2;

                foreach (var cal in custs)
                {
                    workSheet.Cells["A" + count].Value = cal.Str1;
                    workSheet.Cells["B" + count].Value = cal.Str2;
                    workSheet.Cells["C" + count].Value = cal.Str3;
                    workSheet.Cells["D" + count].Value = cal.Str4;
                    workSheet.Cells["E" + count].Value = cal.Str5;
                    workSheet.Cells["F" + count].Value = cal.Str6;
                    workSheet.Cells["G" + count].Value = cal.Str7;

                    workSheet.Cells["H" + count].Value = cal.Str8;
                    workSheet.Cells["I" + count].Value = cal.Str9;
                    workSheet.Cells["J" + count].Value = cal.Str10;
                    workSheet.Cells["K" + count].Value = cal.Int1;
                    workSheet.Cells["L" + count].Value = cal.Str11;
                    workSheet.Cells["M" + count].Value = cal.Str12;
                    count++;
                }

                // The sheet is written to _filePath2 and fetched once by Download2.
                using (var fs = new FileStream(_filePath2, FileMode.Create, FileAccess.ReadWrite))
                {
                    excelPackage.SaveAs(fs);
                }

            }



            strMsg = "you can return the errors here!";
            return Json(new { FileName = _fileName2, Message = strMsg });
        }

        [HttpGet]
        public ActionResult Download2()
        {
            // Single-use download of the PreRegList export.
            var fileBytes = System.IO.File.ReadAllBytes(_filePath2);

            System.IO.File.Delete(_filePath2);

            return File(fileBytes, "application/vnd.ms-excel", _fileName2);
        }

        //-----------------------------------------------------------------------

        public ActionResult ExportExcel3(string RegDate1, string RegDate2,
            string CustName, string CustTel, string CustEdu,
            string RegStDate1, string RegStDate2, string CustSchool, string CustYear, string CustMisu,
            string CustOrderby1, string CustOrderby2)
        {
            // Reuses the CustRegList rows from ExportExcel1 but writes a 9-column subset in a
            // different order, so the Str and Int fields do not line up with the column letters
            // here.
            var custs = _custList.CustRegList(RegDate1, RegDate2,
                        CustName, CustTel, CustEdu,
                        RegStDate1, RegStDate2, CustSchool, CustYear, CustMisu,
                        CustOrderby1, CustOrderby2);

            var headings = new List<string>() {
                "등록종목", "성명", "학교", "학년", "시작년월일",
            "수금일자", "수강금액",  "미수금액", "메모"
            };

            string strMsg;

            using (ExcelPackage excelPackage = new ExcelPackage())
            {
                ExcelWorksheet workSheet = excelPackage.Workbook.Worksheets.Add("RegList");

                using (ExcelRange range = workSheet.Cells[1, 1, 1, 9])
                {

                    range.Style.Font.Bold = true;

                    range.Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;

                    range.Style.Fill.BackgroundColor.SetColor(System.Drawing.Color.White);

                }

                for (int i = 0; i < headings.Count(); i++)
                {

                    workSheet.Cells[1, i + 1].Value = headings[i];

                }

                int count = 2;

                foreach (var cal in custs)
                {
                    // The order is A=Str3, B=Str4, C=Str5, D=Str6, E=Str2, F=Str12, G=Int2,
                    // H=Int1, I=Str11; to change a column, edit both this mapping and the headings
                    // list.
                    workSheet.Cells["A" + count].Value = cal.Str3;
                    workSheet.Cells["B" + count].Value = cal.Str4;
                    workSheet.Cells["C" + count].Value = cal.Str5;
                    workSheet.Cells["D" + count].Value = cal.Str6;
                    workSheet.Cells["E" + count].Value = cal.Str2;
                    workSheet.Cells["F" + count].Value = cal.Str12;
                    workSheet.Cells["G" + count].Value = cal.Int2;
                    workSheet.Cells["H" + count].Value = cal.Int1;
                    workSheet.Cells["I" + count].Value = cal.Str11;
                    count++;
                }

                // The sheet is written to _filePath3 and fetched once by Download3.
                using (var fs = new FileStream(_filePath3, FileMode.Create, FileAccess.ReadWrite))
                {
                    excelPackage.SaveAs(fs);
                }

            }



            strMsg = "you can return the errors here!";
            return Json(new { FileName = _fileName3, Message = strMsg });
        }

        [HttpGet]
        public ActionResult Download3()
        {
            // Single-use download of this export.
            var fileBytes = System.IO.File.ReadAllBytes(_filePath3);

            System.IO.File.Delete(_filePath3);

            return File(fileBytes, "application/vnd.ms-excel", _fileName3);
        }
   
        /// <summary>
        /// Yearly export with nine fixed columns followed by twelve month columns whose headings
        /// are worked out from RegStDate.
        /// </summary>
        public ActionResult ExportExcel4(
            string CustName, string CustTel, string CustEdu, string RegStDate, string CustSchool, string CustYear, string CustMisu,
            string CustOrderby1, string CustOrderby2)
        {
            var custs = _custList.YearRegList(
                        CustName, CustTel, CustEdu, RegStDate, CustSchool, CustYear, CustMisu,
                        CustOrderby1, CustOrderby2);

            // The month headings are RegStDate plus 0 through 11 months in "yyyy-MM" form, so a
            // start in month M gives headings for M up to M+11, rolling into the next year as
            // needed.
            DateTime tmpDate = Convert.ToDateTime(RegStDate);
            string tmp1 = tmpDate.AddMonths(0).ToString("yyyy-MM");
            string tmp2 = tmpDate.AddMonths(1).ToString("yyyy-MM");
            string tmp3 = tmpDate.AddMonths(2).ToString("yyyy-MM");
            string tmp4 = tmpDate.AddMonths(3).ToString("yyyy-MM");
            string tmp5 = tmpDate.AddMonths(4).ToString("yyyy-MM");
            string tmp6 = tmpDate.AddMonths(5).ToString("yyyy-MM");
            string tmp7 = tmpDate.AddMonths(6).ToString("yyyy-MM");
            string tmp8 = tmpDate.AddMonths(7).ToString("yyyy-MM");
            string tmp9 = tmpDate.AddMonths(8).ToString("yyyy-MM");
            string tmp10 = tmpDate.AddMonths(9).ToString("yyyy-MM");
            string tmp11 = tmpDate.AddMonths(10).ToString("yyyy-MM");
            string tmp12 = tmpDate.AddMonths(11).ToString("yyyy-MM");

            // 9 fixed headings plus 12 month headings give 21 columns, which is why the styled
            // header range below ends at column 21 (U).
            var headings = new List<string>() {
                "등록종목", "회원명", "학교명", "학년", "성별",
            "전화번호1", "전화번호2",  "미수금액", "주소", tmp1,tmp2,tmp3,tmp4,tmp5,tmp6,
            tmp7,tmp8,tmp9,tmp10,tmp11,tmp12
            };

            string strMsg;

            using (ExcelPackage excelPackage = new ExcelPackage())
            {
                ExcelWorksheet workSheet = excelPackage.Workbook.Worksheets.Add("YearList");

                using (ExcelRange range = workSheet.Cells[1, 1, 1, 21])
                {

                    range.Style.Font.Bold = true;

                    range.Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;

                    range.Style.Fill.BackgroundColor.SetColor(System.Drawing.Color.White);

                }

                for (int i = 0; i < headings.Count(); i++)
                {

                    workSheet.Cells[1, i + 1].Value = headings[i];

                }

                int count = 2;

                foreach (var cal in custs)
                {
                    workSheet.Cells["A" + count].Value = cal.Cust_RegName;
                    workSheet.Cells["B" + count].Value = cal.Cust_Name;
                    workSheet.Cells["C" + count].Value = cal.Cust_School;
                    workSheet.Cells["D" + count].Value = cal.Cust_Year;
                    workSheet.Cells["E" + count].Value = cal.Cust_Sex;
                    workSheet.Cells["F" + count].Value = cal.Cust_HTel;
                    workSheet.Cells["G" + count].Value = cal.Cust_PTel;
                    workSheet.Cells["H" + count].Value = cal.Cust_Misu;
                    workSheet.Cells["I" + count].Value = cal.Cust_Addr;
                    // Cust_1 to Cust_12 fill columns J to U, so Cust_1 sits under the month of
                    // RegStDate itself and Cust_12 under the month eleven months later.
                    workSheet.Cells["J" + count].Value = cal.Cust_1;
                    workSheet.Cells["K" + count].Value = cal.Cust_2;
                    workSheet.Cells["L" + count].Value = cal.Cust_3;
                    workSheet.Cells["M" + count].Value = cal.Cust_4;
                    workSheet.Cells["N" + count].Value = cal.Cust_5;
                    workSheet.Cells["O" + count].Value = cal.Cust_6;
                    workSheet.Cells["P" + count].Value = cal.Cust_7;
                    workSheet.Cells["Q" + count].Value = cal.Cust_8;
                    workSheet.Cells["R" + count].Value = cal.Cust_9;
                    workSheet.Cells["S" + count].Value = cal.Cust_10;
                    workSheet.Cells["T" + count].Value = cal.Cust_11;
                    workSheet.Cells["U" + count].Value = cal.Cust_12;                    
                    
                    count++;
                }

                // The sheet is written to _filePath4 and fetched once by Download4.
                using (var fs = new FileStream(_filePath4, FileMode.Create, FileAccess.ReadWrite))
                {
                    excelPackage.SaveAs(fs);
                }

            }



            strMsg = "you can return the errors here!";
            return Json(new { FileName = _fileName4, Message = strMsg });
        }

        [HttpGet]
        public ActionResult Download4()
        {
            // Single-use download of the yearly export.
            var fileBytes = System.IO.File.ReadAllBytes(_filePath4);

            System.IO.File.Delete(_filePath4);

            return File(fileBytes, "application/vnd.ms-excel", _fileName4);
        }

        //----------------------------------------------

        public ActionResult PrnRoll(string RegDate1, string RegDate2,
            string CustName, string CustTel, string CustEdu,
            string RegStDate1, string RegStDate2, string CustSchool, string CustYear, string CustMisu,
            string CustOrderby1, string CustOrderby2)
        {
            // Fills the MLevelRoll.xlsx attendance template from RollList rows, saves the result
            // to the session file _viewPath1, and returns the download name for Download5.
            var rolls = _custList.RollList(RegDate1, RegDate2,
                        CustName, CustTel, CustEdu,
                        RegStDate1, RegStDate2, CustSchool, CustYear, CustMisu,
                        CustOrderby1, CustOrderby2);
           
            // Takes characters 5 and 6, which are the MM part when RegDate1 has the form
            // yyyy-MM-dd; a null or shorter RegDate1 throws here.
            string tmpRegDate1 = RegDate1.Substring(5, 2);

            // The relative path resolves against the process's current directory, not WebRootPath;
            // the template is only read and never written back.
            FileInfo existingFile = new FileInfo("./wwwroot/css/MLevelRoll.xlsx");

            using (ExcelPackage excelPackage = new ExcelPackage(existingFile))
            {
                //get the first worksheet in the workbook
                ExcelWorksheet workSheet = excelPackage.Workbook.Worksheets["Sheet1"];

                // The template holds three copies of one page, 34 rows apart (title at A2/A36/A70,
                // class line at A7/A41/A75, header row at 9/43/77), and this clears header columns
                // C to L in each copy.
                workSheet.Cells["C9"].Value = "";
                workSheet.Cells["D9"].Value = "";
                workSheet.Cells["E9"].Value = "";
                workSheet.Cells["F9"].Value = "";
                workSheet.Cells["G9"].Value = "";
                workSheet.Cells["H9"].Value = "";
                workSheet.Cells["I9"].Value = "";
                workSheet.Cells["J9"].Value = "";
                workSheet.Cells["K9"].Value = "";
                workSheet.Cells["L9"].Value = "";
                workSheet.Cells["C43"].Value = "";
                workSheet.Cells["D43"].Value = "";
                workSheet.Cells["E43"].Value = "";
                workSheet.Cells["F43"].Value = "";
                workSheet.Cells["G43"].Value = "";
                workSheet.Cells["H43"].Value = "";
                workSheet.Cells["I43"].Value = "";
                workSheet.Cells["J43"].Value = "";
                workSheet.Cells["K43"].Value = "";
                workSheet.Cells["L43"].Value = "";
                workSheet.Cells["C77"].Value = "";
                workSheet.Cells["D77"].Value = "";
                workSheet.Cells["E77"].Value = "";
                workSheet.Cells["F77"].Value = "";
                workSheet.Cells["G77"].Value = "";
                workSheet.Cells["H77"].Value = "";
                workSheet.Cells["I77"].Value = "";
                workSheet.Cells["J77"].Value = "";
                workSheet.Cells["K77"].Value = "";
                workSheet.Cells["L77"].Value = "";

                // Clears columns B and M for the 25 data rows of each page copy: 10–34, 44–68 and
                // 78–102.
                for (int i = 10; i < 35; i++)
                {
                    workSheet.Cells["B" + i].Value = "";
                    workSheet.Cells["M" + i].Value = "";
                }
                for (int i = 44; i < 69; i++)
                {
                    workSheet.Cells["B" + i].Value = "";
                    workSheet.Cells["M" + i].Value = "";
                }

                for (int i = 78; i < 103; i++)
                {
                    workSheet.Cells["B" + i].Value = "";
                    workSheet.Cells["M" + i].Value = "";
                }


                // strDays is rebuilt for every item and reset at the end of the loop body, so day
                // labels never carry over from one row to the next.
                string strDays = "";
                // Row cursor: the first item is written at row nNum + 4 = 10, the first data row
                // of the first page.
                int nNum = 6;
                foreach (var item in rolls)
                {
                    // The title cells are rewritten on every item, so the last row's Str13 decides
                    // them; RegStDate1 needs at least 7 characters for Substring(0, 7).
                    workSheet.Cells["A2"].Value = RegStDate1.Substring(0,7) + "월 " + item.Str13 + " 어린이 음악줄넘기교실";
                    workSheet.Cells["A36"].Value = RegStDate1.Substring(0, 7) + "월 " + item.Str13 + " 어린이 음악줄넘기교실";
                    workSheet.Cells["A70"].Value = RegStDate1.Substring(0, 7) + "월 " + item.Str13 + " 어린이 음악줄넘기교실";

                    // Str14 is read as a seven-character mask, where a "1" at position 0 to 6 adds
                    // that weekday label in Monday-to-Sunday order; for example, "1010100" yields
                    // the first, third and fifth labels, comma-separated. A shorter Str14 throws
                    // ArgumentOutOfRangeException.
                    for (int i = 0; i < 7; i++)
                    {
                        if (item.Str14.Substring(i, 1) == "1")
                        {
                            switch (i)
                            {
                                case 0:
                                    strDays += "월,";
                                    break;
                                case 1:
                                    strDays += "화,";
                                    break;
                                case 2:
                                    strDays += "수,";
                                    break;
                                case 3:
                                    strDays += "목,";
                                    break;
                                case 4:
                                    strDays += "금,";
                                    break;
                                case 5:
                                    strDays += "토,";
                                    break;
                                case 6:
                                    strDays += "일,";
                                    break;
                            }
                        }
                    }
                    // Drops the comma left after the last label.
                    strDays = strDays.TrimEnd(',');

                    workSheet.Cells["A7"].Value = item.Str13 + " / " + strDays + " " + item.Str15;
                    workSheet.Cells["A41"].Value = item.Str13 + " / " + strDays + " " + item.Str15;
                    workSheet.Cells["A75"].Value = item.Str13 + " / " + strDays + " " + item.Str15;

                    // Header cells C to L on all three copies also take the last item's Str2 to
                    // Str11, overwritten on each pass.
                    workSheet.Cells["C9"].Value = item.Str2;
                    workSheet.Cells["D9"].Value = item.Str3;
                    workSheet.Cells["E9"].Value = item.Str4;
                    workSheet.Cells["F9"].Value = item.Str5;
                    workSheet.Cells["G9"].Value = item.Str6;
                    workSheet.Cells["H9"].Value = item.Str7;
                    workSheet.Cells["I9"].Value = item.Str8;
                    workSheet.Cells["J9"].Value = item.Str9;
                    workSheet.Cells["K9"].Value = item.Str10;
                    workSheet.Cells["L9"].Value = item.Str11;
                    workSheet.Cells["C43"].Value = item.Str2;
                    workSheet.Cells["D43"].Value = item.Str3;
                    workSheet.Cells["E43"].Value = item.Str4;
                    workSheet.Cells["F43"].Value = item.Str5;
                    workSheet.Cells["G43"].Value = item.Str6;
                    workSheet.Cells["H43"].Value = item.Str7;
                    workSheet.Cells["I43"].Value = item.Str8;
                    workSheet.Cells["J43"].Value = item.Str9;
                    workSheet.Cells["K43"].Value = item.Str10;
                    workSheet.Cells["L43"].Value = item.Str11;
                    workSheet.Cells["C77"].Value = item.Str2;
                    workSheet.Cells["D77"].Value = item.Str3;
                    workSheet.Cells["E77"].Value = item.Str4;
                    workSheet.Cells["F77"].Value = item.Str5;
                    workSheet.Cells["G77"].Value = item.Str6;
                    workSheet.Cells["H77"].Value = item.Str7;
                    workSheet.Cells["I77"].Value = item.Str8;
                    workSheet.Cells["J77"].Value = item.Str9;
                    workSheet.Cells["K77"].Value = item.Str10;
                    workSheet.Cells["L77"].Value = item.Str11;
                   
                    // When Int1 is 26 or 51 the cursor skips the 9 rows between page copies: after
                    // 25 rows starting at 10 the cursor is 31, +9 makes 40, and the write lands on
                    // row 44, the first data row of the second copy; 51 moves it on to row 78 the
                    // same way.
                    if (item.Int1 == 26)
                    {
                        nNum += 9;
                    }
                    else if (item.Int1 == 51)
                    {
                        nNum += 9;
                    }

                    // Column B takes Str1 and column M takes Str12 on the current row, then the
                    // cursor moves down by one.
                    workSheet.Cells["B" + (nNum + 4)].Value = item.Str1;
                    workSheet.Cells["M" + (nNum + 4)].Value = item.Str12;
                    nNum += 1;
                    strDays = "";
                }

                // Saves to the session path and not over the template, so the next PrnRoll call
                // starts again from the original workbook.
                excelPackage.SaveAs(new FileInfo(_viewPath1));

                // The download name is the two-digit month from RegDate1 followed by a fixed
                // suffix; the client passes it back to Download5.
                String fileName = tmpRegDate1 + "출석부.xlsx";
                string strMsg;

                strMsg = "you can return the errors here!";

                return Json(new { FileName = fileName, Message = strMsg });
            }
        }

        [HttpGet]
        public ActionResult Download5(string fileName)
        {
            // Reads and deletes the attendance workbook, then sends it under the caller-supplied
            // fileName; like the other downloads it works once for each PrnRoll call.
            var fileBytes = System.IO.File.ReadAllBytes(_viewPath1);
            System.IO.File.Delete(_viewPath1);

            return File(fileBytes, "application/vnd.ms-excel", fileName);
        }
    }
}
