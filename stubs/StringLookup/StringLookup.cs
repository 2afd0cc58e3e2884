// Stand-in for the lookup of the strings the code hides (StringLookup.GetString(n)).
// It holds no table and decodes nothing: each number gives a neutral text made from it.
namespace LicenceApiClient
{
    internal static class StringLookup
    {
        public static string GetString(int number) => "S" + number;
    }
}
