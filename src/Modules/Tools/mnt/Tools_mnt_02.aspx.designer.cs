// 頁面 runat="server" 控制項欄位（由 ASP.modules_tools_mnt_tools_mnt_02_aspx 指定）

public partial class Modules_Tools_mnt_Tools_mnt_02
{
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl Tools_mnt_02;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl qryAB_CATEGORY;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divAB_CATEGORY;
}
