/*
 * Lists nine password-related operation kinds, numbered implicitly from zero at Login.
 */
namespace WeltaTra.Models
{
    public enum PasswordOperationType
    {
        Login,
        ForgotPassword,
        Disabled,
        Enabled,
        Settings,
        Delete,
        Created,
        Cancel,
        LostKey
    }
}
