// Functions the pages' generated rows, menus and scripts call, for a current browser.
// Dialogs: there is no showModalDialog, so a dialog is an iframe laid over the top window.
// A page in it sets window.returnValue and calls window.top.close(), which closes the
// dialog and hands the value to the function the opener gave.

var commonBase = (document.currentScript ? document.currentScript.src : location.href).replace(/js\/common\.js.*$/, '');

function showModal(url, done, w, h) {
    url = new URL(url, location.href).href;
    var top = window.top;
    if (top !== window && top.showModal) return top.showModal(url, done, w, h);
    var mask = document.createElement('div');
    mask.className = 'modal-mask';
    mask.style.cssText = 'position:fixed;left:0;top:0;right:0;bottom:0;background:rgba(0,0,0,.3);z-index:1000';
    var frame = document.createElement('iframe');
    frame.name = 'modal' + (window.modals || []).length;
    frame.src = url;
    frame.style.cssText = 'position:absolute;left:50%;top:40px;background:#fff;border:1px solid #666;' +
        'width:' + (w || '760px') + ';height:' + (h || '520px') + ';transform:translateX(-50%);max-width:96%;max-height:90%';
    var x = document.createElement('a');
    x.textContent = '×';
    x.href = 'javascript:void(0)';
    x.style.cssText = 'position:absolute;right:8px;top:8px;font-size:24px;color:#fff;text-decoration:none';
    x.onclick = function () { closeModal(); };
    mask.appendChild(frame);
    mask.appendChild(x);
    document.body.appendChild(mask);
    window.modals = (window.modals || []).concat([{ mask: mask, frame: frame, done: done }]);
}

// The value the page in the dialog left in window.returnValue (ShowModal.aspx holds it in its frame).
function modalValue(win) {
    if (!win) return undefined;
    if (win.returnValue !== undefined) return win.returnValue;
    for (var i = 0; i < win.frames.length; i++) {
        var v = modalValue(win.frames[i]);
        if (v !== undefined) return v;
    }
    return undefined;
}

function closeModal() {
    var m = window.modals.pop();
    var value = modalValue(m.frame.contentWindow);
    m.mask.parentNode.removeChild(m.mask);
    if (m.done) m.done(value);
}

if (window === window.top) {
    var closeWindow = window.close;
    window.close = function () {
        if (window.modals && window.modals.length) closeModal();
        else closeWindow.call(window);
    };
}

// Opens a page under /aspx/ in ShowModal.aspx (its query string written with ~ for &) and reloads this page after.
function openModal(url, w, h) {
    showModal(commonBase + 'aspx/ShowModal.aspx?url=' + encodeURIComponent(url.replace(/&/g, '~')), function () {
        location.href = location.href;
    }, w, h);
}

// Marks the clicked row of grid gridId and keeps its key in the hidden field hiddenId.
function OnRowClick(gridId, hiddenId, value) {
    var grid = document.getElementById(gridId);
    var row = window.event ? window.event.target.closest('tr') : null;
    if (grid) {
        var rows = grid.getElementsByTagName('tr');
        for (var i = 0; i < rows.length; i++) rows[i].style.backgroundColor = '';
    }
    if (row) row.style.backgroundColor = '#C6E2FF';
    var hd = document.getElementById(hiddenId);
    if (hd) hd.value = value;
}

// Double click on a row: the edit page url (under /aspx/) for record id, in a dialog of size w x h.
function Ondbclk(url, id, w, h) {
    // holiday_mx passes (url, per_id, hdid, yn): arguments that are no sizes go along as hdid and yn
    if (w && !/px$|%$/.test(w)) return openModal(url + '?id=' + id + '&hdid=' + w + '&yn=' + (h || ''));
    openModal(url + '?id=' + id, /px$|%$/.test(w || '') ? w : null, /px$|%$/.test(h || '') ? h : null);
}

function OnRowClickRefresh(url, id) {
    Ondbclk(url, id);
}

// Keeps the keys of the checked rows (the checkboxes' values) in tbhSelectID, comma separated.
function chkSelected() {
    var ids = [];
    var boxes = document.querySelectorAll('table input[type=checkbox]');
    for (var i = 0; i < boxes.length; i++)
        if (boxes[i].checked && boxes[i].value && boxes[i].value !== 'on') ids.push(boxes[i].value);
    var hd = document.getElementById('tbhSelectID');
    if (hd) hd.value = ids.join(',');
}

// Row click in a list whose details show in another frame.
function OnTRClick(gridId, hdnIndex, hdnMode, frame, url) {
    var row = window.event ? window.event.target.closest('tr') : null;
    OnRowClick(gridId, hdnIndex, row ? row.rowIndex : '');
    if (frame) frame.location.href = url;
}

// Menu of /frame/list.aspx: shows or hides group n; ShowSession names the page opened.
function menu(n) {
    var sub = document.getElementById('submenu_' + n);
    if (sub) sub.style.display = sub.style.display === 'none' ? '' : 'none';
}

function ShowSession(str) {
    window.top.document.title = str.replace(',', ' - ');
}

// Menu of /html/main.html: opens url in a tab of its own, or shows the tab already open.
function addTab(title, url) {
    var top = window.top, doc = top.document;
    var heads = doc.getElementById('tab-heads'), bodies = doc.getElementById('tab-bodies');
    var all = bodies.getElementsByTagName('iframe'), found = null;
    for (var i = 0; i < all.length; i++) {
        all[i].style.display = 'none';
        if (all[i].title === title) found = all[i];
    }
    if (!found) {
        found = doc.createElement('iframe');
        found.title = title;
        found.src = new URL(url, location.href).href;
        found.style.cssText = 'width:100%;height:100%;border:0';
        bodies.appendChild(found);
        var head = doc.createElement('a');
        head.href = 'javascript:void(0)';
        head.textContent = title;
        head.style.cssText = 'margin-right:12px';
        head.onclick = function () { addTab(title, url); };
        heads.appendChild(head);
    }
    found.style.display = '';
}
