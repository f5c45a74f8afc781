/*
 * Keeps an Image showing the profile's current avatar by polling SharedInfo.profileData every
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuAvatarController : MonoBehaviour {

    Image img;
    
	public ListOfSprites AllAvatars;

	int lastAvatarId = -1;
	void Awake()
	{
		img =GetComponent<Image>();
	}

	void Update()
	{
        // Ids are 1-based. lastAvatarId starts at -1 so the first valid id is applied, and an id
        // of 0 or above the sprite count leaves the previous sprite in place.
        if (SharedInfo.profileData.AvatarId > 0 && SharedInfo.profileData.AvatarId != lastAvatarId && SharedInfo.profileData.AvatarId <= AllAvatars.sprites.Count)
        {
            img.sprite = AllAvatars.sprites[SharedInfo.profileData.AvatarId - 1];
            lastAvatarId = SharedInfo.profileData.AvatarId;
        }
	}
}
