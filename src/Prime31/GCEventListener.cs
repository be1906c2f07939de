using Prime31;
using UnityEngine;


#if NO_GREE_PLATFORM
namespace Prime31
{
    // temp class for regular Unity editor usage
    public class GCEventListener : MonoBehaviour
    {}
}
#endif
