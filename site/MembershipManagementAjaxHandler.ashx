<%@ WebHandler Language="C#" Class="Coding4Fun.Web.MembershipManagementAjaxHandler" %>
