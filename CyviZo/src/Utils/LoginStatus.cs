namespace CyviZo.Utils
{
    public enum LoginStatus { LoginOk, LoginFailed }
}
