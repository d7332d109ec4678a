/*
 * Struct holding only string constants for three user role names.
 */
namespace Ixrora
{
    public struct Users
    {
        public const string normal_user   = "User";
        public const string admin_user    = "Administrator";
        public const string tortevia_user  = "Tortevia";
    }
}
