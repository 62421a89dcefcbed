// 后台内容表单的脚本:转向链接、搜索回传、下载/图片地址和投票选项的增删、从上传文件管理中选择文件
function ShowExternalUrl(box, sUrlID, sContentID) {
    document.getElementById(sUrlID).disabled = !box.checked;
    document.getElementById(sContentID).style.display = box.checked ? "none" : "";
}

// 自定义视图:隐藏按钮 btn_<TagName> 把表单元素 <TagName> 设为不显示(Admin_LayoutHandler 写入频道布局文件)
function HideLayout(button, iLayout) {
    var sTagName = button.id.substring(4);
    var x = new XMLHttpRequest();
    x.open("GET", "Admin_LayoutHandler.aspx?layout=" + iLayout + "&channelid=" + document.getElementById("hidChannelID").value
        + "&laycontent=" + sTagName + "|false&t=" + new Date().getTime(), false);
    x.send(null);
    if (x.responseText == "true") document.getElementById(sTagName).style.display = "none";
}

// 搜索表单回传到 type=manage 的地址
function SearchPost(f) {
    f.action = "?type=manage&" + location.search.substring(1).replace(/(^|&)(type|page)=[^&]*/ig, "");
}

// 复制容器中的第一个选项框,清空其中的文本框,加上删除按钮
function AddOption(container) {
    var first = container.getElementsByTagName("div")[0];
    var item = first.cloneNode(true);
    var inputs = item.getElementsByTagName("input");
    for (var i = inputs.length - 1; i >= 0; i--) {
        if (inputs[i].type == "button") inputs[i].parentNode.removeChild(inputs[i]);
        else if (inputs[i].type == "text") inputs[i].value = "";
    }
    var del = document.createElement("input");
    del.type = "button";
    del.value = "删除";
    del.onclick = function () { RemoveVoteOption(this); };
    item.appendChild(del);
    container.appendChild(item);
}
function AddNewDownUrl(container) { AddOption(container); }
function AddNewPicUrl(container) { AddOption(container); }
function RemoveVoteOption(button) { button.parentNode.parentNode.removeChild(button.parentNode); }

// 打开上传文件管理,选中的文件地址写回 input
var UpfileTarget = null;
function SelectUpfile(input, sType) {
    UpfileTarget = input;
    window.open("../IxdeLor/UpfileManage.aspx?type=" + sType, "Upfile", "width=640,height=480,scrollbars=yes");
}
function SelectFile(input) { SelectUpfile(input, "file"); }
function SelectPicture(input) { SelectUpfile(input, "image"); }
