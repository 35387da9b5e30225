using System.Globalization;

namespace FT.GenericBL
{
    /// <summary>
    /// Display names of the template columns, from the string resources of the current UI culture.
    /// </summary>
    public static class ResourceManager
    {
        private static readonly System.Resources.ResourceManager objResources =
            new System.Resources.ResourceManager("FT.GenericBL.Resources.Strings", typeof(ResourceManager).Assembly);

        public static string GetCultureSpecificNames(string strName)
        {
            return objResources.GetString(strName, CultureInfo.CurrentUICulture) ?? strName;
        }
    }
}
