<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvriRen.Modules.LanraVexNews.Search.ViewLanraVexNewsSearch" %>
<script type="text/javascript">
    function display(letter, url) { window.location.href = url; }
</script>
<div class="<%= MainDivClass %>">
    <asp:UpdatePanel ID="upSearch" runat="server">
        <ContentTemplate>
            <asp:Literal ID="litSettingsInfo" runat="server" Visible="false" />
            <asp:Label ID="lblMessage" runat="server" Visible="false" CssClass="NormalRed" Text="This search module has no settings yet." />
            <asp:PlaceHolder ID="phincludeAutoComplete" runat="server" />
            <asp:Panel ID="pnlSimpleSearch" runat="server" Visible="false">
                <span id="pnlSearchBoxValue" runat="server">
                    <asp:TextBox ID="tbSearchText" runat="server" CssClass="SearchBox" />
                    <asp:RequiredFieldValidator ID="rfvtbSearchText" runat="server" ControlToValidate="tbSearchText" Display="Dynamic" ErrorMessage="Enter the words to search for." />
                </span>
                <asp:LinkButton ID="btnSearch" runat="server" OnClick="btnSearch_Click" CssClass="SearchButton" Text="Search" />
            </asp:Panel>
            <asp:Panel ID="pnlAdvancedSearch" runat="server">
                <asp:PlaceHolder ID="phCustomFields" runat="server" />
            </asp:Panel>
            <asp:Literal ID="litSearchByLetter" runat="server" />
            <asp:PlaceHolder ID="phincludeParentDDLJavaScript" runat="server" />
            <asp:Literal ID="litIncludeDatePickerJavaScript" runat="server" />
            <asp:HiddenField ID="hfParenSelectedValue" runat="server" />
            <asp:HiddenField ID="hfLastSelectedIndexChanged" runat="server" />
            <asp:HiddenField ID="hfCFLastTriggerdByList" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
</div>
