/*
 * Drives the staff-account screens end to end through HTTP clients from TestApp, posting forms the
 * way the pages do and checking both the rendered HTML and the rows in Code_Sawon. Each post first
 * loads a page to copy its anti-forgery token, then submits a dictionary built by Form. The facts
 * share one database for the whole run and are not run in parallel, so an account one fact adds
 * stays visible to later facts unless it is deleted.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Jump.DAL.DataContext;
using Xunit;

namespace Jump.Tests
{
    public class SawonTests
    {
        /// <summary>
        /// Builds the six-field staff form with a fixed phone number; a null value stays in the
        /// dictionary until the caller removes it.
        /// </summary>
        private static Dictionary<string, string> Form(string no, string id, string name, string pass, string level)
        {
            return new Dictionary<string, string> { { "Sawon_No", no }, { "Sawon_ID", id }, { "Sawon_Name", name }, { "Sawon_Tel", "02-123" }, { "Sawon_Pass", pass }, { "Sawon_Level", level } };
        }

        // As the page's form posts it, with the anti-forgery token of that page.
        private static async Task<HttpResponseMessage> Post(HttpClient client, string page, string url, Dictionary<string, string> form)
        {
            string html = await TestApp.Page(client, page);
            // The hidden token is scraped with a regex that expects these attributes in exactly
            // this order; the dictionary is changed in place, so the caller's form also carries
            // the token afterwards.
            form["__RequestVerificationToken"] = Regex.Match(html, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value;
            return await TestApp.PostForm(client, url, form);
        }

        /// <summary>
        /// The steps depend on each other: the account added here is edited, listed, logged into
        /// and finally deleted, and the admin's number is used to probe what a level-1 account
        /// cannot reach.
        /// </summary>
        [Fact]
        public async Task First_account_adds_changes_and_deletes_a_level_1_account_that_sees_only_itself()
        {
            var admin = await TestApp.Login();
            // Sawon_No 0 makes this an add; a redirect means the save was accepted.
            var res = await Post(admin, "/Sawon/SawonAdd", "/Sawon/SawonAdd", Form("0", "kim", "김사원", "pw1", "1"));
            Assert.Equal(HttpStatusCode.Redirect, res.StatusCode);
            int no, first;
            using (var db = new JumpDbContext())
            {
                // The generated numbers are read back from the database because the redirect does
                // not carry them.
                no = db.Code_Sawon.Single(s => s.Sawon_ID == "kim").Sawon_No;
                first = db.Code_Sawon.Single(s => s.Sawon_ID == "admin").Sawon_No;
            }

            // The edit page is addressed by account number and its inputs come prefilled with the
            // stored values.
            string edit = await TestApp.Page(admin, "/Sawon/SawonAdd?SawonID=" + no);
            Assert.Contains("value=\"김사원\"", edit);
            // Posting the existing number with a new name and password updates the row in place;
            // the password change is what lets the later login use pw2.
            res = await Post(admin, "/Sawon/SawonAdd?SawonID=" + no, "/Sawon/SawonAdd", Form(no.ToString(), "kim", "김대리", "pw2", "1"));
            Assert.Equal(HttpStatusCode.Redirect, res.StatusCode);

            string all = await TestApp.Page(admin, "/Sawon/SawonView");
            Assert.Contains("김대리", all);
            Assert.Contains("관리자", all);
            // The admin's list renders delete forms, which the level-1 view below must not.
            Assert.Contains("action=\"/Sawon/SawonDel\"", all);

            var kim = await TestApp.Login("kim", "pw2");
            string own = await TestApp.Page(kim, "/Sawon/SawonView");
            Assert.Contains("김대리", own);
            // A level-1 user's list holds only its own row, with no delete forms and no add link.
            Assert.DoesNotContain("관리자", own);
            Assert.DoesNotContain("action=\"/Sawon/SawonDel\"", own);
            Assert.DoesNotContain("href=\"/Sawon/SawonAdd\"", own);
            // The account's own edit page renders no attribute with value 0.
            Assert.DoesNotContain("value=\"0\"", await TestApp.Page(kim, "/Sawon/SawonAdd?SawonID=" + no));

            // Level 1 neither opens, changes nor deletes another account, nor raises its own level.
            Assert.Equal(HttpStatusCode.Redirect, (await kim.GetAsync("/Sawon/SawonAdd?SawonID=" + first)).StatusCode);
            // Three attempts follow: overwrite the admin with a new password, raise its own level
            // to 0, and delete the admin. Their responses are not checked; the database state
            // below is.
            await Post(kim, "/Sawon/SawonAdd?SawonID=" + no, "/Sawon/SawonAdd", Form(first.ToString(), "admin", "관리자", "taken", "0"));
            await Post(kim, "/Sawon/SawonAdd?SawonID=" + no, "/Sawon/SawonAdd", Form(no.ToString(), "kim", "김대리", "pw2", "0"));
            await Post(kim, "/Sawon/SawonAdd?SawonID=" + no, "/Sawon/SawonDel", new Dictionary<string, string> { { "sawonNo", first.ToString() } });
            using (var db = new JumpDbContext())
            {
                // Single would throw if the delete had gone through, and the unchanged password
                // shows the overwrite was ignored.
                Assert.Equal("admin", db.Code_Sawon.Single(s => s.Sawon_No == first).Sawon_Pass);
                Assert.Equal("1", db.Code_Sawon.Single(s => s.Sawon_No == no).Sawon_Level);
            }

            // The admin deletes the account so it does not appear in later facts.
            await Post(admin, "/Sawon/SawonView", "/Sawon/SawonDel", new Dictionary<string, string> { { "sawonNo", no.ToString() } });
            Assert.DoesNotContain("김대리", await TestApp.Page(admin, "/Sawon/SawonView"));
        }

        [Fact]
        public async Task A_post_without_password_stays_on_the_form_with_the_error()
        {
            var admin = await TestApp.Login();
            // Dropping the null entry sends the form with no Sawon_Pass field at all.
            var res = await Post(admin, "/Sawon/SawonAdd", "/Sawon/SawonAdd", Form("0", "lee", "이사원", null, "1").Where(p => p.Value != null).ToDictionary(p => p.Key, p => p.Value));
            // OK instead of a redirect means the form was rendered again rather than saved.
            Assert.Equal(HttpStatusCode.OK, res.StatusCode);
            string page = await res.Content.ReadAsStringAsync();
            Assert.Contains("로그인ID, 사용자명, 비밀번호를 확인하여 주십시오.", page);
            // The typed ID survives in the re-rendered form.
            Assert.Contains("value=\"lee\"", page);
            using (var db = new JumpDbContext())
            {
                Assert.False(db.Code_Sawon.Any(s => s.Sawon_ID == "lee"));
            }
        }

        [Fact]
        public async Task Staff_list_filters_by_name_and_level()
        {
            var admin = await TestApp.Login();
            // This level-2 account is never deleted, so it stays in the shared database for the
            // rest of the run.
            await Post(admin, "/Sawon/SawonAdd", "/Sawon/SawonAdd", Form("0", "park", "박보조", "pw", "2"));
            string byLevel = await TestApp.Page(admin, "/Sawon/SawonView?SawonLevel=2");
            Assert.Contains("박보조", byLevel);
            Assert.DoesNotContain("관리자", byLevel);
            // The name filter matches part of a name: the query is the start of the text shown for
            // the admin, and the level-2 account's name does not contain it.
            string byName = await TestApp.Page(admin, "/Sawon/SawonView?SawonName=관리");
            Assert.Contains("관리자", byName);
            Assert.DoesNotContain("박보조", byName);
        }
    }
}
