/*
 * Checks the login gate. A logged-in client's member screen links to every listed screen, and a
 * wrong password leaves the client logged out. Anonymous calls that add, delete, export or report
 * are redirected to /Account/Login and have no effect.
 */
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Xunit;

namespace Jump.Tests
{
    public class AccountTests
    {
        [Fact]
        public async Task Login_opens_the_member_screen_whose_menu_reaches_every_screen()
        {
            var client = await TestApp.Login();
            string page = await TestApp.Page(client, "/MCust/Index");
            foreach (var screen in new[] { "/Customer/Index", "/Customer/RegList", "/Customer/RegListSign", "/Customer/RegListYear", "/RegList/Index", "/RegList/LevelNumber", "/RegList/RegAll", "/RegList/LevelList", "/RegList/NumberList", "/Sawon/SawonView" })
            {
                // Matched as an exact href attribute, so a link written with a query string would
                // fail.
                Assert.Contains("href=\"" + screen + "\"", page);
            }
        }

        [Fact]
        public async Task Wrong_password_shows_the_error_and_logs_nobody_in()
        {
            var client = TestApp.Anonymous();
            var res = await TestApp.PostForm(client, "/Account/Login", new Dictionary<string, string> { { "Sawon_ID", "admin" }, { "Sawon_Pass", "wrong" } });
            Assert.Contains("로그인ID 또는 비밀번호가 올바르지 않습니다.", await res.Content.ReadAsStringAsync());

            // Only the redirect target is checked: the next request to the member screen still
            // goes to the login page, so the failed post left this client logged out.
            var screen = await client.GetAsync("/MCust/Index");
            Assert.Contains("/Account/Login", screen.Headers.Location.OriginalString);
        }

        [Fact]
        public async Task Without_login_the_actions_behind_the_screens_go_to_the_login_and_change_nothing()
        {
            // The member is created with a logged-in client so that the anonymous AddReg and
            // Del_Cust have a real target.
            int cust = await TestApp.AddCust(await TestApp.Login(), "로그인없이");
            var client = TestApp.Anonymous();
            foreach (var url in new[] { "/Customer/AddReg?TStDate=2031-05-01&TCode=X&TTime=&TWeek=&TAmt=50000&TCust=" + cust, "/Customer/ExportExcel",
                "/MCust/Del_Cust?CustID=" + cust, "/Level/Max_MCT?sLevel=10", "/RegList/Find_Cust?FindStr=", "/Report/MCustomer" })
            {
                var res = await client.GetAsync(url);
                Assert.Equal(HttpStatusCode.Redirect, res.StatusCode);
                Assert.Contains("/Account/Login", res.Headers.Location.OriginalString);
            }
            // AddReg above carried TAmt=50000, which would raise this member's misu if it had run;
            // 0 shows that it did not.
            Assert.Equal(0, await TestApp.Misu(cust));
        }
    }
}
