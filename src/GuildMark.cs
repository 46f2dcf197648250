/*
 * Shows the guild mark sprite for levels 0 to 10, for example 3 gives guildMark_3; other levels
 * leave it unchanged.
 */
using UnityEngine;

public class GuildMark : MonoBehaviour {

    public UISprite mark;

    const string				defaultName = "user_basic_picture";

    public void SetMark(int level)
    {
        if (level < 0 || level > 10)
            return;

        mark.spriteName = "guildMark_" + level.ToString();
        mark.MakePixelPerfect();
    }
}
