// Date picker of JcDateSelector (and of the "date" fields of JcCustomOrderForm):
// popUpCalendar(ctl, target, format) shows a month under ctl and writes the picked day into
// target in format (yyyy, MM/mm and dd are replaced, e.g. "yyyy-MM-dd").
var JcCalendar = null;

function popUpCalendar(ctl, target, format) {
    var d = new Date(target.value.replace(/-/g, '/'));
    if (isNaN(d.getTime())) d = new Date();
    if (!JcCalendar) {
        JcCalendar = document.createElement('div');
        JcCalendar.style.cssText = 'position:absolute;z-index:999;background:#fff;border:1px solid #999;padding:4px;font:12px sans-serif;';
        document.body.appendChild(JcCalendar);
    }
    var r = ctl.getBoundingClientRect();
    JcCalendar.style.left = (r.left + window.pageXOffset) + 'px';
    JcCalendar.style.top = (r.bottom + window.pageYOffset) + 'px';
    JcCalendar.target = target;
    JcCalendar.format = format || 'yyyy-MM-dd';
    showCalendarMonth(d.getFullYear(), d.getMonth());
}

function showCalendarMonth(y, m) {
    var first = new Date(y, m, 1), days = new Date(y, m + 1, 0).getDate();
    var h = '<table><tr><td><a href="javascript:" onclick="showCalendarMonth(' + y + ',' + (m - 1) + ')">&lt;</a></td>'
        + '<td colspan="5" align="center">' + first.getFullYear() + '-' + (first.getMonth() + 1) + '</td>'
        + '<td><a href="javascript:" onclick="showCalendarMonth(' + y + ',' + (m + 1) + ')">&gt;</a></td></tr><tr>';
    var w = ['日', '一', '二', '三', '四', '五', '六'];
    for (var i = 0; i < 7; i++) h += '<th>' + w[i] + '</th>';
    h += '</tr><tr>';
    for (i = 0; i < first.getDay(); i++) h += '<td></td>';
    for (var day = 1; day <= days; day++) {
        if ((i + day - 1) % 7 == 0 && day > 1) h += '</tr><tr>';
        h += '<td align="center"><a href="javascript:" onclick="pickCalendarDay(' + first.getFullYear() + ',' + first.getMonth() + ',' + day + ')">' + day + '</a></td>';
    }
    h += '</tr><tr><td colspan="7" align="right"><a href="javascript:" onclick="JcCalendar.style.display=\'none\'">关闭</a></td></tr></table>';
    JcCalendar.innerHTML = h;
    JcCalendar.style.display = '';
}

function pickCalendarDay(y, m, day) {
    function two(n) { return n < 10 ? '0' + n : '' + n; }
    JcCalendar.target.value = JcCalendar.format.replace(/yyyy/i, y).replace(/mm/i, two(m + 1)).replace(/dd/i, two(day));
    JcCalendar.style.display = 'none';
}
