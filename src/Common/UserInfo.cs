/*
 * Session-stored user record whose lookup never returns null; an empty login_UserId marks no user.
 */
using System;
using System.Web;

// 目前登入者，存於 Session；未登入時為空的 UserInfo
[Serializable]
public class UserInfo
{
    public string login_UserId = "";

    public static UserInfo GetCurrent()
    {
        return HttpContext.Current.Session["UserInfo"] as UserInfo ?? new UserInfo();
    }
}
