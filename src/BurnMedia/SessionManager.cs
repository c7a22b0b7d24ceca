/*
 * Keeps the current session's user id, token, credentials, permissions and local folder names in
 * one shared static instance. GetInstance returns null until CreateInstance has run.
 * DeleteInstance clears the instance, and a later CreateInstance starts again with an empty
 * permission list and logged-out state.
 */
using System.Collections.Generic;

namespace BurnMedia
{
    public class SessionManager
    {
        public string Domain = "http://imaging-server.example";
        public string UserId { get; set; }
        public string Token { get; set; }
        public bool IsLogined { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string ExtractPath { get; set; }
        public string CacheDicomPath { get; set; }
        public List<Permission> Permissions { get; set; }
        private static SessionManager instance;
        public string AppPath;
        public SessionManager() {
            Permissions = new List<Permission>();
            // Both folder names start with a backslash, so they are combined with a base path by
            // plain concatenation.
            ExtractPath = "\\pacs_unzip";
            CacheDicomPath = "\\cache";
            IsLogined = false;
        }
        public static SessionManager GetInstance() {
            return instance;
        }

        public static void CreateInstance()
        {
            instance = new SessionManager();
        }

        public static void DeleteInstance()
        {
            instance = null;
        }
    }
}
