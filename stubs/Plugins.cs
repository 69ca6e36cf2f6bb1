// Namespaces that the game's files import but use nothing from; each holds one internal marker so that it exists.
namespace UnityEngine.iOS { internal static class Marker { } }
namespace UnityEngine.EventSystems { internal static class Marker { } }
namespace UnityEngine.Analytics { internal static class Marker { } }
namespace ProMouseDll { internal static class Marker { } }
namespace GoogleMobileAds.Api.Mediation { internal static class Marker { } }
