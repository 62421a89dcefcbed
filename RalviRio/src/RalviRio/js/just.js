// 搜索:到所选模块的列表页按关键字查找
function Search(sRootPath) {
    var sKeyword = document.getElementById("JustKeyword").value;
    var sModule = document.getElementById("JustModuleType").value;
    window.location.href = sRootPath + sModule + "/List.aspx?Keyword=" + escape(sKeyword);
}

// 表单检查:名为sName的输入框为空时提示sMessage并返回false
function JustRequire(oForm, sName, sMessage) {
    var oField = oForm.elements[sName];
    if (oField && !oField.disabled && oField.value.replace(/\s/g, "") == "") {
        alert(sMessage);
        oField.focus();
        return false;
    }
    return true;
}

function CheckGuestBookPost() {
    var f = document.getElementById("frmGuestBook");
    return JustRequire(f, "txtPosterName", "请填写昵称") && JustRequire(f, "txtContent", "请填写留言内容");
}

function CheckCommentPost() {
    var f = document.getElementById("txtContent").form;
    return JustRequire(f, "txtPosterName", "请填写评论人") && JustRequire(f, "txtContent", "请填写评论内容");
}

function CheckOrderPost() {
    var f = document.getElementById("txtPosterName").form;
    return JustRequire(f, "txtTitle", "请填写产品名称") && JustRequire(f, "txtPosterName", "请填写联系人")
        && JustRequire(f, "txtTelphone", "请填写联系电话");
}

function CheckCustomOrder() {
    var f = document.getElementById("OrderUser").form;
    return JustRequire(f, "OrderUser", "请填写姓名") && JustRequire(f, "LinkPhone", "请填写联系电话");
}

function CheckRegisterMember() {
    var f = document.getElementById("txtMemberID").form;
    if (!JustRequire(f, "txtMemberID", "请填写会员帐号") || !JustRequire(f, "txtPassword", "请填写会员密码")) return false;
    if (f.elements["txtPassword"].value != f.elements["txtCheckPassword"].value) {
        alert("两次输入的密码不一致");
        return false;
    }
    return true;
}

// 网站根路径:本脚本的地址去掉js/just.js
function JustRootPath() {
    var arrScript = document.getElementsByTagName("script");
    for (var i = 0; i < arrScript.length; i++) {
        var m = arrScript[i].src.match(/^(.*\/)js\/just\.js$/i);
        if (m) return m[1];
    }
    return "/";
}

// 应聘职位:调用JcMemberJobRecord.AddNewMemberJob
function AddMyJob(iJobID) {
    var x = new XMLHttpRequest();
    x.open("POST", JustRootPath() + "ajax/Just.CmsKenel.DAL.Member.JcMemberJobRecord,JalbeDexKenel.ashx?method=AddNewMemberJob", false);
    x.setRequestHeader("Content-Type", "application/x-www-form-urlencoded; charset=utf-8");
    x.send("iJobID=" + iJobID);
    var r = eval("(" + x.responseText + ")");
    var arrMessage = { "-1": "请先登录会员", "0": "您的应聘数已达上限", "1": "应聘成功", "2": "您已应聘过该职位,已更新应聘时间", "3": "请先在会员中心填写简历" };
    alert(r.error ? r.error : arrMessage[r.value]);
}

// 考试倒计时:txtExamineTime中的分钟数每分钟减1,到0时交卷
function CountExmaineTime() {
    var oTime = document.getElementById("txtExamineTime");
    window.setTimeout(function () {
        var iLeft = parseInt(oTime.value, 10) - 1;
        oTime.value = iLeft;
        if (iLeft > 0) CountExmaineTime();
        else document.getElementById("frmExam").submit();
    }, 60000);
}
