/*
 * Holds the app's shared configuration values: store ids, website pages, the backend address with
 * its endpoint paths, analytics keys, mail settings and push-notification settings. Callers build
 * request URLs by appending a relative endpoint path to a base address, after filling any
 * placeholders with string.Format. The const fields are copied into referencing code when it is
 * compiled. The static fields are read at run time and are shared process-wide, so any
 * reassignment is seen by every later reader.
 */
namespace FenviLix.Mobile.Helpers
{
    public class Constants
    {
        public const string STORE_APPID_ANDROID = "<STORE_APPID_ANDROID>";
        public const string STORE_APPID_IOS = "<STORE_APPID_IOS>";

        public const string DefaultCountryName = "España";

        /// <summary>
        /// There is no trailing slash here, so a relative path appended to it must begin with "/",
        /// as StoreFullUrl in TechnicalHelpItemProduct expects.
        /// </summary>
        public const string BRIRENIA_WEB = "https://www.aquacare.example";
        public const string BRIRENIA_WEB_FORM = "https://www.aquacare.example/servicios-para-piscinas/#formulario";
        public const string BRIRENIA_WEB_PAY_HELPBOARD_URL = "https://www.aquacare.example/producto/suscripcion-anual-al-tablon-de-ayuda-sobre-piscinas-para-consultas-personalizadas/";
        public const string BRIRENIA_WEB_PAY_ASSITANCE_URL = "https://www.aquacare.example/producto/suscripcion-anual-asistencia-tecnica-premium-para-piscinas/";
        public const string BRIRENIA_WEB_STORE_URL = "https://www.aquacare.example/tienda-de-productos-para-piscinas/";
        public const string BRIRENIA_WEB_SERVICE_URL = "https://www.aquacare.example/servicios-de-reforma-instalacion-y-mantenimiento-de-piscinas/";
        public const string BRIRENIA_WEB_COMPARE_PLANS_URL = "https://www.aquacare.example/asistencia-tecnica-y-ayuda/";
        /// <summary>
        /// This field is static rather than const, so it can be replaced at run time, unlike the
        /// web addresses above.
        /// </summary>
        public static string BrireniaLandingUrl = "https://www.aquacare.example/app-gratis-para-mantenimiento-de-piscinas/";
        public static string LegalWarningUrl = "https://www.aquacare.example/aviso-legal/";
        /// <summary>
        /// Day and year intervals are static and not const, so they can be changed at run time.
        /// </summary>
        public static int LAST_NEWSLETTER_DECISION_DIFF_DAYS = 7;
        public static int LAST_REVIEWAPP_DECISION_DIFF_DAYS = 30;
        public static int LAST_OWNER_WITH_OLDPOOL_DECISION_DIFF_DAYS = 90;
        public static int PREMIUM_CONSTRUCTION_POOL_DIFF_YEARS = 3;
        public const string WHATSAPP_SACHEDULE_ATTENDANCE_CONTACT = "+34600000000";

        /// <summary>
        /// The endpoint paths below start with "/", so plain concatenation gives exactly one
        /// separator. For example, BaseUrl + "/api/user" gives the base address followed by
        /// "/api/user".
        /// </summary>
        public static string BaseUrl = "https://backoffice.aquacare.example";

