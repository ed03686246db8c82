/// <summary>
/// Lights postcard stars for a count. Star i is lit when i is at most postcardcount, so a count of
/// 2 lights stars 0, 1 and 2. When UseShadows is set, each unlit star's shadow is shown, so Shadows
/// needs at least as many entries as Stars.
/// </summary>
public class PostcardStarsLobby : UnityEngine.MonoBehaviour
{
	public UnityEngine.UI.Image[] Shadows;
	public UnityEngine.UI.Image[] Stars;
	[UnityEngine.Tooltip("Whether or not we have shadows to hide")]
	public bool UseShadows = true;
	public void SetStars(int postcardcount)
	{
		for(int i = 0; i < Stars.Length; i++)
		{
			if (i <= postcardcount)
			{
				if (UseShadows)
				{
					Shadows [i].enabled = false;
				}
				Stars [i].enabled = true;
			}
			else
			{
				if (UseShadows)
				{
					Shadows [i].enabled = true;
				}
				Stars [i].enabled = false;
			}
		}
	}
}
