// Stand-in for the Rotativa.AspNetCore package (not served here): renders the action's view with the model through
// MVC's view engine and hands the HTML to wkhtmltopdf (Debian's package, on PATH), returning application/pdf.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewEngines;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.Extensions.DependencyInjection;

namespace Rotativa.AspNetCore
{
    public class ViewAsPdf : ActionResult
    {
        public object Model { get; set; }
        public Options.Orientation? PageOrientation { get; set; }
        public Options.Size? PageSize { get; set; }
        public Options.Margins PageMargins { get; set; }
        public string CustomSwitches { get; set; }

        public override async Task ExecuteResultAsync(ActionContext context)
        {
            string html = await RenderViewAsync(context);
            byte[] pdf = await RunWkhtmltopdfAsync(html);

            // This stub has no FileName, so it never sends Content-Disposition; Rotativa's
            // ViewAsPdf sets that header when a FileName is given.
            context.HttpContext.Response.ContentType = "application/pdf";
            await context.HttpContext.Response.Body.WriteAsync(pdf, 0, pdf.Length);
        }

        private async Task<string> RenderViewAsync(ActionContext context)
        {
            var services = context.HttpContext.RequestServices;
            // The view is always the one named after the route's action. This stub has no
            // ViewName, unlike Rotativa's ViewAsPdf, which can render a named view.
            string viewName = context.RouteData.Values["action"].ToString();

            ViewEngineResult found = services.GetRequiredService<ICompositeViewEngine>().FindView(context, viewName, false);
            if (!found.Success)
            {
                throw new InvalidOperationException("View not found: " + viewName + " (" + string.Join(", ", found.SearchedLocations) + ")");
            }

            var viewData = new ViewDataDictionary(services.GetRequiredService<IModelMetadataProvider>(), context.ModelState) { Model = Model };
            var tempData = services.GetRequiredService<ITempDataDictionaryFactory>().GetTempData(context.HttpContext);

            using (var writer = new StringWriter())
            {
                var viewContext = new ViewContext(context, found.View, viewData, tempData, writer, new HtmlHelperOptions());
                await found.View.RenderAsync(viewContext);
                return writer.ToString();
            }
        }

        private string Switches()
        {
            string s = "";
            if (PageOrientation != null) s += " --orientation " + PageOrientation;
            if (PageSize != null) s += " --page-size " + PageSize;
            if (PageMargins != null)
            {
                if (PageMargins.Top != null) s += " --margin-top " + PageMargins.Top;
                if (PageMargins.Right != null) s += " --margin-right " + PageMargins.Right;
                if (PageMargins.Bottom != null) s += " --margin-bottom " + PageMargins.Bottom;
                if (PageMargins.Left != null) s += " --margin-left " + PageMargins.Left;
            }
            if (!string.IsNullOrEmpty(CustomSwitches)) s += " " + CustomSwitches;
            return s + " --quiet - -";
        }

        private async Task<byte[]> RunWkhtmltopdfAsync(string html)
        {
            var psi = new ProcessStartInfo("wkhtmltopdf", Switches().Trim())
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            // Debian's wkhtmltopdf is built on plain Qt, which needs a display unless told to draw offscreen.
            psi.Environment["QT_QPA_PLATFORM"] = "offscreen";

            using (var process = Process.Start(psi))
            using (var pdf = new MemoryStream())
            {
                Task copy = process.StandardOutput.BaseStream.CopyToAsync(pdf);
                Task<string> error = process.StandardError.ReadToEndAsync();
                using (var input = new StreamWriter(process.StandardInput.BaseStream, new System.Text.UTF8Encoding(false)))
                {
                    await input.WriteAsync(html);
                }
                await copy;
                string message = await error;
                await process.WaitForExitAsync();

                if (process.ExitCode != 0 || pdf.Length == 0)
                {
                    throw new InvalidOperationException("wkhtmltopdf failed (exit " + process.ExitCode + "): " + message);
                }
                return pdf.ToArray();
            }
        }
    }
}
