// Stand-in for the Standard Assets' TouchPad: a script that is enabled or not. The host's `look`
// command turns the camera as a drag on it would.
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public class TouchPad : MonoBehaviour
    {
    }
}
