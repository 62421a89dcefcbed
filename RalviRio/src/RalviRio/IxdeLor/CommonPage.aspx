<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalviRio.IxdeLor.CommonPage" %>
