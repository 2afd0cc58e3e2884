/*
 * Talks to the licence web API synchronously to check a licence out and back in. CheckForLicence
 * sends a CheckOut request and strips the result prefix from the reply. It picks an outcome from
 * the reply's leading status code or its shape, opening a licence request dialog when a key is
 * needed, and returns the request on success or null otherwise. CheckIn sends a CheckIn request
 * and succeeds only on reply 600. Both call WebApiClient.Initialize before each request and pass
 * the reply text or a looked-up message out through message.
 */
using System;
using System.Windows.Forms;

namespace LicenceApiClient
{
    public static class LicenceManager
{
    public static LicenceRequest CheckForLicence(Control messageBoxParent, string software, string licenseID, string machineName, string user, bool allowRequestLicenceKey, bool updateLicence, out string message)
    {
        bool ret;
        String[] SplitResult;
        string strVal;
        LicenceRequest Lri = new LicenceRequest() { CustomerNo = "", ContractNo = "",  IPAdress = "", LicenseID = licenseID, LicenceAction = LicenceAction.CheckOut, Software = software, MachineName = machineName, User = user, Contact = "" };
        int LicenceState;
        WebApiClient.Initialize(CommServerAPIKey.API_Url, CommServerAPIKey.APIKEY, CommServerAPIKey.DEFAULT_NONCEGUID);
        // Blocks the calling thread until the reply arrives. The message defaults to the reply
        // without its prefix, so codes no branch handles return that text.
        strVal = WebApiClient.CheckLicence(Lri).GetAwaiter().GetResult().Replace("CheckLicence_Result:", "");
        message = strVal;  
        ret = false;
        if (strVal.StartsWith(StringLookup.GetString(6777)) || updateLicence)
        {
            SplitResult = strVal.Split('|');
            // The first three characters are read as the status code; non-numeric text gives 0.
            LicenceState = Int32.TryParse(strVal.Substring(0, 3), out int hr)?hr:0;
            if (LicenceState == 600)
            {
                message = StringLookup.GetString(6365);
            }
            else if (LicenceState == 601 || updateLicence )
            {
                // For 601 the ID is cleared so the dialog starts without one. Because this test
                // comes before 603 to 609, updateLicence=true sends every code except 600 to the
                // dialog.
                if (LicenceState == 601 ) Lri.LicenseID = string.Empty;
                if (new frmLicenseRequest(Lri,allowRequestLicenceKey).ShowDialog(messageBoxParent) == System.Windows.Forms.DialogResult.OK)
                {
                    message = "License acquired: "+ Lri.LicenseID;
                    ret = true;
                }
                else
                {
                    message = "License activation cancled by User.";
                    ret = false;
                }
            }
            else if (LicenceState == 603)
            {
                message = StringLookup.GetString(6794);
                ret = false;
            }
            else if (LicenceState == 604)
            {
                message = StringLookup.GetString(6905);
                ret = false;
            }
            else if (LicenceState == 606)
            {
                // The reply is split on '|': for example "606|a=X,b=Y|c=Z|W" gives firstValue "X"
                // and a message ending in "W".
                string[] details = SplitResult[1].Split(',');
                string firstValue = details[0].Split('=')[1];
                _ = details[1].Split('=')[1];
                _ = SplitResult[2].Split('=')[1];
                message = StringLookup.GetString(6875) + firstValue + StringLookup.GetString(7464) + SplitResult[3];   
                ret = false;   
            }
            else if (LicenceState == 607)
            {
                var softwareName = SplitResult[1].Split(',')[0];
                message = "Unknown host of LicenseServer - Web API addressed not found: "+softwareName +" " + CommServerAPIKey.API_Url+ "\nExistence of You sent to wrong Web API server?";   
                ret = false;   
            }
            else if (LicenceState == 609)
            {
                ret = false;   
                var softwareName = SplitResult[1].Split(',')[0];
                message = "License Server Service not found for : "+softwareName +" " + CommServerAPIKey.API_Url;   
            }
        }
        else
        {
            // Only this exact text counts as success. Any other reply starting with OK fails with
            // that text as the message, and a bare GUID reply becomes the new LicenseID.
            if (strVal == "OK : CheckLicence done. No Change.")                 ret = true;
            else if (strVal.StartsWith("OK"))
            {
                message = strVal;
                ret = false;
            }
            else if (Guid.TryParse(strVal, out Guid g2))
            {
                Lri.LicenseID = strVal;
                ret =true;  
            }
        }

        // The returned request carries any ID set by the dialog or by the GUID reply.
        if (ret == true)
        {

            return Lri;
        }
        return null;
    }



    public static bool CheckIn(string software, string licenseID, string machineName,  string user, out string message)
    {
        if (string.IsNullOrEmpty(machineName)) machineName = System.Environment.MachineName;

        if (string.IsNullOrEmpty(user))
            throw new ArgumentException("User ");

        WebApiClient.Initialize(CommServerAPIKey.API_Url, CommServerAPIKey.APIKEY, CommServerAPIKey.DEFAULT_NONCEGUID);
        string ret = WebApiClient.CheckLicence(new LicenceRequest() { LicenseID = licenseID, LicenceAction = LicenceAction.CheckIn, Software = software, MachineName = machineName, User = user, Contact = "" }).GetAwaiter().GetResult().Replace("CheckLicence_Result:", "");
        // Only the exact reply 600 counts as a successful check-in; message is the reply in every
        // case.
        switch (ret)
        {
            case "600": 
                message = ret;  
                return true; 
            default :
                message = ret;  
                return false;
        }
    }
    
}
}
