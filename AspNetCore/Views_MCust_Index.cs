#pragma checksum "/Views/MCust/Index.cshtml" "SHA1" "0622c4ed12eb6b088c920decc0e824949181e715"
namespace AspNetCore
{
    #line 1 "/Views/MCust/Index.cshtml"
    using System;
    #line 1 "/Views/MCust/Index.cshtml"
    #line 1 "/Views/MCust/Index.cshtml"
    #line 1 "/Views/MCust/Index.cshtml"
    #line 1 "/Views/MCust/Index.cshtml"
    using Microsoft.AspNetCore.Mvc;
    #line 1 "/Views/MCust/Index.cshtml"
    using Microsoft.AspNetCore.Mvc.Rendering;
    #line 1 "/Views/MCust/Index.cshtml"
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    #line 1 "/Views/MCust/Index.cshtml"
    using Jump.Model;

    #line default
    #line hidden
    using Microsoft.AspNetCore.Razor.Runtime.TagHelpers;
    using Microsoft.AspNetCore.Html;
    using Microsoft.AspNetCore.Mvc.Razor;
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute("SHA1", "0622c4ed12eb6b088c920decc0e824949181e715", "/Views/MCust/Index.cshtml")]
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute("SHA1", "d685719bb5300bf4314c12e4ffe47962de3f5ba9", "/Views/_ViewImports.cshtml")]
    public partial class Views_MCust_Index : Microsoft.AspNetCore.Mvc.Razor.RazorPage<Jump.Model.ViewModel>
    {
        /// <summary>
        /// Holds the execution context of the tag helper element being processed; as an instance
        /// field it is never shared between page instances.
        /// </summary>
        Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperExecutionContext __tagHelperExecutionContext;
        /// <summary>
        /// Scratch buffer for a tag helper attribute value that has been rendered to a string.
        /// </summary>
        string __tagHelperStringValueBuffer;
        /// <summary>
        /// Backing store for the scope manager; it stays null until the property below is first
        /// read.
        /// </summary>
        Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __backed__tagHelperScopeManager = null;
        /// <summary>
        /// The scope manager needs the inherited StartTagHelperWritingScope and
        /// EndTagHelperWritingScope methods, which send output into a buffer, so that a tag
        /// helper's child content is captured rather than written straight to the response.
        /// </summary>
        private Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __tagHelperScopeManager
        {
            get
            {
                // Builds the manager at most once per page instance; every later read returns the
                // same object.
                if (__backed__tagHelperScopeManager == null)
                {
                    // Passes the two scope methods as delegates, so the manager opens and closes
                    // writing scopes on this page's own output.
                    __backed__tagHelperScopeManager = new Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager(StartTagHelperWritingScope, EndTagHelperWritingScope);
                }
                return __backed__tagHelperScopeManager;
            }
        }
        /// <summary>
        /// Head tag helper instance; like the other tag helper fields below it starts as null and
        /// holds one helper of its kind.
        /// </summary>
        Microsoft.AspNetCore.Mvc.Razor.TagHelpers.HeadTagHelper __Microsoft_AspNetCore_Mvc_Razor_TagHelpers_HeadTagHelper;
        /// <summary>
        /// The option tag helper marks an option as selected when its value matches one of the
        /// values the enclosing select currently has selected.
        /// </summary>
        Microsoft.AspNetCore.Mvc.TagHelpers.OptionTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_OptionTagHelper;
        /// <summary>
        /// The form tag helper builds the form's action URL from asp-controller, asp-action and
        /// asp-route-* attributes.
        /// </summary>
        Microsoft.AspNetCore.Mvc.TagHelpers.FormTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper;
        /// <summary>
        /// Writes content that was deferred to the end of a form just before the closing form tag.
        /// </summary>
        Microsoft.AspNetCore.Mvc.TagHelpers.RenderAtEndOfFormTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper;
        /// <summary>
        /// The anchor tag helper builds href from its asp-* attributes; asp-controller MCust,
        /// asp-action Index and asp-route-xGubun 2 give a link to that action with xGubun set to 2,
        /// either as a route segment or as a query string value.
        /// </summary>
        Microsoft.AspNetCore.Mvc.TagHelpers.AnchorTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_AnchorTagHelper;
        /// <summary>
        /// Turns asp-for style lambda expressions into ModelExpression objects for tag helpers; the
        /// private setter means only the activator assigns it.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; }
        /// <summary>
        /// URL helper that resolves controller and action names into URLs for this request.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; }
        /// <summary>
        /// Invokes view components from the page.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; }
        /// <summary>
        /// Serializes values to JSON for output into the page.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }
        /// <summary>
        /// Typed to ViewModel, so expression-based helpers are checked against that model's members
        /// at compile time.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<Jump.Model.ViewModel> Html { get; private set; }
        /// <summary>
        /// Runs each tag helper of an element in order, calling Init and then ProcessAsync, before
        /// the element is written.
        /// </summary>
        Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner __tagHelperRunner = new Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner();
        /// <summary>
        /// The value is an HtmlString, so it is written as is; plain string values such as the
        /// option values below are HTML-encoded on output instead.
        /// </summary>
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_0 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("selected", new Microsoft.AspNetCore.Html.HtmlString("selected"), Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_1 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("value", "", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// This text value and the next three are plain strings, written encoded and exactly as
        /// given into the option's value attribute.
        /// </summary>
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_2 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("value", "회원명", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_3 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("value", "전화번호", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_4 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("value", "학교", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_5 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("value", "시작월", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// Bootstrap form-group class, given as an HtmlString so it is written without encoding.
        /// </summary>
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_6 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("class", new Microsoft.AspNetCore.Html.HtmlString("form-group"), Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// A GET form puts its fields in the query string, and the form tag helper adds no
        /// antiforgery token for GET unless asked to.
        /// </summary>
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_7 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("method", "get", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// Together with asp-action Index, this points forms and links back at the MCust
        /// controller's Index action.
        /// </summary>
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_8 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("asp-controller", "MCust", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_9 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("asp-action", "Index", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// Adds a route value named xGubun with the text value 2 to the generated URL.
        /// </summary>
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_10 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("asp-route-xGubun", "2", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_11 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("class", new Microsoft.AspNetCore.Html.HtmlString("btn btn-success"), Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// The route value is URL-encoded when the helper writes it into href.
        /// </summary>
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_12 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("asp-route-CustName", "신규회원", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// Fixes the button size at 131 by 30 pixels with no padding, so its label has to fit
        /// inside that box.
        /// </summary>
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_13 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("style", new Microsoft.AspNetCore.Html.HtmlString("color:white;font-weight:bold;width:131px;height:30px;padding:0;"), Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// This value, the next one and the run from 2 to 12 after the form-inline class give
        /// thirteen option values, 0 to 12, all strings, so the option helper compares them as text
        /// with the selected values.
        /// </summary>
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_14 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("value", "0", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_15 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("value", "1", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// Same width as the earlier style, but 38 pixels high with 5 pixels of padding.
        /// </summary>
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_16 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("style", new Microsoft.AspNetCore.Html.HtmlString("color:white;font-weight:bold;width:131px;height:38px;padding:5px;"), Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// Bootstrap form-inline class, which lays the form's controls out in one row.
        /// </summary>
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_17 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("class", new Microsoft.AspNetCore.Html.HtmlString("form-inline"), Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_18 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("value", "2", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_19 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("value", "3", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_20 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("value", "4", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_21 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("value", "5", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_22 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("value", "6", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_23 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("value", "7", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_24 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("value", "8", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_25 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("value", "9", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_26 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("value", "10", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_27 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("value", "11", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_28 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("value", "12", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// Bootstrap primary button class, paired with the fixed 250-pixel width style below.
        /// </summary>
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_29 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("class", new Microsoft.AspNetCore.Html.HtmlString("btn btn-primary"), Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_30 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("style", new Microsoft.AspNetCore.Html.HtmlString("color:white;width:250px;height:30px;padding:0;"), Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// A second controller target, Level, so any form or link that takes this attribute leads
        /// away from the MCust controller.
        /// </summary>
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_31 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("asp-controller", "Level", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
    }
}
#pragma warning restore 1591
