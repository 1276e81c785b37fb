/*
 * Serves the level-evaluation pages of the admin site. List actions run filtered queries through
 * _custList and render a RegModel. The JSON actions read and write MCustTrain rows directly
 * through a fresh JumpDbContext. Spreadsheet output takes two calls: an Export or View action
 * builds a workbook with EPPlus, saves it under the web root and returns a file name as JSON, and
 * the matching Download action reads that file, deletes it and streams the bytes. The paths are
 * built in the constructor and get a session-id suffix in OnActionExecuting, so both calls must
 * come from the same session, and requests without the login session key are redirected to the
 * login page.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using System.IO;
using Jump.BLL; //사용자
using Jump.Model; //모델명

namespace Jump.MVC6.Controllers
{
    /// <summary>
    /// Its actions share the path fields below. ASP.NET Core creates a controller instance per
    /// request by default, so the session suffix added in OnActionExecuting is applied once to the
    /// values the constructor set.
    /// </summary>
    public class RegListController : Controller
    {
        /// <summary>
        /// Read only in the constructor, to get WebRootPath, the folder that every output path
        /// starts from.
        /// </summary>
        [Obsolete]
        public readonly IHostingEnvironment _hostingEnvironment;

        /// <summary>
        /// The pass-list export. _fileName is returned to the client and used as the download name;
        /// _filePath is where ExportExcel1 writes and where Download1 reads and deletes.
        /// </summary>
        public string _fileName;
        public string _filePath;

        /// <summary>
        /// The same pair for the level-list export, used by ExportExcel2 and Download2.
        /// </summary>
        public string _fileName1;
        public string _filePath1;

        /// <summary>
        /// The same pair for the per-level number export, used by ExportExcel3 and Download3.
        /// </summary>
        public string _fileName3;
        public string _filePath3;

        /// <summary>
        /// The same pair for the holder list export, used by ExportExcel5 and Download5.
        /// </summary>
        public string _fileName5;
        public string _filePath5;

        /// <summary>
        /// Output paths for the template-based workbooks: _viewPath1 for the card from ViewXls,
        /// _viewPath2 for the sheet from ViewXls2 and _viewPath for the certificate from ViewExcel.
        /// The _viewName fields feed only the path building, because those downloads take their
        /// file name from the request instead.
        /// </summary>
        public string _viewPath1 = "";
        public string _viewName1 = "";
        public string _viewPath2 = "";
        public string _viewName2 = "";
        public string _viewPath = "";
        public string _viewName = "";

        /// <summary>
        /// Business layer that runs the filtered list queries PassList, LevelList, LevelNumber,
        /// RegAll, NumberList and PyoList. The JSON actions do not use it and open their own
        /// JumpDbContext.
        /// </summary>
        private readonly JumpBLL _custList;

        /// <summary>
        /// Builds every output path from the web root. The session suffix is added later in
        /// OnActionExecuting, because the request context is not attached to the controller while
        /// it is being constructed.
        /// </summary>
        [Obsolete]
        public RegListController(IHostingEnvironment hostingEnvironment, JumpBLL custList)
        {
            _hostingEnvironment = hostingEnvironment;

            _fileName = "급수평가리스트.xlsx";
            // For example, with WebRootPath "/srv/wwwroot" the path becomes "/srv/wwwroot/"
            // followed by the file name. OnActionExecuting then appends a dot and the session id.
            _filePath = string.Format("{0}/{1}", _hostingEnvironment.WebRootPath, _fileName);

            _fileName1 = "급수평가표.xlsx";
            _filePath1 = string.Format("{0}/{1}", _hostingEnvironment.WebRootPath, _fileName1);

            _viewName1 = "MLevelCard.xlsx";
            // These three point into the css folder and reuse the names of the templates that
            // ViewXls, ViewExcel and ViewXls2 open. The session suffix added later gives each
            // saved output a name that differs from its template.
            _viewPath1 = string.Format("{0}/{1}", _hostingEnvironment.WebRootPath, "/css/" + _viewName1);

            _viewName2 = "MLevelPyo.xlsx";
            _viewPath2 = string.Format("{0}/{1}", _hostingEnvironment.WebRootPath, "/css/" + _viewName2);

            _viewName = "MLevel.xlsx";
            _viewPath = string.Format("{0}/{1}", _hostingEnvironment.WebRootPath, "/css/" + _viewName);

            _fileName3 = "급수별급수번호.xlsx";
            _filePath3 = string.Format("{0}/{1}", _hostingEnvironment.WebRootPath, _fileName3);

            _fileName5 = "급수취득자리스트.xlsx";
            _filePath5 = string.Format("{0}/{1}", _hostingEnvironment.WebRootPath, _fileName5);

            _custList = custList;
        }

        // 로그인하지 않은 요청은 로그인 화면으로 보낸다. 내보낸 파일은 세션마다 따로 둔다.
        public override void OnActionExecuting(Microsoft.AspNetCore.Mvc.Filters.ActionExecutingContext context)
        {
            // Setting context.Result short-circuits the action. That lets this check cover the
            // JSON, export and download actions, which have no login check of their own.
            if (HttpContext.Session.GetInt32("USE_LOGIN_KEY") == null)
            {
                context.Result = RedirectToAction("Login", "Account");
            }
            // The suffix is appended even when the request is being redirected. With session id
            // "abc", a path ending in .xlsx ends in .xlsx.abc. An export and its download reach
            // the same file only within one session, and different sessions get different files.
            string session = "." + HttpContext.Session.Id;
            _filePath += session;
            _filePath1 += session;
            _filePath3 += session;
            _filePath5 += session;
            _viewPath += session;
            _viewPath1 += session;
            _viewPath2 += session;
        }

        //
        // GET: /RegList/Index
        public IActionResult Index(string gubun, string RegDate1, string RegDate2, string CustName, string CustTel, string CustEdu, string CustSchool, string CustPass, string CustLevel, string CustOrderby1, string CustOrderby2)
        {
            // Same login check as OnActionExecuting, repeated inside the action.
            if (HttpContext.Session.GetInt32("USE_LOGIN_KEY") == null)
            {
                return RedirectToAction("Login", "Account");
            }

            // gubun "1" marks a submitted search. Any other value, including a missing one, shows
            // the form with only the code list loaded and no rows.
            if (gubun == "1")
            {
                // ExportExcel1 calls PassList with the same ten arguments, so the spreadsheet
                // matches this listing for the same filters. Empty or null filters are passed
                // through as they are, and JumpBLL decides how to treat them.
                List<TempModel> temp_Qrys = _custList.PassList(RegDate1, RegDate2, CustName, CustTel, CustEdu, CustSchool, CustPass, CustLevel, CustOrderby1, CustOrderby2);

                // MCustomers stays null on this page. The view gets the common code list and the
                // query rows.
                RegModel model = new RegModel()
                {
                    MCodeItems = GetCodeItems(), //공통코드
                    Temp_Qrys = temp_Qrys,
                    MCustomers = null
                };

                // Every filter is echoed back through ViewBag so the view can show the search that
                // produced the rows.
                ViewBag.RegDate1 = RegDate1;
                ViewBag.RegDate2 = RegDate2;
                ViewBag.CustName = CustName;
                ViewBag.CustTel = CustTel;
                ViewBag.CustEdu = CustEdu;
                ViewBag.CustSchool = CustSchool;
                ViewBag.CustPass = CustPass;
                ViewBag.CustLevel = CustLevel;
                ViewBag.CustOrderby1 = CustOrderby1;
                ViewBag.CustOrderby2 = CustOrderby2;

                return View(model);
            }
            else
            {
                RegModel model = new RegModel()
                {
                    MCodeItems = GetCodeItems(), //공통코드
                    Temp_Qrys = null,
                    MCustomers = null
                };

                // Only the empty-form branch sets ViewBag.tSql, and it sets it to an empty string.
                // The search branch leaves it unset.
                ViewBag.tSql = "";

                return View(model);
            }

        }

        //
        // GET: /RegList/LevelNumber
        public IActionResult LevelNumber(string gubun, string RegDate1, string RegDate2, string CustName, string CustTel, string CustEdu, string CustSchool, string CustMisu)
        {
            if (HttpContext.Session.GetInt32("USE_LOGIN_KEY") == null)
            {
                return RedirectToAction("Login", "Account");
            }

            // gubun "1" runs the LevelNumber query with its seven filters; other values show the
            // empty form, as in Index. ExportExcel3 reruns this query with the same arguments.
            if (gubun == "1")
            {
                List<TempModel> temp_Qrys = _custList.LevelNumber(RegDate1, RegDate2, CustName, CustTel, CustEdu, CustSchool, CustMisu);

                RegModel model = new RegModel()
                {
                    MCodeItems = GetCodeItems(), //공통코드
                    Temp_Qrys = temp_Qrys,
                    MCustomers = null
                };

                // Filters are echoed back for the view, including CustMisu, which the Index page
                // does not have.
                ViewBag.RegDate1 = RegDate1;
                ViewBag.RegDate2 = RegDate2;
                ViewBag.CustName = CustName;
                ViewBag.CustTel = CustTel;
                ViewBag.CustEdu = CustEdu;
                ViewBag.CustSchool = CustSchool;
                ViewBag.CustMisu = CustMisu;

                return View(model);
            }
            else
            {
                RegModel model = new RegModel()
                {
                    MCodeItems = GetCodeItems(), //공통코드
                    Temp_Qrys = null,
                    MCustomers = null
                };

                ViewBag.tSql = "";

                return View(model);
            }

        }

        //
        // GET: /RegList/RegAll
        public IActionResult RegAll(string gubun, string RegDate, string CustEdu)
        {
            if (HttpContext.Session.GetInt32("USE_LOGIN_KEY") == null)
            {
                return RedirectToAction("Login", "Account");
            }

            // This page takes only one date and one course filter. Both are passed to RegAll as
            // they are.
            if (gubun == "1")
            {
                List<TempModel> temp_Qrys = _custList.RegAll(RegDate, CustEdu);

                RegModel model = new RegModel()
                {
                    MCodeItems = GetCodeItems(), //공통코드
                    Temp_Qrys = temp_Qrys,
                    MCustomers = null
                };

                // Echoed back for the view. There is no export action for this query in this
                // controller.
                ViewBag.RegDate = RegDate;
                ViewBag.CustEdu = CustEdu;

                return View(model);
            }
            else
            {
                RegModel model = new RegModel()
                {
                    MCodeItems = GetCodeItems(), //공통코드
                    Temp_Qrys = null,
                    MCustomers = null
                };

                ViewBag.tSql = "";

                return View(model);
            }

        }

        //
        // GET: /RegList/LevelList
        public IActionResult LevelList(string gubun, string RegDate1, string RegDate2, string CustName, string CustTel, string CustEdu, string CustSchool, string CustPass, string CustLevel, string CustOrderby1, string CustOrderby2)
        {
            if (HttpContext.Session.GetInt32("USE_LOGIN_KEY") == null)
            {
                return RedirectToAction("Login", "Account");
            }

            // Same ten filters as Index, but run through LevelList. ExportExcel2 reruns this query
            // for the spreadsheet.
            if (gubun == "1")
            {
                List<TempModel> temp_Qrys = _custList.LevelList(RegDate1, RegDate2, CustName, CustTel, CustEdu, CustSchool, CustPass, CustLevel, CustOrderby1, CustOrderby2);

                RegModel model = new RegModel()
                {
                    MCodeItems = GetCodeItems(), //공통코드
                    Temp_Qrys = temp_Qrys,
                    MCustomers = null
                };

                // Filters are echoed back through ViewBag so the search form can show them again.
                ViewBag.RegDate1 = RegDate1;
                ViewBag.RegDate2 = RegDate2;
                ViewBag.CustName = CustName;
                ViewBag.CustTel = CustTel;
                ViewBag.CustEdu = CustEdu;
                ViewBag.CustSchool = CustSchool;
                ViewBag.CustPass = CustPass;
                ViewBag.CustLevel = CustLevel;
                ViewBag.CustOrderby1 = CustOrderby1;
                ViewBag.CustOrderby2 = CustOrderby2;

                return View(model);
            }
            else
            {
                RegModel model = new RegModel()
                {
                    MCodeItems = GetCodeItems(), //공통코드
                    Temp_Qrys = null,
                    MCustomers = null
                };

                ViewBag.tSql = "";

                return View(model);
            }

        }

        //
        // GET: /RegList/NumberList
        public IActionResult NumberList(string gubun, string CustLevel)
        {
            if (HttpContext.Session.GetInt32("USE_LOGIN_KEY") == null)
            {
                return RedirectToAction("Login", "Account");
            }

            // gubun "1" loads the members who hold a number for CustLevel. ExportExcel5 exports
            // the same query.
            if (gubun == "1")
            {
                List<TempModel> temp_Qrys = _custList.NumberList(CustLevel);

                // Unlike the other list pages, MCodeItems is not set here, so the view gets the
                // model's default value for it.
                RegModel model = new RegModel()
                {
                    Temp_Qrys = temp_Qrys,
                    MCustomers = null
                };

                ViewBag.CustLevel = CustLevel;

                return View(model);
            }
            else
            {
                RegModel model = new RegModel()
                {
                    Temp_Qrys = null,
                    MCustomers = null
                };

                ViewBag.tSql = "";

                return View(model);
            }

        }

        //공통코드
        private List<MCodeItem> GetCodeItems()
        {
            // Each call opens and disposes its own context. ToList runs the deferred query before
            // the using block ends, because it could not run afterwards against a disposed
            // context.
            using (var jcontext = new Jump.DAL.DataContext.JumpDbContext())
            {
                // Rows come back ordered by MC_Code, so every page lists the codes in the same
                // order.
                var MCodeItems = from a in jcontext.MCodeItem
                                 orderby a.MC_Code // 정렬
                                 select a;
                return MCodeItems.ToList();
            }
        }

        /// <summary>
        /// Loads one MCustTrain record by MCT_No for editing and flattens it into JSON fields with
        /// a CT prefix, plus strReturn.
        /// </summary>
        public JsonResult Find_Mod(int CTNo)
        {
            using (var jcontext = new Jump.DAL.DataContext.JumpDbContext())
            {
                var temp = from a in jcontext.MCustTrain
                           where a.MCT_No.Equals(CTNo)
                           select a;

                // SingleOrDefault gives null when no row has this number and throws if more than
                // one does.
                MCustTrain Train = temp.SingleOrDefault();

                if (Train != null)
                {
                    var t1 = new { CTDate = Train.MCT_Date, CTHap = Train.MCT_Hap, CTPass = Train.MCT_Pass, CTAmtDate = Train.MCT_AmtDate, CTAmt = Train.MCT_Amt, CTNumber = Train.MCT_Number, CTMemo = Train.MCT_Memo, CTLevel = Train.MCT_Level, CTCust = Train.MCT_Cust, strReturn = "success" };

                    return Json(t1);
                }
                else
                {
                    // A missing record still reports "success". The caller gets blank text, a zero
                    // amount and CTPass "1" instead of an error.
                    var t1 = new { CTDate = "", CTHap = "", CTPass = "1", CTAmtDate = "", CTAmt = 0, CTNumber = "", CTMemo = "", CTLevel = "", CTCust = "", strReturn = "success" };

                    return Json(t1);
                }

            }
        }

        /// <summary>
        /// Looks members up by a search string and answers in one of three JSON shapes, chosen by
        /// the match count. No match gives strReturn "blank". One match gives "one" with the ID, a
        /// display line and the name. Several matches give parallel lists and no strReturn field at
        /// all.
        /// </summary>
        public JsonResult Find_Cust(string FindStr)
        {
            // These hold the single match and are only filled in the one-match branch.
            int vMCAMCust_ID = 0;
            string vMCAMCust_HName = "";
            string vMCAMCust_Name = "";

            using (var jcontext = new Jump.DAL.DataContext.JumpDbContext())
            {
                var temp = from a in jcontext.MCustomer
                           where a.MCust_ID != 0 //0은 비회원
                           select a;

                // A null or empty search string skips the filter, so every member except ID 0
                // counts as a match.
                if ((FindStr != "") && (FindStr != null))
                {
                    // Substring match on the name, either phone field or the school.
                    temp = temp.Where(a => a.MCust_Name.Contains(FindStr) || a.MCust_HTel.Contains(FindStr) || a.MCust_PTel.Contains(FindStr) || a.MCust_School.Contains(FindStr));
                }

                // Each Count() call runs the query again, so the else-if below hits the database a
                // second time before any rows are read.
                if (temp.Count() == 0)
                {
                    var t1 = new { Cust_ID = 0, strReturn = "blank", CustHName = "", CustName = "" };
                    return Json(t1);
                }
                else if (temp.Count() == 1)
                {
                    // The loop body runs once here, because exactly one row matched.
                    foreach (var row in temp)
                    {
                        vMCAMCust_ID = row.MCust_ID;
                        // Display line joins name, school and home phone with single spaces. Name
                        // "A", school "S" and phone "1" give "A S 1".
                        vMCAMCust_HName = row.MCust_Name + " " + row.MCust_School + " " + row.MCust_HTel;
                        vMCAMCust_Name = row.MCust_Name;
                    }

                    var t1 = new { Cust_ID = vMCAMCust_ID, strReturn = "one", CustHName = vMCAMCust_HName, CustName = vMCAMCust_Name };

                    return Json(t1);
                }
                else
                {
                    // Four lists are filled in the same order, so index i in each one describes
                    // the same member.
                    List<string> MCAMCust_Names = new List<string>();
                    List<string> MCAMCust_HTels = new List<string>();
                    List<string> MCAMCust_Schools = new List<string>();
                    List<int> MCAMCust_IDs = new List<int>();

                    foreach (var row in temp)
                    {
                        MCAMCust_Names.Add(row.MCust_Name);
                        MCAMCust_HTels.Add(row.MCust_HTel);
                        MCAMCust_Schools.Add(row.MCust_School);
                        MCAMCust_IDs.Add(row.MCust_ID);
                    }

                    var t1 = new { Cust_Names = MCAMCust_Names, Cust_HTels = MCAMCust_HTels, Cust_Schools = MCAMCust_Schools, Cust_IDs = MCAMCust_IDs };

                    return Json(t1);
                }
            }
        }

        /// <summary>
        /// Returns the next serial number for a level: one more than the highest MCT_Number among
        /// passed records of that level, or 1 if there are none. Save_Hap computes the number the
        /// same way.
        /// </summary>
        public JsonResult Max_MCT(string sLevel)
        {
            using (var jcontext = new Jump.DAL.DataContext.JumpDbContext())
            {
                // Sorting by the converted integer matters: as text, "9" would sort above "10" and
                // give a wrong maximum.
                var temp = from a in jcontext.MCustTrain.OrderByDescending(a => Convert.ToInt32(a.MCT_Number))
                           where a.MCT_Level == sLevel
                           where a.MCT_Pass == "1"
                           select a;
                int iMaxNumber = 1;
                // Only the first row of the descending order is read. A highest number of 57 gives
                // 58, and no passed rows leave the starting value 1.
                foreach (var row in temp)
                {
                    iMaxNumber = Convert.ToInt32(row.MCT_Number);
                    // ++iMaxNumber adds one and the result is assigned back, so the total step is
                    // one.
                    iMaxNumber = ++iMaxNumber;
                    break;
                }

                var tt1 = new { strCode = iMaxNumber, strReturn = "success" };

                return Json(tt1);
            }
        }

        /// <summary>
        /// Inserts a new evaluation when CTNo is 0, otherwise edits the row with that MCT_No.
        /// strReturn is "success" when SaveChanges wrote at least one row and "fail" otherwise;
        /// strCode is 0 in every answer.
        /// </summary>
        public JsonResult Save_Level(int CTLevel, string CTDate, double CTHap, string CTPass, string CTAmtDate, double CTAmt, string CTNumber, string CTMemo, int CustID, int CTNo)
        {
            // A pass needs a whole-number serial before anything is read or written. "12" is
            // accepted, while "12a" or an empty string gives "fail".
            if (CTPass == "1" && !int.TryParse(CTNumber, out _))
            {
                var t0 = new { strCode = 0, strReturn = "fail" };

                return Json(t0);
            }
            if (CTNo == 0)
            {
                using (var jcontext = new Jump.DAL.DataContext.JumpDbContext())
                {
                    //변수값
                    var q = from s in jcontext.MCustReg
                            join a in jcontext.MCustomer on s.MCR_Cust equals a.MCust_ID
                            select new { one = s, two = a };

                    // Keeps this member's registrations whose start month is not later than the
                    // evaluation month, comparing the first seven characters (yyyy-MM) as text,
                    // newest start first. An evaluation in month 05 accepts a start in 04 or 05 of
                    // the same year but not one in 06.
                    q = q.Distinct().OrderByDescending(s => s.one.MCR_StDate)
                    .Where(s => (s.one.MCR_StDate.Substring(0, 7).CompareTo(CTDate.Substring(0, 7)) <= 0))
                     .Where(s => (s.one.MCR_Cust == CustID));

                    // These stay empty when no registration qualifies. The empty code then blocks
                    // the insert below.
                    string vMCT_Code = "";
                    string vMCT_School = "";
                    string vMCT_Year = "";
                    string vMCT_StDate = "";

                    if (q != null)
                    {
                        // Only the first, newest, registration is used. Its code and start date,
                        // plus the member's school and year, are copied onto the evaluation row.
                        foreach (var row in q)
                        {
                            vMCT_Code = row.one.MCR_Code;
                            vMCT_School = row.two.MCust_School;
                            vMCT_Year = row.two.MCust_Year;
                            vMCT_StDate = row.one.MCR_StDate;
                            break;
                        }
                    }

                    // Only passes keep a serial number. Any other result is stored with an empty
                    // number.
                    if (CTPass != "1")
                    {
                        CTNumber = "";
                    }

                    // With no qualifying registration, nothing is added, SaveChanges returns 0 and
                    // the call reports "fail".
                    if (vMCT_Code != "")
                    {
                        // The level arrives as an int and is stored as text, so 12 becomes "12".
                        // Max_MCT, Save_Hap and ViewXls compare levels in that text form.
                        MCustTrain _qry = new MCustTrain()
                        {
                            MCT_Amt = CTAmt,
                            MCT_AmtDate = CTAmtDate,
                            MCT_Date = CTDate,
                            MCT_Hap = CTHap,
                            MCT_Level = Convert.ToString(CTLevel),
                            MCT_Memo = CTMemo,
                            MCT_Number = CTNumber,
                            MCT_Pass = CTPass,
                            MCT_Code = vMCT_Code,
                            MCT_Cust = CustID,
                            MCT_School = vMCT_School,
                            MCT_StDate = vMCT_StDate,
                            MCT_Year = vMCT_Year
                        };

                        jcontext.MCustTrain.Add(_qry);
                    }

                    if (jcontext.SaveChanges() > 0)
                    {
                        var t1 = new { strCode = 0, strReturn = "success" };

                        return Json(t1);
                    }
                    else
                    {
                        var t1 = new { strCode = 0, strReturn = "fail" };

                        return Json(t1);
                    }
                }
            }
            else
            {
                using (var jcontext = new Jump.DAL.DataContext.JumpDbContext())
                {
                    // The edit path changes only amount, payment date, score, memo, number and
                    // pass result. Date, level, member and the fields copied from the registration
                    // at insert time keep their values.
                    var tr = jcontext.MCustTrain.SingleOrDefault(n => n.MCT_No == CTNo);

                    if (tr != null)
                    {
                        tr.MCT_Amt = CTAmt;
                        tr.MCT_AmtDate = CTAmtDate;
                        tr.MCT_Hap = CTHap;
                        tr.MCT_Memo = CTMemo;
                        // Unlike the insert path, CTNumber is stored as given even when CTPass is
                        // not "1".
                        tr.MCT_Number = CTNumber;
                        tr.MCT_Pass = CTPass;

                        // Update marks every property as modified, so SaveChanges reports a write
                        // even when no value changed. A missing row leaves nothing to save, and
                        // the call reports "fail".
                        jcontext.MCustTrain.Update(tr);
                    }

                    if (jcontext.SaveChanges() > 0)
                    {
                        var t2 = new { strCode = 0, strReturn = "success" };

                        return Json(t2);
                    }
                    else
                    {
                        var t2 = new { strCode = 0, strReturn = "fail" };

                        return Json(t2);
                    }
                }
            }
        }


        /// <summary>
        /// Deletes one evaluation by MCT_No. A missing row and a delete that writes nothing both
        /// report "fail".
        /// </summary>
        public JsonResult Del_Level(int CTNo)
        {
            using (var jcontext = new Jump.DAL.DataContext.JumpDbContext())
            {
                var tr = jcontext.MCustTrain.SingleOrDefault(m => m.MCT_No == CTNo);

                if (tr != null)
                {
                    jcontext.MCustTrain.Remove(tr);
                    if (jcontext.SaveChanges() > 0)
                    {
                        var t2 = new { strCode = 0, strReturn = "success" };

                        return Json(t2);
                    }
                    else
                    {
                        var t2 = new { strCode = 0, strReturn = "fail" };

                        return Json(t2);
                    }
                }
                else
                {
                    var t2 = new { strCode = 0, strReturn = "fail" };

                    return Json(t2);
                }
            }
        }

        /// <summary>
        /// First half of the pass-list download. It reruns PassList with the Index filters, writes
        /// one sheet to _filePath and returns the fixed file name. Download1 then fetches that
        /// file.
        /// </summary>
        public ActionResult ExportExcel1(string RegDate1, string RegDate2, string CustName, string CustTel, string CustEdu, string CustSchool, string CustPass, string CustLevel, string CustOrderby1, string CustOrderby2)
        {
            List<TempModel> temp_Qrys = _custList.PassList(RegDate1, RegDate2, CustName, CustTel, CustEdu, CustSchool, CustPass, CustLevel, CustOrderby1, CustOrderby2);

            // Fifteen headings, one for each column A to O, matching the fifteen string fields
            // written for every row below.
            List<string> columnHeadings = new List<string>() { "평가일", "등록종목", "응시급수", "회원명", "학교명", "학년", "시작년월일", "합격", "점수", "급수", "일련번호", "입금일자", "응시료", "기취득급수", "심사평" };

            string result;
            using (var pck = new OfficeOpenXml.ExcelPackage())
            {
                OfficeOpenXml.ExcelWorksheet ws = pck.Workbook.Worksheets.Add("RegList");

                // Styles row 1, columns 1 to 15, as bold text on a solid white fill. The using
                // disposes the range object once the styling is done.
                using (OfficeOpenXml.ExcelRange headerCells = ws.Cells[1, 1, 1, 15])
                {
                    headerCells.Style.Font.Bold = true;
                    headerCells.Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
                    headerCells.Style.Fill.BackgroundColor.SetColor(System.Drawing.Color.White);
                }

                // Headings fill row 1, which is why the data rows start at 2.
                for (int i = 0; i < columnHeadings.Count(); i++)
                {
                    ws.Cells[1, i + 1].Value = columnHeadings[i];
                }

                int rowIndex = 2;

                // Str1 to Str14 go to columns A to N in order. An empty result leaves only the
                // heading row.
                foreach (var r in temp_Qrys)
                {
                    ws.Cells["A" + rowIndex].Value = r.Str1;
                    ws.Cells["B" + rowIndex].Value = r.Str2;
                    ws.Cells["C" + rowIndex].Value = r.Str3;
                    ws.Cells["D" + rowIndex].Value = r.Str4;
                    ws.Cells["E" + rowIndex].Value = r.Str5;
                    ws.Cells["F" + rowIndex].Value = r.Str6;
                    ws.Cells["G" + rowIndex].Value = r.Str7;
                    ws.Cells["H" + rowIndex].Value = r.Str8;
                    ws.Cells["I" + rowIndex].Value = r.Str9;
                    ws.Cells["J" + rowIndex].Value = r.Str10;
                    ws.Cells["K" + rowIndex].Value = r.Str11;
                    ws.Cells["L" + rowIndex].Value = r.Str12;
                    ws.Cells["M" + rowIndex].Value = r.Str13;
                    ws.Cells["N" + rowIndex].Value = r.Str14;

                    // The remark is stored with HTML line breaks. Each "<br />" becomes a newline
                    // and one more newline is appended, so "a<br />b" becomes a, newline, b,
                    // newline. A null or empty remark leaves column O blank.
                    if ((r.Str15 != "") && (r.Str15 != null))
                    {
                        ws.Cells["O" + rowIndex].Value = r.Str15.Replace("<br />", "\n") + "\n";
                    }

                    rowIndex++;

                }

                // FileMode.Create overwrites any earlier export still sitting at this session's
                // path.
                using (FileStream objfilestream = new FileStream(_filePath, FileMode.Create, FileAccess.ReadWrite))
                {
                    pck.SaveAs(objfilestream);
                }

                // strReturn carries this fixed text on every call. Exceptions are not caught here,
                // so a failed query or write ends the request with an error instead of this JSON.
                result = "you can return the errors here!";
            }

            var t1 = new { fName = _fileName, strReturn = result };

            return Json(t1);
        }

        /// <summary>
        /// Second half of the pass-list download. It reads the file ExportExcel1 wrote for this
        /// session, deletes it and returns the bytes under the fixed name. Calling it twice, or
        /// before any export, finds no file, and ReadAllBytes throws FileNotFoundException.
        /// </summary>
        [HttpGet]
        public ActionResult Download1()
        {
            byte[] bytes = System.IO.File.ReadAllBytes(_filePath);

            //삭제
            System.IO.File.Delete(_filePath);

            // The bytes are already in memory, so deleting the file beforehand does not affect the
            // response.
            return File(bytes, "application/vnd.ms-excel", _fileName);
        }

        /// <summary>
        /// Same flow as ExportExcel1, but for the LevelList query: twelve columns written to
        /// _filePath1 and fetched through Download2.
        /// </summary>
        public ActionResult ExportExcel2(string RegDate1, string RegDate2, string CustName, string CustTel, string CustEdu, string CustSchool, string CustPass, string CustLevel, string CustOrderby1, string CustOrderby2)
        {
            List<TempModel> temp_Qrys = _custList.LevelList(RegDate1, RegDate2, CustName, CustTel, CustEdu, CustSchool, CustPass, CustLevel, CustOrderby1, CustOrderby2);

            List<string> columnHeadings = new List<string>() { "평가일", "등록종목", "회원명", "학교명", "학년", "시작년월일", "합격", "점수", "급수", "일련번호", "기취득급수", "심사평" };

            string result;
            using (var pck = new OfficeOpenXml.ExcelPackage())
            {
                OfficeOpenXml.ExcelWorksheet ws = pck.Workbook.Worksheets.Add("RegList");

                // Header styling covers columns 1 to 12, matching the twelve headings.
                using (OfficeOpenXml.ExcelRange headerCells = ws.Cells[1, 1, 1, 12])
                {
                    headerCells.Style.Font.Bold = true;
                    headerCells.Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
                    headerCells.Style.Fill.BackgroundColor.SetColor(System.Drawing.Color.White);
                }

                for (int i = 0; i < columnHeadings.Count(); i++)
                {
                    ws.Cells[1, i + 1].Value = columnHeadings[i];
                }

                int rowIndex = 2;

                foreach (var r in temp_Qrys)
                {
                    // Columns skip Str3, Str12 and Str13. C takes Str4 and K takes Str14, so from
                    // column C on each letter lags behind its TempModel field number.
                    ws.Cells["A" + rowIndex].Value = r.Str1;
                    ws.Cells["B" + rowIndex].Value = r.Str2;
                    ws.Cells["C" + rowIndex].Value = r.Str4;
                    ws.Cells["D" + rowIndex].Value = r.Str5;
                    ws.Cells["E" + rowIndex].Value = r.Str6;
                    ws.Cells["F" + rowIndex].Value = r.Str7;
                    ws.Cells["G" + rowIndex].Value = r.Str8;
                    ws.Cells["H" + rowIndex].Value = r.Str9;
                    ws.Cells["I" + rowIndex].Value = r.Str10;
                    ws.Cells["J" + rowIndex].Value = r.Str11;
                    ws.Cells["K" + rowIndex].Value = r.Str14;

                    if ((r.Str15 != "") && (r.Str15 != null))
                    {
                        // Same line-break conversion as ExportExcel1, here for column L. An empty
                        // remark leaves the cell blank.
                        ws.Cells["L" + rowIndex].Value = r.Str15.Replace("<br />", "\n") + "\n";
                    }

                    rowIndex++;
                }

                using (FileStream objfilestream = new FileStream(_filePath1, FileMode.Create, FileAccess.ReadWrite))
                {
                    pck.SaveAs(objfilestream);
                }

                result = "you can return the errors here!";
            }

            var t1 = new { fName = _fileName1, strReturn = result };

            return Json(t1);
        }

        [HttpGet]
        public ActionResult Download2()
        {
            // Reads and deletes the file ExportExcel2 wrote for this session. Without a prior
            // export the read throws.
            byte[] bytes = System.IO.File.ReadAllBytes(_filePath1);

            //삭제
            System.IO.File.Delete(_filePath1);

            return File(bytes, "application/vnd.ms-excel", _fileName1);
        }

        /// <summary>
        /// Fills the level card template for one member. Header cells get the start date and a
        /// member label. Each level has two attempt slots, each holding a score or a fixed marker
        /// above a yy.MM.dd date, and all remarks for the level go into column F. The result is
        /// saved to _viewPath1 and fetched through DownloadView1 under the returned name.
        /// </summary>
        public ActionResult ViewXls(int CustNo)
        {
            // The template path is relative to the process working directory, unlike the output
            // path, which is built from WebRootPath.
            FileInfo fi = new FileInfo("./wwwroot/css/MLevelCard.xlsx");

            using (var pck = new OfficeOpenXml.ExcelPackage(fi))
            {
                // The template needs a sheet named Sheet1. EPPlus returns null for a missing name,
                // so the first cell write would then throw.
                OfficeOpenXml.ExcelWorksheet myWorksheet1 = pck.Workbook.Worksheets["Sheet1"];

                string result;
                string sChildHead = "";
                string sCustName = "";
                string pdate = "";

                using (var jcontext = new Jump.DAL.DataContext.JumpDbContext())
                {
                    //회원정보
                    var mCust = jcontext.MCustomer.SingleOrDefault(s => s.MCust_ID == CustNo);

                    // If no member row matches, the name and label stay empty and the returned
                    // file name is the suffix alone. Any training rows for the number are still
                    // filled in.
                    if (mCust != null)
                    {
                        sCustName = mCust.MCust_Name;
                        // Label is the school, a space, the year and then the template's wording
                        // with the name inside the parentheses. School "S", year "3" and name "A"
                        // start with "S 3".
                        sChildHead = mCust.MCust_School + " " + mCust.MCust_Year + "학년 이름( " + mCust.MCust_Name + " )";
                    }

                    //급수정보
                    var MCustTrains = jcontext.MCustTrain.Where(a => a.MCT_Cust.Equals(CustNo)).OrderByDescending(a => a.MCT_Level).ThenBy(a => a.MCT_Date).ThenBy(a => a.MCT_No);
                    // Records are ordered by level, then date, then MCT_No, so all attempts at one
                    // level come together in time order. The level is text, so the descending
                    // order is a string order, but the counter below depends only on the grouping.
                    // firstDate is the smallest date text, which is the earliest date for
                    // yyyy-MM-dd values.
                    string firstDate = MCustTrains.Min(a => a.MCT_Date);

                    // tMCTLevel and tCnt number the attempts within the current level; tCnt
                    // restarts at 1 whenever the level changes.
                    string tMCTLevel = "";
                    int tCnt = 0;

                    // One remark buffer per level: memo for 1, iMemo for 2, kMemo for 3, eMemo for
                    // 4, dMemo for 5, hMemo for 6, tMemo for 7, jMemo for 8, nMemo for 9, mMemo
                    // for 10, pMemo for 11, aMemo for 12 and sMemo for 13.
                    string memo = "";
                    string iMemo = "";
                    string kMemo = "";
                    string eMemo = "";
                    string dMemo = "";
                    string hMemo = "";
                    string tMemo = "";
                    string jMemo = "";
                    string nMemo = "";
                    string mMemo = "";
                    string pMemo = "";
                    string aMemo = "";
                    string sMemo = "";

                    // Blanks every cell the loop may fill, so levels without records come out
                    // empty. For each level, the even row holds the results, the odd row below
                    // holds the dates, and column F holds the remarks.
                    myWorksheet1.Cells["A4"].Value = "";
                    myWorksheet1.Cells["D4"].Value = "";

                    myWorksheet1.Cells["F6"].Value = "";
                    myWorksheet1.Cells["F8"].Value = "";
                    myWorksheet1.Cells["F10"].Value = "";
                    myWorksheet1.Cells["F12"].Value = "";
                    myWorksheet1.Cells["F14"].Value = "";
                    myWorksheet1.Cells["F16"].Value = "";
                    myWorksheet1.Cells["F18"].Value = "";
                    myWorksheet1.Cells["F20"].Value = "";
                    myWorksheet1.Cells["F22"].Value = "";
                    myWorksheet1.Cells["F24"].Value = "";
                    myWorksheet1.Cells["F31"].Value = "";
                    myWorksheet1.Cells["F33"].Value = "";
                    myWorksheet1.Cells["F35"].Value = "";

                    myWorksheet1.Cells["C6"].Value = "";
                    myWorksheet1.Cells["C8"].Value = "";
                    myWorksheet1.Cells["C10"].Value = "";
                    myWorksheet1.Cells["C12"].Value = "";
                    myWorksheet1.Cells["C14"].Value = "";
                    myWorksheet1.Cells["C16"].Value = "";
                    myWorksheet1.Cells["C18"].Value = "";
                    myWorksheet1.Cells["C20"].Value = "";
                    myWorksheet1.Cells["C22"].Value = "";
                    myWorksheet1.Cells["C24"].Value = "";
                    myWorksheet1.Cells["C31"].Value = "";
                    myWorksheet1.Cells["C33"].Value = "";
                    myWorksheet1.Cells["C35"].Value = "";

                    myWorksheet1.Cells["D6"].Value = "";
                    myWorksheet1.Cells["D8"].Value = "";
                    myWorksheet1.Cells["D10"].Value = "";
                    myWorksheet1.Cells["D12"].Value = "";
                    myWorksheet1.Cells["D14"].Value = "";
                    myWorksheet1.Cells["D16"].Value = "";
                    myWorksheet1.Cells["D18"].Value = "";
                    myWorksheet1.Cells["D20"].Value = "";
                    myWorksheet1.Cells["D22"].Value = "";
                    myWorksheet1.Cells["D24"].Value = "";
                    myWorksheet1.Cells["D31"].Value = "";
                    myWorksheet1.Cells["D33"].Value = "";
                    myWorksheet1.Cells["D35"].Value = "";

                    myWorksheet1.Cells["C7"].Value = "";
                    myWorksheet1.Cells["C9"].Value = "";
                    myWorksheet1.Cells["C11"].Value = "";
                    myWorksheet1.Cells["C13"].Value = "";
                    myWorksheet1.Cells["C15"].Value = "";
                    myWorksheet1.Cells["C17"].Value = "";
                    myWorksheet1.Cells["C19"].Value = "";
                    myWorksheet1.Cells["C21"].Value = "";
                    myWorksheet1.Cells["C23"].Value = "";
                    myWorksheet1.Cells["C25"].Value = "";
                    myWorksheet1.Cells["C32"].Value = "";
                    myWorksheet1.Cells["C34"].Value = "";
                    myWorksheet1.Cells["C36"].Value = "";

                    myWorksheet1.Cells["D7"].Value = "";
                    myWorksheet1.Cells["D9"].Value = "";
                    myWorksheet1.Cells["D11"].Value = "";
                    myWorksheet1.Cells["D13"].Value = "";
                    myWorksheet1.Cells["D15"].Value = "";
                    myWorksheet1.Cells["D17"].Value = "";
                    myWorksheet1.Cells["D19"].Value = "";
                    myWorksheet1.Cells["D21"].Value = "";
                    myWorksheet1.Cells["D23"].Value = "";
                    myWorksheet1.Cells["D25"].Value = "";
                    myWorksheet1.Cells["D32"].Value = "";
                    myWorksheet1.Cells["D34"].Value = "";
                    myWorksheet1.Cells["D36"].Value = "";

                    foreach (var row in MCustTrains)
                    {
                        // The start date text is built once, from firstDate rather than from the
                        // current row. It takes the yyyy, MM and dd parts at positions 0, 5 and 8
                        // and adds the template's unit words, so firstDate needs at least ten
                        // characters.
                        if (pdate == "")
                        {
                            pdate = "시작일: " + firstDate.Substring(0, 4) + "년 " + firstDate.Substring(5, 2) + "월 " + firstDate.Substring(8, 2) + "일";
                        }

                        // Levels arriving as 10, 10, 10, 9 give tCnt values 1, 2, 3, 1.
                        if (tMCTLevel != row.MCT_Level)
                        {
                            tCnt = 1;
                            tMCTLevel = row.MCT_Level;
                        }
                        else
                        {
                            // ++tCnt adds one and the result is assigned back, so each further
                            // attempt at the same level counts up by one.
                            tCnt = ++tCnt;
                        }

                        // Each case maps a level text to a pair of rows: the even row gets the
                        // score, or the marker when MCT_Pass is not "1", and the odd row gets the
                        // date. Levels 10 down to 1 use rows 6/7 to 24/25 in the upper section,
                        // and 11 to 13 use rows 31/32 to 35/36 in the lower one. Any other level
                        // text is skipped.
                        switch (row.MCT_Level)
                        {
                            case "13":
                                // Level 13 writes rows 35 and 36. The remark of every attempt is
                                // kept, not only those of the first two, and ends up in F35.
                                if (!string.IsNullOrEmpty(row.MCT_Memo))
                                {
                                    sMemo = sMemo + row.MCT_Memo.Replace("<br />", "\n") + "\n";
                                }

                                // Only the first two attempts have slots: column C for the first
                                // and D for the second. A third attempt at the same level adds
                                // only its remark.
                                switch (tCnt)
                                {
                                    case 1:
                                        // Date text is cut from fixed positions of a yyyy-MM-dd
                                        // value: two characters each from positions 2, 5 and 8,
                                        // joined with dots into yy.MM.dd.
                                        myWorksheet1.Cells["C36"].Value = row.MCT_Date.Substring(2, 2) + "." + row.MCT_Date.Substring(5, 2) + "." + row.MCT_Date.Substring(8, 2);
                                        if (row.MCT_Pass == "1")
                                        {
                                            // MCT_Hap is written as a number.
                                            myWorksheet1.Cells["C35"].Value = row.MCT_Hap;
                                        }
                                        else
                                        {
                                            myWorksheet1.Cells["C35"].Value = "재";
                                        }
                                        break;
                                    case 2:
                                        myWorksheet1.Cells["D36"].Value = row.MCT_Date.Substring(2, 2) + "." + row.MCT_Date.Substring(5, 2) + "." + row.MCT_Date.Substring(8, 2);
                                        if (row.MCT_Pass == "1")
                                        {
                                            myWorksheet1.Cells["D35"].Value = row.MCT_Hap;
                                        }
                                        else
                                        {
                                            myWorksheet1.Cells["D35"].Value = "재";
                                        }
                                        break;
                                }
                                break;
                            // Level 12 writes rows 33 and 34, and its remarks collect in aMemo for
                            // F33.
                            case "12":
                                if (!string.IsNullOrEmpty(row.MCT_Memo))
                                {
                                    aMemo = aMemo + row.MCT_Memo.Replace("<br />", "\n") + "\n";
                                }

                                switch (tCnt)
                                {
                                    case 1:
                                        myWorksheet1.Cells["C34"].Value = row.MCT_Date.Substring(2, 2) + "." + row.MCT_Date.Substring(5, 2) + "." + row.MCT_Date.Substring(8, 2);
                                        if (row.MCT_Pass == "1")
                                        {
                                            myWorksheet1.Cells["C33"].Value = row.MCT_Hap;
                                        }
                                        else
                                        {
                                            myWorksheet1.Cells["C33"].Value = "재";
                                        }
                                        break;
                                    case 2:
                                        myWorksheet1.Cells["D34"].Value = row.MCT_Date.Substring(2, 2) + "." + row.MCT_Date.Substring(5, 2) + "." + row.MCT_Date.Substring(8, 2);
                                        if (row.MCT_Pass == "1")
                                        {
                                            myWorksheet1.Cells["D33"].Value = row.MCT_Hap;
                                        }
                                        else
                                        {
                                            myWorksheet1.Cells["D33"].Value = "재";
                                        }
                                        break;
                                }
                                break;
                            // Level 11 writes rows 31 and 32, and its remarks collect in pMemo for
                            // F31.
                            case "11":
                                if (!string.IsNullOrEmpty(row.MCT_Memo))
                                {
                                    pMemo = pMemo + row.MCT_Memo.Replace("<br />", "\n") + "\n";
                                }

                                switch (tCnt)
                                {
                                    case 1:
                                        myWorksheet1.Cells["C32"].Value = row.MCT_Date.Substring(2, 2) + "." + row.MCT_Date.Substring(5, 2) + "." + row.MCT_Date.Substring(8, 2);
                                        if (row.MCT_Pass == "1")
                                        {
                                            myWorksheet1.Cells["C31"].Value = row.MCT_Hap;
                                        }
                                        else
                                        {
                                            myWorksheet1.Cells["C31"].Value = "재";
                                        }
                                        break;
                                    case 2:
                                        myWorksheet1.Cells["D32"].Value = row.MCT_Date.Substring(2, 2) + "." + row.MCT_Date.Substring(5, 2) + "." + row.MCT_Date.Substring(8, 2);
                                        if (row.MCT_Pass == "1")
                                        {
                                            myWorksheet1.Cells["D31"].Value = row.MCT_Hap;
                                        }
                                        else
                                        {
                                            myWorksheet1.Cells["D31"].Value = "재";
                                        }
                                        break;
                                }
                                break;
                            // Level 10 writes rows 6 and 7 at the top of the upper section, and
                            // its remarks collect in mMemo for F6.
                            case "10":
                                if (!string.IsNullOrEmpty(row.MCT_Memo))
                                {
                                    mMemo = mMemo + row.MCT_Memo.Replace("<br />", "\n") + "\n";
                                }

                                switch (tCnt)
                                {
                                    case 1:
                                        myWorksheet1.Cells["C7"].Value = row.MCT_Date.Substring(2, 2) + "." + row.MCT_Date.Substring(5, 2) + "." + row.MCT_Date.Substring(8, 2);
                                        if (row.MCT_Pass == "1")
                                        {
                                            myWorksheet1.Cells["C6"].Value = row.MCT_Hap;
                                        }
                                        else
                                        {
                                            myWorksheet1.Cells["C6"].Value = "재";
                                        }
                                        break;
                                    case 2:
                                        myWorksheet1.Cells["D7"].Value = row.MCT_Date.Substring(2, 2) + "." + row.MCT_Date.Substring(5, 2) + "." + row.MCT_Date.Substring(8, 2);
                                        if (row.MCT_Pass == "1")
                                        {
                                            myWorksheet1.Cells["D6"].Value = row.MCT_Hap;
                                        }
                                        else
                                        {
                                            myWorksheet1.Cells["D6"].Value = "재";
                                        }
                                        break;
                                }
                                break;
                            // Level 9 writes rows 8 and 9, remarks in nMemo for F8.
                            case "9":
                                if (!string.IsNullOrEmpty(row.MCT_Memo))
                                {
                                    nMemo = nMemo + row.MCT_Memo.Replace("<br />", "\n") + "\n";
                                }

                                switch (tCnt)
                                {
                                    case 1:
                                        myWorksheet1.Cells["C9"].Value = row.MCT_Date.Substring(2, 2) + "." + row.MCT_Date.Substring(5, 2) + "." + row.MCT_Date.Substring(8, 2);
                                        if (row.MCT_Pass == "1")
                                        {
                                            myWorksheet1.Cells["C8"].Value = row.MCT_Hap;
                                        }
                                        else
                                        {
                                            myWorksheet1.Cells["C8"].Value = "재";
                                        }
                                        break;
                                    case 2:
                                        myWorksheet1.Cells["D9"].Value = row.MCT_Date.Substring(2, 2) + "." + row.MCT_Date.Substring(5, 2) + "." + row.MCT_Date.Substring(8, 2);
                                        if (row.MCT_Pass == "1")
                                        {
                                            myWorksheet1.Cells["D8"].Value = row.MCT_Hap;
                                        }
                                        else
                                        {
                                            myWorksheet1.Cells["D8"].Value = "재";
                                        }
                                        break;
                                }
                                break;
                            // Level 8 writes rows 10 and 11, remarks in jMemo for F10.
                            case "8":
                                if (!string.IsNullOrEmpty(row.MCT_Memo))
                                {
                                    jMemo = jMemo + row.MCT_Memo.Replace("<br />", "\n") + "\n";
                                }

                                switch (tCnt)
                                {
                                    case 1:
                                        myWorksheet1.Cells["C11"].Value = row.MCT_Date.Substring(2, 2) + "." + row.MCT_Date.Substring(5, 2) + "." + row.MCT_Date.Substring(8, 2);
                                        if (row.MCT_Pass == "1")
                                        {
                                            myWorksheet1.Cells["C10"].Value = row.MCT_Hap;
                                        }
                                        else
                                        {
                                            myWorksheet1.Cells["C10"].Value = "재";
                                        }
                                        break;
                                    case 2:
                                        myWorksheet1.Cells["D11"].Value = row.MCT_Date.Substring(2, 2) + "." + row.MCT_Date.Substring(5, 2) + "." + row.MCT_Date.Substring(8, 2);
                                        if (row.MCT_Pass == "1")
                                        {
                                            myWorksheet1.Cells["D10"].Value = row.MCT_Hap;
                                        }
                                        else
                                        {
                                            myWorksheet1.Cells["D10"].Value = "재";
                                        }
                                        break;
                                }
                                break;
                            // Level 7 writes rows 12 and 13, remarks in tMemo for F12.
                            case "7":
                                if (!string.IsNullOrEmpty(row.MCT_Memo))
                                {
                                    tMemo = tMemo + row.MCT_Memo.Replace("<br />", "\n") + "\n";
                                }

                                switch (tCnt)
                                {
                                    case 1:
                                        myWorksheet1.Cells["C13"].Value = row.MCT_Date.Substring(2, 2) + "." + row.MCT_Date.Substring(5, 2) + "." + row.MCT_Date.Substring(8, 2);
                                        if (row.MCT_Pass == "1")
                                        {
                                            myWorksheet1.Cells["C12"].Value = row.MCT_Hap;
                                        }
                                        else
                                        {
                                            myWorksheet1.Cells["C12"].Value = "재";
                                        }
                                        break;
                                    case 2:
                                        myWorksheet1.Cells["D13"].Value = row.MCT_Date.Substring(2, 2) + "." + row.MCT_Date.Substring(5, 2) + "." + row.MCT_Date.Substring(8, 2);
                                        if (row.MCT_Pass == "1")
                                        {
                                            myWorksheet1.Cells["D12"].Value = row.MCT_Hap;
                                        }
                                        else
                                        {
                                            myWorksheet1.Cells["D12"].Value = "재";
                                        }
                                        break;
                                }
                                break;
                            // Level 6 writes rows 14 and 15, remarks in hMemo for F14.
                            case "6":
                                if (!string.IsNullOrEmpty(row.MCT_Memo))
                                {
                                    hMemo = hMemo + row.MCT_Memo.Replace("<br />", "\n") + "\n";
                                }

                                switch (tCnt)
                                {
                                    case 1:
                                        myWorksheet1.Cells["C15"].Value = row.MCT_Date.Substring(2, 2) + "." + row.MCT_Date.Substring(5, 2) + "." + row.MCT_Date.Substring(8, 2);
                                        if (row.MCT_Pass == "1")
                                        {
                                            myWorksheet1.Cells["C14"].Value = row.MCT_Hap;
                                        }
                                        else
                                        {
                                            myWorksheet1.Cells["C14"].Value = "재";
                                        }
                                        break;
                                    case 2:
                                        myWorksheet1.Cells["D15"].Value = row.MCT_Date.Substring(2, 2) + "." + row.MCT_Date.Substring(5, 2) + "." + row.MCT_Date.Substring(8, 2);
                                        if (row.MCT_Pass == "1")
                                        {
                                            myWorksheet1.Cells["D14"].Value = row.MCT_Hap;
                                        }
                                        else
                                        {
                                            myWorksheet1.Cells["D14"].Value = "재";
                                        }
                                        break;
                                }
                                break;
                            // Level 5 writes rows 16 and 17, remarks in dMemo for F16.
                            case "5":
                                if (!string.IsNullOrEmpty(row.MCT_Memo))
                                {
                                    dMemo = dMemo + row.MCT_Memo.Replace("<br />", "\n") + "\n";
                                }

                                switch (tCnt)
                                {
                                    case 1:
                                        myWorksheet1.Cells["C17"].Value = row.MCT_Date.Substring(2, 2) + "." + row.MCT_Date.Substring(5, 2) + "." + row.MCT_Date.Substring(8, 2);
                                        if (row.MCT_Pass == "1")
                                        {
                                            myWorksheet1.Cells["C16"].Value = row.MCT_Hap;
                                        }
                                        else
                                        {
                                            myWorksheet1.Cells["C16"].Value = "재";
                                        }
                                        break;
                                    case 2:
                                        myWorksheet1.Cells["D17"].Value = row.MCT_Date.Substring(2, 2) + "." + row.MCT_Date.Substring(5, 2) + "." + row.MCT_Date.Substring(8, 2);
                                        if (row.MCT_Pass == "1")
                                        {
                                            myWorksheet1.Cells["D16"].Value = row.MCT_Hap;
                                        }
                                        else
                                        {
                                            myWorksheet1.Cells["D16"].Value = "재";
                                        }
                                        break;
                                }
                                break;
                            // Level 4 writes rows 18 and 19, remarks in eMemo for F18.
                            case "4":
                                if (!string.IsNullOrEmpty(row.MCT_Memo))
                                {
                                    eMemo = eMemo + row.MCT_Memo.Replace("<br />", "\n") + "\n";
                                }

                                switch (tCnt)
                                {
                                    case 1:
                                        myWorksheet1.Cells["C19"].Value = row.MCT_Date.Substring(2, 2) + "." + row.MCT_Date.Substring(5, 2) + "." + row.MCT_Date.Substring(8, 2);
                                        if (row.MCT_Pass == "1")
                                        {
                                            myWorksheet1.Cells["C18"].Value = row.MCT_Hap;
                                        }
                                        else
                                        {
                                            myWorksheet1.Cells["C18"].Value = "재";
                                        }
                                        break;
                                    case 2:
                                        myWorksheet1.Cells["D19"].Value = row.MCT_Date.Substring(2, 2) + "." + row.MCT_Date.Substring(5, 2) + "." + row.MCT_Date.Substring(8, 2);
                                        if (row.MCT_Pass == "1")
                                        {
                                            myWorksheet1.Cells["D18"].Value = row.MCT_Hap;
                                        }
                                        else
                                        {
                                            myWorksheet1.Cells["D18"].Value = "재";
                                        }
                                        break;
                                }
                                break;
                            // Level 3 writes rows 20 and 21, remarks in kMemo for F20.
                            case "3":
                                if (!string.IsNullOrEmpty(row.MCT_Memo))
                                {
                                    kMemo = kMemo + row.MCT_Memo.Replace("<br />", "\n") + "\n";
                                }

                                switch (tCnt)
                                {
                                    case 1:
                                        myWorksheet1.Cells["C21"].Value = row.MCT_Date.Substring(2, 2) + "." + row.MCT_Date.Substring(5, 2) + "." + row.MCT_Date.Substring(8, 2);
                                        if (row.MCT_Pass == "1")
                                        {
                                            myWorksheet1.Cells["C20"].Value = row.MCT_Hap;
                                        }
                                        else
                                        {
                                            myWorksheet1.Cells["C20"].Value = "재";
                                        }
                                        break;
                                    case 2:
                                        myWorksheet1.Cells["D21"].Value = row.MCT_Date.Substring(2, 2) + "." + row.MCT_Date.Substring(5, 2) + "." + row.MCT_Date.Substring(8, 2);
                                        if (row.MCT_Pass == "1")
                                        {
                                            myWorksheet1.Cells["D20"].Value = row.MCT_Hap;
                                        }
                                        else
                                        {
                                            myWorksheet1.Cells["D20"].Value = "재";
                                        }
                                        break;
                                }
                                break;
                            // Level 2 writes rows 22 and 23, remarks in iMemo for F22.
                            case "2":
                                if (!string.IsNullOrEmpty(row.MCT_Memo))
                                {
                                    iMemo = iMemo + row.MCT_Memo.Replace("<br />", "\n") + "\n";
                                }

                                switch (tCnt)
                                {
                                    case 1:
                                        myWorksheet1.Cells["C23"].Value = row.MCT_Date.Substring(2, 2) + "." + row.MCT_Date.Substring(5, 2) + "." + row.MCT_Date.Substring(8, 2);
                                        if (row.MCT_Pass == "1")
                                        {
                                            myWorksheet1.Cells["C22"].Value = row.MCT_Hap;
                                        }
                                        else
                                        {
                                            myWorksheet1.Cells["C22"].Value = "재";
                                        }
                                        break;
                                    case 2:
                                        myWorksheet1.Cells["D23"].Value = row.MCT_Date.Substring(2, 2) + "." + row.MCT_Date.Substring(5, 2) + "." + row.MCT_Date.Substring(8, 2);
                                        if (row.MCT_Pass == "1")
                                        {
                                            myWorksheet1.Cells["D22"].Value = row.MCT_Hap;
                                        }
                                        else
                                        {
                                            myWorksheet1.Cells["D22"].Value = "재";
                                        }
                                        break;
                                }
                                break;
                            // Level 1 writes rows 24 and 25, the last pair of the upper section,
                            // with remarks in memo for F24.
                            case "1":
                                if (!string.IsNullOrEmpty(row.MCT_Memo))
                                {
                                    memo = memo + row.MCT_Memo.Replace("<br />", "\n") + "\n";
                                }

                                switch (tCnt)
                                {
                                    case 1:
                                        myWorksheet1.Cells["C25"].Value = row.MCT_Date.Substring(2, 2) + "." + row.MCT_Date.Substring(5, 2) + "." + row.MCT_Date.Substring(8, 2);
                                        if (row.MCT_Pass == "1")
                                        {
                                            myWorksheet1.Cells["C24"].Value = row.MCT_Hap;
                                        }
                                        else
                                        {
                                            myWorksheet1.Cells["C24"].Value = "재";
                                        }
                                        break;
                                    case 2:
                                        myWorksheet1.Cells["D25"].Value = row.MCT_Date.Substring(2, 2) + "." + row.MCT_Date.Substring(5, 2) + "." + row.MCT_Date.Substring(8, 2);
                                        if (row.MCT_Pass == "1")
                                        {
                                            myWorksheet1.Cells["D24"].Value = row.MCT_Hap;
                                        }
                                        else
                                        {
                                            myWorksheet1.Cells["D24"].Value = "재";
                                        }
                                        break;
                                }
                                break;
                        }
                    }

                    // Both sections of the card repeat the same start date and member label, at
                    // rows 4 and 29. With no training rows, the start date stays empty.
                    myWorksheet1.Cells["A4"].Value = pdate;
                    myWorksheet1.Cells["D4"].Value = sChildHead;

                    myWorksheet1.Cells["A29"].Value = pdate;
                    myWorksheet1.Cells["D29"].Value = sChildHead;

                    // Wrap text lets the newline-separated remarks show on several lines inside
                    // one cell.
                    myWorksheet1.Cells["F35"].Style.WrapText = true;
                    myWorksheet1.Cells["F35"].Value = sMemo;

                    myWorksheet1.Cells["F33"].Style.WrapText = true;
                    myWorksheet1.Cells["F33"].Value = aMemo;

                    myWorksheet1.Cells["F31"].Style.WrapText = true;
                    myWorksheet1.Cells["F31"].Value = pMemo;

                    myWorksheet1.Cells["F24"].Style.WrapText = true;
                    myWorksheet1.Cells["F24"].Value = memo;

                    myWorksheet1.Cells["F22"].Style.WrapText = true;
                    myWorksheet1.Cells["F22"].Value = iMemo;

                    myWorksheet1.Cells["F20"].Style.WrapText = true;
                    myWorksheet1.Cells["F20"].Value = kMemo;

                    myWorksheet1.Cells["F18"].Style.WrapText = true;
                    myWorksheet1.Cells["F18"].Value = eMemo;

                    myWorksheet1.Cells["F16"].Style.WrapText = true;
                    myWorksheet1.Cells["F16"].Value = dMemo;

                    myWorksheet1.Cells["F14"].Style.WrapText = true;
                    myWorksheet1.Cells["F14"].Value = hMemo;

                    myWorksheet1.Cells["F12"].Style.WrapText = true;
                    myWorksheet1.Cells["F12"].Value = tMemo;

                    myWorksheet1.Cells["F10"].Style.WrapText = true;
                    myWorksheet1.Cells["F10"].Value = jMemo;

                    myWorksheet1.Cells["F8"].Style.WrapText = true;
                    myWorksheet1.Cells["F8"].Value = nMemo;

                    myWorksheet1.Cells["F6"].Style.WrapText = true;
                    myWorksheet1.Cells["F6"].Value = mMemo;
                }

                // Saves to this session's path. The template opened above is left unchanged.
                pck.SaveAs(new FileInfo(_viewPath1));
                // Returned name is the member name plus a fixed suffix, and DownloadView1 uses it
                // as given.
                string tfname = sCustName + "급수카드.xlsx";
                result = "you can return the errors here!";

                var t2 = new { fName = tfname, strReturn = result };

                return Json(t2);
            }
        }

        /// <summary>
        /// Reads and deletes the card that ViewXls saved for this session and sends it under the
        /// fileName passed in the request. Without a prior ViewXls call the read throws.
        /// </summary>
        [HttpGet]
        public ActionResult DownloadView1(string fileName)
        {
            byte[] bytes = System.IO.File.ReadAllBytes(_viewPath1);
            System.IO.File.Delete(_viewPath1);
            return File(bytes, "application/vnd.ms-excel", fileName);
        }

        /// <summary>
        /// Fills the certificate template for one member. J10 to J13 get the certificate number,
        /// level name, spaced name and birth date. The issue date goes to N19 with the template's
        /// Korean unit words and to N25 in English. The result is saved to _viewPath and fetched
        /// through DownloadView.
        /// </summary>
        public ActionResult ViewExcel(int CustNo, string sNumber, string sDate, int sLevel)
        {
            FileInfo fi = new FileInfo("./wwwroot/css/MLevel.xlsx");

            using (var pck = new OfficeOpenXml.ExcelPackage(fi))
            {
                OfficeOpenXml.ExcelWorksheet myWorksheet1 = pck.Workbook.Worksheets["Sheet1"];

                // These six cells are cleared first, so an unknown CustNo gives the template with
                // all of them empty.
                myWorksheet1.Cells["J10"].Value = "";
                myWorksheet1.Cells["J11"].Value = "";
                myWorksheet1.Cells["J12"].Value = "";
                myWorksheet1.Cells["J13"].Value = "";
                myWorksheet1.Cells["N19"].Value = "";
                myWorksheet1.Cells["N25"].Value = "";


                string result;
                string sCustName = "";
                string sSpacedName = "";

                string sCertNo = "";
                string sCustBir = "";
                string sLevelName = "";
                string sKorDate = "";

                string tfName = "";


                using (var jcontext = new Jump.DAL.DataContext.JumpDbContext())
                {
                    //회원정보
                    var mCust = jcontext.MCustomer.SingleOrDefault(s => s.MCust_ID == CustNo);

                    if (mCust != null)
                    {
                        sCustName = mCust.MCust_Name;

                        // Puts a space before every character and then drops the leading one:
                        // "ABC" becomes " A B C" and then "A B C". An empty name leaves
                        // sSpacedName empty, and the trim is skipped.
                        int tLength = mCust.MCust_Name.Length;
                        int i = 0;
                        for (; i < tLength; i++)
                        {
                            sSpacedName = sSpacedName + " " + mCust.MCust_Name.Substring(i, 1);
                        }

                        if (sSpacedName != "")
                        {
                            sSpacedName = sSpacedName.Substring(1, sSpacedName.Length - 1);
                        }

                        // Levels above 10 are master grades counted from 1. sLevel 12 gives
                        // certificate text with M2 and a master 2 level name, while sLevel 7 gives
                        // the plain level 7 forms. sNumber is inserted as given.
                        if (sLevel > 10)
                        {
                            sCertNo = "제  M" + (sLevel - 10) + " - " + sNumber + " 호";
                            sLevelName = "마스터 " + (sLevel - 10) + " 단";
                        }
                        else
                        {
                            sCertNo = "제  " + sLevel + " 급 - " + sNumber + " 호";
                            sLevelName = sLevel + " 급";
                        }

                        // The birth date is reformatted only when it has exactly ten characters,
                        // read as yyyy-MM-dd, giving yyyy .MM .dd. A null or any other length
                        // leaves J13 empty.
                        if (mCust.MCust_Bir?.Length == 10)
                        {
                            sCustBir = mCust.MCust_Bir.Substring(0, 4) + " ." + mCust.MCust_Bir.Substring(5, 2) + " ." + mCust.MCust_Bir.Substring(8, 2);
                        }

                        // sDate is cut at positions 0, 5 and 8 with no length check, so a value
                        // shorter than ten characters makes Substring throw
                        // ArgumentOutOfRangeException.
                        sKorDate = sDate.Substring(0, 4) + "년 " + sDate.Substring(5, 2) + "월 " + sDate.Substring(8, 2) + "일";

                        string tMonth = "";
                        // Month digits are mapped to English names here: month "04" with day "09"
                        // gives "April 09, " followed by the four-digit year. A month outside 01
                        // to 12 leaves the name empty, so the text starts with a space.
                        switch (sDate.Substring(5, 2))
                        {
                            case "01":
                                tMonth = "January";
                                break;
                            case "02":
                                tMonth = "February";
                                break;
                            case "03":
                                tMonth = "March";
                                break;
                            case "04":
                                tMonth = "April";
                                break;
                            case "05":
                                tMonth = "May";
                                break;
                            case "06":
                                tMonth = "June";
                                break;
                            case "07":
                                tMonth = "July";
                                break;
                            case "08":
                                tMonth = "August";
                                break;
                            case "09":
                                tMonth = "September";
                                break;
                            case "10":
                                tMonth = "October";
                                break;
                            case "11":
                                tMonth = "November";
                                break;
                            case "12":
                                tMonth = "December";
                                break;
                        }

                        tMonth = tMonth + " " + sDate.Substring(8, 2) + ", " + sDate.Substring(0, 4);

                        myWorksheet1.Cells["J10"].Value = sCertNo;
                        myWorksheet1.Cells["J11"].Value = sLevelName;
                        myWorksheet1.Cells["J12"].Value = sSpacedName;
                        myWorksheet1.Cells["J13"].Value = sCustBir;
                        myWorksheet1.Cells["N19"].Value = sKorDate;
                        myWorksheet1.Cells["N25"].Value = tMonth;
                    }
                }

                // Saves to this session's certificate path; the template file is not modified.
                pck.SaveAs(new FileInfo(_viewPath));
                // The member name plus a fixed suffix, or the suffix alone for an unknown member.
                // DownloadView sends the file under this name.
                tfName = sCustName + "급수인증서.xlsx";
                result = "you can return the errors here!";

                var t2 = new { fName = tfName, strReturn = result };
                return Json(t2);
            }
        }

        /// <summary>
        /// Reads and deletes the certificate that ViewExcel saved for this session and sends it
        /// under the fileName given in the request.
        /// </summary>
        [HttpGet]
        public ActionResult DownloadView(string fileName)
        {
            byte[] bytes = System.IO.File.ReadAllBytes(_viewPath);
            System.IO.File.Delete(_viewPath);
            return File(bytes, "application/vnd.ms-excel", fileName);
        }


        /// <summary>
        /// Fills the evaluation sheet template from the PyoList query. The sheet has three blocks,
        /// one for each Int3 value from 1 to 3, and each block has a title, the course text cEdu, a
        /// date and numbered member rows. The result is saved to _viewPath2 and fetched through
        /// DownloadView2.
        /// </summary>
        public ActionResult ViewXls2(string RegDate1, string RegDate2, string CustName, string CustTel, string CustEdu, string CustSchool, string CustPass, string CustLevel, string CustOrderby1, string CustOrderby2, string cEdu)
        {
            List<TempModel> temp_Qrys = _custList.PyoList(RegDate1, RegDate2, CustName, CustTel, CustEdu, CustSchool, CustPass, CustLevel, CustOrderby1, CustOrderby2);

            // RegDate1 needs at least seven characters. Its MM part, at positions 5 and 6 of
            // yyyy-MM-dd, goes into the titles and the file name.
            string sMonth = RegDate1.Substring(5, 2);
            int inum = 1;

            FileInfo fi = new FileInfo("./wwwroot/css/MLevelPyo.xlsx");

            using (var pck = new OfficeOpenXml.ExcelPackage(fi))
            {
                OfficeOpenXml.ExcelWorksheet myWorksheet1 = pck.Workbook.Worksheets["Sheet1"];

                // The same title goes to the top of each block, at B2, B28 and B53.
                myWorksheet1.Cells["B2"].Value = "【" + "제  회 기능급수 평가】 " + sMonth + "월평가";
                myWorksheet1.Cells["B28"].Value = "【" + "제  회 기능급수 평가】 " + sMonth + "월평가";
                myWorksheet1.Cells["B53"].Value = "【" + "제  회 기능급수 평가】 " + sMonth + "월평가";

                myWorksheet1.Cells["B3"].Value = cEdu;
                myWorksheet1.Cells["B29"].Value = cEdu;
                myWorksheet1.Cells["B54"].Value = cEdu;

                // Block dates start empty and are set only when the block gets at least one row.
                myWorksheet1.Cells["G3"].Value = "";
                myWorksheet1.Cells["G29"].Value = "";
                myWorksheet1.Cells["G54"].Value = "";

                // Clears the data rows of each block: rows 5 to 24, 31 to 49 and 56 to 74, in
                // columns B to G and I. Column H keeps whatever the template holds.
                for (int i = 5; i < 25; i++)
                {
                    myWorksheet1.Cells["B" + i].Value = "";
                    myWorksheet1.Cells["C" + i].Value = "";
                    myWorksheet1.Cells["D" + i].Value = "";
                    myWorksheet1.Cells["E" + i].Value = "";
                    myWorksheet1.Cells["F" + i].Value = "";
                    myWorksheet1.Cells["G" + i].Value = "";
                    myWorksheet1.Cells["I" + i].Value = "";
                }

                for (int i = 31; i < 50; i++)
                {
                    myWorksheet1.Cells["B" + i].Value = "";
                    myWorksheet1.Cells["C" + i].Value = "";
                    myWorksheet1.Cells["D" + i].Value = "";
                    myWorksheet1.Cells["E" + i].Value = "";
                    myWorksheet1.Cells["F" + i].Value = "";
                    myWorksheet1.Cells["G" + i].Value = "";
                    myWorksheet1.Cells["I" + i].Value = "";
                }

                for (int i = 56; i < 75; i++)
                {
                    myWorksheet1.Cells["B" + i].Value = "";
                    myWorksheet1.Cells["C" + i].Value = "";
                    myWorksheet1.Cells["D" + i].Value = "";
                    myWorksheet1.Cells["E" + i].Value = "";
                    myWorksheet1.Cells["F" + i].Value = "";
                    myWorksheet1.Cells["G" + i].Value = "";
                    myWorksheet1.Cells["I" + i].Value = "";
                }

                // tMark holds the block of the previous row, and inum restarts at 1 whenever Int3
                // changes. Rows must therefore arrive grouped by Int3 for each block to be
                // numbered from 1 just once.
                double tMark = 0;
                foreach (var row in temp_Qrys)
                {
                    if (tMark != row.Int3)
                    {
                        tMark = row.Int3;
                        inum = 1;
                    }


                    // Block 1 rows sit at inum + 4, so entry 1 lands on row 5, the first cleared
                    // row. Blocks 2 and 3 use offsets 30 and 55, which put entry 1 on rows 31 and
                    // 56.
                    if (row.Int3 == 1)
                    {
                        // Str1 must parse as a date. It is shown as yyyy-MM-dd followed by the
                        // current culture's short weekday name in parentheses. Every row of the
                        // block writes it again, so the last row's value stays.
                        myWorksheet1.Cells["G3"].Value =  Convert.ToDateTime(row.Str1).ToString("yyyy-MM-dd(ddd)");
                        // Columns: B gets the running number, C Str4, D Str5, E Str6, F Str7, G
                        // Str10 and I Str14.
                        myWorksheet1.Cells["B" + (inum + 4)].Value = inum;
                        myWorksheet1.Cells["C" + (inum + 4)].Value = row.Str4;
                        myWorksheet1.Cells["D" + (inum + 4)].Value = row.Str5;
                        myWorksheet1.Cells["E" + (inum + 4)].Value = row.Str6;
                        myWorksheet1.Cells["F" + (inum + 4)].Value = row.Str7;
                        myWorksheet1.Cells["G" + (inum + 4)].Value = row.Str10;
                        myWorksheet1.Cells["I" + (inum + 4)].Value = row.Str14;
                    }
                    else if (row.Int3 == 2)
                    {
                        myWorksheet1.Cells["G29"].Value = Convert.ToDateTime(row.Str1).ToString("yyyy-MM-dd(ddd)");
                        myWorksheet1.Cells["B" + (inum + 30)].Value = inum;
                        myWorksheet1.Cells["C" + (inum + 30)].Value = row.Str4;
                        myWorksheet1.Cells["D" + (inum + 30)].Value = row.Str5;
                        myWorksheet1.Cells["E" + (inum + 30)].Value = row.Str6;
                        myWorksheet1.Cells["F" + (inum + 30)].Value = row.Str7;
                        myWorksheet1.Cells["G" + (inum + 30)].Value = row.Str10;
                        myWorksheet1.Cells["I" + (inum + 30)].Value = row.Str14;
                    }
                    else if (row.Int3 == 3)
                    {
                        myWorksheet1.Cells["G54"].Value = Convert.ToDateTime(row.Str1).ToString("yyyy-MM-dd(ddd)");
                        myWorksheet1.Cells["B" + (inum + 55)].Value = inum;
                        myWorksheet1.Cells["C" + (inum + 55)].Value = row.Str4;
                        myWorksheet1.Cells["D" + (inum + 55)].Value = row.Str5;
                        myWorksheet1.Cells["E" + (inum + 55)].Value = row.Str6;
                        myWorksheet1.Cells["F" + (inum + 55)].Value = row.Str7;
                        myWorksheet1.Cells["G" + (inum + 55)].Value = row.Str10;
                        myWorksheet1.Cells["I" + (inum + 55)].Value = row.Str14;
                    }

                    // inum advances for every row, including rows whose Int3 falls outside 1 to 3,
                    // which write nothing.
                    inum++;
                }


                // The template opened above stays unchanged; the filled copy goes to this
                // session's path.
                pck.SaveAs(new FileInfo(_viewPath2));
                // The file name is built from the month digits of RegDate1, and DownloadView2
                // receives it back as fileName.
                string tfname = sMonth + "월급수평가표.xlsx";
                string result = "you can return the errors here!";

                var t1 = new { fName = tfname, strReturn = result };

                return Json(t1);
            }
        }

        /// <summary>
        /// Reads and deletes the sheet that ViewXls2 saved for this session and sends it under the
        /// name given in the request.
        /// </summary>
        [HttpGet]
        public ActionResult DownloadView2(string fileName)
        {
            byte[] bytes = System.IO.File.ReadAllBytes(_viewPath2);
            System.IO.File.Delete(_viewPath2);
            return File(bytes, "application/vnd.ms-excel", fileName);
        }

        /// <summary>
        /// Reruns the LevelNumber query with the page filters and writes thirteen columns to
        /// _filePath3, which Download3 then fetches.
        /// </summary>
        public ActionResult ExportExcel3(string RegDate1, string RegDate2, string CustName, string CustTel, string CustEdu, string CustSchool, string CustMisu)
        {
            List<TempModel> temp_Qrys = _custList.LevelNumber(RegDate1, RegDate2, CustName, CustTel, CustEdu, CustSchool, CustMisu);

            // Headings run from level 10 down to level 1 and then master 1 to 3. The row loop
            // below writes Str10 first and Str1 tenth to match this order.
            List<string> columnHeadings = new List<string>() { "10 급", "9 급", "8 급", "7 급", "6 급", "5 급", "4 급", "3 급", "2 급", "1 급", "마스터1단", "마스터2단", "마스터3단" };

            string result;
            using (var pck = new OfficeOpenXml.ExcelPackage())
            {
                OfficeOpenXml.ExcelWorksheet ws = pck.Workbook.Worksheets.Add("RegList");

                using (OfficeOpenXml.ExcelRange headerCells = ws.Cells[1, 1, 1, 13])
                {
                    headerCells.Style.Font.Bold = true;
                    headerCells.Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
                    headerCells.Style.Fill.BackgroundColor.SetColor(System.Drawing.Color.White);
                }

                for (int i = 0; i < columnHeadings.Count(); i++)
                {
                    ws.Cells[1, i + 1].Value = columnHeadings[i];
                }

                int rowIndex = 2;

                foreach (var r in temp_Qrys)
                {
                    // The reversed order puts Str10 to Str1 in columns A to J, and Str11 to Str13
                    // go unchanged to K to M.
                    ws.Cells["A" + rowIndex].Value = r.Str10;
                    ws.Cells["B" + rowIndex].Value = r.Str9;
                    ws.Cells["C" + rowIndex].Value = r.Str8;
                    ws.Cells["D" + rowIndex].Value = r.Str7;
                    ws.Cells["E" + rowIndex].Value = r.Str6;
                    ws.Cells["F" + rowIndex].Value = r.Str5;
                    ws.Cells["G" + rowIndex].Value = r.Str4;
                    ws.Cells["H" + rowIndex].Value = r.Str3;
                    ws.Cells["I" + rowIndex].Value = r.Str2;
                    ws.Cells["J" + rowIndex].Value = r.Str1;
                    ws.Cells["K" + rowIndex].Value = r.Str11;
                    ws.Cells["L" + rowIndex].Value = r.Str12;
                    ws.Cells["M" + rowIndex].Value = r.Str13;

                    rowIndex++;
                }

                // Overwrites any earlier export left at this session's path.
                using (FileStream objfilestream = new FileStream(_filePath3, FileMode.Create, FileAccess.ReadWrite))
                {
                    pck.SaveAs(objfilestream);
                }

                result = "you can return the errors here!";
            }

            var t1 = new { fName = _fileName3, strReturn = result };

            return Json(t1);
        }

        [HttpGet]
        public ActionResult Download3()
        {
            // Reads and deletes the file ExportExcel3 wrote for this session. Without a prior
            // export the read throws FileNotFoundException.
            byte[] bytes = System.IO.File.ReadAllBytes(_filePath3);

            //삭제
            System.IO.File.Delete(_filePath3);

            return File(bytes, "application/vnd.ms-excel", _fileName3);
        }

        /// <summary>
        /// Exports the NumberList query for one level as seven columns to _filePath5, which
        /// Download5 then fetches.
        /// </summary>
        public ActionResult ExportExcel5(string CustLevel)
        {
            List<TempModel> temp_Qrys = _custList.NumberList(CustLevel);

            List<string> columnHeadings = new List<string>() { "회원명", "학교명", "취득급수", "급수번호", "취득일", "수강반", "비고" };

            string result;
            using (var pck = new OfficeOpenXml.ExcelPackage())
            {
                OfficeOpenXml.ExcelWorksheet ws = pck.Workbook.Worksheets.Add("RegList");

                using (OfficeOpenXml.ExcelRange headerCells = ws.Cells[1, 1, 1, 7])
                {
                    headerCells.Style.Font.Bold = true;
                    headerCells.Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
                    headerCells.Style.Fill.BackgroundColor.SetColor(System.Drawing.Color.White);
                }

                for (int i = 0; i < columnHeadings.Count(); i++)
                {
                    ws.Cells[1, i + 1].Value = columnHeadings[i];
                }

                int rowIndex = 2;

                foreach (var r in temp_Qrys)
                {
                    ws.Cells["A" + rowIndex].Value = r.Str1;
                    ws.Cells["B" + rowIndex].Value = r.Str2;
                    ws.Cells["C" + rowIndex].Value = r.Str3;
                    ws.Cells["D" + rowIndex].Value = r.Str4;
                    ws.Cells["E" + rowIndex].Value = r.Str5;
                    ws.Cells["F" + rowIndex].Value = r.Str6;

                    // Str7 gets the same line-break conversion as the remark columns of the other
                    // exports, and a null or empty value leaves G blank.
                    if ((r.Str7 != "") && (r.Str7 != null))
                    {
                        ws.Cells["G" + rowIndex].Value = r.Str7.Replace("<br />", "\n") + "\n";
                    }

                    rowIndex++;
                }

                using (FileStream objfilestream = new FileStream(_filePath5, FileMode.Create, FileAccess.ReadWrite))
                {
                    pck.SaveAs(objfilestream);
                }

                result = "you can return the errors here!";
            }

            var t1 = new { fName = _fileName5, strReturn = result };

            return Json(t1);
        }

        [HttpGet]
        public ActionResult Download5()
        {
            // Reads and deletes the file ExportExcel5 wrote for this session. Without a prior
            // export the read throws.
            byte[] bytes = System.IO.File.ReadAllBytes(_filePath5);

            //삭제
            System.IO.File.Delete(_filePath5);

            return File(bytes, "application/vnd.ms-excel", _fileName5);
        }


        /// <summary>
        /// Inserts a pending evaluation row with MCT_Pass "2", score and amount 0, and an empty
        /// number and memo. TDate is used as both the evaluation date and the payment date. It
        /// returns strReturn 1 without looking at what SaveChanges reports, and a database error
        /// throws instead.
        /// </summary>
        public JsonResult AddReg(string TStDate, string TCode, string TYear, string TSchool, string TLevel, int TCust, string TDate)
        {
            using (var jcontext = new Jump.DAL.DataContext.JumpDbContext())
            {
                MCustTrain _ModQry = new MCustTrain()
                {
                    MCT_Amt = 0,
                    MCT_AmtDate = TDate,
                    MCT_Code = TCode,
                    MCT_Cust = TCust,
                    MCT_Date = TDate,
                    MCT_Hap = 0,
                    MCT_Level = TLevel,
                    MCT_Memo = "",
                    MCT_Number = "",
                    MCT_Pass = "2",
                    MCT_School = TSchool,
                    MCT_StDate = TStDate,
                    MCT_Year = TYear
                };

                jcontext.MCustTrain.Add(_ModQry);

                jcontext.SaveChanges();

                var t0 = new { strReturn = 1 };

                return Json(t0);
            }
        }

        /// <summary>
        /// Records a score and a pass result on an existing evaluation. A pass keeps any serial
        /// number already present and otherwise assigns the next one for the level, computed as in
        /// Max_MCT. Any other CTPass value stores "2" and clears the number. strReturn is 1 even
        /// when CTNo matches no row.
        /// </summary>
        public JsonResult Save_Hap(int CTNo, int CTHap, string CTPass)
        {
            using (var jcontext = new Jump.DAL.DataContext.JumpDbContext())
            {
                var tr = jcontext.MCustTrain.SingleOrDefault(m => m.MCT_No == CTNo);

                if (tr != null)
                {
                    if (CTPass == "1")
                    {
                        string sLevel = tr.MCT_Level;

                        // The next number is computed from the other passed rows of the same level
                        // before this row is changed. A highest passed number of 57 gives 58, and
                        // none gives 1.
                        var temp = from a in jcontext.MCustTrain.OrderByDescending(a => Convert.ToInt32(a.MCT_Number))
                                   where a.MCT_Level == sLevel
                                   where a.MCT_Pass == "1"
                                   select a;
                        int iMaxNumber = 1;
                        foreach (var row in temp)
                        {
                            iMaxNumber = Convert.ToInt32(row.MCT_Number);
                            iMaxNumber = ++iMaxNumber;
                            break;
                        }

                        tr.MCT_Hap = CTHap;
                        tr.MCT_Pass = "1";
                        // An existing number is kept, so saving a pass again does not renumber. A
                        // row already numbered 30 stays 30 even if the next free number is 58.
                        if (tr.MCT_Number == "" || tr.MCT_Number == null)
                        {
                            tr.MCT_Number = Convert.ToString(iMaxNumber);
                        }

                        jcontext.MCustTrain.Update(tr);

                        jcontext.SaveChanges();
                    }
                    else
                    {
                        // A non-pass drops the number, so a later pass draws a fresh one from the
                        // current maximum.
                        tr.MCT_Hap = CTHap;
                        tr.MCT_Pass = "2";
                        tr.MCT_Number = "";

                        jcontext.MCustTrain.Update(tr);

                        jcontext.SaveChanges();
                    }
                }

                var t3 = new { strReturn = 1 };

                return Json(t3);
            }
        }
    }
}
