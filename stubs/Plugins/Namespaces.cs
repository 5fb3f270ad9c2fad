// Empty stand-ins for namespaces the scripts import but use nothing from (Google Play Games, Unity
// Ads, Unity's social platforms and event system).
namespace GooglePlayGames { }
namespace UnityEngine.Advertisements { }
namespace UnityEngine.SocialPlatforms { }
namespace UnityEngine.EventSystems { }
