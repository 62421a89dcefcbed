// 代用品(stand-in):代替外部库 Ajax.NET(程序集 Ajax),只有本项目调用到的成员.
// [AjaxMethod] 标出可从脚本调用的方法;Utility.RegisterTypeForAjax(Type) 把该类型的客户端代理脚本写入页面,
// 脚本里用 类名.方法(参数1, ..., 回调) 调用,回调收到的 res.value 是返回值,res.error 是异常信息;
// 不带回调时同步调用并直接返回 res.
// 代理以 POST 请求 ajax/<类型全名>,<程序集名>.ashx?method=<方法名>&<页面自己的查询串>,参数按参数名以表单编码(UTF-8)提交;
// 该路径在 web.config 中注册为 path="ajax/*.ashx" type="Ajax.PageHandlerFactory, Ajax",
// 处理程序按特性要求的会话访问调用服务器上的方法(页面类的实例方法在带有当前请求的新页面实例上调用),
// 以 JSON {"value":..., "error":...} 返回结果.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.SessionState;
using System.Web.UI;

namespace Ajax
{
	/// <summary>
	/// Ajax方法需要的会话访问
	/// </summary>
	public enum HttpSessionStateRequirement
	{
		None,
		Read,
		ReadWrite
	}

	/// <summary>
	/// 标出可由客户端脚本调用的方法
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class AjaxMethodAttribute : Attribute
	{
		public AjaxMethodAttribute() : this(HttpSessionStateRequirement.None)
		{
		}

		public AjaxMethodAttribute(HttpSessionStateRequirement requirement)
		{
			RequireSessionState = requirement;
		}

		public HttpSessionStateRequirement RequireSessionState { get; private set; }
	}

	/// <summary>
	/// 向页面注册类型的客户端代理
	/// </summary>
	public static class Utility
	{
		private const string CoreScript = @"function Ajax_Invoke(url, method, names, args) {
	var cb = typeof args[names.length] == 'function' ? args[names.length] : null, body = [];
	for (var i = 0; i < names.length; i++) body.push(names[i] + '=' + encodeURIComponent(args[i] == null ? '' : args[i]));
	var x = window.XMLHttpRequest ? new XMLHttpRequest() : new ActiveXObject('Microsoft.XMLHTTP');
	x.open('POST', url + '?method=' + method + location.search.replace('?', '&'), cb != null);
	x.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded; charset=utf-8');
	var done = function () {
		var r;
		try { r = window.JSON ? JSON.parse(x.responseText) : eval('(' + x.responseText + ')'); }
		catch (e) { r = { value: null, error: x.status + ' ' + x.statusText }; }
		r.request = x; r.context = args[names.length + 1];
		if (cb != null) cb(r);
		return r;
	};
	if (cb != null) x.onreadystatechange = function () { if (x.readyState == 4) done(); };
	x.send(body.join('&'));
	return cb != null ? null : done();
}
";

		/// <summary>
		/// 把类型中带[AjaxMethod]的方法的客户端代理写入当前页面
		/// </summary>
		public static void RegisterTypeForAjax(Type type)
		{
			Page page = HttpContext.Current.Handler as Page;
			if (page == null)
			{
				throw new InvalidOperationException("RegisterTypeForAjax只能在页面中调用");
			}
			string url = VirtualPathUtility.AppendTrailingSlash(HttpRuntime.AppDomainAppVirtualPath) + "ajax/"
				+ type.FullName + "," + type.Assembly.GetName().Name + ".ashx";
			page.ClientScript.RegisterClientScriptBlock(typeof(Utility), "Ajax_Invoke", CoreScript, true);
			page.ClientScript.RegisterClientScriptBlock(typeof(Utility), type.AssemblyQualifiedName, GetProxyScript(type, url), true);
		}

