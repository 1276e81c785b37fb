/*
 * Starts the web app once per test run inside WebApplicationFactory and gives the tests helpers to
 * log in, fetch pages, JSON, spreadsheets and PDF text, and to seed courses, members and
 * registrations through the app's own endpoints. The first helper call triggers the lazy factory,
 * which sets the working directory and content root, picks the connection string and drops the
 * test database before the app starts. Clients do not follow redirects, so tests see redirect
 * statuses directly, and a logged-in client keeps its cookie for later calls. Parallel test runs
 * are disabled for the assembly because every test shares this one app and database.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;
using Jump.BLL;
using Jump.DAL.DataContext;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using OfficeOpenXml;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Jump.Tests
{
    // The app as README starts it, on a database of the tests' own (ConnectionStrings__Jump, else jump_test),
    // with the working directory at the project root, where the code opens ./wwwroot/css/*.xlsx.
    public static class TestApp
    {
        /// <summary>
        /// Lazy runs the setup once, on the first helper call, so every test shares one server and
        /// one database.
        /// </summary>
        private static readonly Lazy<WebApplicationFactory<Program>> factory = new Lazy<WebApplicationFactory<Program>>(() =>
        {
            // The root comes from an AssemblyMetadata entry keyed ProjectRoot; Single throws
            // unless exactly one such entry exists.
            string root = Path.GetFullPath(typeof(TestApp).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().Single(a => a.Key == "ProjectRoot").Value);
            Directory.SetCurrentDirectory(root);
            // WebApplicationFactory looks for ASPNETCORE_TEST_CONTENTROOT_ followed by the app
            // assembly name to find the content root, so views and wwwroot resolve from the
            // project directory.
            Environment.SetEnvironmentVariable("ASPNETCORE_TEST_CONTENTROOT_JUMP_MVC6", root);

            // A variable that is already set wins, so another database can be chosen from outside.
            if (Environment.GetEnvironmentVariable("ConnectionStrings__Jump") == null)
            {
                Environment.SetEnvironmentVariable("ConnectionStrings__Jump", "Host=localhost;Database=jump_test;Username=jump;Password=jump");
            }
            // Setting the static string points every JumpDbContext the tests open themselves, as
            // in SawonTests and Misu, at the same database as the app.
            JumpDbContext.ConnectionString = Environment.GetEnvironmentVariable("ConnectionStrings__Jump");
            using (var db = new JumpDbContext())
            {
                // The database is dropped once per run, before the app starts, so no rows from an
                // earlier run remain.
                db.Database.EnsureDeleted();
            }
            return new WebApplicationFactory<Program>();
        });

        public static HttpClient Anonymous()
        {
            // With AllowAutoRedirect off, redirect statuses and their Location headers reach the
            // test.
            return factory.Value.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });
        }

        // JumpBLL as the app's container hands it to the controllers.
        public static JumpBLL Bll()
        {
            // Each call creates a new scope, so scoped services are not shared between calls.
            return factory.Value.Services.CreateScope().ServiceProvider.GetRequiredService<JumpBLL>();
        }

        public static async Task<HttpResponseMessage> PostForm(HttpClient client, string url, Dictionary<string, string> form)
        {
            // Sends the fields as application/x-www-form-urlencoded, the way an HTML form posts.
            return await client.PostAsync(url, new FormUrlEncodedContent(form));
        }

        // Logs in through Account/Login as a user does; the first account is admin/admin.
        public static async Task<HttpClient> Login(string id = "admin", string pass = "admin")
        {
            var client = Anonymous();
            // No anti-forgery token is sent here, unlike the staff forms in SawonTests.
            var res = await PostForm(client, "/Account/Login", new Dictionary<string, string> { { "Sawon_ID", id }, { "Sawon_Pass", pass } });
            Assert.Equal(System.Net.HttpStatusCode.Redirect, res.StatusCode);
            // The redirect alone does not prove success; its target must also not lead back to a
            // Login URL.
            Assert.DoesNotContain("Login", res.Headers.Location.OriginalString);
            return client;
        }

        public static async Task<JsonElement> Json(HttpClient client, string url, Dictionary<string, string> query = null)
        {
            // Values are escaped and null becomes empty, while keys go in as written. For example,
            // eCode A1 and eName Jump Rope give ?eCode=A1&eName=Jump%20Rope.
            string q = query == null ? "" : "?" + string.Join("&", query.Select(p => p.Key + "=" + Uri.EscapeDataString(p.Value ?? "")));
            var res = await client.GetAsync(url + q);
            // A non-2xx status throws here and fails the test before the body is parsed.
            res.EnsureSuccessStatusCode();
            return JsonDocument.Parse(await res.Content.ReadAsStringAsync()).RootElement;
        }

        public static async Task<string> Page(HttpClient client, string url)
        {
            var res = await client.GetAsync(url);
            res.EnsureSuccessStatusCode();
            return await res.Content.ReadAsStringAsync();
        }

        public static async Task<ExcelWorksheet> Xlsx(HttpClient client, string url)
        {
            var res = await client.GetAsync(url);
            res.EnsureSuccessStatusCode();
            // The whole response is buffered in memory and opened with EPPlus, and only the first
            // sheet is returned.
            var package = new ExcelPackage(new MemoryStream(await res.Content.ReadAsByteArrayAsync()));
            return package.Workbook.Worksheets.First();
        }

        public static async Task<string> PdfText(HttpClient client, string url)
        {
            var res = await client.GetAsync(url);
            res.EnsureSuccessStatusCode();
            Assert.Equal("application/pdf", res.Content.Headers.ContentType.MediaType);
            // pdftotext must be on PATH; the "-" argument makes it write the text to standard
            // output.
            string file = Path.GetTempFileName();
            await File.WriteAllBytesAsync(file, await res.Content.ReadAsByteArrayAsync());
            using (var p = Process.Start(new ProcessStartInfo("pdftotext", "\"" + file + "\" -") { RedirectStandardOutput = true }))
            {
                // Output is read to the end before WaitForExit, so a full pipe buffer cannot block
                // the child process.
                string text = await p.StandardOutput.ReadToEndAsync();
                p.WaitForExit();
                File.Delete(file);
                return text;
            }
        }

        // Data entered through the member screen's own actions.
        public static async Task AddEdu(HttpClient client, string code, string name, double amt, string time = "16:00", string week = "1010100")
        {
            // Saving goes through a GET with query parameters, and the JSON field r must be
            // "success"; eNo is sent as 0 and eMon takes the week string.
            var r = await Json(client, "/MCust/Save_Edu", new Dictionary<string, string> { { "eCode", code }, { "eName", name }, { "eAmt", amt.ToString() }, { "eTime", time }, { "eMon", week }, { "eNo", "0" } });
            Assert.Equal("success", r.GetProperty("r").GetString());
        }

        public static async Task<int> AddCust(HttpClient client, string name, string school = "한빛초", string year = "3", string sex = "0", string tel = "010-1111-2222", string gubun = "0", string bir = "2017-05-06")
        {
            var r = await Json(client, "/MCust/Save_Cust", new Dictionary<string, string>
            {
                { "CustID", "0" }, { "CustName", name }, { "CustBir", bir }, { "CustSchool", school }, { "CustYear", year },
                { "CustTel1", tel }, { "CustTel2", "" }, { "CustTelMemo1", "엄마" }, { "CustTelMemo2", "" }, { "CustZip", "" },
                { "CustAddr1", "서울시" }, { "CustAddr2", "1동" }, { "CustMemo1", "" }, { "CustMemo2", "" }, { "CustSex", sex }, { "CustGubun", gubun }
            });
            Assert.Equal("success", r.GetProperty("r").GetString());
            // cid is the new customer's id, which AddReg and Misu take.
            return r.GetProperty("cid").GetInt32();
        }

        public static async Task AddReg(HttpClient client, int cust, string code, string stDate, double amt, double misu, string date = null, string time = "16:00", string week = "1010100")
        {
            // FiDate is StDate plus one calendar month; AddMonths clamps to the end of the month,
            // so a start on January 31 ends on the last day of February.
            var st = DateTime.Parse(stDate);
            var r = await Json(client, "/MCust/Save_Reg", new Dictionary<string, string>
            {
                { "sCust", cust.ToString() }, { "sCode", code }, { "sDate", date ?? stDate }, { "StDate", stDate },
                { "FiDate", st.AddMonths(1).ToString("yyyy-MM-dd") }, { "sTime", time }, { "sWeek", week }, { "sAmt", amt.ToString() }, { "sMisu", misu.ToString() }
            });
            Assert.Equal("success", r.GetProperty("r").GetString());
        }

        public static async Task<double> Misu(int cust)
        {
            using (var db = new JumpDbContext())
            {
                // Reads the outstanding amount straight from MCustomer without going through the
                // app; Task.FromResult only wraps the synchronous query, and Single throws when no
                // customer has that id.
                return await Task.FromResult(db.MCustomer.Single(c => c.MCust_ID == cust).MCust_Misu);
            }
        }
    }
}
