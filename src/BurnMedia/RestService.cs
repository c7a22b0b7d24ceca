/*
 * Talks to the imaging server's mobile service over HTTP GET, first to log in and then to list
 * studies. Login stores the returned user id, token and permissions, plus the username and
 * password, in the SessionManager singleton. GetListStudy reads the user id and token back from
 * that singleton. So SessionManager.CreateInstance must run before either call, and Login must
 * succeed before studies are listed. Both methods share one HttpClient that lives as long as the
 * service.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BurnMedia
{
    public class RestService
    {
        private const string ServerUrl = "http://imaging-server.example/ws/mobileservice.svc";
        private HttpClient httpClient;

        public RestService()
        {
            httpClient = new HttpClient();
        }

        public async Task<bool> Login(string username, string password)
        {
            bool isSuccess = false;
            // The UTF-8 bytes of the password are Base64-encoded before being put into the query
            // string.
            string pass = Convert.ToBase64String(Encoding.UTF8.GetBytes(password));
            var lastSynchTime = Properties.Settings.Default.lastSynchTime;
            // The default sync time is midnight today in the form dd/MM/yyyy 00:00:00.
            var date = DateTime.Now.ToString("dd/MM/yyyy") + " 00:00:00";
            DateTime savedSynchTime;
            // The saved time replaces the default only if it parses in exactly this format and
            // falls later than midnight today. A stale, empty or malformed setting keeps the
            // midnight default.
            if (DateTime.TryParseExact(lastSynchTime, "dd/MM/yyyy HH:mm:ss", null, DateTimeStyles.None, out savedSynchTime)
                && savedSynchTime > DateTime.Today)
            {
                date = lastSynchTime;
            }
            var uri = new Uri(ServerUrl + "/login" + "?username=" + Uri.EscapeDataString(username) + "&password=" + Uri.EscapeDataString(pass) + "&lastSynchTime=" + date);
            var response = await httpClient.GetAsync(uri);
            if (response.IsSuccessStatusCode)
            {
                dynamic model = JsonConvert.DeserializeObject(await response.Content.ReadAsStringAsync());
                if (model.success == true)
                {
                    isSuccess = true;
                    foreach (var permission in model.permissions)
                    {
                        Permission per = new Permission();
                        per.RoleIdd = (int)permission.roleIdd;
                        per.Modalities = (string)permission.modalities;
                        // Entries are appended without clearing the list, so a second login on the
                        // same session adds to the permissions already there.
                        SessionManager.GetInstance().Permissions.Add(per);
                    }
                    SessionManager.GetInstance().UserId = model.userId;
                    SessionManager.GetInstance().Token = model.token;
                    SessionManager.GetInstance().Username = username;
                    SessionManager.GetInstance().Password = password;
                }
            }
            // Returns false when the HTTP status is not a success or when success is not true. A
            // failed connection throws from GetAsync instead of returning false.
            return isSuccess;
        }

        public async Task<GetListStudyResponse> GetListStudy(List<int> stationIds, List<int> folderIds, GetListStudyFilter filters, int skip, int take)
        {
            var curUserId = SessionManager.GetInstance().UserId;
            var token = SessionManager.GetInstance().Token;
            var stationIdParam = "";
            var folderIdParam = "";
            var filterParam = "[]";
            if (stationIds != null)
            {
                // Joins the ids with commas, so [3, 7, 9] becomes "3,7,9". A null or empty list
                // leaves the parameter empty.
                for (var i = 0; i < stationIds.Count; i++)
                {
                    stationIdParam += stationIds[i];
                    if (i + 1 < stationIds.Count)
                    {
                        stationIdParam += ",";
                    }
                }
            }

            if (folderIds != null)
            {
                for (var i = 0; i < folderIds.Count; i++)
                {
                    folderIdParam += folderIds[i];
                    if (i + 1 < folderIds.Count)
                    {
                        folderIdParam += ",";
                    }
                }
            }
            // With no filter object, the server receives the empty JSON array "[]".
            if (filters != null)
            {
                filterParam = filters.ToJson();
            }
            // Only the filter JSON is escaped; the ids, user id and token are appended as they
            // are, and specialFilter is always sent as 0.
            var uri = new Uri(ServerUrl + "/liststudy" + "?stationIds=" + stationIdParam + "&folderIds=" + folderIdParam + "&filters=" + Uri.EscapeDataString(filterParam) + "&specialFilter=" + 0 + "&skip=" + skip + "&take=" + take + "&curUserId=" + curUserId + "&token=" + token);
            var response = await httpClient.GetAsync(uri);
            if (response.IsSuccessStatusCode)
            {
                var list = JsonConvert.DeserializeObject<GetListStudyResponse>(await response.Content.ReadAsStringAsync());
                if (list != null)
                {
                    return list;
                }
            }
            // Null is returned both for a non-success status and for a body that deserializes to
            // null.
            return null;
        }
    }
}
