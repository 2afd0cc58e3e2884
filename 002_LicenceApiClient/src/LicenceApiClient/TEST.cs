/*
 * Manual test routines that each call WebApiClient.Initialize for a server, run one licence
 * operation synchronously and return a readable report of request and result. CreateLicence builds
 * a LicenceItem, keeps it in the static licence field and sends it. UpdateLicence modifies and
 * resends that same object, so CreateLicence must run first in the process. The other routines use
 * the fixed licence ID or customer number.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace LicenceApiClient
{
    public static class TEST
    {
        public const string licID = "EBCB4E5C-A46D-4659-96CA-B11EB604B4E4";
        /// <summary>
        /// Null until CreateLicence runs; UpdateLicence before that throws NullReferenceException.
        /// </summary>
        private static LicenceItem licence;

        public static string CreateLicence()
        {
            var sw = new StringBuilder();
            sw.AppendLine($"Request");
            // Every routine initializes the client itself before its request instead of relying on
            // an earlier call.
            WebApiClient.Initialize("https://server-alpha.example", "<api-key>", "<api-token>");
            licence = new LicenceItem();
            licence.CustomerNo = "J5R59";
            licence.ContractNo = "CN-1454";
            licence.LicenseID = "EBCB4E5C-A46D-4659-96CA-B11EB604B4E4";
            licence.Software = DefaultValues.ValidSoftwareNames[0];
            licence.LicenceState = LicenceStateEnum.Aktiv;
            licence.Seats = 2;
            licence.Expiry_Date = new DateTime(2026, 12, 31).ToShortDateString();
            // The contact text contains '&', the separator used by LicencePropertyStore;
            // CreateString prints it as "Und".
            licence.Contact = "Test-Bearbeiter" + '&'.ToString() + "HAHA&SGTest-Bearbeiter" + '&'.ToString() + "HAHA";
            licence.LicenceUsage = LicenceUsageEnum.Kommerziell;
            licence.LastWrite = DateTime.Now;
            sw.Append(CreateString(licence));
            // Blocks the calling thread until the async request finishes; the result is written
            // into the report through its ToString.
            var result = WebApiClient.AddLicenceItem(licence).GetAwaiter().GetResult();
            sw.AppendLine("");
            sw.AppendLine($"Result");
            sw.AppendLine($"{result}");
            return sw.ToString();
        }

        public static string UpdateLicence()
        {
            var sw = "Expire UPDATE" + Environment.NewLine;
            WebApiClient.Initialize("https://server-beta.example", "<api-key>", "<api-token>");
            // Expiry set to yesterday, so the resent item is already expired.
            licence.Expiry_Date = DateTime.Now.AddDays(-1).ToShortDateString();
            var result = WebApiClient.PostLicenceItems(new List<LicenceItem>() { licence }).GetAwaiter().GetResult();
            return sw + "Result" + Environment.NewLine + result + Environment.NewLine + "--" + Environment.NewLine;
        }

        public static string DeleteLicence()
        {
            var sw = "Delete: ";
            WebApiClient.Initialize("https://server-gamma.example", "<api-key>", "<api-token>");
            var result = WebApiClient.DeleteLicenceItem("EBCB4E5C-A46D-4659-96CA-B11EB604B4E4").GetAwaiter().GetResult();
            sw += $"{StringLookup.GetString(5171)}{result}" + Environment.NewLine + "--" + Environment.NewLine;
            return sw;
        }

        public static string CheckOut(string machineName, string user)
        {
            WebApiClient.Initialize("https://server-gamma.example", "<api-key>", "<api-token>");
            string result = string.Empty;
            // The out parameter receives the message text that is appended to the report after the
            // lookup string.
            var Licres = CheckLicense.CheckOut(null, "EBCB4E5C-A46D-4659-96CA-B11EB604B4E4", DefaultValues.ValidSoftwareNames[0], machineName, user, false, out result);
            return $"Request:" + Environment.NewLine + $"machineName='{machineName}'  user={user}" + Environment.NewLine + $"CheckLicence: {Licres}" + Environment.NewLine + StringLookup.GetString(2525) + $"{result}" + Environment.NewLine;
        }

        public static string GetAllLicenceInfo()
        {
            var sb = new StringBuilder();
            sb.AppendLine(StringLookup.GetString(2172));
            WebApiClient.Initialize(StringLookup.GetString(2142), StringLookup.GetString(2218), StringLookup.GetString(2184));
            // "No Result" when the table has no rows; otherwise only the first row is listed, one
            // name and value line per column.
            var res = frmLicenseRequest.GetFullLicenceInfo("SomeThing");
            if (res.Rows.Count == 0)
                return "No Result";
            sb.AppendLine($"Result");
            foreach (System.Data.DataColumn column in res.Columns)
            {
                sb.AppendLine($"{column.ColumnName} , {res.Rows[0][column]}");
            }
            return sb.ToString();
        }

        public static string CheckIn(string machineName, string user)
        {
            WebApiClient.Initialize("https://server-beta.example", "<api-key>", "<api-token>");
            string result = string.Empty;
            var Licres = LicenceManager.CheckIn(DefaultValues.ValidSoftwareNames[0], "J5R59", machineName, user, out result);
            return $"Request:" + Environment.NewLine + $"machineName='{machineName}'  user={user}" + Environment.NewLine + $"CheckLicence: {Licres}" + Environment.NewLine + StringLookup.GetString(2983) + $"{result}" + Environment.NewLine;
        }

        /// <summary>
        /// Formats a LicenceItem as key=value lines; Contact must be non-null because Replace is
        /// called on it.
        /// </summary>
        private static string CreateString(LicenceItem licence)
        {
            var sb = new StringBuilder();
            sb.AppendLine($"CustomerNo={licence.CustomerNo}");
            sb.AppendLine($"ContractNo={licence.ContractNo}");
            sb.AppendLine($"LicenseID={licence.LicenseID}");
            sb.AppendLine($"Software={licence.Software}");
            sb.AppendLine($"LicenceState={licence.LicenceState}");
            sb.AppendLine($"Seats={licence.Seats}");
            sb.AppendLine($"Expiry_Date={licence.Expiry_Date}");
            sb.AppendLine($"Contact={licence.Contact.Replace('&'.ToString(), "Und")}");
            sb.AppendLine($"LicenceUsage={licence.LicenceUsage}");

            sb.AppendLine($"LastWrite={licence.LastWrite}");
            return sb.ToString();
        }
    }
}
