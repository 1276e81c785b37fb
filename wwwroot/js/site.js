// 화면들이 같이 쓰는 스크립트: 동작을 불러 JSON을 받고, 엑셀을 만든 뒤 내려받는다.
function qs(params) {
    return new URLSearchParams(params || {}).toString();
}

async function getJson(url, params) {
    const res = await fetch(url + '?' + qs(params));
    if (!res.ok) {
        throw new Error(url + ': ' + res.status);
    }
    return res.json();
}

function formParams(form) {
    return Object.fromEntries(new FormData(form));
}

// exportUrl이 파일을 만들면 downloadUrl로 내려받는다. nameKey가 있으면 JSON의 그 값을 fileName으로 넘긴다.
async function exportThenDownload(exportUrl, params, downloadUrl, nameKey) {
    const data = await getJson(exportUrl, params);
    location.href = downloadUrl + (nameKey ? '?fileName=' + encodeURIComponent(data[nameKey]) : '');
}
