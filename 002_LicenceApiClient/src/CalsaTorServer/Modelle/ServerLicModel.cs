/*
 * Holds one file's name, last write text and content as strings.
 */
namespace CalsaTorServer.Modelle
{
    public class ServerLicModel
    {
        public string FileName { get; set; }

        public string LastWrite { get; set; }

        public string FileContent { get; set; }
    }
}
