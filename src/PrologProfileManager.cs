using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The profile card effect of the prologue: the actor's avatar and name.
/// </summary>
public class PrologProfileManager : MonoBehaviour
{
	public PreviewActor Avatar;
	public Text TextName;

	public void SetAvatar(int a_nActor)
	{
		Avatar.SetAvatar(a_nActor);
		TextName.text = Language.GetString("HERO_" + a_nActor + "_NAME");
	}
}
