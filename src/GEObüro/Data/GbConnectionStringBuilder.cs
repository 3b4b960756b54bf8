using System.Configuration;

namespace VELVORA.GEObüro.Data
{
    public static class GbConnectionStringBuilder
    {
        /// <summary>The password of the GEObüro login after installation, from the settings.</summary>
        public static string InstallPasswort => ConfigurationManager.AppSettings["InstallPasswort"];
    }
}
