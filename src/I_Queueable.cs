/*
 * Contract for objects that can be put back into a line.
 */
using UnityEngine;

public interface I_Queueable
{
    void PlaceInLine();
}
