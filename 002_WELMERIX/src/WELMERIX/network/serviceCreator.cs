/*
 * Builds one http client from a single token name/value pair and a base URL, hands it to each
 * repository service and bundles those services into a UIService. The constructor must run before
 * any getter, because it is the only place the client is set.
 */
using System.Collections.Generic;

namespace WELMERIX
{
    public class serviceCreator
    {
        /// <summary>
        /// This field is static, so every serviceCreator shares it: constructing another instance
        /// replaces the client that any instance passes to the services it creates afterwards.
        /// </summary>
        static httpService http;
        public serviceCreator(string authTokenName,string authTokenValue,string baseUrl)
        {
            var tokens = new Dictionary<string, string>();
            tokens.Add(authTokenName, authTokenValue);
            http = new httpService(baseUrl, tokens);
        }

        categoryService getCategoryService()
        {
            return new categoryService(http);
        }

        locationService getLocationService()
        {
            return new locationService(http);
        }

        garvilioTypeService getTypeService()
        {
            return new garvilioTypeService(http);
        }

        themeService getThemeService()
        {
            return new themeService(http);
        }

        garvilioEventService getGarvilioEventService()
        {
            return new garvilioEventService(http);
        }

        routeService getRoutesService()
        {
            return new routeService(http);
        }

        public UIService getUIService()
        {
            return new UIService(
                getGarvilioEventService(),
                getTypeService(),
                getThemeService(),
                getLocationService(),
                getCategoryService(),
                getRoutesService())
            ;
        }
    }
}
