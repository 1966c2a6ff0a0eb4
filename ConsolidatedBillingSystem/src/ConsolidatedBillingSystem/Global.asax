<%@ Application Codebehind="Global.asax.cs" Inherits="ConsolidatedBillingSystem.Global" Language="C#" %>
