<%@ Page Language="C#" AutoEventWireup="true" Inherits="Modules_Tools_mnt_Tools_mnt_01" %>

<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
	<title></title>
</head>
<body>
	<div id="Tools_mnt_01" runat="server" class="hidden main">
		<div id="divFB_NEWSPAPER" runat="server" class="buildControl inlineblock param" custom="select"></div>
		<div id="divFB_LAYOUT" runat="server" class="buildControl inlineblock param" custom="select"></div>
		<div id="divFB_COUNT" runat="server" class="buildControl inlineblock param" custom="select"></div>
		<div id="divFB_WAY" runat="server" class="buildControl inlineblock param" custom="select"></div>
		<div id="divFB_WHERE" runat="server" class="buildControl inlineblock param" custom="select"></div>
		<div id="divFB_EXPERT" runat="server" class="buildControl inlineblock param" custom="select"></div>
		<div id="divFB_INFLICTER_SEX" runat="server" class="buildControl inlineblock param" custom="select"></div>
		<div id="divFB_INFLICTER_MARRIAGE" runat="server" class="buildControl inlineblock param" custom="select"></div>
		<div id="divFB_INFLICTER_SUICIDE" runat="server" class="buildControl inlineblock param" custom="select"></div>
		<div id="divFB_INFLICTER_DISEASE" runat="server" class="buildControl inlineblock param" custom="select"></div>
		<div id="divFB_INFLICTER_SPIRIT" runat="server" class="buildControl inlineblock param" custom="select"></div>
		<div id="divFB_INFLICTER_WINE" runat="server" class="buildControl inlineblock param" custom="select"></div>
		<div id="divFB_INFLICTER_LERRER" runat="server" class="buildControl inlineblock param" custom="select"></div>
		<div id="divFB_INFLICTER_RECORD" runat="server" class="buildControl inlineblock param" custom="select"></div>
		<div id="divFB_INFLICTER_FACTOR" runat="server" class="buildControl inlineblock param" custom="select"></div>
		<div id="divFB_INFLICTER_RESULT" runat="server" class="buildControl inlineblock param" custom="select"></div>
		<div id="divFB_BETWEEN" runat="server" class="buildControl inlineblock param" custom="select"></div>
		<div id="divFB_RELATIONSHIP" runat="server" class="buildControl inlineblock param" custom="select"></div>
		<div id="divFB_KIND" runat="server" class="buildControl inlineblock param" custom="select"></div>
		<div id="divFB_VICTIM_SEX" runat="server" class="buildControl inlineblock param" custom="select"></div>
		<div id="divFB_VICTIM_MURDER" runat="server" class="buildControl inlineblock param" custom="select"></div>
		<div id="divFB_VICTIM_SPIRIT" runat="server" class="buildControl inlineblock param" custom="select"></div>
		<div id="divFB_VICTIM_DISEASE" runat="server" class="buildControl inlineblock param" custom="select"></div>
		<div id="divFB_VICTIM_RESULT" runat="server" class="buildControl inlineblock param" custom="select"></div>
	</div>
</body>
</html>
