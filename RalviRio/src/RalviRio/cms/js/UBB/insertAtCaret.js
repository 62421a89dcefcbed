// UBB buttons of JcUBB: put UBB tags around the selection of a text box.
function insertAtCaret(id, sOpen, sClose) {
    var t = document.getElementById(id);
    if (!t) return;
    var s = t.selectionStart, e = t.selectionEnd, v = t.value;
    t.value = v.substring(0, s) + sOpen + v.substring(s, e) + sClose + v.substring(e);
    t.focus();
    t.selectionStart = s + sOpen.length;
    t.selectionEnd = e + sOpen.length;
}

// url, img/image and color ask for their value; every other tag is [tag]...[/tag].
function ubbInsert(id, tag) {
    if (tag == 'url' || tag == 'img' || tag == 'image' || tag == 'color') {
        var p = prompt(tag == 'color' ? '颜色' : '地址', tag == 'color' ? 'red' : 'http://');
        if (!p) return;
        if (tag == 'url') insertAtCaret(id, '[url=' + p + ']', '[/url]');
        else if (tag == 'color') insertAtCaret(id, '[color=' + p + ']', '[/color]');
        else insertAtCaret(id, '[img]' + p, '[/img]');
        return;
    }
    insertAtCaret(id, '[' + tag + ']', '[/' + tag + ']');
}
