/*
 * Marks the sled and holds its chain hitch point, with no behaviour.
 */
using UnityEngine;

public class SledController : MonoBehaviour
{
    public Transform chain_hitch;
}
