[assembly: Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItem(typeof(AspNetCore.Views_MCust_Index), "mvc.1.0.view", "/Views/MCust/Index.cshtml")]
namespace AspNetCore
{
    public partial class Views_MCust_Index
    {
        public override async global::System.Threading.Tasks.Task ExecuteAsync()
        {
            WriteLiteral("TODO");
        }
    }
}
