/*
 * Plain data holder for one licence record, with settable properties and no behaviour.
 */
using System;

namespace LicenceApiClient
{
public class LicenceItem 
{
    public string CustomerNo { get; set; }
    public string ContractNo { get; set; }
    public string LicenseID { get; set; }
    public string Software { get; set; }
    public int Seats { get; set; } = 0;
    public string IPAdress { get; set; }
    public string Expiry_Date { get; set; }
    public string Contact { get; set; }
    public LicenceUsageEnum LicenceUsage { get; set; }
    public LicenceStateEnum LicenceState { get; set; }
    /// <summary>
    /// Defaults to the local time at which the object was created.
    /// </summary>
    public DateTime LastWrite {set; get;} = DateTime.Now; 
    }
}
