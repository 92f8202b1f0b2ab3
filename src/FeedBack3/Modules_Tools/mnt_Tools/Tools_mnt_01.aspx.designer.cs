// 頁面 runat="server" 控制項欄位（Tools_mnt_01.aspx）

public partial class Modules_Tools_mnt_Tools_mnt_01
{
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl Tools_mnt_01;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divFB_NEWSPAPER;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divFB_LAYOUT;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divFB_COUNT;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divFB_WAY;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divFB_WHERE;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divFB_EXPERT;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divFB_INFLICTER_SEX;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divFB_INFLICTER_MARRIAGE;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divFB_INFLICTER_SUICIDE;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divFB_INFLICTER_DISEASE;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divFB_INFLICTER_SPIRIT;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divFB_INFLICTER_WINE;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divFB_INFLICTER_LERRER;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divFB_INFLICTER_RECORD;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divFB_INFLICTER_FACTOR;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divFB_INFLICTER_RESULT;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divFB_BETWEEN;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divFB_RELATIONSHIP;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divFB_KIND;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divFB_VICTIM_SEX;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divFB_VICTIM_MURDER;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divFB_VICTIM_SPIRIT;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divFB_VICTIM_DISEASE;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divFB_VICTIM_RESULT;
}
