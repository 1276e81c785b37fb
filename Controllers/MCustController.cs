/*
 * Serves a customer-records area of an MVC site. It provides list and detail pages, plus JSON
 * endpoints that create, update and delete customers, course codes (MCodeItem), registrations
 * (MCustReg) and whole customers with their related rows. Every action first passes
 * OnActionExecuting, which sends requests without the session login key to the login page and
 * suffixes the export path with the session ID. New customer IDs are the current maximum plus one,
 * taken inside a lock shared by all controller instances. Registration endpoints add, shift or
 * subtract each registration's MCR_Misu on its customer's MCust_Misu total. ViewExcel fills a
 * workbook template and writes it to the per-session path, and DownloadView must follow in the
 * same session to read that file back and delete it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jump.MVC6.Models;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using OfficeOpenXml;
using Jump.Model;
using Jump.BLL;
using Jump.DAL.DataContext;
using Microsoft.AspNetCore.Http;
using System.IO;

namespace Jump.MVC6.Controllers
{
    /// <summary>
    /// MVC creates a new controller instance for each request, so the instance fields below last
    /// for one request only. _idLock is static and shared by every request in the process.
    /// </summary>
    public class MCustController : Controller
    {
        /// <summary>
        /// Holds the hosting environment only so the constructor can read WebRootPath; no action
        /// reads it afterwards.
        /// </summary>
        [Obsolete]
        public readonly IHostingEnvironment _hostingEnvironment;
        /// <summary>
        /// _viewPath is the per-session export file. The constructor builds it from WebRootPath,
        /// and OnActionExecuting appends "." plus the session ID. ViewExcel writes to it and
        /// DownloadView reads and deletes it. _viewName is used only while building that path.
        /// </summary>
        public string _viewPath, _viewName;
        /// <summary>
        /// Business-layer service injected by DI. This controller calls it for Add_MCust when the
        /// POST form inserts a customer, and for CustList when building search results.
        /// </summary>
        private readonly JumpBLL _custList;
        /// <summary>
        /// Static, so every request's controller instance locks the same object. This keeps two
        /// concurrent inserts in this process from reading the same maximum MCust_ID and both using
        /// max plus one. It does not coordinate with other processes or with other code writing
        /// MCustomer.
        /// </summary>
        private static readonly object _idLock = new object();


        /// <summary>
        /// Both dependencies come from the DI container. The constructor computes only the base
        /// export path. The session suffix is added later in OnActionExecuting, because HttpContext
        /// is not yet available while a controller is being constructed.
        /// </summary>
        [Obsolete]
        public MCustController(IHostingEnvironment hostingEnvironment, JumpBLL custList)
        {
            _hostingEnvironment = hostingEnvironment;
            _viewName = "MCust.xlsx";
            // string.Format joins WebRootPath, a slash and "/css/MCust.xlsx". With WebRootPath
            // "/srv/site/wwwroot", the result is "/srv/site/wwwroot//css/MCust.xlsx" before the
            // session suffix is added.
            _viewPath = string.Format("{0}/{1}", _hostingEnvironment.WebRootPath, "/css/" + _viewName);
            _custList = custList;
        }

        // 로그인하지 않은 요청은 로그인 화면으로 보낸다. 내보낸 파일은 세션마다 따로 둔다.
        public override void OnActionExecuting(Microsoft.AspNetCore.Mvc.Filters.ActionExecutingContext context)
        {
            // GetInt32 returns null when the key was never set in this session, which is treated
            // as not logged in. Assigning context.Result makes MVC skip the action and return the
            // redirect instead.
            if (HttpContext.Session.GetInt32("USE_LOGIN_KEY") == null)
            {
                context.Result = RedirectToAction("Login", "Account");
            }
            // Runs on both paths, including the redirect. Because each request gets a fresh
            // controller, the suffix is appended exactly once per request. With session ID "abc",
            // the path ends in "MCust.xlsx.abc".
            _viewPath += "." + HttpContext.Session.Id;
        }
        /// <summary>
        /// Builds the customer page from query parameters. xGubun "1" shows search results; "2"
        /// shows search results plus one customer's details, registrations and training grid; any
        /// other value shows an empty form with course codes. The helpers return view results that
        /// are discarded here. What matters is that Controller.View(model) stores the model in
        /// ViewData.Model, so the final View() renders with the model the last helper set.
        /// </summary>
        public IActionResult Index(string xGubun, string FindStr, string CustEdu, string Gubun, int CustID, string CustName)
        {
            // Checks the login key again inside the action itself and returns the same redirect to
            // the login page.
            if (HttpContext.Session.GetInt32("USE_LOGIN_KEY") == null)
            {
                return RedirectToAction("Login", "Account");
            }

            // Search mode. The filter values go back into ViewBag so the form keeps them, and
            // CustID 0 tells the view that no customer is selected.
            if (xGubun == "1")
            {
                ViewBag.FindStr = FindStr;
                ViewBag.CustEdu = CustEdu;
                ViewBag.Gubun = Gubun;
                ViewBag.CustID = 0;
                // Find_Cust maps the Gubun label, runs the search and stores the results in
                // ViewData.Model for the View() call below.
                Find_Cust(FindStr, CustEdu, Gubun);
            }
            else if (xGubun == "2")
            {
                ViewBag.FindStr = FindStr;
                ViewBag.CustEdu = CustEdu;
                ViewBag.Gubun = Gubun;
                // Detail mode. CustView copies the selected customer's fields into ViewBag,
                // including ViewBag.CustID, which is why this branch does not set CustID to 0.
                // When CustID matches no row, ViewBag.CustID stays unset.
                CustView(CustID);
                // Find_Cust1 sets ViewData.Model to the search results, plus this customer's
                // registrations and the three-row training grid from GetTemp_Qry.
                Find_Cust1(FindStr, CustEdu, Gubun, CustID);
            }
            else
            {
                // Default mode with no customer selected. CustName is passed to the view only when
                // the query string supplied it, and Find_Edu supplies the course code list as the
                // model.
                ViewBag.CustID = 0;
                if (CustName != null)
                    ViewBag.CustName = CustName;
                Find_Edu();
            }

            // View() without a model picks up the ViewData.Model that the helper above set, so
            // removing those helper calls would leave the view without a model.
            return View();
        }

        /// <summary>
        /// Form post for adding a customer. Only sGubun "1" with a name and an MCust_ID of zero or
        /// less inserts. Every other case, and an insert that Add_MCust reports as failed, falls
        /// through and re-renders the page with the course code list.
        /// </summary>
        [HttpPost]
        public IActionResult Index(string sGubun, ViewModel mCustomer)
        {
            if (sGubun == "1")
            {
                if (mCustomer.MCustSave.MCust_Name != null)
                {
                    // Zero or a negative ID marks a record not yet saved. A positive ID posted
                    // here is neither inserted nor updated.
                    if (mCustomer.MCustSave.MCust_ID <= 0)
                    {

                        // The lock covers both the maximum read and the insert done by Add_MCust,
                        // so two posts in this process cannot compute the same ID. The context
                        // opened here is used only to read the maximum.
                        lock (_idLock)
                        using (var db = new JumpDbContext())
                        {
                            // Selects the row or rows whose MCust_ID equals the table maximum. For
                            // a maximum of 57 the new ID becomes 58; when the query matches
                            // nothing, xID becomes 1.
                            var maxCust = db.MCustomer.Where(a => a.MCust_ID == db.MCustomer.Max(b => b.MCust_ID));

                            int xID = 0;
                            if (maxCust.Count() > 0)
                            {
                                xID = maxCust.First().MCust_ID;
                                xID = xID + 1;
                            }
                            else
                            {
                                xID = 1;
                            }

                            // The generated ID is written into the posted view model before
                            // Add_MCust receives it. A true result redirects, and a false one
                            // falls through to re-render the form.
                            mCustomer.MCustSave.MCust_ID = xID;
                            bool chk = _custList.Add_MCust(mCustomer);


                            if (chk)
                            {
                                // Redirecting to the GET Index means a browser refresh repeats the
                                // GET rather than the insert.
                                return RedirectToAction("Index", "MCust");
                            }
                        }
                    }
                }
            }

            // Find_Edu sets ViewData.Model to the course code list before View() renders. The
            // posted values are not copied back into ViewBag on this path.
            Find_Edu();
            return View();
        }

        /// <summary>
        /// JSON endpoint that saves a customer's fields. CustID 0 inserts a row with a new ID and
        /// returns it as CID; any other CustID updates that row. The reply has CID and r, where r
        /// is "success" or a Korean error message, and CID is 0 on failure.
        /// </summary>
        public JsonResult Save_Cust(int CustID, string CustName, string CustBir, string CustSchool, string CustYear, string CustTel1, string CustTel2, string CustTelMemo1, string CustTelMemo2, string CustZip, string CustAddr1, string CustAddr2, string CustMemo1, string CustMemo2, string CustSex, string CustGubun)
        {
            if (CustID == 0)
            {
                // Same static lock as the form insert, so IDs handed out by both paths in this
                // process come from one serialized max-plus-one sequence.
                lock (_idLock)
                using (var db = new JumpDbContext())
                {
                    // Same max-plus-one rule as the POST Index: a maximum of 57 gives 58, and no
                    // match gives 1.
                    var maxCust = db.MCustomer.Where(a => a.MCust_ID == db.MCustomer.Max(b => b.MCust_ID));

                    int xID = 0;
                    if (maxCust.Count() > 0)
                    {
                        xID = maxCust.First().MCust_ID;
                        xID = xID + 1;
                    }
                    else
                    {
                        xID = 1;
                    }

                    // New rows start with an empty MCust_Email and an MCust_Misu of 0.0. The
                    // update branch never writes these two fields, so later saves keep whatever
                    // they hold.
                    MCustomer model = new MCustomer
                    {
                        MCust_Addr1 = CustAddr1,
                        MCust_Addr2 = CustAddr2,
                        MCust_Bir = CustBir,
                        MCust_Email = "",
                        MCust_HTel = CustTel1,
                        MCust_ID = xID,
                        MCust_Memo1 = CustMemo1,
                        MCust_Memo2 = CustMemo2,
                        MCust_Misu = 0.0,
                        MCust_Name = CustName,
                        MCust_PTel = CustTel2,
                        MCust_School = CustSchool,
                        MCust_Sex = CustSex,
                        MCust_TelMemo1 = CustTelMemo1,
                        MCust_TelMemo2 = CustTelMemo2,
                        MCust_Year = CustYear,
                        MCust_Zip = CustZip,
                        MCust_Gubun = CustGubun,
                    };

                    db.Add(model);
                    // SaveChanges returns the number of rows written, so any positive count means
                    // the insert reached the database. The new ID goes back to the page so later
                    // saves can send it as CustID and take the update branch.
                    if (db.SaveChanges() > 0)
                    {
                        var JItem = new
                        {
                            CID = xID,
                            r = "success"
                        };
                        return Json(JItem);
                    }
                    else
                    {
                        // CID 0 tells the caller that no row was created, so sending CustID 0
                        // again would attempt another insert.
                        var JItem = new
                        {
                            CID = 0,
                            r = "회원저장중 오류가 발생하였습니다."
                        };
                        return Json(JItem);
                    }
                }
            }
            else
            {
                // Updates need no lock because no ID is generated. The row is found by MCust_ID
                // and changed in place.
                using (var db = new JumpDbContext())
                {
                    // SingleOrDefault returns null when no row matches and throws when more than
                    // one does, so MCust_ID is expected to be unique.
                    var mCust = db.MCustomer.SingleOrDefault(s => s.MCust_ID == CustID);

                    if (mCust != null)
                    {
                        // Every form field overwrites the stored value, with null when a parameter
                        // was not posted, because model binding leaves missing strings null.
                        // MCust_Email and MCust_Misu keep their stored values.
                        mCust.MCust_Addr1 = CustAddr1;
                        mCust.MCust_Addr2 = CustAddr2;
                        mCust.MCust_Bir = CustBir;
                        mCust.MCust_HTel = CustTel1;
                        mCust.MCust_Memo1 = CustMemo1;
                        mCust.MCust_Memo2 = CustMemo2;
                        mCust.MCust_Name = CustName;
                        mCust.MCust_PTel = CustTel2;
                        mCust.MCust_School = CustSchool;
                        mCust.MCust_Sex = CustSex;
                        mCust.MCust_TelMemo1 = CustTelMemo1;
                        mCust.MCust_TelMemo2 = CustTelMemo2;
                        mCust.MCust_Year = CustYear;
                        mCust.MCust_Zip = CustZip;
                        mCust.MCust_Gubun = CustGubun;

                        // Update marks every property of the tracked row as modified, so
                        // SaveChanges writes the row and returns 1 even when the posted values
                        // equal the stored ones. Without it, change tracking would find nothing to
                        // save, return 0, and the reply would be the error message.
                        db.Update(mCust);
                        if (db.SaveChanges() > 0)
                        {
                            var JItem = new
                            {
                                CID = CustID,
                                r = "success"
                            };
                            return Json(JItem);
                        }
                        else
                        {
                            var JItem = new
                            {
                                CID = 0,
                                r = "고객정보저장중 오류가 발생하였습니다."
                            };
                            return Json(JItem);
                        }
                    }
                }
            }

            // Reached only when a nonzero CustID matches no row; the caller then receives an empty
            // JSON string instead of an object with r.
            return Json("");
        }

        /// <summary>
        /// Sets ViewData.Model to a view model holding the ordered course codes and no customers.
        /// Callers use it for that side effect and ignore the returned view result.
        /// </summary>
        private IActionResult Find_Edu()
        {
            var viewModel = new ViewModel()
            {
                MCodeItems = GetCodeItems(),
                MCustomers = null,
            };
            return View(viewModel);
        }

        private List<MCodeItem> GetCodeItems()
        {
            using (var db = new JumpDbContext())
            {
                // ToList runs the query while the context is still open; returning the unexecuted
                // query would fail once the using block disposes the context.
                var query = db.MCodeItem.OrderBy(a => a.MC_Code);
                return query.ToList();
            }
        }

        /// <summary>
        /// JSON endpoint for course codes. eNo 0 adds a new MCodeItem, and any other eNo edits the
        /// row with that MC_No; both paths keep MC_Code unique. Replies carry MCode_No and r, and
        /// only a successful insert can return a nonzero MCode_No.
        /// </summary>
        public JsonResult Save_Edu(string eCode, string eName, Double eAmt, string eTime, string eMon, int eNo)
        {

            if (eNo == 0)
            {
                using (var db = new JumpDbContext())
                {
                    // Checks for the code before inserting. SingleOrDefault also throws if the
                    // table already holds the code twice.
                    var mEdu = db.MCodeItem.SingleOrDefault(s => s.MC_Code == eCode);

                    if (mEdu == null)
                    {
                        MCodeItem model = new MCodeItem
                        {
                            MC_Code = eCode,
                            MC_Name = eName,
                            MC_Week = eMon,
                            MC_Amt = eAmt,
                            MC_Time = eTime,

                        };
                        db.Add(model);

                        if (db.SaveChanges() > 0)
                        {
                            // The row is read back by code after saving to obtain its MC_No, so
                            // the page can use the number for later edits and deletes. If the read
                            // finds nothing, the reply still reports success, but with MCode_No 0.
                            var edu = db.MCodeItem.SingleOrDefault(s => s.MC_Code == eCode);

                            if (edu != null)
                            {
                                var JItem = new
                                {
                                    MCode_No = edu.MC_No,
                                    r = "success"
                                };
                                return Json(JItem);
                            }
                            else
                            {
                                var JItem = new
                                {
                                    MCode_No = 0,
                                    r = "success"
                                };
                                return Json(JItem);

                            }
                        }
                        else
                        {
                            // "fail" here means SaveChanges wrote no rows.
                            var JItem = new
                            {
                                MCode_No = 0,
                                r = "fail"
                            };
                            return Json(JItem);

                        }
                    }
                    else
                    {
                        // The code already exists, so nothing is added and MCode_No stays 0.
                        var JItem = new
                        {
                            MCode_No = 0,
                            r = "동일한 에듀 코드가 존재합니다."
                        };
                        return Json(JItem);
                    }

                }
            }
            else
            {
                using (var db = new JumpDbContext())
                {
                    // Loads the row being edited by its number. It may be null, which is handled
                    // only after the duplicate check below.
                    var mEdu = db.MCodeItem.SingleOrDefault(s => s.MC_No == eNo);

                    // Rejects the edit when a different row already holds the new code. Excluding
                    // eNo lets a row keep its own code: saving row 5 with its current code "A1"
                    // passes, while changing row 5 to a code held by row 7 is refused. Because
                    // this check runs first, a missing row whose new code is taken also gets the
                    // duplicate message.
                    if (db.MCodeItem.Any(s => s.MC_Code == eCode && s.MC_No != eNo))
                    {
                        var JItem = new
                        {
                            MCode_No = 0,
                            r = "동일한 에듀 코드가 존재합니다."
                        };
                        return Json(JItem);
                    }

                    if (mEdu != null)
                    {
                        // The code itself can change. Registrations store MCR_Code as text and
                        // Find_MCRName looks names up by code, so registrations saved under the
                        // old code no longer resolve to this name.
                        mEdu.MC_Code = eCode;
                        mEdu.MC_Name = eName;
                        mEdu.MC_Amt = eAmt;
                        mEdu.MC_Time = eTime;
                        mEdu.MC_Week = eMon;

                        // As in Save_Cust, Update marks every property modified, so an unchanged
                        // save still writes a row and returns "success".
                        db.Update(mEdu);
                        if (db.SaveChanges() > 0)
                        {
                            // Edits answer with MCode_No 0 even on success; the caller already
                            // holds the number it sent as eNo.
                            var JItem = new
                            {
                                MCode_No = 0,
                                r = "success"
                            };
                            return Json(JItem);
                        }
                        else
                        {
                            var JItem = new
                            {
                                MCode_No = 0,
                                r = "fail"
                            };
                            return Json(JItem);
                        }
                    }
                    else
                    {
                        // eNo matched no row; the message asks the user to close the form and try
                        // again.
                        var JItem = new
                        {
                            MCode_No = 0,
                            r = "에듀 정보를 찾을수 없습니다. 폼을 닫고 다시 시도하여 주십시오."
                        };
                        return Json(JItem);
                    }
                }


            }
        }

        /// <summary>
        /// Deletes one course code by MC_No. Registrations that still carry its code are not
        /// touched, so Find_MCRName returns an empty name for them in later exports. Both failure
        /// branches return the same not-found message.
        /// </summary>
        public JsonResult Del_Edu(int eNo)
        {
            using (var db = new JumpDbContext())
            {
                var mEdu = db.MCodeItem.SingleOrDefault(s => s.MC_No == eNo);

                if (mEdu != null)
                {
                    db.Remove(mEdu);
                    if (db.SaveChanges() > 0)
                    {
                        var JItem = new
                        {
                            MCode_No = 0,
                            r = "success"
                        };
                        return Json(JItem);
                    }
                    else
                    {
                        // Reached when SaveChanges wrote nothing. It reuses the not-found text, so
                        // the caller cannot tell this case from a missing row.
                        var JItem = new
                        {
                            MCode_No = 0,
                            r = "에듀 정보를 찾을수 없습니다. 폼을 닫고 다시 시도하여 주십시오."
                        };
                        return Json(JItem);
                    }
                }
                else
                {
                    var JItem = new
                    {
                        MCode_No = 0,
                        r = "에듀 정보를 찾을수 없습니다. 폼을 닫고 다시 시도하여 주십시오."
                    };
                    return Json(JItem);
                }


            }
        }

        /// <summary>
        /// Looks up a course code and returns its MC_Amt, MC_Time and MC_Week as Edu_Amt, Edu_Time
        /// and Edu_Mon. An unknown code returns zero and empty strings with r "fail"; more than one
        /// row with the code makes SingleOrDefault throw.
        /// </summary>
        public JsonResult Edu_Amt(string eCode)
        {
            using (var db = new JumpDbContext())
            {
                var mEdu = db.MCodeItem.SingleOrDefault(s => s.MC_Code == eCode);

                if (mEdu != null)
                {
                    var JItem = new
                    {
                        Edu_Amt = mEdu.MC_Amt,
                        Edu_Time = mEdu.MC_Time,
                        Edu_Mon = mEdu.MC_Week,
                        r = "success"
                    };
                    return Json(JItem);
                }
                else
                {
                    var JItem = new
                    {
                        Edu_Amt = 0,
                        Edu_Time = "",
                        Edu_Mon = "",
                        r = "fail"
                    };
                    return Json(JItem);
                }


            }
        }

        /// <summary>
        /// Renders search results. Gubun arrives as one of three Korean display labels and is
        /// turned into the code passed to CustList: "회원명" (member name) gives "0", "전화번호" (phone
        /// number) gives "1" and "학교" (school) gives "2". Null is treated as the name label. Any
        /// other value reaches CustList exactly as sent.
        /// </summary>
        public IActionResult Find_Cust(string FindStr, string CustEdu, string Gubun)
        {
            if (Gubun == null)
            {
                Gubun = "회원명";
            }

            switch (Gubun)
            {
                case "회원명":
                    Gubun = "0";
                    break;
                case "전화번호":
                    Gubun = "1";
                    break;
                case "학교":
                    Gubun = "2";
                    break;
                default:
                    break;
            }

            var viewModel = new ViewModel()
            {
                MCodeItems = GetCodeItems(),
                TempCust = _custList.CustList(FindStr, CustEdu, Gubun),
            };
            // View(viewModel) stores the model in ViewData.Model, which is what Index relies on
            // when it calls this method.
            return View(viewModel);
        }

        /// <summary>
        /// Applies the same label mapping as Find_Cust, then adds the selected customer's
        /// registrations and the training grid to the model.
        /// </summary>
        public IActionResult Find_Cust1(string FindStr, string CustEdu, string Gubun, int CustID)
        {
            if (Gubun == null)
            {
                Gubun = "회원명";
            }

            switch (Gubun)
            {
                case "회원명":
                    Gubun = "0";
                    break;
                case "전화번호":
                    Gubun = "1";
                    break;
                case "학교":
                    Gubun = "2";
                    break;
                default:
                    break;
            }

            using (var db = new JumpDbContext())
            {
                var Reg = db.MCustReg.Select(m => m);

                // With CustID zero or less, the registration list is not filtered and holds every
                // customer's rows.
                if (CustID > 0)
                {
                    Reg = Reg.Where(s => s.MCR_Cust.Equals(CustID));
                }
                // MCR_StDate is text, so this is a string ordering. With the yyyy-MM prefix that
                // ViewExcel's substrings assume, text order matches date order, newest first here.
                Reg = Reg.OrderByDescending(s => s.MCR_StDate);

                // GetCodeItems and GetTemp_Qry open their own contexts while this one is still
                // open. Each materializes its own query, and the registration query runs in ToList
                // before this context is disposed.
                var viewModel = new ViewModel()
                {
                    MCodeItems = GetCodeItems(),
                    TempCust = _custList.CustList(FindStr, CustEdu, Gubun),
                    MCustRegs = Reg.ToList(),
                    TempQrys = GetTemp_Qry(CustID),
                };

                return View(viewModel);
            }
        }

        /// <summary>
        /// Builds the rows shown as the training grid. The list starts with one blank row (Int1 1,
        /// every string empty) per MCustCount row coded "EACC"; that query is not filtered by
        /// CustID, so it counts rows for all customers. Three rows of thirteen cells built from the
        /// customer's MCustTrain records follow.
        /// </summary>
        private List<TempModel> GetTemp_Qry(int CustID)
        {
            using (var db = new JumpDbContext())
            {
                var mList = db.MCustCount.Where(m => m.Mcc_Code.Equals("EACC")).Select(m => new TempModel
                {
                    Int1 = 1,
                    Str1 = "",
                    Str2 = "",
                    Str3 = "",
                    Str4 = "",
                    Str5 = "",
                    Str6 = "",
                    Str7 = "",
                    Str8 = "",
                    Str9 = "",
                    Str10 = "",
                    Str11 = "",
                    Str12 = "",
                    Str13 = "",

                }).ToList();

                // Records are grouped by MCT_Level in descending text order, so "9" sorts before
                // "13". Within a level, the oldest MCT_Date comes first, with MCT_No as the
                // tie-break. The position counter below relies only on equal levels being
                // adjacent, which this sort guarantees whatever order the level texts take.
                var Train = db.MCustTrain.Where(a => a.MCT_Cust.Equals(CustID)).OrderByDescending(a => a.MCT_Level).ThenBy(a => a.MCT_Date).ThenBy(a => a.MCT_No);

                // Thirty-nine cells: for each of the thirteen levels, the first three records in
                // date order go to three fixed cells. Cells 1–13 hold every level's first record,
                // and cells 14–39 hold the second and third records in a fixed, non-sequential
                // layout. For example, level "1" uses cells 13, 27 and 36, and level "10" uses 1,
                // 19 and 21.
                var xMon1 = "";
                var xMon2 = "";
                var xMon3 = "";
                var xMon4 = "";
                var xMon5 = "";
                var xMon6 = "";
                var xMon7 = "";
                var xMon8 = "";
                var xMon9 = "";
                var xMon10 = "";
                var xMon11 = "";
                var xMon12 = "";
                var xMon13 = "";
                var xMon14 = "";
                var xMon15 = "";
                var xMon16 = "";
                var xMon17 = "";
                var xMon18 = "";
                var xMon19 = "";
                var xMon20 = "";
                var xMon21 = "";
                var xMon22 = "";
                var xMon23 = "";
                var xMon24 = "";
                var xMon25 = "";
                var xMon26 = "";
                var xMon27 = "";
                var xMon28 = "";
                var xMon29 = "";
                var xMon30 = "";
                var xMon31 = "";
                var xMon32 = "";
                var xMon33 = "";
                var xMon34 = "";
                var xMon35 = "";
                var xMon36 = "";
                var xMon37 = "";
                var xMon38 = "";
                var xMon39 = "";
                if (Train != null)
                {
                    // xOrd is the position of the current record within its level, starting at 1,
                    // and only positions 1 to 3 are written. For level "3" with four records, the
                    // oldest three fill cells 11, 29 and 38 and the fourth is dropped. LevelNo
                    // remembers the previous record's level.
                    int xOrd = 1;
                    string LevelNo = "";
                    foreach (var xItem in Train)
                    {
                        // The empty-string test skips the reset for the very first record. A
                        // change of level restarts the position at 1 before the record is placed.
                        if (LevelNo != "" && LevelNo != xItem.MCT_Level)
                        {
                            xOrd = 1;
                        }
                        LevelNo = xItem.MCT_Level;
                        // Levels other than "1" to "13" match no case and write nothing, but they
                        // still advance xOrd.
                        switch (xItem.MCT_Level)
                        {
                            // Level "1" fills cells 13, 27 and 36 by position within the level.
                            case "1":
                                if (xOrd == 1)
                                {
                                    // MCT_Pass "1" ends the text with 합격 (pass); any other value,
                                    // null included, ends it with 불합격 (fail).
                                    if (xItem.MCT_Pass == "1")
                                    {
                                        // The cell text is MCT_Date, an HTML line break, then
                                        // MCT_Hap " / " MCT_Number, another break, and finally the
                                        // result word. Rendered as HTML, the three parts appear on
                                        // separate lines.
                                        xMon13 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />합격";
                                    }
                                    else
                                    {
                                        xMon13 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (xOrd == 2)
                                {
                                    if (xItem.MCT_Pass == "1")
                                    {
                                        xMon27 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />합격";
                                    }
                                    else
                                    {
                                        xMon27 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (xOrd == 3)
                                {
                                    if (xItem.MCT_Pass == "1")
                                    {
                                        xMon36 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />합격";
                                    }
                                    else
                                    {
                                        xMon36 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />불합격";
                                    }
                                }
                                break;
                            // Level "2" fills cells 12, 28 and 37.
                            case "2":
                                if (xOrd == 1)
                                {
                                    if (xItem.MCT_Pass == "1")
                                    {
                                        xMon12 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />합격";
                                    }
                                    else
                                    {
                                        xMon12 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (xOrd == 2)
                                {
                                    if (xItem.MCT_Pass == "1")
                                    {
                                        xMon28 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />합격";
                                    }
                                    else
                                    {
                                        xMon28 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (xOrd == 3)
                                {
                                    if (xItem.MCT_Pass == "1")
                                    {
                                        xMon37 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />합격";
                                    }
                                    else
                                    {
                                        xMon37 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />불합격";
                                    }
                                }
                                break;
                            // Level "3" fills cells 11, 29 and 38.
                            case "3":
                                if (xOrd == 1)
                                {
                                    if (xItem.MCT_Pass == "1")
                                    {
                                        xMon11 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />합격";
                                    }
                                    else
                                    {
                                        xMon11 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (xOrd == 2)
                                {
                                    if (xItem.MCT_Pass == "1")
                                    {
                                        xMon29 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />합격";
                                    }
                                    else
                                    {
                                        xMon29 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (xOrd == 3)
                                {
                                    if (xItem.MCT_Pass == "1")
                                    {
                                        xMon38 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />합격";
                                    }
                                    else
                                    {
                                        xMon38 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />불합격";
                                    }
                                }
                                break;
                            // Level "4" fills cells 10, 30 and 39.
                            case "4":
                                if (xOrd == 1)
                                {
                                    if (xItem.MCT_Pass == "1")
                                    {
                                        xMon10 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />합격";
                                    }
                                    else
                                    {
                                        xMon10 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (xOrd == 2)
                                {
                                    if (xItem.MCT_Pass == "1")
                                    {
                                        xMon30 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />합격";
                                    }
                                    else
                                    {
                                        xMon30 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (xOrd == 3)
                                {
                                    if (xItem.MCT_Pass == "1")
                                    {
                                        xMon39 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />합격";
                                    }
                                    else
                                    {
                                        xMon39 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />불합격";
                                    }
                                }
                                break;
                            // Level "5" fills cells 9, 31 and 35.
                            case "5":
                                if (xOrd == 1)
                                {
                                    if (xItem.MCT_Pass == "1")
                                    {
                                        xMon9 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />합격";
                                    }
                                    else
                                    {
                                        xMon9 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (xOrd == 2)
                                {
                                    if (xItem.MCT_Pass == "1")
                                    {
                                        xMon31 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />합격";
                                    }
                                    else
                                    {
                                        xMon31 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (xOrd == 3)
                                {
                                    if (xItem.MCT_Pass == "1")
                                    {
                                        xMon35 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />합격";
                                    }
                                    else
                                    {
                                        xMon35 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />불합격";
                                    }
                                }
                                break;
                            // Level "6" fills cells 7, 32 and 34.
                            case "6":
                                if (xOrd == 1)
                                {
                                    if (xItem.MCT_Pass == "1")
                                    {
                                        xMon7 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />합격";
                                    }
                                    else
                                    {
                                        xMon7 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (xOrd == 2)
                                {
                                    if (xItem.MCT_Pass == "1")
                                    {
                                        xMon32 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />합격";
                                    }
                                    else
                                    {
                                        xMon32 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (xOrd == 3)
                                {
                                    if (xItem.MCT_Pass == "1")
                                    {
                                        xMon34 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />합격";
                                    }
                                    else
                                    {
                                        xMon34 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />불합격";
                                    }
                                }
                                break;
                            // Level "7" fills cells 5, 33 and 24.
                            case "7":
                                if (xOrd == 1)
                                {
                                    if (xItem.MCT_Pass == "1")
                                    {
                                        xMon5 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />합격";
                                    }
                                    else
                                    {
                                        xMon5 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (xOrd == 2)
                                {
                                    if (xItem.MCT_Pass == "1")
                                    {
                                        xMon33 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />합격";
                                    }
                                    else
                                    {
                                        xMon33 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (xOrd == 3)
                                {
                                    if (xItem.MCT_Pass == "1")
                                    {
                                        xMon24 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />합격";
                                    }
                                    else
                                    {
                                        xMon24 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />불합격";
                                    }
                                }
                                break;
                            // Level "8" fills cells 4, 25 and 23.
                            case "8":
                                if (xOrd == 1)
                                {
                                    if (xItem.MCT_Pass == "1")
                                    {
                                        xMon4 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />합격";
                                    }
                                    else
                                    {
                                        xMon4 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (xOrd == 2)
                                {
                                    if (xItem.MCT_Pass == "1")
                                    {
                                        xMon25 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />합격";
                                    }
                                    else
                                    {
                                        xMon25 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (xOrd == 3)
                                {
                                    if (xItem.MCT_Pass == "1")
                                    {
                                        xMon23 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />합격";
                                    }
                                    else
                                    {
                                        xMon23 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />불합격";
                                    }
                                }
                                break;
                            // Level "9" fills cells 3, 26 and 22.
                            case "9":
                                if (xOrd == 1)
                                {
                                    if (xItem.MCT_Pass == "1")
                                    {
                                        xMon3 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />합격";
                                    }
                                    else
                                    {
                                        xMon3 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (xOrd == 2)
                                {
                                    if (xItem.MCT_Pass == "1")
                                    {
                                        xMon26 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />합격";
                                    }
                                    else
                                    {
                                        xMon26 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (xOrd == 3)
                                {
                                    if (xItem.MCT_Pass == "1")
                                    {
                                        xMon22 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />합격";
                                    }
                                    else
                                    {
                                        xMon22 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />불합격";
                                    }
                                }
                                break;
                            // Level "10" fills cells 1, 19 and 21.
                            case "10":
                                if (xOrd == 1)
                                {
                                    if (xItem.MCT_Pass == "1")
                                    {
                                        xMon1 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />합격";
                                    }
                                    else
                                    {
                                        xMon1 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (xOrd == 2)
                                {
                                    if (xItem.MCT_Pass == "1")
                                    {
                                        xMon19 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />합격";
                                    }
                                    else
                                    {
                                        xMon19 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (xOrd == 3)
                                {
                                    if (xItem.MCT_Pass == "1")
                                    {
                                        xMon21 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />합격";
                                    }
                                    else
                                    {
                                        xMon21 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />불합격";
                                    }
                                }
                                break;
                            // Level "11" fills cells 8, 20 and 14.
                            case "11":
                                if (xOrd == 1)
                                {
                                    if (xItem.MCT_Pass == "1")
                                    {
                                        xMon8 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />합격";
                                    }
                                    else
                                    {
                                        xMon8 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (xOrd == 2)
                                {
                                    if (xItem.MCT_Pass == "1")
                                    {
                                        xMon20 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />합격";
                                    }
                                    else
                                    {
                                        xMon20 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (xOrd == 3)
                                {
                                    if (xItem.MCT_Pass == "1")
                                    {
                                        xMon14 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />합격";
                                    }
                                    else
                                    {
                                        xMon14 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />불합격";
                                    }
                                }
                                break;
                            // Level "12" fills cells 6, 18 and 15.
                            case "12":
                                if (xOrd == 1)
                                {
                                    if (xItem.MCT_Pass == "1")
                                    {
                                        xMon6 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />합격";
                                    }
                                    else
                                    {
                                        xMon6 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (xOrd == 2)
                                {
                                    if (xItem.MCT_Pass == "1")
                                    {
                                        xMon18 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />합격";
                                    }
                                    else
                                    {
                                        xMon18 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (xOrd == 3)
                                {
                                    if (xItem.MCT_Pass == "1")
                                    {
                                        xMon15 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />합격";
                                    }
                                    else
                                    {
                                        xMon15 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />불합격";
                                    }
                                }
                                break;
                            // Level "13" fills cells 2, 17 and 16.
                            case "13":
                                if (xOrd == 1)
                                {
                                    if (xItem.MCT_Pass == "1")
                                    {
                                        xMon2 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />합격";
                                    }
                                    else
                                    {
                                        xMon2 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (xOrd == 2)
                                {
                                    if (xItem.MCT_Pass == "1")
                                    {
                                        xMon17 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />합격";
                                    }
                                    else
                                    {
                                        xMon17 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />불합격";
                                    }
                                }
                                else if (xOrd == 3)
                                {
                                    if (xItem.MCT_Pass == "1")
                                    {
                                        xMon16 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />합격";
                                    }
                                    else
                                    {
                                        xMon16 = xItem.MCT_Date + "<br />" + xItem.MCT_Hap + " / " + xItem.MCT_Number + "<br />불합격";
                                    }
                                }
                                break;
                        }
                        // Incremented for every record, so the fourth and later records of a level
                        // fall through all three branches.
                        xOrd = xOrd + 1;
                    }
                }

                // First grid row: cells 1–13, the first record of each level. Across Str1 to
                // Str13, the levels run 10, 13, 9, 8, 7, 12, 6, 11, 5, 4, 3, 2, 1.
                var mtemp = new TempModel
                {
                    Str1 = xMon1,
                    Str2 = xMon2,
                    Str3 = xMon3,
                    Str4 = xMon4,
                    Str5 = xMon5,
                    Str6 = xMon6,
                    Str7 = xMon7,
                    Str8 = xMon8,
                    Str9 = xMon9,
                    Str10 = xMon10,
                    Str11 = xMon11,
                    Str12 = xMon12,
                    Str13 = xMon13,
                };
                mList.Add(mtemp);
                // Second grid row: cells 14–26, mixing second and third records. For example, Str1
                // is level 11's third record and Str6 is level 10's second.
                mtemp = new TempModel
                {
                    Str1 = xMon14,
                    Str2 = xMon15,
                    Str3 = xMon16,
                    Str4 = xMon17,
                    Str5 = xMon18,
                    Str6 = xMon19,
                    Str7 = xMon20,
                    Str8 = xMon21,
                    Str9 = xMon22,
                    Str10 = xMon23,
                    Str11 = xMon24,
                    Str12 = xMon25,
                    Str13 = xMon26,
                };
                mList.Add(mtemp);
                // Third grid row: cells 27–39. Str1 is level 1's second record and Str13 is level
                // 4's third.
                mtemp = new TempModel
                {
                    Str1 = xMon27,
                    Str2 = xMon28,
                    Str3 = xMon29,
                    Str4 = xMon30,
                    Str5 = xMon31,
                    Str6 = xMon32,
                    Str7 = xMon33,
                    Str8 = xMon34,
                    Str9 = xMon35,
                    Str10 = xMon36,
                    Str11 = xMon37,
                    Str12 = xMon38,
                    Str13 = xMon39,
                };
                mList.Add(mtemp);
                // The blank "EACC" rows come first, so the training grid is always the last three
                // entries of the returned list.
                return mList.ToList();
            }
        }

        /// <summary>
        /// Copies one customer's stored fields into ViewBag for the detail form. It returns false
        /// only when a positive CustID matches no row, leaving ViewBag untouched. Zero or less
        /// returns true without a lookup.
        /// </summary>
        private bool CustView(int CustID)
        {
            if (CustID > 0)
            {
                using (var db = new JumpDbContext())
                {
                    var mCust = db.MCustomer.SingleOrDefault(s => s.MCust_ID == CustID);

                    if (mCust != null)
                    {
                        ViewBag.CustID = mCust.MCust_ID;
                        ViewBag.CustName = mCust.MCust_Name;
                        ViewBag.CustBir = mCust.MCust_Bir;
                        ViewBag.CustSchool = mCust.MCust_School;
                        ViewBag.CustYear = mCust.MCust_Year;
                        ViewBag.CustHTel = mCust.MCust_HTel;
                        ViewBag.CustPTel = mCust.MCust_PTel;
                        ViewBag.CustTelMemo1 = mCust.MCust_TelMemo1;
                        ViewBag.CustTelMemo2 = mCust.MCust_TelMemo2;
                        ViewBag.CustZip = mCust.MCust_Zip;
                        ViewBag.CustAddr1 = mCust.MCust_Addr1;
                        ViewBag.CustAddr2 = mCust.MCust_Addr2;
                        ViewBag.CustMemo1 = mCust.MCust_Memo1;
                        ViewBag.CustMemo2 = mCust.MCust_Memo2;
                        // Shows the MCust_Misu total as stored, as maintained by Save_Reg,
                        // Modify_Reg and Del_Reg.
                        ViewBag.CustMisu = mCust.MCust_Misu;
                        ViewBag.CustSex = mCust.MCust_Sex;
                        ViewBag.CustGubun = mCust.MCust_Gubun;

                        return true;
                    }

                    return false;
                }

            }

            return true;
        }

        /// <summary>
        /// Adds a registration for customer sCust. sDate fills both MCR_Date and MCR_AmtDate, and
        /// the schedule fields come from StDate, FiDate, sTime and sWeek. A positive sMisu is first
        /// added to the customer's MCust_Misu total; zero or negative leaves the total alone but is
        /// still stored on the registration.
        /// </summary>
        public JsonResult Save_Reg(int sCust, string sCode, string sDate, string StDate, string FiDate, string sTime, string sWeek, Double sAmt, Double sMisu)
        {

            using (var db = new JumpDbContext())
            {
                if (sMisu > 0)
                {
                    var mCust = db.MCustomer.SingleOrDefault(m => m.MCust_ID == sCust);

                    if (mCust != null)
                    {
                        // The total is saved with its own SaveChanges before the registration is
                        // added, so it is already committed when the insert runs. For example, a
                        // total of 30000 with sMisu 10000 becomes 40000. If sCust matches no
                        // customer, only the registration is saved.
                        mCust.MCust_Misu = mCust.MCust_Misu + sMisu;
                        db.Update(mCust);
                        db.SaveChanges();
                    }

                }

                MCustReg model = new MCustReg
                {
                    MCR_Amt = sAmt,
                    MCR_AmtDate = sDate,
                    MCR_Code = sCode,
                    MCR_Cust = sCust,
                    MCR_Date = sDate,
                    MCR_FiDate = FiDate,
                    MCR_Memo = "",
                    MCR_Misu = sMisu,
                    MCR_StDate = StDate,
                    MCR_Time = sTime,
                    MCR_Week = sWeek,
                };
                db.Add(model);


                // Only the registration insert decides the reply, which is "success" or "fail".
                if (db.SaveChanges() > 0)
                {
                    var JItem = new
                    {
                        r = "success"
                    };
                    return Json(JItem);
                }
                else
                {
                    var JItem = new
                    {
                        r = "fail"
                    };
                    return Json(JItem);
                }
            }

        }

        /// <summary>
        /// Edits a registration's amount, payment date, code, memo and MCR_Misu. Its schedule
        /// fields (MCR_StDate, MCR_FiDate, MCR_Time, MCR_Week) and MCR_Date keep their values. When
        /// MCR_Misu changes, the owning customer's total is first shifted by the difference.
        /// </summary>
        public JsonResult Modify_Reg(int sNo, string sCode, string sDate, Double sAmt, Double sMisu, string sMemo)
        {

            using (var db = new JumpDbContext())
            {
                var reg = db.MCustReg.SingleOrDefault(m => m.MCR_No == sNo);
                // oMisu holds the amount before the edit, and scust is the owner read from the
                // stored row, so no parameter can move a registration to another customer.
                Double oMisu = 0;
                int scust = 0;
                if (reg != null)
                {
                    scust = reg.MCR_Cust;

                    oMisu = reg.MCR_Misu;
                    if (oMisu != sMisu)
                    {

                        var mCust = db.MCustomer.SingleOrDefault(s => s.MCust_ID == scust);

                        if (mCust != null)
                        {
                            // Subtracts old minus new. With a total of 40000, an old amount of
                            // 10000 and a new one of 4000, the total drops by 6000 to 34000;
                            // raising it back from 4000 to 10000 adds 6000. The exact != test on
                            // doubles means any difference triggers the adjustment.
                            mCust.MCust_Misu = mCust.MCust_Misu - (oMisu - sMisu);
                            db.Update(mCust);
                            // Saved on its own before the registration itself is updated.
                            db.SaveChanges();
                        }

                    }
                    reg.MCR_Amt = sAmt;
                    reg.MCR_AmtDate = sDate;
                    reg.MCR_Code = sCode;
                    reg.MCR_Memo = sMemo;
                    reg.MCR_Misu = sMisu;

                    // Update marks the whole row modified, so an edit with unchanged values still
                    // returns "success".
                    db.Update(reg);
                    if (db.SaveChanges() > 0)
                    {
                        var JItem = new
                        {
                            r = "success"
                        };
                        return Json(JItem);
                    }
                    else
                    {
                        var JItem = new
                        {
                            r = "fail"
                        };
                        return Json(JItem);
                    }
                }
                else
                {
                    var JItem = new
                    {
                        r = "fail"
                    };
                    return Json(JItem);
                }
            }

        }

        /// <summary>
        /// Deletes one registration after removing its MCR_Misu from the owning customer's total,
        /// which reverses what Save_Reg and Modify_Reg applied. For example, a total of 34000 with
        /// a registration of 4000 becomes 30000. A registration with MCR_Misu 0 skips the customer
        /// lookup.
        /// </summary>
        public JsonResult Del_Reg(int eNo)
        {
            using (var db = new JumpDbContext())
            {
                var reg = db.MCustReg.SingleOrDefault(s => s.MCR_No == eNo);

                if (reg != null)
                {
                    if (reg.MCR_Misu != 0)
                    {
                        var mCust = db.MCustomer.SingleOrDefault(c => c.MCust_ID == reg.MCR_Cust);

                        if (mCust != null)
                        {
                            mCust.MCust_Misu = mCust.MCust_Misu - reg.MCR_Misu;
                            db.Update(mCust);
                            db.SaveChanges();
                        }
                    }

                    db.Remove(reg);
                    // A zero count reuses the not-found message rather than "fail".
                    if (db.SaveChanges() > 0)
                    {
                        var JItem = new
                        {
                            r = "success"
                        };
                        return Json(JItem);
                    }
                    else
                    {
                        var JItem = new
                        {
                            r = "등록 정보를 찾을수 없습니다. 폼을 닫고 다시 시도하여 주십시오."
                        };
                        return Json(JItem);
                    }
                }
                else
                {
                    var JItem = new
                    {
                        r = "등록 정보를 찾을수 없습니다. 폼을 닫고 다시 시도하여 주십시오."
                    };
                    return Json(JItem);
                }

            }
        }
        /// <summary>
        /// Removes a customer and every row keyed to it: registrations, training records,
        /// MCustCount rows, and finally the MCustomer row. Each step uses its own context and
        /// SaveChanges, so the steps commit one after another, and earlier deletions stay if a
        /// later step throws. The reply is always "success", including when CustID matched nothing.
        /// </summary>
        public JsonResult Del_Cust(int CustID)
        {
            using (var db = new JumpDbContext())
            {
                // Count runs one query. RemoveRange then enumerates the query again to load the
                // matching rows and mark them deleted.
                var Reg = db.MCustReg.Where(s => s.MCR_Cust.Equals(CustID));
                if (Reg.Count() > 0)
                {
                    db.MCustReg.RemoveRange(Reg);
                    db.SaveChanges();
                }

                // Each nested context tracks only the entities of its own step.
                using (var db1 = new JumpDbContext())
                {
                    var Train = db1.MCustTrain.Where(s1 => s1.MCT_Cust.Equals(CustID));

                    if (Train.Count() > 0)
                    {
                        db1.MCustTrain.RemoveRange(Train);
                        db1.SaveChanges();
                    }
                    using (var db2 = new JumpDbContext())
                    {
                        var Count = db2.MCustCount.Where(s => s.Mcc_Cust.Equals(CustID));
                        if (Count.Count() > 0)
                        {
                            db2.MCustCount.RemoveRange(Count);
                            db2.SaveChanges();
                        }

                        using (var db3 = new JumpDbContext())
                        {
                            // The customer row goes last, after all the rows that refer to its ID.
                            var mCust = db3.MCustomer.Where(s => s.MCust_ID.Equals(CustID));
                            if (mCust.Count() > 0)
                            {
                                db3.MCustomer.RemoveRange(mCust);
                                db3.SaveChanges();
                            }


                            // Reported as success regardless of how many rows each step removed.
                            var JItem = new
                            {
                                r = "success"
                            };
                            return Json(JItem);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Builds a one-customer register workbook. It opens the template MCust.xlsx from
        /// ./wwwroot/css relative to the process working directory, fills header row 3, the
        /// registration grid in rows 6–10 and the training rows 14–15, and then saves the result to
        /// the session's _viewPath. The template is only read, because SaveAs writes to that other
        /// path.
        /// </summary>
        public ActionResult ViewExcel(int CustNo, string CustName, string CustSex, string CustSchool, string CustYear, string CustHTel, string CustAddr)
        {
            /// 현재 열람 파일을 생성하여 Excel로 저장 */
            var path = new FileInfo("./wwwroot/css/" + "MCust.xlsx");
            using (var package = new ExcelPackage(path))
            {
                // The template must contain a worksheet named "Sheet1".
                var worksheet = package.Workbook.Worksheets["Sheet1"];
                // The header cells are blanked before they are filled, so A1, B3, D3, E3, G3, H3
                // and J3 hold only this request's values.
                worksheet.Cells["A1"].Value = "";
                worksheet.Cells["B3"].Value = "";
                worksheet.Cells["D3"].Value = "";
                worksheet.Cells["E3"].Value = "";
                worksheet.Cells["G3"].Value = "";
                worksheet.Cells["H3"].Value = "";
                worksheet.Cells["J3"].Value = "";

                // A1 is the title: the customer name followed by a Korean suffix meaning
                // individual management register.
                worksheet.Cells["A1"].Value = CustName + " 개별관리대장";
                worksheet.Cells["B3"].Value = CustName;
                // CustSex "0" writes 남 (male); anything else, null included, writes 여 (female).
                if (CustSex == "0")
                {
                    worksheet.Cells["D3"].Value = "남";
                }
                else
                {
                    worksheet.Cells["D3"].Value = "여";
                }
                worksheet.Cells["E3"].Value = CustSchool;
                worksheet.Cells["G3"].Value = CustYear;
                worksheet.Cells["H3"].Value = CustHTel;
                worksheet.Cells["J3"].Value = CustAddr;

                // oDate is the year five years back with the current month, formatted as yyyy-MM;
                // run in month 03 of year Y, it is "(Y−5)-03". AddYears turns 29 February into 28
                // February, which does not change the month text.
                var dt = System.DateTime.Now;
                dt = dt.AddYears(-5);
                string oDate = dt.ToString("yyyy-MM");

                using (var db = new JumpDbContext())
                {
                    // hlist serves only to find the earliest registration date written to A3.
                    var hlist = db.MCustReg.Select(m => m);

                    hlist = hlist.OrderBy(m => m.MCR_Date);

                    // Keeps registrations whose start month, the first seven characters of
                    // MCR_StDate, is at or after oDate. Comparing fixed-width yyyy-MM text gives
                    // the same order as comparing dates.
                    hlist = hlist.Where(m => m.MCR_StDate.Substring(0, 7).CompareTo(oDate) >= 0);
                    if (CustNo > 0)
                    {
                        // A CustNo of zero or less leaves every customer's registrations in both
                        // lists.
                        hlist = hlist.Where(m => m.MCR_Cust.Equals(CustNo));
                    }

                    string hDate = "";

                    if (hlist != null)
                    {
                        foreach (var xItem in hlist)
                        {
                            // Takes only the first row in MCR_Date order, the earliest in the
                            // window. hDate stays "" when no row matches.
                            hDate = xItem.MCR_Date;
                            break;
                        }
                    }

                    worksheet.Cells["A3"].Value = hDate;

                    var list = db.MCustReg.Select(m => m);

                    list = list.OrderBy(m => m.MCR_StDate);

                    // The grid list keeps start years strictly after oDate's year. With an oDate
                    // year of Y−5, that covers Y−4 through Y, five years for the five grid rows,
                    // plus any later years. The list is ordered by MCR_StDate, so years arrive
                    // oldest first.
                    list = list.Where(m => m.MCR_StDate.Substring(0, 4).CompareTo(oDate.Substring(0, 4)) > 0);

                    if (CustNo > 0)
                    {
                        list = list.Where(m => m.MCR_Cust.Equals(CustNo));
                    }

                    // The grid cells A6:M10 and the training cells B14:N15 are blanked first, so
                    // any cell that no record fills ends up empty.
                    worksheet.Cells["A6"].Value = "";
                    worksheet.Cells["B6"].Value = "";
                    worksheet.Cells["C6"].Value = "";
                    worksheet.Cells["D6"].Value = "";
                    worksheet.Cells["E6"].Value = "";
                    worksheet.Cells["F6"].Value = "";
                    worksheet.Cells["G6"].Value = "";
                    worksheet.Cells["H6"].Value = "";
                    worksheet.Cells["I6"].Value = "";
                    worksheet.Cells["J6"].Value = "";
                    worksheet.Cells["K6"].Value = "";
                    worksheet.Cells["L6"].Value = "";
                    worksheet.Cells["M6"].Value = "";

                    worksheet.Cells["A7"].Value = "";
                    worksheet.Cells["B7"].Value = "";
                    worksheet.Cells["C7"].Value = "";
                    worksheet.Cells["D7"].Value = "";
                    worksheet.Cells["E7"].Value = "";
                    worksheet.Cells["F7"].Value = "";
                    worksheet.Cells["G7"].Value = "";
                    worksheet.Cells["H7"].Value = "";
                    worksheet.Cells["I7"].Value = "";
                    worksheet.Cells["J7"].Value = "";
                    worksheet.Cells["K7"].Value = "";
                    worksheet.Cells["L7"].Value = "";
                    worksheet.Cells["M7"].Value = "";

                    worksheet.Cells["A8"].Value = "";
                    worksheet.Cells["B8"].Value = "";
                    worksheet.Cells["C8"].Value = "";
                    worksheet.Cells["D8"].Value = "";
                    worksheet.Cells["E8"].Value = "";
                    worksheet.Cells["F8"].Value = "";
                    worksheet.Cells["G8"].Value = "";
                    worksheet.Cells["H8"].Value = "";
                    worksheet.Cells["I8"].Value = "";
                    worksheet.Cells["J8"].Value = "";
                    worksheet.Cells["K8"].Value = "";
                    worksheet.Cells["L8"].Value = "";
                    worksheet.Cells["M8"].Value = "";

                    worksheet.Cells["A9"].Value = "";
                    worksheet.Cells["B9"].Value = "";
                    worksheet.Cells["C9"].Value = "";
                    worksheet.Cells["D9"].Value = "";
                    worksheet.Cells["E9"].Value = "";
                    worksheet.Cells["F9"].Value = "";
                    worksheet.Cells["G9"].Value = "";
                    worksheet.Cells["H9"].Value = "";
                    worksheet.Cells["I9"].Value = "";
                    worksheet.Cells["J9"].Value = "";
                    worksheet.Cells["K9"].Value = "";
                    worksheet.Cells["L9"].Value = "";
                    worksheet.Cells["M9"].Value = "";

                    worksheet.Cells["A10"].Value = "";
                    worksheet.Cells["B10"].Value = "";
                    worksheet.Cells["C10"].Value = "";
                    worksheet.Cells["D10"].Value = "";
                    worksheet.Cells["E10"].Value = "";
                    worksheet.Cells["F10"].Value = "";
                    worksheet.Cells["G10"].Value = "";
                    worksheet.Cells["H10"].Value = "";
                    worksheet.Cells["I10"].Value = "";
                    worksheet.Cells["J10"].Value = "";
                    worksheet.Cells["K10"].Value = "";
                    worksheet.Cells["L10"].Value = "";
                    worksheet.Cells["M10"].Value = "";

                    worksheet.Cells["B14"].Value = "";
                    worksheet.Cells["C14"].Value = "";
                    worksheet.Cells["D14"].Value = "";
                    worksheet.Cells["E14"].Value = "";
                    worksheet.Cells["F14"].Value = "";
                    worksheet.Cells["G14"].Value = "";
                    worksheet.Cells["H14"].Value = "";
                    worksheet.Cells["I14"].Value = "";
                    worksheet.Cells["J14"].Value = "";
                    worksheet.Cells["K14"].Value = "";
                    worksheet.Cells["L14"].Value = "";
                    worksheet.Cells["M14"].Value = "";
                    worksheet.Cells["N14"].Value = "";

                    worksheet.Cells["B15"].Value = "";
                    worksheet.Cells["C15"].Value = "";
                    worksheet.Cells["D15"].Value = "";
                    worksheet.Cells["E15"].Value = "";
                    worksheet.Cells["F15"].Value = "";
                    worksheet.Cells["G15"].Value = "";
                    worksheet.Cells["H15"].Value = "";
                    worksheet.Cells["I15"].Value = "";
                    worksheet.Cells["J15"].Value = "";
                    worksheet.Cells["K15"].Value = "";
                    worksheet.Cells["L15"].Value = "";
                    worksheet.Cells["M15"].Value = "";
                    worksheet.Cells["N15"].Value = "";

                    if (list != null)
                    {
                        // xCou counts the distinct start years seen so far and selects the sheet
                        // row as xCou + 5, rows 6 to 10. isNew is set only for the first
                        // registration of the first year, which gets an extra 신규 (new) line.
                        int xCou = 0;
                        string xYear = "";
                        bool isNew = false;
                        foreach (var xItem in list)
                        {
                            // A new year advances xCou and writes the year into column A of the
                            // next row: the first year goes to A6 and the fifth to A10. A sixth
                            // distinct year stops the whole loop.
                            if (xYear != xItem.MCR_StDate.Substring(0, 4))
                            {
                                if (xCou == 0)
                                {
                                    worksheet.Cells["A6"].Value = xItem.MCR_StDate.Substring(0, 4);
                                    isNew = true;
                                    xCou = xCou + 1;
                                }
                                else if (xCou == 1)
                                {
                                    worksheet.Cells["A7"].Value = xItem.MCR_StDate.Substring(0, 4);
                                    xCou = xCou + 1;
                                }
                                else if (xCou == 2)
                                {
                                    worksheet.Cells["A8"].Value = xItem.MCR_StDate.Substring(0, 4);
                                    xCou = xCou + 1;
                                }
                                else if (xCou == 3)
                                {
                                    worksheet.Cells["A9"].Value = xItem.MCR_StDate.Substring(0, 4);
                                    xCou = xCou + 1;
                                }
                                else if (xCou == 4)
                                {
                                    worksheet.Cells["A10"].Value = xItem.MCR_StDate.Substring(0, 4);
                                    xCou = xCou + 1;
                                }
                                else
                                {
                                    // This break leaves the foreach, not only the if chain, so no
                                    // later records are read.
                                    break;
                                }

                            }


                            xYear = xItem.MCR_StDate.Substring(0, 4);
                            // Row 6 is handled with fixed cell names; the else branch builds the
                            // same column letters for rows 7–10.
                            if (xCou == 1)
                            {
                                // Characters 5–6 of MCR_StDate are the month, and "01" to "12"
                                // pick columns B to M; any other text writes nothing. Several
                                // records in the same month and year share one cell, and because
                                // the list is ordered by start date, the latest one is what
                                // remains.
                                switch (xItem.MCR_StDate.Substring(5, 2))
                                {
                                    case "01":
                                        if (isNew == true)
                                        {
                                            worksheet.Cells["B6"].Style.WrapText = true;
                                            // WrapText makes the "\n" separators show as separate
                                            // lines. The text is the course name from
                                            // Find_MCRName, then MCR_AmtDate.Substring(2, 8),
                                            // which turns "YYYY-MM-DD" into "YY-MM-DD" and throws
                                            // if MCR_AmtDate has fewer than ten characters.
                                            worksheet.Cells["B6"].Value = Find_MCRName(xItem.MCR_Code) + "\n" + xItem.MCR_AmtDate.Substring(2, 8) + "\n신규";
                                        }
                                        else
                                        {
                                            worksheet.Cells["B6"].Style.WrapText = true;
                                            // Same cell content without the 신규 line.
                                            worksheet.Cells["B6"].Value = Find_MCRName(xItem.MCR_Code) + "\n" + xItem.MCR_AmtDate.Substring(2, 8);
                                        }
                                        break;
                                    case "02":
                                        if (isNew == true)
                                        {
                                            worksheet.Cells["C6"].Style.WrapText = true;
                                            worksheet.Cells["C6"].Value = Find_MCRName(xItem.MCR_Code) + "\n" + xItem.MCR_AmtDate.Substring(2, 8) + "\n신규";
                                        }
                                        else
                                        {
                                            worksheet.Cells["C6"].Style.WrapText = true;
                                            worksheet.Cells["C6"].Value = Find_MCRName(xItem.MCR_Code) + "\n" + xItem.MCR_AmtDate.Substring(2, 8);
                                        }
                                        break;
                                    case "03":
                                        if (isNew == true)
                                        {
                                            worksheet.Cells["D6"].Style.WrapText = true;
                                            worksheet.Cells["D6"].Value = Find_MCRName(xItem.MCR_Code) + "\n" + xItem.MCR_AmtDate.Substring(2, 8) + "\n신규";
                                        }
                                        else
                                        {
                                            worksheet.Cells["D6"].Style.WrapText = true;
                                            worksheet.Cells["D6"].Value = Find_MCRName(xItem.MCR_Code) + "\n" + xItem.MCR_AmtDate.Substring(2, 8);
                                        }
                                        break;
                                    case "04":
                                        if (isNew == true)
                                        {
                                            worksheet.Cells["E6"].Style.WrapText = true;
                                            worksheet.Cells["E6"].Value = Find_MCRName(xItem.MCR_Code) + "\n" + xItem.MCR_AmtDate.Substring(2, 8) + "\n신규";
                                        }
                                        else
                                        {
                                            worksheet.Cells["E6"].Style.WrapText = true;
                                            worksheet.Cells["E6"].Value = Find_MCRName(xItem.MCR_Code) + "\n" + xItem.MCR_AmtDate.Substring(2, 8);
                                        }
                                        break;

                                    case "05":
                                        if (isNew == true)
                                        {
                                            worksheet.Cells["F6"].Style.WrapText = true;
                                            worksheet.Cells["F6"].Value = Find_MCRName(xItem.MCR_Code) + "\n" + xItem.MCR_AmtDate.Substring(2, 8) + "\n신규";
                                        }
                                        else
                                        {
                                            worksheet.Cells["F6"].Style.WrapText = true;
                                            worksheet.Cells["F6"].Value = Find_MCRName(xItem.MCR_Code) + "\n" + xItem.MCR_AmtDate.Substring(2, 8);
                                        }
                                        break;

                                    case "06":
                                        if (isNew == true)
                                        {
                                            worksheet.Cells["G6"].Style.WrapText = true;
                                            worksheet.Cells["G6"].Value = Find_MCRName(xItem.MCR_Code) + "\n" + xItem.MCR_AmtDate.Substring(2, 8) + "\n신규";
                                        }
                                        else
                                        {
                                            worksheet.Cells["G6"].Style.WrapText = true;
                                            worksheet.Cells["G6"].Value = Find_MCRName(xItem.MCR_Code) + "\n" + xItem.MCR_AmtDate.Substring(2, 8);
                                        }
                                        break;

                                    case "07":
                                        if (isNew == true)
                                        {
                                            worksheet.Cells["H6"].Style.WrapText = true;
                                            worksheet.Cells["H6"].Value = Find_MCRName(xItem.MCR_Code) + "\n" + xItem.MCR_AmtDate.Substring(2, 8) + "\n신규";
                                        }
                                        else
                                        {
                                            worksheet.Cells["H6"].Style.WrapText = true;
                                            worksheet.Cells["H6"].Value = Find_MCRName(xItem.MCR_Code) + "\n" + xItem.MCR_AmtDate.Substring(2, 8);
                                        }
                                        break;

                                    case "08":
                                        if (isNew == true)
                                        {
                                            worksheet.Cells["I6"].Style.WrapText = true;
                                            worksheet.Cells["I6"].Value = Find_MCRName(xItem.MCR_Code) + "\n" + xItem.MCR_AmtDate.Substring(2, 8) + "\n신규";
                                        }
                                        else
                                        {
                                            worksheet.Cells["I6"].Style.WrapText = true;
                                            worksheet.Cells["I6"].Value = Find_MCRName(xItem.MCR_Code) + "\n" + xItem.MCR_AmtDate.Substring(2, 8);
                                        }
                                        break;

                                    case "09":
                                        if (isNew == true)
                                        {
                                            worksheet.Cells["J6"].Style.WrapText = true;
                                            worksheet.Cells["J6"].Value = Find_MCRName(xItem.MCR_Code) + "\n" + xItem.MCR_AmtDate.Substring(2, 8) + "\n신규";
                                        }
                                        else
                                        {
                                            worksheet.Cells["J6"].Style.WrapText = true;
                                            worksheet.Cells["J6"].Value = Find_MCRName(xItem.MCR_Code) + "\n" + xItem.MCR_AmtDate.Substring(2, 8);
                                        }
                                        break;

                                    case "10":
                                        if (isNew == true)
                                        {
                                            worksheet.Cells["K6"].Style.WrapText = true;
                                            worksheet.Cells["K6"].Value = Find_MCRName(xItem.MCR_Code) + "\n" + xItem.MCR_AmtDate.Substring(2, 8) + "\n신규";
                                        }
                                        else
                                        {
                                            worksheet.Cells["K6"].Style.WrapText = true;
                                            worksheet.Cells["K6"].Value = Find_MCRName(xItem.MCR_Code) + "\n" + xItem.MCR_AmtDate.Substring(2, 8);
                                        }
                                        break;

                                    case "11":
                                        if (isNew == true)
                                        {
                                            worksheet.Cells["L6"].Style.WrapText = true;
                                            worksheet.Cells["L6"].Value = Find_MCRName(xItem.MCR_Code) + "\n" + xItem.MCR_AmtDate.Substring(2, 8) + "\n신규";
                                        }
                                        else
                                        {
                                            worksheet.Cells["L6"].Style.WrapText = true;
                                            worksheet.Cells["L6"].Value = Find_MCRName(xItem.MCR_Code) + "\n" + xItem.MCR_AmtDate.Substring(2, 8);
                                        }
                                        break;

                                    case "12":
                                        if (isNew == true)
                                        {
                                            worksheet.Cells["M6"].Style.WrapText = true;
                                            worksheet.Cells["M6"].Value = Find_MCRName(xItem.MCR_Code) + "\n" + xItem.MCR_AmtDate.Substring(2, 8) + "\n신규";
                                        }
                                        else
                                        {
                                            worksheet.Cells["M6"].Style.WrapText = true;
                                            worksheet.Cells["M6"].Value = Find_MCRName(xItem.MCR_Code) + "\n" + xItem.MCR_AmtDate.Substring(2, 8);
                                        }
                                        break;
                                }
                            }
                            else
                            {
                                // Rows 7–10: "B" + (xCou + 5) addresses the current year's row, so
                                // a January record of the third year goes to B8.
                                switch (xItem.MCR_StDate.Substring(5, 2))
                                {
                                    case "01":
                                        if (isNew == true)
                                        {
                                            worksheet.Cells["B" + (xCou + 5)].Style.WrapText = true;
                                            worksheet.Cells["B" + (xCou + 5)].Value = Find_MCRName(xItem.MCR_Code) + "\n" + xItem.MCR_AmtDate.Substring(2, 8) + "\n신규";
                                        }
                                        else
                                        {
                                            // Each Find_MCRName call opens its own context and
                                            // runs one query, so filling the grid costs one lookup
                                            // per record written.
                                            worksheet.Cells["B" + (xCou + 5)].Style.WrapText = true;
                                            worksheet.Cells["B" + (xCou + 5)].Value = Find_MCRName(xItem.MCR_Code) + "\n" + xItem.MCR_AmtDate.Substring(2, 8);
                                        }
                                        break;
                                    case "02":
                                        if (isNew == true)
                                        {
                                            worksheet.Cells["C" + (xCou + 5)].Style.WrapText = true;
                                            worksheet.Cells["C" + (xCou + 5)].Value = Find_MCRName(xItem.MCR_Code) + "\n" + xItem.MCR_AmtDate.Substring(2, 8) + "\n신규";
                                        }
                                        else
                                        {
                                            worksheet.Cells["C" + (xCou + 5)].Style.WrapText = true;
                                            worksheet.Cells["C" + (xCou + 5)].Value = Find_MCRName(xItem.MCR_Code) + "\n" + xItem.MCR_AmtDate.Substring(2, 8);
                                        }
                                        break;
                                    case "03":
                                        if (isNew == true)
                                        {
                                            worksheet.Cells["D" + (xCou + 5)].Style.WrapText = true;
                                            worksheet.Cells["D" + (xCou + 5)].Value = Find_MCRName(xItem.MCR_Code) + "\n" + xItem.MCR_AmtDate.Substring(2, 8) + "\n신규";
                                        }
                                        else
                                        {
                                            worksheet.Cells["D" + (xCou + 5)].Style.WrapText = true;
                                            worksheet.Cells["D" + (xCou + 5)].Value = Find_MCRName(xItem.MCR_Code) + "\n" + xItem.MCR_AmtDate.Substring(2, 8);
                                        }
                                        break;
                                    case "04":
                                        if (isNew == true)
                                        {
                                            worksheet.Cells["E" + (xCou + 5)].Style.WrapText = true;
                                            worksheet.Cells["E" + (xCou + 5)].Value = Find_MCRName(xItem.MCR_Code) + "\n" + xItem.MCR_AmtDate.Substring(2, 8) + "\n신규";
                                        }
                                        else
                                        {
                                            worksheet.Cells["E" + (xCou + 5)].Style.WrapText = true;
                                            worksheet.Cells["E" + (xCou + 5)].Value = Find_MCRName(xItem.MCR_Code) + "\n" + xItem.MCR_AmtDate.Substring(2, 8);
                                        }
                                        break;

                                    case "05":
                                        if (isNew == true)
                                        {
                                            worksheet.Cells["F" + (xCou + 5)].Style.WrapText = true;
                                            worksheet.Cells["F" + (xCou + 5)].Value = Find_MCRName(xItem.MCR_Code) + "\n" + xItem.MCR_AmtDate.Substring(2, 8) + "\n신규";
                                        }
                                        else
                                        {
                                            worksheet.Cells["F" + (xCou + 5)].Style.WrapText = true;
                                            worksheet.Cells["F" + (xCou + 5)].Value = Find_MCRName(xItem.MCR_Code) + "\n" + xItem.MCR_AmtDate.Substring(2, 8);
                                        }
                                        break;

                                    case "06":
                                        if (isNew == true)
                                        {
                                            worksheet.Cells["G" + (xCou + 5)].Style.WrapText = true;
                                            worksheet.Cells["G" + (xCou + 5)].Value = Find_MCRName(xItem.MCR_Code) + "\n" + xItem.MCR_AmtDate.Substring(2, 8) + "\n신규";
                                        }
                                        else
                                        {
                                            worksheet.Cells["G" + (xCou + 5)].Style.WrapText = true;
                                            worksheet.Cells["G" + (xCou + 5)].Value = Find_MCRName(xItem.MCR_Code) + "\n" + xItem.MCR_AmtDate.Substring(2, 8);
                                        }
                                        break;

                                    case "07":
                                        if (isNew == true)
                                        {
                                            worksheet.Cells["H" + (xCou + 5)].Style.WrapText = true;
                                            worksheet.Cells["H" + (xCou + 5)].Value = Find_MCRName(xItem.MCR_Code) + "\n" + xItem.MCR_AmtDate.Substring(2, 8) + "\n신규";
                                        }
                                        else
                                        {
                                            worksheet.Cells["H" + (xCou + 5)].Style.WrapText = true;
                                            worksheet.Cells["H" + (xCou + 5)].Value = Find_MCRName(xItem.MCR_Code) + "\n" + xItem.MCR_AmtDate.Substring(2, 8);
                                        }
                                        break;

                                    case "08":
                                        if (isNew == true)
                                        {
                                            worksheet.Cells["I" + (xCou + 5)].Style.WrapText = true;
                                            worksheet.Cells["I" + (xCou + 5)].Value = Find_MCRName(xItem.MCR_Code) + "\n" + xItem.MCR_AmtDate.Substring(2, 8) + "\n신규";
                                        }
                                        else
                                        {
                                            worksheet.Cells["I" + (xCou + 5)].Style.WrapText = true;
                                            worksheet.Cells["I" + (xCou + 5)].Value = Find_MCRName(xItem.MCR_Code) + "\n" + xItem.MCR_AmtDate.Substring(2, 8);
                                        }
                                        break;

                                    case "09":
                                        if (isNew == true)
                                        {
                                            worksheet.Cells["J" + (xCou + 5)].Style.WrapText = true;
                                            worksheet.Cells["J" + (xCou + 5)].Value = Find_MCRName(xItem.MCR_Code) + "\n" + xItem.MCR_AmtDate.Substring(2, 8) + "\n신규";
                                        }
                                        else
                                        {
                                            worksheet.Cells["J" + (xCou + 5)].Style.WrapText = true;
                                            worksheet.Cells["J" + (xCou + 5)].Value = Find_MCRName(xItem.MCR_Code) + "\n" + xItem.MCR_AmtDate.Substring(2, 8);
                                        }
                                        break;

                                    case "10":
                                        if (isNew == true)
                                        {
                                            worksheet.Cells["K" + (xCou + 5)].Style.WrapText = true;
                                            worksheet.Cells["K" + (xCou + 5)].Value = Find_MCRName(xItem.MCR_Code) + "\n" + xItem.MCR_AmtDate.Substring(2, 8) + "\n신규";
                                        }
                                        else
                                        {
                                            worksheet.Cells["K" + (xCou + 5)].Style.WrapText = true;
                                            worksheet.Cells["K" + (xCou + 5)].Value = Find_MCRName(xItem.MCR_Code) + "\n" + xItem.MCR_AmtDate.Substring(2, 8);
                                        }
                                        break;

                                    case "11":
                                        if (isNew == true)
                                        {
                                            worksheet.Cells["L" + (xCou + 5)].Style.WrapText = true;
                                            worksheet.Cells["L" + (xCou + 5)].Value = Find_MCRName(xItem.MCR_Code) + "\n" + xItem.MCR_AmtDate.Substring(2, 8) + "\n신규";
                                        }
                                        else
                                        {
                                            worksheet.Cells["L" + (xCou + 5)].Style.WrapText = true;
                                            worksheet.Cells["L" + (xCou + 5)].Value = Find_MCRName(xItem.MCR_Code) + "\n" + xItem.MCR_AmtDate.Substring(2, 8);
                                        }
                                        break;

                                    case "12":
                                        if (isNew == true)
                                        {
                                            worksheet.Cells["M" + (xCou + 5)].Style.WrapText = true;
                                            worksheet.Cells["M" + (xCou + 5)].Value = Find_MCRName(xItem.MCR_Code) + "\n" + xItem.MCR_AmtDate.Substring(2, 8) + "\n신규";
                                        }
                                        else
                                        {
                                            worksheet.Cells["M" + (xCou + 5)].Style.WrapText = true;
                                            worksheet.Cells["M" + (xCou + 5)].Value = Find_MCRName(xItem.MCR_Code) + "\n" + xItem.MCR_AmtDate.Substring(2, 8);
                                        }
                                        break;
                                }
                            }

                            // Cleared after every record, so only the first record processed is
                            // marked new.
                            isNew = false;
                        }
                    }

                    // Training summary built from passed records only (MCT_Pass "1"). Each level
                    // writes its MCT_Date to row 14 and its MCT_Number to row 15 in a fixed
                    // column: level 10 in B, levels 9 down to 1 in C to K, and levels 11, 12 and
                    // 13 in L, M and N. With several passed records at one level, the last one
                    // enumerated overwrites the others, and the sort fixes only the level order,
                    // not which record comes last within a level.
                    var Train = db.MCustTrain.Select(m => m);

                    Train = Train.OrderByDescending(m => m.MCT_Level);
                    Train = Train.Where(m => m.MCT_Pass == "1");
                    // A CustNo of zero or less includes every customer's passed records.
                    if (CustNo > 0)
                    {
                        Train = Train.Where(m => m.MCT_Cust == CustNo);
                    }

                    if (Train != null)
                    {
                        foreach (var xItem in Train)
                        {
                            // Levels outside "1" to "13" are skipped.
                            switch (xItem.MCT_Level)
                            {
                                case "13":
                                    worksheet.Cells["N14"].Value = xItem.MCT_Date;
                                    worksheet.Cells["N15"].Value = xItem.MCT_Number;
                                    break;
                                case "12":
                                    worksheet.Cells["M14"].Value = xItem.MCT_Date;
                                    worksheet.Cells["M15"].Value = xItem.MCT_Number;
                                    break;
                                case "11":
                                    worksheet.Cells["L14"].Value = xItem.MCT_Date;
                                    worksheet.Cells["L15"].Value = xItem.MCT_Number;
                                    break;
                                case "10":
                                    worksheet.Cells["B14"].Value = xItem.MCT_Date;
                                    worksheet.Cells["B15"].Value = xItem.MCT_Number;
                                    break;
                                case "9":
                                    worksheet.Cells["C14"].Value = xItem.MCT_Date;
                                    worksheet.Cells["C15"].Value = xItem.MCT_Number;
                                    break;
                                case "8":
                                    worksheet.Cells["D14"].Value = xItem.MCT_Date;
                                    worksheet.Cells["D15"].Value = xItem.MCT_Number;
                                    break;
                                case "7":
                                    worksheet.Cells["E14"].Value = xItem.MCT_Date;
                                    worksheet.Cells["E15"].Value = xItem.MCT_Number;
                                    break;
                                case "6":
                                    worksheet.Cells["F14"].Value = xItem.MCT_Date;
                                    worksheet.Cells["F15"].Value = xItem.MCT_Number;
                                    break;
                                case "5":
                                    worksheet.Cells["G14"].Value = xItem.MCT_Date;
                                    worksheet.Cells["G15"].Value = xItem.MCT_Number;
                                    break;
                                case "4":
                                    worksheet.Cells["H14"].Value = xItem.MCT_Date;
                                    worksheet.Cells["H15"].Value = xItem.MCT_Number;
                                    break;
                                case "3":
                                    worksheet.Cells["I14"].Value = xItem.MCT_Date;
                                    worksheet.Cells["I15"].Value = xItem.MCT_Number;
                                    break;
                                case "2":
                                    worksheet.Cells["J14"].Value = xItem.MCT_Date;
                                    worksheet.Cells["J15"].Value = xItem.MCT_Number;
                                    break;
                                case "1":
                                    worksheet.Cells["K14"].Value = xItem.MCT_Date;
                                    worksheet.Cells["K15"].Value = xItem.MCT_Number;
                                    break;
                            }
                        }
                    }

                    package.SaveAs(new FileInfo(_viewPath));
                    // The suggested name is the customer name plus the register suffix. The saved
                    // file stays at _viewPath under its session name; this name is used only when
                    // DownloadView sends the file to the browser.
                    var fileName = CustName + "개별관리대장.xlsx";
                    var errors = "you can return the errors here!";

                    // f carries the download name that the page passes back to DownloadView. The
                    // reply is built only after SaveAs has returned, so the file exists when the
                    // page asks for it.
                    var JItem = new
                    {
                        f = fileName,
                        s = errors
                    };

                    return Json(JItem);
                }
            }
        }

        /// <summary>
        /// Returns the MC_Name for a course code, or "" when no MCodeItem has that code.
        /// SingleOrDefault throws if the code appears more than once, which Save_Edu's checks
        /// prevent for the rows it writes.
        /// </summary>
        public string Find_MCRName(string mcrCode)
        {
            using (var db = new JumpDbContext())
            {
                var mEdu = db.MCodeItem.SingleOrDefault(m => m.MC_Code == mcrCode);

                if (mEdu != null)
                {
                    return mEdu.MC_Name;
                }
            }

            return "";
        }

        /// <summary>
        /// Second step of the export. It reads the workbook that ViewExcel saved for this session,
        /// deletes it, and sends the bytes with fileName as the download name. Calling it without a
        /// prior ViewExcel in the same session, or calling it twice, makes ReadAllBytes throw
        /// because the file is absent. fileName names the download only and never becomes part of
        /// the path.
        /// </summary>
        [HttpGet]
        public ActionResult DownloadView(string fileName)
        {
            /*  현재 파일을 읽음. */
            byte[] fileBytes = System.IO.File.ReadAllBytes(_viewPath);
            // The bytes are already in memory, so the file can be removed before the response is
            // written.
            System.IO.File.Delete(_viewPath);

            // File() wraps the bytes in a download response, and fileName sets the name the
            // browser saves the file under.
            return File(fileBytes, "application/vnd.ms-excel", fileName);
        }
    }
}
