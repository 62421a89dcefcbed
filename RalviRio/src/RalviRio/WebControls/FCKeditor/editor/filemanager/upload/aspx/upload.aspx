<%@ Page Language="C#" AutoEventWireup="false" Inherits="Just.CmsKenel.Upload.Uploader" %>
