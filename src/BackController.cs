/*
 * Holds one static isPurchased flag that every scene's scripts share.
 */
using UnityEngine;

public class BackController : MonoBehaviour
{
    public static bool isPurchased;
}
