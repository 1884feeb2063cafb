/*
 * Hands the app's screens their event, route, filter, notification and recommendation data. One
 * shared instance is built on the first getInstance call and owns one ServicePool. Nearly every
 * method forwards its arguments to that pool's UI member and returns the task unchanged, so any
 * failure surfaces where the caller awaits it. Notifications are the exception: they come from a
 * new GetCampaignsPushService on each call. Callers must go through getInstance, because it is
 * what sets the service pool the methods depend on.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using WELMERIX;
using WELMERIX.services.onyx_service;

namespace GARVILIO {
    /// <summary>
    /// Gives the screens their data, through the one service pool
    /// </summary>
    public class DataPool {

        /// <summary>
        /// Once set, it lasts for the life of the process, and nothing here clears it.
        /// </summary>
        private static DataPool instance;

        private ServicePool servicePool;

        /// <summary>
        /// Gets the data pool, made once with the app's settings.
        /// </summary>
        public static DataPool getInstance (Context context) {
            if (instance == null) {
                // Only the first caller's context builds the service pool; the context passed on
                // any later call is ignored.
                instance = new DataPool () { servicePool = new ServicePool (context) };
            }
            return instance;
        }

        /// <summary>
        /// getEvents asks the pool for exhibitions, as getFoods asks it for food and drinks; the
        /// filter dictionary is passed through unchanged.
        /// </summary>
        public Task<List<ddwevent>> getEvents (Dictionary<string, string> filter) {
            return servicePool.UI.getExhibitions (filter);
        }

        public Task<List<ddwevent>> getActivities (Dictionary<string, string> filter) {
            return servicePool.UI.getActivies (filter);
        }

        public Task<List<ddwevent>> getGARVILIOMusics (Dictionary<string, string> filter) {
            return servicePool.UI.getGarvilioMusicEvents (filter);
        }

        public Task<List<ddwevent>> getFoods (Dictionary<string, string> filter) {
            return servicePool.UI.getFoodNDrinks (filter);
        }

        public Task<List<ddwevent>> getHappeningNow () {
            return servicePool.UI.getHappeningNow ();
        }

        public Task<List<ddwevent>> getNearMe (double latitude, double longitude) {
            return servicePool.UI.getAroundMe (latitude, longitude);
        }

        public Task<List<ddwevent>> getSearchList (Dictionary<string, string> filter, string type) {
            return servicePool.UI.searchEvents (filter, type);
        }

        public Task<List<ddwroute>> getRoutes () {
            return servicePool.UI.getRoutes ();
        }

        public Task<List<ddwevent>> getMyRecommendations () {
            return servicePool.UI.getMyRecommendations ();
        }

        public Task<List<ddwevent>> getRouteEvents (int routeId) {
            return servicePool.UI.getRouteEvents (routeId);
        }

        public Task<ddwevent> getEventDetails (int id) {
            return servicePool.UI.getEventDetails (id);
        }

        public Task<List<filter>> getExhibitionFilter () {
            return servicePool.UI.getExhibitionFilter ();
        }

        public Task<List<filter>> getActivitiesFilter () {
            return servicePool.UI.getActivitiesFilter ();
        }

        public Task<List<filter>> getGarvilioMusicFilter () {
            return servicePool.UI.getGarvilioMusicFilter ();
        }

        public Task<List<filter>> getFoodNDrinksFilter () {
            return servicePool.UI.getFoodNDrinksFilter ();
        }

        public Task<List<filter>> getAllFilters () {
            return servicePool.UI.getAllFilters ();
        }

        public Task<List<smartSpace>> getNotifications () {
            // This does not use the service pool: a new campaign service is made on every call.
            return new GetCampaignsPushService ().GetAllCampaigns ();
        }

        /// <summary>
        /// Recommend and unRecommend pass the user id and event id through, and resolve to the
        /// pool's bool result.
        /// </summary>
        public Task<bool> Recommend (string userId, int eventId) {
            return servicePool.UI.addRecommendation (userId, eventId);
        }

        public Task<bool> unRecommend (string userId, int eventId) {
            return servicePool.UI.removeRecommendation (userId, eventId);
        }
    }
}
