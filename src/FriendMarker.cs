/*
 * Shows a friend's picture on a renderer and keeps the previous texture when given null.
 */
using UnityEngine;

public class FriendMarker : MonoBehaviour
{
    public Renderer tex;

    public void DisplayFriend(Texture2D picture)
    {
        if (picture != null) {
            tex.material.mainTexture = picture;
        }
    }
}
