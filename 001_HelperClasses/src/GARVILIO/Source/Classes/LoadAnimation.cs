/*
 * Static helpers load animation resources through one shared context and chain background fades on
 * two views into an endless loop. setContext must run before any loader, because every loader
 * passes the stored context to AnimationUtils.LoadAnimation. The two background methods build six
 * animations for the second view. Each end handler swaps a drawable on one of the views and starts
 * the next animation, and the last handler restarts the first.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;

namespace GARVILIO
{
	public class LoadAnimation
	{
		/// <summary>
		/// Shared by every loader in the process. It stays null until setContext runs, and the last
		/// call to setContext wins.
		/// </summary>
		private static Context context;

		/// <summary>
		/// Call this, for example with the activity, before using any method below.
		/// </summary>
		public static void setContext(Context _context) {
			context = _context;
		}

		/// <summary>
		/// Each loader inflates a new Animation on every call, so a caller can change Duration or
		/// add handlers without touching other instances.
		/// </summary>
		public static Android.Views.Animations.Animation Bounce() {
			return AnimationUtils.LoadAnimation (context, Resource.Animation.bounce);
		}

		public static Android.Views.Animations.Animation Blink() {
			return AnimationUtils.LoadAnimation (context, Resource.Animation.blink);
		}

		public static Android.Views.Animations.Animation FadeIn() {
			return AnimationUtils.LoadAnimation (context, Resource.Animation.fade_in);
		}

		public static Android.Views.Animations.Animation FadeOut() {
			return AnimationUtils.LoadAnimation (context, Resource.Animation.fade_out);
		}

		public static Android.Views.Animations.Animation GrowfromMiddle () {
			return AnimationUtils.LoadAnimation (context, Resource.Animation.grow_from_middle);
		}

		public static Android.Views.Animations.Animation ShrinktoMiddle () {
			return AnimationUtils.LoadAnimation (context, Resource.Animation.shrink_to_middle);
		}

		public static Android.Views.Animations.Animation SlideDown () {
			return AnimationUtils.LoadAnimation (context, Resource.Animation.slide_down);
		}

		public static Android.Views.Animations.Animation SlideUp () {
			return AnimationUtils.LoadAnimation (context, Resource.Animation.slide_up);
		}

		public static Android.Views.Animations.Animation BottomUp () {
			return AnimationUtils.LoadAnimation (context, Resource.Animation.bottom_up);
		}

		public static Android.Views.Animations.Animation BottomDown () {
			return AnimationUtils.LoadAnimation (context, Resource.Animation.bottom_down);
		}

		public static Android.Views.Animations.Animation ZoomIn() {
			return AnimationUtils.LoadAnimation (context, Resource.Animation.zoom_in);
		}

		public static Android.Views.Animations.Animation ZoomOut() {
			return AnimationUtils.LoadAnimation (context, Resource.Animation.zoom_out);
		}

		public static Android.Views.Animations.Animation BackgroundFadeIn() {
			return AnimationUtils.LoadAnimation (context, Resource.Animation.background_fade_in);
		}

		public static Android.Views.Animations.Animation BackgroundFadeOut() {
			return AnimationUtils.LoadAnimation (context, Resource.Animation.background_fade_out);
		}

		/// <summary>
		/// layer1 holds the large halo and layer2 the smaller one. Only layer2 is animated, and
		/// layer1's background is swapped by the handlers.
		/// </summary>
		public static void LoadBackgroudAnimationWhite(View layer1, View layer2) {
			layer1.SetBackgroundResource (Resource.Drawable.halo_flare_white_560);
			layer2.SetBackgroundResource (Resource.Drawable.halo_flare_white_335);

			// Every step is its own instance because each one carries its own AnimationEnd
			// handler. Reusing one instance would stack those handlers.
			var layer2_anim1 = BackgroundFadeOut ();
			var layer2_anim2 = BackgroundFadeIn ();
			var layer2_anim3 = BackgroundFadeOut ();
			var layer2_anim4 = BackgroundFadeIn ();

			var layer2_delay1 = BackgroundFadeOut ();
			var layer2_delay2 = BackgroundFadeIn ();
			// The final fade-in lasts 20000 ms, giving a 20 s hold, and the first fade-out lasts
			// 3000 ms. The other steps keep the durations from their resources.
			layer2_delay2.Duration = 20000;
			layer2_anim1.Duration = 3000;

			layer2_anim1.AnimationEnd += delegate {
				// Once the halo has faded out, layer2 becomes solid white and fades back in.
				layer2.SetBackgroundResource (Resource.Drawable.solid_white);
				layer2.StartAnimation (layer2_anim2);
			};

			layer2_anim2.AnimationEnd += delegate {
				// layer1 turns fully white underneath, so the next fade-out of layer2 reveals
				// white.
				layer1.SetBackgroundResource (Resource.Drawable.full_white);
				layer2.StartAnimation (layer2_anim3);
			};

			layer2_anim3.AnimationEnd += delegate {
				layer2.SetBackgroundResource (Resource.Drawable.halo_flare_white_335);
				layer2.StartAnimation (layer2_anim4);
			};

			layer2_anim4.AnimationEnd += delegate {
				// layer1 gets its halo back before the delay steps run.
				layer1.SetBackgroundResource (Resource.Drawable.halo_flare_white_560);
				layer2.StartAnimation (layer2_delay1);
			};

			layer2_delay1.AnimationEnd += delegate {
				layer2.SetBackgroundResource (Resource.Drawable.halo_flare_white_335);
				layer2.StartAnimation (layer2_delay2);
			};

			layer2_delay2.AnimationEnd += delegate {
				layer2.SetBackgroundResource (Resource.Drawable.halo_flare_white_335);
				// Starting anim1 again closes the loop. Nothing here stops it, so the cycle runs
				// for as long as the view keeps its animation.
				layer2.StartAnimation (layer2_anim1);
			};

			// This only starts the chain and returns at once. Everything after it runs from the
			// end handlers.
			layer2.StartAnimation (layer2_anim1);
		}

		/// <summary>
		/// Same cycle as the white version, using the black drawables, with solid_black_335 at the
		/// first step.
		/// </summary>
		public static void LoadBackgroudAnimationBlack(View layer1, View layer2) {
			layer1.SetBackgroundResource (Resource.Drawable.halo_flare_black_560);
			layer2.SetBackgroundResource (Resource.Drawable.halo_flare_black_335);

			var layer2_anim1 = BackgroundFadeOut ();
			var layer2_anim2 = BackgroundFadeIn ();
			var layer2_anim3 = BackgroundFadeOut ();
			var layer2_anim4 = BackgroundFadeIn ();

			var layer2_delay1 = BackgroundFadeOut ();
			var layer2_delay2 = BackgroundFadeIn ();
			layer2_delay2.Duration = 20000;
			layer2_anim1.Duration = 3000;

			layer2_anim1.AnimationEnd += delegate {
				layer2.SetBackgroundResource (Resource.Drawable.solid_black_335);
				layer2.StartAnimation (layer2_anim2);
			};

			layer2_anim2.AnimationEnd += delegate {
				layer1.SetBackgroundResource (Resource.Drawable.full_black);
				layer2.StartAnimation (layer2_anim3);
			};

			layer2_anim3.AnimationEnd += delegate {
				layer2.SetBackgroundResource (Resource.Drawable.halo_flare_black_335);
				layer2.StartAnimation (layer2_anim4);
			};

			layer2_anim4.AnimationEnd += delegate {
				layer1.SetBackgroundResource (Resource.Drawable.halo_flare_black_560);
				layer2.StartAnimation (layer2_delay1);
			};

			layer2_delay1.AnimationEnd += delegate {
				layer2.SetBackgroundResource (Resource.Drawable.halo_flare_black_335);
				layer2.StartAnimation (layer2_delay2);
			};

			layer2_delay2.AnimationEnd += delegate {
				layer2.SetBackgroundResource (Resource.Drawable.halo_flare_black_335);
				layer2.StartAnimation (layer2_anim1);
			};

			layer2.StartAnimation (layer2_anim1);
		}
	}
}
