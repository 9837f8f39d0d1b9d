/*
 * Connection types a user profile can report: wifi or three_g.
 */
namespace FyberPlugin
{
    public enum UserConnection
    {
        wifi,
        three_g
    }
}
