/*
 * Produces landscape A4 PDF reports of customer and registration data for logged-in sessions. Each
 * action passes its query-string filters unchanged to a JumpBLL query and wraps the returned list
 * in a view model. It then returns a Rotativa ViewAsPdf result, which renders the view named after
 * the action and converts the HTML to PDF with wkhtmltopdf. The session check in OnActionExecuting
 * runs before every action, so no report method repeats it.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Jump.BLL;
using Jump.DAL;
using Jump.Model;

using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Hosting;
using Rotativa.AspNetCore;


namespace Jump.MVC6.Controllers
{
    public class ReportController : Controller
    {
        /// <summary>
        /// Business-layer object supplied through the constructor; every report query goes through
        /// it.
        /// </summary>
        private readonly JumpBLL _custList;

        public ReportController(JumpBLL custList)
        {
            this._custList = custList;
        }

        // 로그인하지 않은 요청은 로그인 화면으로 보낸다.
        public override void OnActionExecuting(Microsoft.AspNetCore.Mvc.Filters.ActionExecutingContext context)
        {
            // Setting context.Result makes MVC skip the action and send the redirect instead, so a
            // session without the integer "USE_LOGIN_KEY" never reaches a report.
            if (HttpContext.Session.GetInt32("USE_LOGIN_KEY") == null)
            {
                context.Result = RedirectToAction("Login", "Account");
            }
        }

        public IActionResult MCustomer(string CustName, string CustTel, string CustMemo, string CustEdu, string CustSchool, string CustYear, string CustMisu, string CustAddr, string CustOrderby1, string CustOrderby2, string CustGubun)
        {
            // wkhtmltopdf switches passed through CustomSwitches: a centered footer in which
            // [page] and [toPage] become the current page and total page count, at font size 9.
            // The same string is repeated in all four actions, so a footer change must be made in
            // each.
            string footerLeftRight = "--footer-center \"줄넘기협회   Page: [page] / [toPage]\" --footer-font-size \"9\" --footer-spacing 1 --footer-font-name \"나눔고딕\"";

            // Absent query parameters bind as null and are handed to the query as they are.
            List<MCustomer> custs = _custList.CustAllList(CustName, CustTel, CustMemo, CustEdu, CustSchool, CustYear, CustMisu, CustAddr, CustOrderby1, CustOrderby2, CustGubun);
            ViewModel viewModel = new ViewModel { MCustomers = custs };

            // Margins take top, right, bottom and left in millimetres, so the bottom gets 13 mm
            // and the other sides 15 mm.
            return new ViewAsPdf
            {
                PageOrientation = Rotativa.AspNetCore.Options.Orientation.Landscape,
                PageSize = Rotativa.AspNetCore.Options.Size.A4,
                Model = viewModel,

                CustomSwitches = footerLeftRight,
                PageMargins = new Rotativa.AspNetCore.Options.Margins(15, 15, 13, 15),
            };
        }

        public IActionResult MRegList(string RegDate1, string RegDate2, string CustName, string CustTel, string CustEdu, string RegStDate1, string RegStDate2, string CustSchool, string CustYear, string CustMisu, string CustOrderby1, string CustOrderby2)
        {
            string footerLeftRight = "--footer-center \"줄넘기협회   Page: [page] / [toPage]\" --footer-font-size \"9\" --footer-spacing 1 --footer-font-name \"나눔고딕\"";
            // MRegListSign runs the same query into the same model, so the two reports differ only
            // in the view each renders.
            List<TempModel> custList = _custList.CustRegList(RegDate1, RegDate2, CustName, CustTel, CustEdu, RegStDate1, RegStDate2, CustSchool, CustYear, CustMisu, CustOrderby1, CustOrderby2);
            RegModel viewModel = new RegModel { Temp_Qrys = custList  };
            return new ViewAsPdf
            {
                PageOrientation = Rotativa.AspNetCore.Options.Orientation.Landscape,
                PageSize = Rotativa.AspNetCore.Options.Size.A4,
                Model = viewModel,

                CustomSwitches = footerLeftRight,
                PageMargins = new Rotativa.AspNetCore.Options.Margins(15, 15, 13, 15),
            };
        }

        public IActionResult MRegListSign(string RegDate1, string RegDate2, string CustName, string CustTel, string CustEdu, string RegStDate1, string RegStDate2, string CustSchool, string CustYear, string CustMisu, string CustOrderby1, string CustOrderby2)
        {
            string footerLeftRight = "--footer-center \"줄넘기협회   Page: [page] / [toPage]\" --footer-font-size \"9\" --footer-spacing 1 --footer-font-name \"나눔고딕\"";

            List<TempModel> custList = _custList.CustRegList(RegDate1, RegDate2, CustName, CustTel, CustEdu, RegStDate1, RegStDate2, CustSchool, CustYear, CustMisu, CustOrderby1, CustOrderby2);
            RegModel viewModel = new RegModel { Temp_Qrys = custList };
            return new ViewAsPdf
            {
                PageOrientation = Rotativa.AspNetCore.Options.Orientation.Landscape,
                PageSize = Rotativa.AspNetCore.Options.Size.A4,
                Model = viewModel,

                CustomSwitches = footerLeftRight,
                PageMargins = new Rotativa.AspNetCore.Options.Margins(15, 15, 13, 15),
            };
        }

        public IActionResult NumberList(String CustLevel)
        {
            string footerLeftRight = "--footer-center \"줄넘기협회   Page: [page] / [toPage]\" --footer-font-size \"9\" --footer-spacing 1 --footer-font-name \"나눔고딕\"";

            // Only the level string filters this report, and it takes no sort parameters.
            List<TempModel> custList = _custList.NumberList(CustLevel);
            RegModel viewModel = new RegModel { Temp_Qrys = custList };
            return new ViewAsPdf
            {
                PageOrientation = Rotativa.AspNetCore.Options.Orientation.Landscape,
                PageSize = Rotativa.AspNetCore.Options.Size.A4,
                Model = viewModel,

                CustomSwitches = footerLeftRight,
                PageMargins = new Rotativa.AspNetCore.Options.Margins(15, 15, 13, 15),
            };
        }

    }

}
