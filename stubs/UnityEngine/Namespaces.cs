// Stand-ins for UnityEngine.Networking, UnityEngine.Serialization and UnityEngine.Advertisements:
// the game's files only name these namespaces in using lines; one small type each.
namespace UnityEngine.Networking
{
    public class UnityWebRequest { }
}

namespace UnityEngine.Serialization
{
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class FormerlySerializedAsAttribute : System.Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool isSupported => false;
    }
}
