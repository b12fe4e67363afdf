namespace Ide.Server.Pages
{
    /// <summary>
    /// The pages PageBuilder returns: one embedded &lt;name&gt;.html each.
    /// </summary>
    public enum PageType
    {
        Login,
        Chat,
        AccessDenied,
        AuthSuccess,
        AuthFailure
    }
}
