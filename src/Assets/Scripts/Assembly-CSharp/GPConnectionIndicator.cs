/*
 * Shows the Google Play player's avatar. The sprite is cleared whenever the state is not
 * STATE_CONNECTED; while connected, the sprite is built once from the player's icon texture, and
 * the panel is shown only when a sprite exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class GPConnectionIndicator : MonoBehaviour
{
    public Image icon;

    public GameObject iconPanel;

    private int i;

    private void Update()
    {
        if (!icon)
            return;

        if (!iconPanel)
            return;

        if (GooglePlayConnection.State != GPConnectionState.STATE_CONNECTED)
        {
            icon.sprite = null;
        }

        if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
        {
            // A texture of height 1 is skipped, so the sprite stays null and the check repeats
            // next frame.
            if (icon.sprite == null
                && SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.player.icon
                && SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.player.icon.height != 1)
            {
                icon.sprite = SA_UnityExtensions.ToSprite(SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.player.icon);
            }
            iconPanel.SetActive(icon.sprite != null);
        }
    }
}
