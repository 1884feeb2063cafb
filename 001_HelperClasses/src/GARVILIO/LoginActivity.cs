/*
 * Signs the user in with Facebook as soon as the screen is created, and closes the screen whatever
 * the outcome. OnCreate registers this activity with a new callback manager as the receiver of the
 * result, then asks for read access to the public profile. Success stores the access token's user
 * id on the Validation instance; cancel or error shows a toast before closing.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Xamarin.Facebook;
using Xamarin.Facebook.Login;

namespace GARVILIO
{
    /// <summary>
    /// Facebook login: the user id is kept for the recommendations
    /// </summary>
    [Activity(Label = "", Theme = "@style/AppThemeWhite", ScreenOrientation = ScreenOrientation.Portrait)]
    public class LoginActivity : BaseActivity, IFacebookCallback
    {
        private ICallbackManager callbackManager;

        protected override int LayoutResource
        {
            get { return Resource.Layout.login_page; }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            animateBackgroundBlack();

            callbackManager = CallbackManagerFactory.Create();
            LoginManager.Instance.RegisterCallback(callbackManager, this);
            LoginManager.Instance.LogInWithReadPermissions(this, new List<string> { "public_profile" });
        }

        public void OnSuccess(Java.Lang.Object result)
        {
            // The SDK hands the result over as a Java object, so it is cast to LoginResult; any
            // other type here would throw InvalidCastException.
            LoginResult loginResult = (LoginResult)result;
            Validation.getInstance(this).FacebookId = loginResult.AccessToken.UserId;
            Finish();
        }

        public void OnCancel()
        {
            showToast(GetString(Resource.String.login_cancelled));
            Finish();
        }

        public void OnError(FacebookException error)
        {
            showToast(error.Message);
            Finish();
        }

        protected override void setActionBar()
        {
            SupportActionBar.Title = "LOGIN";
        }
    }
}
