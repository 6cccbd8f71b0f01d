// Stand-in for the namespace of the phone plug-ins' extensions that three scripts import. They
// call nothing from it: the scripts have their own InvokeAction.
namespace P31Extensions.UnityEngine
{
    internal static class Namespace
    {
    }
}
