/*
 * Hosts the Xamarin.Forms app on Android. OnCreate initializes the plugins and Forms, creates the
 * notification channel, and loads App with platform services registered into its Autofac builder,
 * plus a flag saying whether the launch intent carried extras. It then requests the Firebase
 * instance ID, and OnSuccess saves the token through the settings service resolved from Locator.
 * Permission results are passed on to Xamarin.Essentials and Plugin.Permissions. A new intent that
 * has extras runs App navigation again.
 */
using System;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Rg.Plugins.Popup;
using Acr.UserDialogs;
using FFImageLoading.Forms.Droid;
using Xamarin.Essentials;
using LabelHtml.Forms.Plugin.Droid;
using Firebase.Iid;
using Android.Gms.Tasks;
using Plugin.Permissions;
using FenviLix.Mobile.Services.Settings;
using Autofac;
using FenviLix.Mobile.ViewModels.Base;
using FenviLix.Mobile.Data;
using FenviLix.Mobile.Interfaces;
using FenviLix.Mobile.Services;
using FenviLix.Mobile.Droid.Services;
using Android.Content;
using FenviLix.Mobile.Helpers;

namespace FenviLix.Mobile.Droid
{
    [Activity(Label = "FenviLix", Icon = "@mipmap/ic_launcher", Theme = "@style/MainTheme",
        MainLauncher = false, ScreenOrientation = ScreenOrientation.Portrait)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity, IOnSuccessListener
    {
        protected override void OnCreate(Bundle bundle)
        {
            // Both layout resources are set before base.OnCreate, which reads them when building
            // the Forms tab bar and toolbar.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate(bundle);

            Popup.Init(this, bundle);
            UserDialogs.Init(this);
            CachedImageRenderer.Init(enableFastRenderer: true);
            Platform.Init(this, bundle);
            HtmlLabelRenderer.Initialize();
            global::Xamarin.Forms.Forms.Init(this, bundle);

            PanCardView.Droid.CardsViewRenderer.Preserve();
            CreateNotificationChannel();

            // The two branches register the same services and differ only in the flag passed to
            // App: true when the launching intent has extras, false otherwise. FileHelper is
            // registered as SingleInstance, so every resolve shares one object, while the other
            // two services use Autofac's default of a new instance per resolve.
            if (this.Intent.Extras != null)
            {
                LoadApplication(new App(builder =>
                {
                    builder.RegisterType<FileHelper>().As<IFileHelper>().SingleInstance();
                    builder.RegisterType<ApplicationVersion>().As<IApplicationVersion>();
                    builder.RegisterType<AnalyticsService>().As<IAnalyticsService>();
                }, true));
            }
            else
            {
                LoadApplication(new App(builder =>
                {
                    builder.RegisterType<FileHelper>().As<IFileHelper>().SingleInstance();
                    builder.RegisterType<ApplicationVersion>().As<IApplicationVersion>();
                    builder.RegisterType<AnalyticsService>().As<IAnalyticsService>();
                }, false));
            }

            // The activity is its own success listener, so the token result arrives later,
            // asynchronously, in OnSuccess.
            FirebaseInstanceId.Instance.GetInstanceId().AddOnSuccessListener(this);

            // Passing false keeps an opaque status bar in the theme color rather than drawing
            // content under it.
            MakeStatusBarTranslucent(false);
        }

        /// <summary>
        /// When true, the bar is made transparent and, on API 21 and above, layout flags let
        /// content extend beneath it. When false, the theme's colorPrimaryVariant is applied if
        /// that attribute resolves; otherwise the current color is left unchanged and only the
        /// visibility flags are reset.
        /// </summary>
        private void MakeStatusBarTranslucent(bool makeTranslucent)
        {
            if (makeTranslucent)
            {
                SetStatusBarColor(Android.Graphics.Color.Transparent);
                if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
                {
                    Window.DecorView.SystemUiVisibility = (StatusBarVisibility)SystemUiFlags.LayoutStable | (StatusBarVisibility)SystemUiFlags.LayoutFullscreen;
                }
            }
            else
            {    
                using (TypedValue value = new TypedValue())
                {
                    // With resolveRefs set to true, attribute references are followed to a final
                    // value, so Data holds the ARGB color integer.
                    if (Theme.ResolveAttribute(Resource.Attribute.colorPrimaryVariant, value, true))
                    {
                        Android.Graphics.Color color = new Android.Graphics.Color(value.Data);
                        SetStatusBarColor(color);
                    }
                }

                if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
                {
                    Window.DecorView.SystemUiVisibility = (StatusBarVisibility)SystemUiFlags.Visible;
                }
            }
        }

        protected override void OnDestroy()
        {

            base.OnDestroy();
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions,
            [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Each library finishes its own pending permission request from the same result before
            // the base class handles it.
            Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        void CreateNotificationChannel()
        {
            // Notification channels exist only from API 26 onward, so older devices skip this.
            // Both the ID and the name use the same constant, and Android updates an existing
            // channel with the same ID rather than adding a second one on each OnCreate.
            if ((int)Android.OS.Build.VERSION.SdkInt >= 26)
            {
                var channelId = Constants.Notifications.NotificationChannelName;
                var channelName = Constants.Notifications.NotificationChannelName;
                var channelDescription = string.Empty;
                var channel = new NotificationChannel(channelId, channelName, NotificationImportance.Default)
                {
                    Description = channelDescription
                };

                var notificationManager = (NotificationManager)GetSystemService(Context.NotificationService);
                notificationManager.CreateNotificationChannel(channel);
            }
        }

        public void OnSuccess(Java.Lang.Object result)
        {
            try
            {
                var settingsService = Locator.Instance.Resolve<ISettingsService>();

                // A token is stored only when none is saved yet, so a token that is already saved
                // is never replaced here.
                if (string.IsNullOrEmpty(settingsService.DeviceToken))
                {
                    // The token getter is called by reflection on the Java result object. If the
                    // call fails or returns null, the catch below logs the error and no token is
                    // saved.
                    var deviceToken = result.Class.GetMethod("getToken").Invoke(result).ToString();
                    if (!string.IsNullOrEmpty(deviceToken))
                    {
                        settingsService.DeviceToken = deviceToken;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a failed resolve of the settings service, is logged and
                // swallowed. The token then stays empty and is requested again on the next
                // OnCreate.
                Log.Error("Debug", $"Error OnSuccess: {ex.Message}");
            }
        }

        /// <summary>
        /// Because the method is async void, base.OnNewIntent runs only after InitNavigation has
        /// finished. An intent without extras skips navigation and goes straight to the base call.
        /// </summary>
        protected override async void OnNewIntent(Intent intent)
        {
            if (intent.Extras != null)
            {
                await (Xamarin.Forms.Application.Current as App).InitNavigation(true);
            }

            base.OnNewIntent(intent);
        }
    }
}
