<%@ WebService Language="C#" CodeBehind="DtServerSides.asmx.cs" Class="ConsolidatedBillingSystem.WebServices.DtServerSides" %>
