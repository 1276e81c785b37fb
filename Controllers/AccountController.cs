/*
 * Signs staff in. The GET action shows the login form. The POST action looks up a Code_Sawon row
 * whose Sawon_ID and Sawon_Pass both equal the submitted values, stores its number and level in
 * session and redirects to the MCust index. With no match it adds a model error and shows the form
 * again with the entered values.
 */
using System.Linq;
using Jump.DAL.DataContext;
using Jump.MVC6.Models;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace Jump.MVC6.Controllers
{
    public class AccountController : Controller
    {
        public IActionResult Login()
        {
            return View();
        }

        [HttpPost]
        public IActionResult Login(LoginViewModel model)
        {
            using (var db = new JumpDbContext())
            {
                var sawon = db.Code_Sawon.FirstOrDefault(s => s.Sawon_ID == model.Sawon_ID && s.Sawon_Pass == model.Sawon_Pass);

                if (sawon != null)
                {
                    HttpContext.Session.SetInt32("USE_LOGIN_KEY", sawon.Sawon_No);
                    HttpContext.Session.SetString("USE_LOGIN_LEVEL", sawon.Sawon_Level);
                    return RedirectToAction("Index", "MCust");
                }
            }

            ModelState.AddModelError(string.Empty, "로그인ID 또는 비밀번호가 올바르지 않습니다.");
            return View(model);
        }
    }
}
