/*
 * Pairs a role id with its modalities string, filled at login.
 */
namespace BurnMedia
{
    public class Permission
    {
        public int RoleIdd { get; set; }
        public string Modalities { get; set; }
    }
}
