// 搜索:到所选模块的列表页按关键字查找
function Search(sRootPath) {
    var sKeyword = document.getElementById("JustKeyword").value;
    var sModule = document.getElementById("JustModuleType").value;
    window.location.href = sRootPath + sModule + "/List.aspx?Keyword=" + escape(sKeyword);
}
