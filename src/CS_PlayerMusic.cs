/*
 * Declares the seven note names, C through B, as an enum.
 */
using UnityEngine;

public class CS_PlayerMusic : MonoBehaviour
{
    public enum Notes
    {
        C,
        D,
        E,
        F,
        G,
        A,
        B
    }
}
