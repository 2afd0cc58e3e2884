/*
 * Plain data object for a licence request, serialized with Newtonsoft.Json. Each JsonProperty pins
 * the JSON name to the property's exact spelling. Update in LicencePropertyStore reads only
 * Software and LicenseID from it.
 */
using Newtonsoft.Json;

namespace LicenceApiClient
{
    public class LicenceRequest
    {
        [JsonProperty("CustomerNo")]
        public string? CustomerNo { get; set; }
        [JsonProperty("ContractNo")]
        public string? ContractNo { get; set; }
        [JsonProperty("LicenseID")]
        public string? LicenseID { get; set; }
        [JsonProperty("Software")]
        public string? Software { get; set; }
        [JsonProperty("User")]
        public string? User { get; set; }
        [JsonProperty("MachineName")]
        public string? MachineName { get; set; }
        [JsonProperty("IPAdress")]
        public string? IPAdress { get; set; }
        [JsonProperty("LicenceAction")]
        public LicenceAction LicenceAction { get; set; }
        [JsonProperty("Contact")]
        public string? Contact { get; set; }
    }
}
