/*
 * Gender choices a user profile can report: male, female or other.
 */
namespace FyberPlugin
{
    public enum UserGender
    {
        male,
        female,
        other
    }
}
