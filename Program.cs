using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Unicode;
using Jump.BLL;
using Jump.DAL;
using Jump.DAL.DataContext;
using Jump.IDAL;
using Jump.Model;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.WebEncoders;

var builder = WebApplication.CreateBuilder(args);

JumpDbContext.ConnectionString = builder.Configuration.GetConnectionString("Jump");

builder.Services.AddControllersWithViews();
// 한글을 &#x...; 로 바꾸지 않고 그대로 쓴다.
builder.Services.Configure<WebEncoderOptions>(o => o.TextEncoderSettings = new TextEncoderSettings(UnicodeRanges.All));
builder.Services.AddDistributedMemoryCache();
// 다른 사이트에서 온 요청(링크, 폼)에는 세션 쿠키를 싣지 않는다: 로그인한 사용자를 꾀어 지우거나 바꾸게 할 수 없다.
builder.Services.AddSession(o => o.Cookie.SameSite = Microsoft.AspNetCore.Http.SameSiteMode.Strict);
builder.Services.AddScoped<IJumpDAL, JumpDAL>();
builder.Services.AddScoped<JumpBLL>();

var app = builder.Build();

using (var db = new JumpDbContext())
{
    db.Database.EnsureCreated();
    // 계정이 하나도 없으면 아무도 로그인할 수 없으므로 첫 관리자 계정을 만든다 (README 참고).
    if (!db.Code_Sawon.Any())
    {
        db.Code_Sawon.Add(new Code_Sawon { Sawon_ID = "admin", Sawon_Name = "관리자", Sawon_Tel = "", Sawon_Pass = "admin", Sawon_Level = "0" });
        db.SaveChanges();
    }
}

app.UseStaticFiles();
app.UseRouting();
app.UseSession();

app.MapControllerRoute(
    name: "default",
    pattern: "{controller=MCust}/{action=Index}/{id?}");

app.Run();

public partial class Program { }
