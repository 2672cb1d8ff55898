/*
 * Asset that pairs a note and an input name with normal and pressed sprites.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObjects/UINotes", fileName = "data")]
public class SO_UINote : ScriptableObject
{
    public Sprite sprite;
    public Sprite pressedSprite;
    public CS_PlayerMusic.Notes note;
    public string input;
}