        public static class RequestProvider
        {
            public static string GetAllUserEndpoint = "/api/user";
            /// <summary>
            /// This string is identical to GetAllUserEndpoint, so the path alone does not tell the
            /// two operations apart.
            /// </summary>
            public static string CreateUserEndpoint = "/api/user";
            /// <summary>
            /// Format templates. Each {0}/{1} must be filled with string.Format before the path is
            /// appended to BaseUrl.
            /// </summary>
            public static string IsActiveUserEndpoint = "/api/user/IsActiveUser/{0}/{1}";
            public static string UpdateUserEndpoint = "/api/user/UpdateUser";
            public static string AddPremiumProfileEndpoint = "/api/PremiumProfile";
            public static string UpdatePremiumProfileEndpoint = "/api/PremiumProfile/UpdatePremiumProfile";
            /// <summary>
            /// This template takes two values: string.Format(template, "a", "b") gives
            /// "/api/PremiumProfile/UpdateMobilePhone/a/b". string.Format does no URL escaping, so
            /// a value containing "/" or "+" changes the resulting path.
            /// </summary>
            public static string UpdateMobilePhonePremiumProfileEndpoint = "/api/PremiumProfile/UpdateMobilePhone/{0}/{1}";
            public static string IsExistUserEndpoint = "/api/User/IsExistUser/{0}";
            public static string GetUserByEmailEndpoint = "/api/User/GetUserByEmail/{0}";
            public static string GetPremiumProfileByUserIdEndpoint = "/api/PremiumProfile/GetPremiumProfileByUserId/{0}";
            public static string IsUserConfirmNewsletterEndpoint = "/api/User/IsUserConfirmNewsletter/{0}";
            public static string IsShowReviewAppDoneEndpoint = "/api/User/IsUserAppReviewed/{0}";
            public static string CreateQuestionEndpoint = "/api/question/CreateQuestion";
            /// <summary>
            /// Unlike the other paths, this one ends with "/", so anything appended to it should
            /// not start with another slash.
            /// </summary>
            public static string GetQuestionsEndpoint = "/api/question/";
            public static string PostBudgetRequestEndpoint = "/api/budgetRequest";
        }

        public static class Analytics
        {
            /// <summary>
            /// Each value carries its platform prefix and ends with a semicolon, so both can be
            /// joined into one list of key=value pairs.
            /// </summary>
            public static string AppSecretIOS = "ios=<APP_CENTER_IOS_SECRET>;";
            public static string AppSecretAndroid =
                "android=<APP_CENTER_ANDROID_SECRET>;";
        }

        public static class SendGridSettings
        {
            public static string ApiKey = "<SENDGRID_API_KEY>";
            public static string SendEndpoint = "/v3/mail/send";
            /// <summary>
            /// Inside SendGridSettings this BaseUrl hides Constants.BaseUrl. Code outside the class
            /// must write SendGridSettings.BaseUrl to reach this one.
            /// </summary>
            public static string BaseUrl = "https://api.sendgrid.com";

            /// <summary>
            /// Meant for string.Format. Doubled braces become literal JSON braces. {0} to, {1}
            /// subject, {2} from, {3} HTML body. The values are inserted without JSON escaping, so
            /// quotes in them break the body.
            /// </summary>
            public static string SendRequestBody =
                "{{\"personalizations\":[{{\"to\":[{{\"email\":\"{0}\"}}],\"subject\":\"{1}\"}}],\"from\":{{\"email\":\"{2}\"}},\"content\":[{{\"type\":\"text/html\",\"value\":\"{3}\"}}]}}";
            public static string EmailFrom = "comunicados@aquacare.example";
            public static string EmailTo = "soporte@aquacare.example";
        }
        public static class Notifications
        {
            public static string NotificationHubName = "FenviLixNotificationHub";
            public static string ListenConnectionString = "Endpoint=sb://notificationhub.aquacare.example/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=<NOTIFICATION_HUB_LISTEN_KEY>";
            public static string NotificationChannelName = "BrireNiaNotificationChannel";
            /// <summary>
            /// The array is shared and its elements can be changed in place by any caller, even
            /// without reassigning the field.
            /// </summary>
            public static string[] SubscriptionTags = new[] { "default" };
            /// <summary>
            /// $(title), $(body) and $(data) are template placeholders filled per message. On
            /// Android everything travels in a data payload; on iOS the alert goes in aps.
            /// </summary>
            public static string FCMTemplateBody = "{\"data\": { \"title\": \"$(title)\", \"body\": \"$(body)\", \"content\": \"$(data)\" }}";
            public static string APNTemplateBody = "{\"aps\":{\"alert\": { \"title\": \"$(title)\", \"body\": \"$(body)\" }, \"sound\":\"default\" }, \"data\": \"$(data)\"}";
        }


    }
}
