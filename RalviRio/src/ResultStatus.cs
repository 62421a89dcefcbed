// The status passed to JcPage.ShowResult(string, int) and WriteLog(string, int), stored in
// JT_AdminLog.Status. The pages name the same four values under many names:
// 0 = added or changed, 1 = deleted or another action done, 2 = warning, 3 = error.
public static class ResultType { public const int Normal = 0, Success = 0, Successful = 1, Info = 1, Failed = 3; }
public static class RmType { public const int MsgInfo = 0, MsgRight = 1, MsgErr = 3; }
public static class JcCmsEnum { public static class ErrorType { public const int Success = 0, Ok = 1, Error = 3; } }
public static class JcResultButtonType { public const int OK = 1, Back = 1, Warning = 2, Error = 3; }
public static class emLogLevel { public const int Normal = 0, Error = 3; }
public static class emResultType { public const int Succeed = 0, Warning = 1; }
public static class EnumResult { public const int iconSucceed = 0, iconInformation = 1, iconError = 3; }
public static class EnumLogType { public const int ErrorMsg = 3; }
public static class EuLogType { public const int Runtime = 3; }
public static class LogType { public const int Error = 3; }
public static class TipsEnmu { public const int successful = 1, faild = 3; }
public static class JcLogLevel { public const int Error = 3; }
public static class JcLogOption { public const int Warning = 3; }
public static class JcMessageIcon { public const int Success = 0; }
public static class JcLog { public static class OpLogType { public const int Error = 3; } }
namespace JalbeDex.Base { public static class JMessageBoardType { public const int Hit = 0, Yes = 1, Error = 3; } }
