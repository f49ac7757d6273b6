/*
 * Switches a sign's texture and sound. SetWarning(0) shows textures[0] and stops the audio; any
 * other index shows that texture and plays the audio.
 */
using UnityEngine;

public class WarnSign : MonoBehaviour
{
	public Material myRenderer;
	public AudioSource myPlayer;
	public Texture2D[] textures;

	public void Awake()
	{
		myPlayer = GetComponent<AudioSource>();
		myRenderer = GetComponent<MeshRenderer>().material;
	}

	public void SetWarning(int i)
	{
		myRenderer.SetTexture("_MainTex", textures[i]);

		if (i == 0)
		{
			myPlayer.Stop();
		}
		else
		{
			myPlayer.Play();
		}
	}
}
