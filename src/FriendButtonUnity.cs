using UnityEngine;

/// <summary>
/// A friend's avatar on the world map: the friend's name and photo, placed over a level button.
/// </summary>
public class FriendButtonUnity : MonoBehaviour
{
    /// <summary>
    /// The friend's name; when not set, the first UILabel among the children is used.
    /// </summary>
    public UILabel nameLabel;

    /// <summary>
    /// The friend's photo, shown by sprite name; when not set, the first UISprite among the
    /// children is used.
    /// </summary>
    public UISprite photo;

    internal FriendInfo friendInfo;
    internal MonsterKind monsterKind;

    /// <summary>
    /// Shows the friend; width and height are the photo's size in pixels.
    /// </summary>
    public void SetFriendInfo(FriendInfo newFriendInfo, MonsterKind newMonsterKind, int width, int height)
    {
        friendInfo = newFriendInfo;
        monsterKind = newMonsterKind;

        if (nameLabel == null)
        {
            nameLabel = GetComponentInChildren<UILabel>();
        }

        if (photo == null)
        {
            photo = GetComponentInChildren<UISprite>();
        }

        if (nameLabel != null)
        {
            nameLabel.text = friendInfo.name != null ? friendInfo.name : string.Empty;
        }

        if (photo != null)
        {
            photo.spriteName = friendInfo.photo != null ? friendInfo.photo : string.Empty;
            photo.width = width;
            photo.height = height;
        }
    }
}
