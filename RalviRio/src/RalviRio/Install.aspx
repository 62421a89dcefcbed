<%@ Page Language="C#" Inherits="RalviRio.Install" %>
