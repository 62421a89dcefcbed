<%@ Page Language="C#" ContentType="image/gif" Inherits="RalviRio.IxdeLor.VerifyImage" %>
