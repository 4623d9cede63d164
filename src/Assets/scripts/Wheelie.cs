/*
 * Holds one public flag, force_down, which a broken axle leaves set.
 */
using UnityEngine;

public class Wheelie : MonoBehaviour
{
    public bool force_down;
}
