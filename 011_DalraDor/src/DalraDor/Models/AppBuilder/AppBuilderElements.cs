using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace DalraDor.Models.AppBuilder
{
    public class AppBuilderIconTypeEnumConverter : StringEnumConverter
    {
        public AppBuilderIconTypeEnumConverter():base()
        {
            AllowIntegerValues = false;
        }

        public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
        {
            try
            {
                return base.ReadJson(reader, objectType, existingValue, serializer);
            }
            catch
            {
                return AppBuilderIconTypeEnum.Unknown;
            }
        }
    }

    [JsonConverter(typeof(AppBuilderIconTypeEnumConverter))]
    public enum AppBuilderIconTypeEnum
    {
        Unknown,
        [EnumMember(Value = "adjustments")]
        Adjustments,
        [EnumMember(Value = "adjustments-horizontal")]
        AdjustmentsHorizontal,
        [EnumMember(Value = "alert-circle")]
        AlertCircle,
        [EnumMember(Value = "arrow-back")]
        ArrowBack,
        [EnumMember(Value = "arrow-down")]
        ArrowDown,
        [EnumMember(Value = "arrow-forward")]
        ArrowForward,
        [EnumMember(Value = "arrow-left")]
        ArrowLeft,
        [EnumMember(Value = "arrow-right")]
        ArrowRight,
        [EnumMember(Value = "arrow-up")]
        ArrowUp,
        [EnumMember(Value = "augmented-reality")]
        AugmentedReality,
        [EnumMember(Value = "augmented-reality-off")]
        AugmentedRealityOff,
        [EnumMember(Value = "bookmark")]
        Bookmark,
        [EnumMember(Value = "bookmark-off")]
        BookmarkOff,
        [EnumMember(Value = "bookmarks")]
        Bookmarks,
        [EnumMember(Value = "bookmarks-off")]
        BookmarksOff,
        [EnumMember(Value = "books")]
        Books,
        [EnumMember(Value = "books-off")]
        BooksOff,
        [EnumMember(Value = "camera")]
        Camera,
        [EnumMember(Value = "camera-off")]
        CameraOff,
        [EnumMember(Value = "check")]
        Check,
        [EnumMember(Value = "copy")]
        Copy,
        [EnumMember(Value = "dots")]
        Dots,
        [EnumMember(Value = "device-desktop")]
        DeviceDesktop,
        [EnumMember(Value = "device-floppy")]
        DeviceFloppy,
        [EnumMember(Value = "device-tv")]
        DeviceTv,
        [EnumMember(Value = "dots-vertical")]
        DotsVertical,
        [EnumMember(Value = "download")]
        Download,
        [EnumMember(Value = "download-off")]
        DownloadOff,
        [EnumMember(Value = "file-download")]
        FileDownload,
        [EnumMember(Value = "file-export")]
        FileExport,
        [EnumMember(Value = "file-import")]
        FileImport,
        [EnumMember(Value = "icon-hand-finger")]
        IconHandFinger,
        [EnumMember(Value = "icon-info-circle-filled")]
        IconInfoCircleFilled,
        [EnumMember(Value = "key")]
        Key,
        [EnumMember(Value = "key-off")]
        KeyOff,
        [EnumMember(Value = "link")]
        Link,
        [EnumMember(Value = "link-off")]
        LinkOff,
        [EnumMember(Value = "lock-square")]
        LockSquare,
        [EnumMember(Value = "mail-forward")]
        MailForward,
        [EnumMember(Value = "maximize")]
        Maximize,
        [EnumMember(Value = "maximize-off")]
        MaximizeOff,
        [EnumMember(Value = "moon-stars")]
        MoonStars,
        [EnumMember(Value = "network")]
        Network,
        [EnumMember(Value = "network-off")]
        NetworkOff,
        [EnumMember(Value = "pencil-pin")]
        PencilPin,
        [EnumMember(Value = "photo")]
        Photo,
        [EnumMember(Value = "photo-off")]
        PhotoOff,
        [EnumMember(Value = "refresh")]
        Refresh,
        [EnumMember(Value = "refresh-off")]
        RefreshOff,
        [EnumMember(Value = "reload")]
        Reload,
        [EnumMember(Value = "replace")]
        Replace,
        [EnumMember(Value = "settings")]
        Settings,
        [EnumMember(Value = "share")]
        Share,
        [EnumMember(Value = "share-2")]
        Share2,
        [EnumMember(Value = "share-3")]
        Share3,
        [EnumMember(Value = "share-off")]
        ShareOff,
        [EnumMember(Value = "shopping-cart-plus")]
        ShoppingCartPlus,
        [EnumMember(Value = "sun")]
        Sun,
        [EnumMember(Value = "upload")]
        Upload,
        [EnumMember(Value = "user")]
        User,
        [EnumMember(Value = "user-check")]
        UserCheck,
        [EnumMember(Value = "user-off")]
        UserOff,
        [EnumMember(Value = "users")]
        Users,
        [EnumMember(Value = "users-group")]
        UsersGroup,
        [EnumMember(Value = "video")]
        Video,
        [EnumMember(Value = "video-off")]
        VideoOff,
        [EnumMember(Value = "world")]
        World,
        [EnumMember(Value = "world-off")]
        WorldOff,
        [EnumMember(Value = "x")]
        X,
        [EnumMember(Value = "zoom-in")]
        ZoomIn,
        [EnumMember(Value = "zoom-scan")]
        ZoomScan
    }
}
