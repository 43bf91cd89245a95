/*
 * Handlers for door animation events. One plays the intro sound through SoundManager. One spawns a
 * copy of ObjParticale with its particle renderers moved onto the "UI" sorting layer. One forwards
 * the animation's end to UIGame when UIGame exists.
 */
using UnityEngine;

public class DoorEvent : MonoBehaviour
{
    public GameObject ObjParticale = null;

    public void OnPlayIntroSound()
    {
        SoundManager.current.PlayIntroSound(null);
    }

    public SpriteRenderer spr;
    public void OnBatParticle()
    {
        GameObject obj_root = GameObject.Instantiate(ObjParticale);

        ParticleSystem[] arrPs = obj_root.GetComponentsInChildren<ParticleSystem>(true);
        if (arrPs != null)
        {
            for (int i = 0; i < arrPs.Length; i++)
            {
                Renderer renderer = arrPs[i].GetComponent<Renderer>();
                // Every particle renderer in the copy, inactive ones included, gets this layer and
                // order 902.
                renderer.sortingLayerName = "UI";
                renderer.sortingOrder = 902;
            }
        }

        obj_root.SetActive(true);
    }

    public void OnAnimationEnd()
    {
        if (UIGame.current != null)
        {
            UIGame.current.OnAnimationEnd();
        }
    }
}
