/*
 * Exposes the gateway addresses as typed application-scoped settings, through one synchronized
 * shared instance.
 */
using System.Configuration;

namespace BrabeFen.Properties
{
    // The gateway's addresses, read from applicationSettings in Web.config.
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [ApplicationScopedSetting]
        public string IPGWebSrvcURL => (string)this["IPGWebSrvcURL"];

        [ApplicationScopedSetting]
        public string IPGRouteSrvcURL => (string)this["IPGRouteSrvcURL"];

        /// <summary>
        /// The SOAP proxy's constructor reads this value as its Url, and WebServiceUrl marks it as
        /// a web service address.
        /// </summary>
        [ApplicationScopedSetting]
        [SpecialSetting(SpecialSetting.WebServiceUrl)]
        public string BrabeFen_TeltazoIPGRouteService_TeltazoIPGRouteService => (string)this["BrabeFen_TeltazoIPGRouteService_TeltazoIPGRouteService"];
    }
}
