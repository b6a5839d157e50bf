<%@ Application Codebehind="Global.asax.cs" Inherits="EvlaTro.SOA.SSO.WebApiApplication" Language="C#" %>
