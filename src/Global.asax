<%@ Application Codebehind="Global.asax.cs" Inherits="The_Merchant.MvcApplication" Language="C#" %>
