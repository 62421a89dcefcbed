<%@ Page Language="C#" Inherits="RalviRio.IxdeLor.VerifyImage" %>
