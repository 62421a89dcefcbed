<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalviRio.Admin.Admin_LayoutHandler" %>
