<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalviRio.IxdeLor.GetAnnounce" ContentType="text/javascript" %>
