// 회원관리 화면(MCust/Index): 에듀, 회원, 수강등록, 개별관리대장. site.js의 getJson, formParams, exportThenDownload를 쓴다.

// 조회 조건(FindStr, Gubun, CustEdu)을 지닌 채 회원관리 화면으로 간다.
function mcustUrl(extra) {
    const q = new URLSearchParams(location.search), p = new URLSearchParams(extra);
    ['FindStr', 'Gubun', 'CustEdu'].forEach(k => { if (q.get(k)) p.set(k, q.get(k)); });
    return '/MCust/Index?' + p;
}

// 표의 한 행(또는 폼)에 있는 입력값들
function fields(el) {
    const p = {};
    el.querySelectorAll('input[name], select[name]').forEach(e => { p[e.name] = e.value; });
    return p;
}

// 행의 입력값을 폼을 보낼 때처럼 검사한다 (required, pattern): 틀린 칸이 있으면 브라우저의 글을 보이고 false
function valid(row) {
    return [...row.querySelectorAll('input[name], select[name]')].every(e => e.reportValidity());
}

// 결과의 r이 success이면 then, 아니면 그 글을 보여 준다.
async function run(url, params, then) {
    const data = await getJson(url, params);
    if (data.r === 'success') {
        then(data);
    } else {
        alert(data.r || data);
    }
}

const reload = () => location.reload();

document.addEventListener('click', e => {
    const b = e.target.closest('button[data-act]');
    if (!b) return;
    const p = fields(b.closest('tr, form'));
    switch (b.dataset.act) {
        case 'edu-save':
            if (valid(b.closest('tr'))) run('/MCust/Save_Edu', p, reload);
            break;
        case 'edu-del':
            if (confirm('에듀를 삭제합니다.')) run('/MCust/Del_Edu', { eNo: p.eNo }, reload);
            break;
        case 'reg-save':
            if (valid(b.closest('tr'))) run('/MCust/Modify_Reg', { sNo: p.sNo, sCode: p.sCode, sDate: p.sDate, sAmt: p.sAmt, sMisu: p.sMisu, sMemo: p.sMemo }, reload);
            break;
        case 'reg-del':
            if (confirm('등록을 삭제합니다.')) run('/MCust/Del_Reg', { eNo: p.sNo }, reload);
            break;
        case 'cust-del':
            if (confirm('회원과 등록, 급수 기록을 모두 삭제합니다.')) run('/MCust/Del_Cust', { CustID: p.CustID }, () => { location.href = mcustUrl({ xGubun: 1 }); });
            break;
        case 'ledger':
            exportThenDownload('/MCust/ViewExcel', {
                CustNo: p.CustID, CustName: p.CustName, CustSex: p.CustSex, CustSchool: p.CustSchool, CustYear: p.CustYear,
                CustHTel: p.CustTel1, CustAddr: [p.CustAddr1, p.CustAddr2].filter(s => s).join(' ')
            }, '/MCust/DownloadView', 'f');
            break;
    }
});

document.addEventListener('submit', e => {
    const f = e.target;
    if (f.id === 'eduForm') {
        run('/MCust/Save_Edu', formParams(f), reload);
    } else if (f.id === 'regForm') {
        run('/MCust/Save_Reg', formParams(f), reload);
    } else if (f.classList.contains('form-inline')) {
        run('/MCust/Save_Cust', formParams(f), d => { location.href = mcustUrl({ xGubun: 2, CustID: d.cid }); });
    } else {
        return;
    }
    e.preventDefault();
});

// 등록할 에듀를 고르면 수강금액, 시간, 요일을 채운다.
document.addEventListener('change', async e => {
    const f = e.target.form;
    if (!f || f.id !== 'regForm' || e.target.name !== 'sCode') return;
    const d = await getJson('/MCust/Edu_Amt', { eCode: e.target.value });
    if (d.r === 'success') {
        f.elements.namedItem('sAmt').value = d.edu_Amt;
        f.elements.namedItem('sTime').value = d.edu_Time;
        f.elements.namedItem('sWeek').value = d.edu_Mon;
    }
});
