using System;
using System.Text;
using WELMERIX;

using WELMERIX.beacon_service;
using Android.Content;
using Java.Lang;
using Android.Content.Res;
using GARVILIO;

namespace GARVILIO {
    /// <summary>
    /// This class is the ingredient for all services
    /// </summary>
    public class ServicePool {

        /// <summary>
        /// The service.
        /// </summary>
        public serviceCreator service {
            get;
            set;
        }

        /// <summary>
        /// The smart space service.
        /// </summary>
        public smartSpaceService smartSpace_service {
            get;
            set;
        }

        /// <summary>
        /// The proximity service.
        /// </summary>
        public WELMERIX.services.beacon_service.proximityService proximity_service {
            get;
            set;
        }

        /// <summary>
        /// Gets the UI.
        /// </summary>
        /// <value>The UI.</value>
        public UIService UI {
            get
            {
                return service.getUIService();
            }
        }

        /// <summary>
        /// Constructor the service pool.
        /// </summary>
        /// <param name="context">Context.</param>
        public ServicePool(Context context) {
            if (service == null) {
                service = new serviceCreator (context.Resources.GetString (Resource.String.bid), context.Resources.GetString (Resource.String.authKey), context.Resources.GetString (Resource.String.url));
            }

            if (this.smartSpace_service == null) {
                this.smartSpace_service = new smartSpaceService (context.Resources.GetString (Resource.String.sk_bid), context.Resources.GetString (Resource.String.sk_url), Integer.ParseInt(context.Resources.GetString (Resource.String.sid)));
            }

            if (proximity_service == null) {
                this.proximity_service = new WELMERIX.services.beacon_service.proximityService ();
            }
        }
    }
}
