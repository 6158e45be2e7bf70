using UnityEngine;

// The type of Fuse3D.soundScript, which nothing calls.
public class PlaySound : MonoBehaviour
{
}
