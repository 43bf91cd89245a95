/*
 * Makes a jump by queuing two mirrored steps on each animator: the shadow scale goes 1.0 to 0.8
 * and back, and the player goes from 0 to 0.5 and back.
 */
using UnityEngine;

public class DicePlayer : MonoBehaviour
{
    public HTranslateAnimation AniTransThis;
    public HTranslateAnimation AniTransPlayer;
    public HScaleAnimation AniScaleShadow;

    

    public void JumpAnimation()
    {
        AniScaleShadow.AddScaleAnimation(1.0f, 1.0f, 0.8f, 0.25f, 0, null);
        AniScaleShadow.AddScaleAnimation(0.8f, 0.8f, 1.0f, 0.25f, 0, null);
        AniTransPlayer.AddGotoAnimation(0, 0.5f, 0.25f, true, 0, 0,  null);
            AniTransPlayer.AddGotoAnimation(0, 0, 0.25f, true, 0, 0, null);

        

    }
}
