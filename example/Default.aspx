<%@ Page Language="C#" AutoEventWireup="true" Inherits="DotNetNuke.Framework.CDefault" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>LanraVexNews search example</title>
</head>
<body>
    <form id="Form" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <a href="Default.aspx?tabid=1">Search</a> | <a href="Default.aspx?tabid=2">Letters</a> |
        <a href="Default.aspx?tabid=3">Fields</a> | <a href="Default.aspx?tabid=4">Results</a>
        <asp:PlaceHolder ID="ContentPane" runat="server" />
    </form>
</body>
</html>
