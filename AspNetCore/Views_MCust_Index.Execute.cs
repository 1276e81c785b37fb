/*
 * Renders the member-management page from ViewData and the model, writing markup strictly top to
 * bottom. The page holds a class (MCodeItem) table with an add form, a customer search form with
 * its result list, and an edit form. When a customer is selected it adds their balance,
 * registrations, a registration form and a three-row level grid. A few small writer methods emit
 * inputs, options, selects and the 신규회원 link. Each tag-helper element opens a scope, runs its
 * helpers, writes their output and closes the scope before the next element starts.
 * __uniqueIdCounter keeps the ids of repeated scopes distinct, and data-act buttons are
 * type="button", so they submit nothing themselves.
 */
[assembly: Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItem(typeof(AspNetCore.Views_MCust_Index), "mvc.1.0.view", "/Views/MCust/Index.cshtml")]
namespace AspNetCore
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Jump.BLL;
    using Jump.Model;
    using Microsoft.AspNetCore.Razor.TagHelpers;

    // The second half of /Views/MCust/Index.cshtml: the member screen. The page's script is /js/mcust.js.
    public partial class Views_MCust_Index
    {
        /// <summary>
        /// Prefix of every tag-helper scope id on the page; the fixed suffixes "1" to "4" and the
        /// counter-based "o" and "a" suffixes keep each id distinct.
        /// </summary>
        private const string __checksum = "0622c4ed12eb6b088c920decc0e824949181e715";
        /// <summary>
        /// Incremented before each use by both Option and NewCustLink, so no two of their calls in
        /// one render get the same suffix number.
        /// </summary>
        private int __uniqueIdCounter;

        // Level grid of GetTemp_Qry: for each level, where its 1st, 2nd and 3rd test sit (row of the last three, StrN).
        private static readonly Dictionary<string, int[]> __levelCells = new Dictionary<string, int[]>
        {
            { "10", new[] { 1, 1, 2, 6, 2, 8 } }, { "9", new[] { 1, 3, 2, 13, 2, 9 } }, { "8", new[] { 1, 4, 2, 12, 2, 10 } },
            { "7", new[] { 1, 5, 3, 7, 2, 11 } }, { "6", new[] { 1, 7, 3, 6, 3, 8 } }, { "5", new[] { 1, 9, 3, 5, 3, 9 } },
            { "4", new[] { 1, 10, 3, 4, 3, 13 } }, { "3", new[] { 1, 11, 3, 3, 3, 12 } }, { "2", new[] { 1, 12, 3, 2, 3, 11 } },
            { "1", new[] { 1, 13, 3, 1, 3, 10 } }, { "11", new[] { 1, 8, 2, 7, 2, 1 } }, { "12", new[] { 1, 6, 2, 5, 2, 2 } },
            { "13", new[] { 1, 2, 2, 4, 2, 3 } }
        };

        /// <summary>
        /// Sections that need a selected customer are skipped while custId is 0, so without one the
        /// page ends after the empty edit form and the quick add form.
        /// </summary>
        public override async global::System.Threading.Tasks.Task ExecuteAsync()
        {
            ViewData["BodyTitle"] = "회원관리";
            // Convert.ToString turns a missing or null entry into an empty string, so the == ""
            // tests below treat absent and blank alike.
            string V(string key) => Convert.ToString(ViewData[key]);
            // A missing model or class list becomes an empty list, so the class table prints its
            // header only and every EduOptions call still has a list to scan.
            var eduItems = Model?.MCodeItems ?? new List<MCodeItem>();
            // Only a boxed int counts; a missing entry or another type, such as the string "5",
            // leaves custId at 0, which the page treats as no selected customer.
            int custId = ViewData["CustID"] is int id ? id : 0;
            // When ViewData has no string, a CustName from the query string prefills the name box,
            // as sent by the 신규회원 link.
            string custName = ViewData["CustName"] as string ?? (string)Context.Request.Query["CustName"];
            // An empty Gubun becomes 회원명, both for the preselected option of the Gubun select and
            // for the value carried in keep.
            string gubun = V("Gubun") == "" ? "회원명" : V("Gubun");
            // Query tail appended to every customer link so the current search survives the click;
            // each value is escaped, e.g. FindStr "a b&c" becomes "a%20b%26c", so an & inside it
            // cannot start a new parameter.
            string keep = "&FindStr=" + Uri.EscapeDataString(V("FindStr")) + "&Gubun=" + Uri.EscapeDataString(gubun) + "&CustEdu=" + Uri.EscapeDataString(V("CustEdu"));

            // Pattern used for every tag-helper element: Begin pushes a scope whose lambda is the
            // child content, the helpers are created and given their attributes, RunAsync runs
            // them, and the child content is rendered only if no helper already replaced it.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("head", TagMode.StartTagAndEndTag, __checksum + "1", async() => {
                WriteLiteral("\n    <script src=\"/js/mcust.js\" defer></script>\n");
            });
            __Microsoft_AspNetCore_Mvc_Razor_TagHelpers_HeadTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.Razor.TagHelpers.HeadTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_Razor_TagHelpers_HeadTagHelper);
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            // End restores the enclosing context; it must run before the next Begin so scopes stay
            // correctly nested.
            __tagHelperExecutionContext = __tagHelperScopeManager.End();

            // One row per class with editable fields; each row keeps its MC_No in a hidden eNo
            // input beside them.
            WriteLiteral("\n<h3>에듀</h3>\n<table id=\"eduTable\">\n<tr><th>코드</th><th>등록종목</th><th>수강금액</th><th>시간</th><th>요일(월~일)</th><th></th></tr>\n");
            foreach (var edu in eduItems)
            {
                WriteLiteral("<tr><td>");
                Input("eNo", edu.MC_No, " type=\"hidden\"");
                Input("eCode", edu.MC_Code, " size=\"6\" required");
                WriteLiteral("</td><td>");
                Input("eName", edu.MC_Name, " required");
                WriteLiteral("</td><td>");
                Input("eAmt", edu.MC_Amt, " type=\"number\" step=\"any\"");
                WriteLiteral("</td><td>");
                Input("eTime", edu.MC_Time, " size=\"6\"");
                WriteLiteral("</td><td>");
                // The pattern accepts exactly seven 0/1 characters, one per day from Monday to
                // Sunday as the header says, e.g. 1010100 for Monday, Wednesday and Friday.
                Input("eMon", edu.MC_Week, " size=\"7\" pattern=\"[01]{7}\"");
                WriteLiteral("</td><td><button type=\"button\" data-act=\"edu-save\">변경</button> <button type=\"button\" data-act=\"edu-del\">삭제</button></td></tr>\n");
            }
            // The add-class form uses the same field names as a table row, with eNo and eAmt
            // starting at 0.
            WriteLiteral("</table>\n<form id=\"eduForm\"><input type=\"hidden\" name=\"eNo\" value=\"0\" />\n코드 <input name=\"eCode\" size=\"6\" required /> 등록종목 <input name=\"eName\" required /> 수강금액 <input type=\"number\" step=\"any\" name=\"eAmt\" value=\"0\" />\n시간 <input name=\"eTime\" size=\"6\" /> 요일(월~일) <input name=\"eMon\" size=\"7\" pattern=\"[01]{7}\" placeholder=\"1010100\" />\n<button type=\"submit\">에듀추가</button>\n</form>\n\n<h3>회원 조회</h3>\n");

            // Search form: xGubun is sent as 1 here while the customer links use 2, and the form's
            // method, controller and action come from __tagHelperAttribute_7 to _9.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("form", TagMode.StartTagAndEndTag, __checksum + "2", async() => {
                WriteLiteral("\n<input type=\"hidden\" name=\"xGubun\" value=\"1\" />\n");
                await Select("Gubun", gubun, (__tagHelperAttribute_2, null), (__tagHelperAttribute_3, null), (__tagHelperAttribute_4, null), (__tagHelperAttribute_5, null));
                Input("FindStr", V("FindStr"));
                WriteLiteral("\n<select name=\"CustEdu\">");
                // The 전체 option shares its value attribute with the blank option of the
                // registration form and is selected when CustEdu equals that value; EduOptions
                // then adds the real classes.
                await Option(__tagHelperAttribute_1, V("CustEdu"), "전체");
                EduOptions(eduItems, V("CustEdu"));
                WriteLiteral("</select>\n<button type=\"submit\">조회</button>\n");
                await NewCustLink(__tagHelperAttribute_16);
                WriteLiteral("\n");
            });
            __Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.FormTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper);
            __Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.RenderAtEndOfFormTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper);
            __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_6);
            __Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper.Method = (string)__tagHelperAttribute_7.Value;
            __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_7);
            __Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper.Controller = (string)__tagHelperAttribute_8.Value;
            __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_8);
            __Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper.Action = (string)__tagHelperAttribute_9.Value;
            __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_9);
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();

            // The result table appears only when the model carries a TempCust list; an empty list
            // still prints the header row.
            if (Model?.TempCust != null)
            {
                WriteLiteral("\n<table id=\"custTable\">\n<tr><th>회원명</th><th>학교명</th><th>학년</th><th>성별</th><th>전화번호1</th><th>미수금액</th></tr>\n");
                foreach (var cust in Model.TempCust)
                {
                    WriteLiteral("<tr><td><a href=\"");
                    // Write HTML-encodes this href, so the & separators reach the page as &amp;,
                    // which the browser decodes back.
                    Write("/MCust/Index?xGubun=2&CustID=" + cust.MCust_ID + keep);
                    WriteLiteral("\">");
                    Write(cust.MCust_Name);
                    WriteLiteral("</a></td><td>");
                    Write(cust.MCust_School);
                    WriteLiteral("</td><td>");
                    Write(cust.MCust_Year);
                    WriteLiteral("</td><td>");
                    // Only "1" shows 여; null, "0" or any other code shows 남.
                    Write(cust.MCust_Sex == "1" ? "여" : "남");
                    WriteLiteral("</td><td>");
                    Write(cust.MCust_HTel);
                    WriteLiteral("</td><td>");
                    Write(cust.MCust_Misu);
                    WriteLiteral("</td></tr>\n");
                }
                WriteLiteral("</table>\n");
            }

            WriteLiteral("\n<h3>회원정보</h3>\n");
            await NewCustLink(__tagHelperAttribute_13);
            // The 급수관리 link appears only for a saved customer; its CustID route value comes from
            // ViewBag.CustID, which reads the same ViewData entry custId came from.
            if (custId > 0)
            {
                WriteLiteral("\n");
                __tagHelperExecutionContext = __tagHelperScopeManager.Begin("a", TagMode.StartTagAndEndTag, __checksum + "3", async() => {
                    WriteLiteral("급수관리");
                });
                __Microsoft_AspNetCore_Mvc_TagHelpers_AnchorTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.AnchorTagHelper>();
                __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_AnchorTagHelper);
                __Microsoft_AspNetCore_Mvc_TagHelpers_AnchorTagHelper.Controller = (string)__tagHelperAttribute_31.Value;
                __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_31);
                __Microsoft_AspNetCore_Mvc_TagHelpers_AnchorTagHelper.Action = (string)__tagHelperAttribute_9.Value;
                __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_9);
                BeginWriteTagHelperAttribute();
                // The value is written into a buffer so it can be handed to the anchor helper as a
                // string route value.
                Write(ViewBag.CustID);
                __tagHelperStringValueBuffer = EndWriteTagHelperAttribute();
                __Microsoft_AspNetCore_Mvc_TagHelpers_AnchorTagHelper.RouteValues["CustID"] = __tagHelperStringValueBuffer;
                __tagHelperExecutionContext.AddTagHelperAttribute("asp-route-CustID", __Microsoft_AspNetCore_Mvc_TagHelpers_AnchorTagHelper.RouteValues["CustID"], HtmlAttributeValueStyle.DoubleQuotes);
                __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_29);
                __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_30);
                await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
                if (!__tagHelperExecutionContext.Output.IsContentModified)
                {
                    await __tagHelperExecutionContext.SetOutputContentAsync();
                }
                Write(__tagHelperExecutionContext.Output);
                __tagHelperExecutionContext = __tagHelperScopeManager.End();
            }
            WriteLiteral("\n");

            // Customer edit form: CustID 0 and empty fields for a new customer, and the three
            // selects fall back to "0" when ViewData has no value.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("form", TagMode.StartTagAndEndTag, __checksum + "4", async() => {
                WriteLiteral("\n");
                Input("CustID", custId, " type=\"hidden\"");
                WriteLiteral("\n회원명 ");
                Input("CustName", custName, " required");
                WriteLiteral(" 생년월일 ");
                Input("CustBir", V("CustBir"), " type=\"date\"");
                WriteLiteral(" 학교명 ");
                Input("CustSchool", V("CustSchool"));
                WriteLiteral("\n학년 ");
                // Thirteen options, all with null text, so Option shows each option's own value as
                // its label.
                await Select("CustYear", V("CustYear") == "" ? "0" : V("CustYear"), (__tagHelperAttribute_14, null), (__tagHelperAttribute_15, null), (__tagHelperAttribute_18, null), (__tagHelperAttribute_19, null), (__tagHelperAttribute_20, null), (__tagHelperAttribute_21, null), (__tagHelperAttribute_22, null), (__tagHelperAttribute_23, null), (__tagHelperAttribute_24, null), (__tagHelperAttribute_25, null), (__tagHelperAttribute_26, null), (__tagHelperAttribute_27, null), (__tagHelperAttribute_28, null));
                WriteLiteral(" 성별 ");
                await Select("CustSex", V("CustSex") == "" ? "0" : V("CustSex"), (__tagHelperAttribute_14, "남"), (__tagHelperAttribute_15, "여"));
                WriteLiteral(" 등록구분 ");
                await Select("CustGubun", V("CustGubun") == "" ? "0" : V("CustGubun"), (__tagHelperAttribute_14, JumpBLL.Gubuns["0"]), (__tagHelperAttribute_15, JumpBLL.Gubuns["1"]));
                WriteLiteral("<br />\n전화번호1 ");
                // The phone inputs are named CustTel1 and CustTel2 but filled from the CustHTel
                // and CustPTel ViewData entries.
                Input("CustTel1", V("CustHTel"));
                WriteLiteral(" 전화1메모 ");
                Input("CustTelMemo1", V("CustTelMemo1"));
                WriteLiteral(" 전화번호2 ");
                Input("CustTel2", V("CustPTel"));
                WriteLiteral(" 전화2메모 ");
                Input("CustTelMemo2", V("CustTelMemo2"));
                WriteLiteral("<br />\n우편번호 ");
                Input("CustZip", V("CustZip"), " size=\"6\"");
                WriteLiteral(" 주소 ");
                Input("CustAddr1", V("CustAddr1"), " size=\"30\"");
                Input("CustAddr2", V("CustAddr2"), " size=\"20\"");
                WriteLiteral("<br />\n메모 ");
                Input("CustMemo1", V("CustMemo1"), " size=\"30\"");
                Input("CustMemo2", V("CustMemo2"), " size=\"30\"");
                WriteLiteral("<br />\n<button type=\"submit\">저장</button>\n");
                // Delete and ledger buttons are written only for a saved customer.
                if (custId > 0)
                {
                    WriteLiteral("<button type=\"button\" data-act=\"cust-del\">삭제</button>\n<button type=\"button\" data-act=\"ledger\">개별관리대장</button>\n");
                }
            });
            __Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.FormTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper);
            __Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.RenderAtEndOfFormTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper);
            __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_17);
            __Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper.Antiforgery = false;
            __tagHelperExecutionContext.AddTagHelperAttribute("asp-antiforgery", __Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper.Antiforgery, HtmlAttributeValueStyle.DoubleQuotes);
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();

            // Balance, registrations, the registration form and the level grid all need a saved
            // customer.
            if (custId > 0)
            {
                WriteLiteral("\n<p>미수금액 <b id=\"custMisu\">");
                Write(ViewBag.CustMisu);
                WriteLiteral("</b></p>\n<h3>수강등록</h3>\n<table id=\"regTable\">\n<tr><th>등록일</th><th>등록종목</th><th>시작일</th><th>종료일</th><th>시간</th><th>요일</th><th>수금일자</th><th>수강금액</th><th>미수금액</th><th>메모</th><th></th></tr>\n");
                // Registration rows show dates and schedule as text, while class, payment date,
                // amounts and memo stay editable; the class select keeps a code even if it was
                // removed from the class list.
                foreach (var reg in Model?.MCustRegs ?? new List<MCustReg>())
                {
                    WriteLiteral("<tr><td>");
                    Input("sNo", reg.MCR_No, " type=\"hidden\"");
                    Write(reg.MCR_Date);
                    WriteLiteral("</td><td><select name=\"sCode\">");
                    EduOptions(eduItems, reg.MCR_Code);
                    WriteLiteral("</select></td><td>");
                    Write(reg.MCR_StDate);
                    WriteLiteral("</td><td>");
                    Write(reg.MCR_FiDate);
                    WriteLiteral("</td><td>");
                    Write(reg.MCR_Time);
                    WriteLiteral("</td><td>");
                    Write(reg.MCR_Week);
                    WriteLiteral("</td><td>");
                    Input("sDate", reg.MCR_AmtDate, " type=\"date\" required");
                    WriteLiteral("</td><td>");
                    Input("sAmt", reg.MCR_Amt, " type=\"number\" step=\"any\"");
                    WriteLiteral("</td><td>");
                    Input("sMisu", reg.MCR_Misu, " type=\"number\" step=\"any\"");
                    WriteLiteral("</td><td>");
                    Input("sMemo", reg.MCR_Memo);
                    WriteLiteral("</td><td><button type=\"button\" data-act=\"reg-save\">변경</button> <button type=\"button\" data-act=\"reg-del\">삭제</button></td></tr>\n");
                }
                // The hidden sCust ties a new registration to this customer.
                WriteLiteral("</table>\n<form id=\"regForm\">");
                Input("sCust", custId, " type=\"hidden\"");
                WriteLiteral("\n등록종목 <select name=\"sCode\" required>");
                // Blank-labelled first option; EduOptions gets null, so no class is preselected.
                await Option(__tagHelperAttribute_1, "", "");
                EduOptions(eduItems, null);
                WriteLiteral("</select> 등록일(수금일자) ");
                // Today's date in yyyy-MM-dd, the layout a date input accepts as its value.
                Input("sDate", DateTime.Today.ToString("yyyy-MM-dd"), " type=\"date\" required");
                WriteLiteral(" 시작일 <input type=\"date\" name=\"StDate\" required /> 종료일 <input type=\"date\" name=\"FiDate\" required /><br />\n시간 <input name=\"sTime\" size=\"6\" /> 요일 <input name=\"sWeek\" size=\"7\" /> 수강금액 <input type=\"number\" step=\"any\" name=\"sAmt\" value=\"0\" /> 미수금액 <input type=\"number\" step=\"any\" name=\"sMisu\" value=\"0\" />\n<button type=\"submit\">등록</button>\n</form>\n");

                var rows = Model?.TempQrys;
                // The grid needs at least three TempQrys rows and uses only the last three, each
                // flattened to a 13-entry array Str1..Str13 so __levelCells can address cells by
                // 1-based row and column.
                if (rows != null && rows.Count >= 3)
                {
                    var last = rows.Skip(rows.Count - 3).Select(m => new[] { m.Str1, m.Str2, m.Str3, m.Str4, m.Str5, m.Str6, m.Str7, m.Str8, m.Str9, m.Str10, m.Str11, m.Str12, m.Str13 }).ToList();
                    WriteLiteral("\n<h3>급수</h3>\n<table id=\"levelTable\">\n<tr><th></th>");
                    // Headers and cells both enumerate JumpBLL.Levels, so the columns line up
                    // whatever its order.
                    foreach (var level in JumpBLL.Levels)
                    {
                        WriteLiteral("<th>");
                        Write(level.Value);
                        WriteLiteral("</th>");
                    }
                    WriteLiteral("</tr>\n");
                    // Rows are the 1st, 2nd and 3rd test; t picks the t-th (row, column) pair from
                    // the level's entry.
                    for (int t = 0; t < 3; t++)
                    {
                        WriteLiteral("<tr><th>" + (t + 1) + "차</th>");
                        foreach (var level in JumpBLL.Levels)
                        {
                            // __levelCells must hold every JumpBLL.Levels key or this lookup
                            // throws. Example: level "7" with t = 1 reads at[2] = 3 and at[3] = 7,
                            // i.e. last[2][6], which is Str7 of the last of the three rows.
                            int[] at = __levelCells[level.Key];
                            // The cell is "date<br />score / number<br />합격": encode it and keep only the line breaks.
                            string cell = HtmlEncoder.Encode(last[at[t * 2] - 1][at[t * 2 + 1] - 1] ?? "").Replace("&lt;br /&gt;", "<br />");
                            WriteLiteral("<td>" + cell + "</td>");
                        }
                        WriteLiteral("</tr>\n");
                    }
                    WriteLiteral("</table>\n");
                }
            }

            // Quick add form: fields are named MCustSave.*, after the MCustSave property of
            // ViewModel that JumpDAL.Add_MCust inserts; MCust_ID is fixed at 0, and sex and 등록구분
            // start on "0".
            WriteLiteral("\n<h3>회원 추가</h3>\n<form method=\"post\" action=\"/MCust/Index\">\n<input type=\"hidden\" name=\"sGubun\" value=\"1\" />\n<input type=\"hidden\" name=\"MCustSave.MCust_ID\" value=\"0\" />\n회원명 <input name=\"MCustSave.MCust_Name\" required /> 학교명 <input name=\"MCustSave.MCust_School\" /> 전화번호1 <input name=\"MCustSave.MCust_HTel\" />\n성별 ");
            await Select("MCustSave.MCust_Sex", "0", (__tagHelperAttribute_14, "남"), (__tagHelperAttribute_15, "여"));
            WriteLiteral(" 등록구분 ");
            await Select("MCustSave.MCust_Gubun", "0", (__tagHelperAttribute_14, JumpBLL.Gubuns["0"]), (__tagHelperAttribute_15, JumpBLL.Gubuns["1"]));
            WriteLiteral("\n<button type=\"submit\">추가</button>\n</form>\n");
        }

        /// <summary>
        /// Name and attributes go out unencoded, so attributes must be literal markup starting with
        /// a space; only the value is HTML-encoded by Write, and a null value leaves it empty.
        /// </summary>
        private void Input(string name, object value, string attributes = "")
        {
            WriteLiteral("<input name=\"" + name + "\"" + attributes + " value=\"");
            Write(value);
            WriteLiteral("\" />");
        }

        // The classes as options; a code no longer among them is kept as its own option.
        private void EduOptions(List<MCodeItem> items, string selected)
        {
            // A fallback option is written only when a code is given and matches no MC_Code
            // exactly. For example, a registration whose class "A1" was deleted still shows and
            // resubmits "A1" rather than falling back to the first option the browser would
            // otherwise select.
            if (!string.IsNullOrEmpty(selected) && !items.Any(e => e.MC_Code == selected))
            {
                WriteLiteral("<option selected=\"selected\" value=\"");
                Write(selected);
                WriteLiteral("\">");
                Write(selected);
                WriteLiteral("</option>");
            }
            // Matching is by exact, case-sensitive code, so with a null or empty selected value no
            // class is marked.
            foreach (var edu in items)
            {
                WriteLiteral(edu.MC_Code == selected ? "<option selected=\"selected\" value=\"" : "<option value=\"");
                Write(edu.MC_Code);
                WriteLiteral("\">");
                Write(edu.MC_Name);
                WriteLiteral("</option>");
            }
        }

        /// <summary>
        /// Plain select whose options all go through Option; each tuple pairs a tag-helper value
        /// attribute with its label, where null means the value itself is shown.
        /// </summary>
        private async Task Select(string name, string current, params (TagHelperAttribute value, string text)[] options)
        {
            WriteLiteral("<select name=\"" + name + "\">");
            foreach (var option in options)
            {
                await Option(option.value, current, option.text);
            }
            WriteLiteral("</select>");
        }

        /// <summary>
        /// Renders one option through OptionTagHelper and selects it only when the attribute's
        /// value equals current exactly, e.g. current "0" selects the option whose value is "0" and
        /// no other.
        /// </summary>
        private async Task Option(TagHelperAttribute value, string current, string text)
        {
            // A fresh suffix per call, since many options are rendered from this same method.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("option", TagMode.StartTagAndEndTag, __checksum + "o" + (++__uniqueIdCounter), async() => {
                Write(text ?? (string)value.Value);
            });
            __Microsoft_AspNetCore_Mvc_TagHelpers_OptionTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.OptionTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_OptionTagHelper);
            __Microsoft_AspNetCore_Mvc_TagHelpers_OptionTagHelper.Value = (string)value.Value;
            __tagHelperExecutionContext.AddTagHelperAttribute(value);
            if ((string)value.Value == current)
            {
                __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_0);
            }
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
        }

        // 신규회원: MCust/Index?xGubun=2&CustName=신규회원, in the style of the row it sits on.
        private async Task NewCustLink(TagHelperAttribute style)
        {
            // The counter suffix keeps the ids of the link's two uses on the page apart.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("a", TagMode.StartTagAndEndTag, __checksum + "a" + (++__uniqueIdCounter), async() => {
                WriteLiteral("신규회원");
            });
            __Microsoft_AspNetCore_Mvc_TagHelpers_AnchorTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.AnchorTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_AnchorTagHelper);
            __Microsoft_AspNetCore_Mvc_TagHelpers_AnchorTagHelper.Controller = (string)__tagHelperAttribute_8.Value;
            __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_8);
            __Microsoft_AspNetCore_Mvc_TagHelpers_AnchorTagHelper.Action = (string)__tagHelperAttribute_9.Value;
            __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_9);
            __Microsoft_AspNetCore_Mvc_TagHelpers_AnchorTagHelper.RouteValues["xGubun"] = (string)__tagHelperAttribute_10.Value;
            __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_10);
            __Microsoft_AspNetCore_Mvc_TagHelpers_AnchorTagHelper.RouteValues["CustName"] = (string)__tagHelperAttribute_12.Value;
            __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_12);
            __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_11);
            // The style attribute is the only thing that differs between the two links.
            __tagHelperExecutionContext.AddHtmlAttribute(style);
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
        }
    }
}
