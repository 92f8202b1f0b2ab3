namespace ASP
{
    // 應用程式類別（頁面的 ApplicationInstance 屬性以此型別取用）
    public class global_asax : System.Web.HttpApplication
    {
    }
}
