// Stand-in for the module's hidden string table (see README). The real table is not
// recovered here in any way: each call returns a marker that names the id and holds none
// of the text.
namespace StringTable
{
    public static class LocalizedStringTable
    {
        public static string GetString(int id)
        {
            return "{" + id + "}";
        }
    }
}
