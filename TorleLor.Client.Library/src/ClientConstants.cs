/*
 * Holds shared constants for the client: configuration keys, server route segments, local storage
 * paths, dialog keys and file name formats.
 */

namespace TorleLor.Client.Library
{
    public static class ClientConstants
    {
        /// <summary>
        /// Identifiers for two separate HTTP client registrations. The two values must stay
        /// distinct.
        /// </summary>
        public const string ApiHttpClientId = "api-client";
        public const string ResultApiHttpClientId = "api-client-result";

        /// <summary>
        /// The colon separates a section from a key, so these read "url" and "port" under the "api"
        /// section.
        /// </summary>
        public const string ApiUrlKey = "api:url";
        public const string ApiPortKey = "api:port";

        public const string PathsHelpFilesKey = "Paths:HelpFiles";

        // Server Constants
        public const string HeartbeatControllerRoute = "heartbeat";
        public const string DataSourcesControllerRoute = "datasources";
        public const string ImagesControllerRoute = "images";
        public const string SimulationDefinitionsControllerRoute = "definitions";
        public const string ResourcesControllerRoute = "resources";
        public const string DefinitionConfigsControllerRoute = "configs/definition";
        public const string ModelConfigsControllerRoute = "configs/model";
        public const string ControlControllerRoute = "control";
        public const string ResultControllerRoute = "results";
        public const string AuthenticationControllerRoute = "authentication";
        public const string BackupControllerRoute = "backup";
        public const string AuthControllerRoute = "auth";
        public const string PageControllerRoute = "pages";
        /// <summary>
        /// This resolves to "pages/history" and follows any change to PageControllerRoute.
        /// </summary>
        public const string PageHistoryControllerRoute = $"{PageControllerRoute}/history";
        public const string FeedbackControllerRoute = "feedback";

        // Client Constants
        public static class AppLocations
        {
            /// <summary>
            /// Static fields are initialised in the order they are written, and each path builds on
            /// the one above. If they were reordered, a base path would still be null when
            /// combined. For example, DatabasePath is the CommonApplicationData folder, then
            /// EnergyBuilder, then client, then EnergyBuilder.WPF.db3.
            /// </summary>
            public static readonly string BaseLocation = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            public static readonly string EnvironmentDirectory = Path.Combine(BaseLocation, "EnergyBuilder");
            public static readonly string AppDirectory = Path.Combine(EnvironmentDirectory, "client");
            public static readonly string DatabasePath = Path.Combine(AppDirectory, "EnergyBuilder.WPF.db3");
            public static readonly string ImagesPath = Path.Combine(AppDirectory, "images");
            /// <summary>
            /// Logs go under EnvironmentDirectory, not AppDirectory, and validation logs go in a
            /// subfolder of ClientLog.
            /// </summary>
            public static readonly string ClientLog = Path.Combine(EnvironmentDirectory, "logs", "wpf-tool");
            public static readonly string ValidationLog = Path.Combine(ClientLog, "validation");
        }

        #region Ids
        public static class UserIds
        {
            public static Guid User1 = new("1488F6D6-0514-48E9-BA55-B898BBCACEFF");
            public static Guid User2 = new("2488F6D6-0514-48E9-BA55-B898BBCACEFF");
            public static Guid User3 = new("3488F6D6-0514-48E9-BA55-B898BBCACEFF");
        }

        public static class DialogIds
        {
            public static class YesNoDialogs
            {
                /// <summary>
                /// Keys are built with nameof, so DeleteEditorPage becomes
                /// "ClientConstants.DialogIds.YesNoDialogs.DeleteEditorPage" and renaming a
                /// constant changes its key.
                /// </summary>
                const string _BaseKey = "ClientConstants.DialogIds.YesNoDialogs";

                public const string DeleteEditorPage = $"{_BaseKey}.{nameof(DeleteEditorPage)}";
                public const string ClearEditorPageContent = $"{_BaseKey}.{nameof(ClearEditorPageContent)}";
            }
        }

        #endregion

        #region SerializableConverter
        public static class Formats
        {
            public const string FileDate = "yyyyMMdd";
            public const string FileTime = "HHmmss";
            /// <summary>
            /// This gives an eight-digit date, a hyphen, then a six-digit time in 24-hour form.
            /// </summary>
            public const string FileDateTime = $"{FileDate}-{FileTime}";
        }
        #endregion

        #region Logging
        public static class Logging
        {
            public const string ValidationTarget = "validation";
        }
        #endregion

        public static class ServerSettings
        {
            public const string Url = "http://192.168.101.70";
            public const int Port = 60161;
        }
    }
}
