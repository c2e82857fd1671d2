// Stands in for the Unity engine, which these machines lack: the base of every engine object.
namespace UnityEngine
{
    public class Object
    {
    }
}