		private static string GetProxyScript(Type type, string url)
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("var {0} = {{", type.Name);
			List<string> written = new List<string>();
			foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static))
			{
				if (written.Contains(method.Name) || !method.IsDefined(typeof(AjaxMethodAttribute), true))
				{
					continue;
				}
				List<string> names = new List<string>();
				foreach (ParameterInfo p in method.GetParameters())
				{
					names.Add(p.Name);
				}
				sb.AppendFormat("{0}\n\t{1}: function ({2}) {{ return Ajax_Invoke('{3}', '{1}', [{4}], arguments); }}",
					written.Count > 0 ? "," : "", method.Name, String.Join(", ", names.ToArray()), url,
					names.Count > 0 ? "'" + String.Join("', '", names.ToArray()) + "'" : "");
				written.Add(method.Name);
			}
			sb.Append("\n};");
			return sb.ToString();
		}

		/// <summary>
		/// 类型中名为sName且带[AjaxMethod]的公共方法,没有时返回null
		/// </summary>
		internal static MethodInfo FindMethod(Type type, string sName)
		{
			foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static))
			{
				if (method.Name == sName && method.IsDefined(typeof(AjaxMethodAttribute), true))
				{
					return method;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// ajax/*.ashx 的处理程序工厂:按方法的会话要求选出处理程序
	/// </summary>
	public class PageHandlerFactory : IHttpHandlerFactory
	{
		public IHttpHandler GetHandler(HttpContext context, string requestType, string url, string pathTranslated)
		{
			Type type = Type.GetType(Path.GetFileNameWithoutExtension(context.Request.FilePath), false);
			MethodInfo method = type == null ? null : Utility.FindMethod(type, context.Request.QueryString["method"]);
			if (method == null)
			{
				throw new HttpException(404, "没有找到Ajax方法");
			}
			AjaxMethodAttribute attr = (AjaxMethodAttribute)method.GetCustomAttributes(typeof(AjaxMethodAttribute), true)[0];
			switch (attr.RequireSessionState)
			{
				case HttpSessionStateRequirement.ReadWrite:
					return new AjaxSessionHandler(type, method);
				case HttpSessionStateRequirement.Read:
					return new AjaxReadOnlySessionHandler(type, method);
				default:
					return new AjaxHandler(type, method);
			}
		}

		public void ReleaseHandler(IHttpHandler handler)
		{
		}
	}

	/// <summary>
	/// 调用一个Ajax方法并以JSON返回其结果(无会话)
	/// </summary>
	public class AjaxHandler : IHttpHandler
	{
		private readonly Type type;
		private readonly MethodInfo method;

		public AjaxHandler(Type type, MethodInfo method)
		{
			this.type = type;
			this.method = method;
		}

		public bool IsReusable
		{
			get { return false; }
		}

		public void ProcessRequest(HttpContext context)
		{
			JavaScriptSerializer serializer = new JavaScriptSerializer();
			serializer.RegisterConverters(new JavaScriptConverter[] { new DataTableConverter() });
			string sValue = "null", sError = "null";
			try
			{
				string sBody = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
				NameValueCollection form = HttpUtility.ParseQueryString(sBody, Encoding.UTF8);
				ParameterInfo[] parameters = method.GetParameters();
				object[] args = new object[parameters.Length];
				for (int i = 0; i < parameters.Length; i++)
				{
					args[i] = ToParameter(form[parameters[i].Name], parameters[i].ParameterType);
				}
				object target = method.IsStatic ? null : Activator.CreateInstance(type);
				if (target is Page)
				{
					// Mono 的 Page.SetContext(内部方法)给页面接上当前请求,页面的 Request/Response/Cache 才可用
					typeof(Page).GetMethod("SetContext", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, new object[] { context });
				}
				sValue = serializer.Serialize(method.Invoke(target, args));
			}
			catch (Exception e)
			{
				if (e is TargetInvocationException && e.InnerException != null)
				{
					e = e.InnerException;
				}
				sError = serializer.Serialize(e.Message);
			}
			context.Response.ContentType = "application/json";
			context.Response.ContentEncoding = Encoding.UTF8;
			context.Response.Write("{\"value\":" + sValue + ",\"error\":" + sError + "}");
		}

		private static object ToParameter(string sValue, Type type)
		{
			if (type == typeof(string))
			{
				return sValue;
			}
			if (String.IsNullOrEmpty(sValue))
			{
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
			type = Nullable.GetUnderlyingType(type) ?? type;
			if (type.IsEnum)
			{
				return Enum.Parse(type, sValue, true);
			}
			return Convert.ChangeType(sValue, type, CultureInfo.InvariantCulture);
		}
	}

	public class AjaxReadOnlySessionHandler : AjaxHandler, IReadOnlySessionState
	{
		public AjaxReadOnlySessionHandler(Type type, MethodInfo method) : base(type, method)
		{
		}
	}

	public class AjaxSessionHandler : AjaxHandler, IRequiresSessionState
	{
		public AjaxSessionHandler(Type type, MethodInfo method) : base(type, method)
		{
		}
	}

	/// <summary>
	/// DataTable 写成 {Columns:[列名...], Rows:[{列名:值...}...]}
	/// </summary>
	internal class DataTableConverter : JavaScriptConverter
	{
		public override IEnumerable<Type> SupportedTypes
		{
			get { return new Type[] { typeof(DataTable) }; }
		}

		public override IDictionary<string, object> Serialize(object obj, JavaScriptSerializer serializer)
		{
			DataTable table = (DataTable)obj;
			List<string> columns = new List<string>();
			foreach (DataColumn column in table.Columns)
			{
				columns.Add(column.ColumnName);
			}
			List<object> rows = new List<object>();
			foreach (DataRow row in table.Rows)
			{
				Dictionary<string, object> values = new Dictionary<string, object>();
				foreach (DataColumn column in table.Columns)
				{
					values[column.ColumnName] = row.IsNull(column) ? null : row[column];
				}
				rows.Add(values);
			}
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["Columns"] = columns;
			result["Rows"] = rows;
			return result;
		}

		public override object Deserialize(IDictionary<string, object> dictionary, Type type, JavaScriptSerializer serializer)
		{
			throw new NotSupportedException();
		}
	}
}
