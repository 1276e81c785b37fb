/*
 * Lists, edits, adds and deletes Code_Sawon records behind a session login, with rights set by the
 * session string "USE_LOGIN_LEVEL". Each action first redirects to the login page when the integer
 * "USE_LOGIN_KEY" is missing. Level "0" may open and save any record and is the only level that
 * can delete. Other levels can open and save only the record whose Sawon_No equals their session
 * key. Listing, saving and deleting go through the injected JumpBLL, but the edit form reads its
 * record through a JumpDbContext it creates itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Jump.BLL;
using Jump.DAL;
using Jump.IDAL;
using Jump.Model;
using Jump.DAL.DataContext;

namespace Jump.MVC6.Controllers
{
    public class SawonController : Controller
    {

        private readonly JumpBLL _sawonList;

        public SawonController(JumpBLL sawonList)
        {
            this._sawonList = sawonList;
        }

        public IActionResult SawonView(String SawonName, String SawonLevel)
        {
            ViewData["BodyTitle"] = "사원코드관리";
            if (HttpContext.Session.GetInt32("USE_LOGIN_KEY") == null)
            {
                return RedirectToAction("Login", "Account");
            }
            else
            {
                // The null check above guarantees a value. The key goes to Sawon_List with a flag
                // that is true only for level "0". SawonLevel is an int 0 or 1 here, but SawonAdd
                // stores it as a string.
                int USE_LOGIN_KEY = HttpContext.Session.GetInt32("USE_LOGIN_KEY").Value;

                if (HttpContext.Session.GetString("USE_LOGIN_LEVEL") == "0")
                {
                    ViewBag.SawonLevel = 0;
                    List<Code_Sawon> sawonList = _sawonList.Sawon_List(SawonName, SawonLevel, true, USE_LOGIN_KEY);
                    return View(sawonList);
                }
                else
                {
                    ViewBag.SawonLevel = 1;
                    List<Code_Sawon> sawonList = _sawonList.Sawon_List(SawonName, SawonLevel, false, USE_LOGIN_KEY);
                    return View(sawonList);
                }

            }
        }

        public IActionResult SawonAdd(int SawonID)
        {
            if (HttpContext.Session.GetInt32("USE_LOGIN_KEY") == null)
            {
                return RedirectToAction("Login", "Account");
            }
            // 레벨 "0"이 아니면 자기 계정만 연다
            if (HttpContext.Session.GetString("USE_LOGIN_LEVEL") != "0" && SawonID != HttpContext.Session.GetInt32("USE_LOGIN_KEY"))
            {
                return RedirectToAction("SawonView", "Sawon");
            }

            // "0" and "1" pass through, and any other level, including a missing one, becomes "2".
            if (HttpContext.Session.GetString("USE_LOGIN_LEVEL") == "0")
            { ViewBag.SawonLevel = "0"; }
            else if (HttpContext.Session.GetString("USE_LOGIN_LEVEL") == "1")
            { ViewBag.SawonLevel = "1"; }
            else
            { ViewBag.SawonLevel = "2"; }


            // SingleOrDefault returns null when no row has this Sawon_No, for example SawonID 0
            // when the parameter is absent, and the ViewBag fields are then left unset. It throws
            // if more than one row matches.
            using (JumpDbContext context = new JumpDbContext())
            {

                var sawonadd = context.Code_Sawon.SingleOrDefault(s => s.Sawon_No == SawonID);

                if (sawonadd != null)
                {
                    ViewBag.Sawon_ID = sawonadd.Sawon_ID;
                    ViewBag.Sawon_Name = sawonadd.Sawon_Name;
                    ViewBag.Sawon_Tel = sawonadd.Sawon_Tel;
                    ViewBag.Sawon_Pass = sawonadd.Sawon_Pass;
                    ViewBag.Sawon_Level = sawonadd.Sawon_Level;
                    ViewBag.Sawon_No = sawonadd.Sawon_No;
                }
                return View();
            }
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public IActionResult SawonAdd(Jump.Model.Code_Sawon code_sawon)
        {
            if (HttpContext.Session.GetInt32("USE_LOGIN_KEY") == null)
            {
                return RedirectToAction("Login", "Account");
            }
            // 레벨 "0"이 아니면 자기 계정만, 자기 레벨 그대로 바꾼다
            else if (HttpContext.Session.GetString("USE_LOGIN_LEVEL") != "0" && (code_sawon.Sawon_No != HttpContext.Session.GetInt32("USE_LOGIN_KEY") || code_sawon.Sawon_Level != HttpContext.Session.GetString("USE_LOGIN_LEVEL")))
            {
                // Because Sawon_No must equal the session key, a user who is not level "0" reaches
                // the add branch below only if that key is 0 or less.
                return RedirectToAction("SawonView", "Sawon");
            }
            else
            {
                // Tel is optional. A null ID, name or password skips the save and falls through to
                // the error below.
                if (code_sawon.Sawon_ID != null && code_sawon.Sawon_Name != null && code_sawon.Sawon_Pass != null)
                {
                    // A positive Sawon_No updates that record, and 0 or a negative value adds a
                    // new one.
                    if (code_sawon.Sawon_No > 0)
                    {
                        bool chk = _sawonList.Modify_Sawon(code_sawon);

                        if (chk)
                        {
                            return RedirectToAction("SawonView", "Sawon");
                        }
                    }
                    else
                    {
                        bool chk = _sawonList.Add_Sawon(code_sawon);

                        if (chk)
                        {
                            return RedirectToAction("SawonView", "Sawon");
                        }
                    }
                }

                // Reached both when a required field is null and when Modify_Sawon or Add_Sawon
                // returns false. The view gets no model and none of the ViewBag values the GET
                // action sets.
                ModelState.AddModelError(string.Empty, "로그인ID, 사용자명, 비밀번호를 확인하여 주십시오.");
                return View();
            }

        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public IActionResult SawonDel(int sawonNo)
        {
            if (HttpContext.Session.GetInt32("USE_LOGIN_KEY") == null)
            {
                return RedirectToAction("Login", "Account");
            }
            else
            {
                // Any other request, including one refused here, gets the same redirect with no
                // message.
                if (sawonNo > 0 && HttpContext.Session.GetString("USE_LOGIN_LEVEL") == "0")
                {
                    _sawonList.Delete_Sawon(sawonNo);
                }
                return RedirectToAction("SawonView", "Sawon");

            }
        }
    }
}
