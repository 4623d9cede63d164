// Stand-in for HBAO, an image effect (ambient occlusion) on a camera: there is no renderer, so it is empty.
using UnityEngine;

public class HBAO : MonoBehaviour { }
