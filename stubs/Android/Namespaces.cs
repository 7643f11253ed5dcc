// Stands in for Mono.Android namespaces the app imports but takes no type from: each needs one (hidden) type to exist.
namespace Java.Security { internal static class Placeholder { } }
namespace Android.Views.Animations { internal static class Placeholder { } }
namespace Android.Views.InputMethods { internal static class Placeholder { } }
namespace Android.Text.Style { internal static class Placeholder { } }
namespace Android.Telephony { internal static class Placeholder { } }
namespace Android.Media { internal static class Placeholder { } }
namespace Android.Gms.Common { internal static class Placeholder { } }
