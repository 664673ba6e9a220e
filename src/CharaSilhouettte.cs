/*
 * Plain value pairing a position with a character ID and image name.
 */
using UnityEngine;

public struct CharaSilhouettte
{
    public Vector3 Position { get; set; }
    public int CharaID { get; set; }
    public string ImageName { get; set; }
}
