/*
 * Fades the volume of a MusicManager layer to fadeValue over fadeDuration, either on demand or
 * automatically when the component is enabled or disabled.
 */
using UnityEngine;

public class MusicFade : MonoBehaviour
{
    [SerializeField]
    private string musicLayer = "background";

	[SerializeField]
	private float fadeDuration = 1f;
	
	[Range(0, 1)]
	[SerializeField]
	private float fadeValue;
	
	[SerializeField]
	private bool fadeInEnable;
	
	[SerializeField]
	private bool fadeInDisable = true;
	
	public void Fade()
	{
		// Uses the inspector value; the overload accepts any target volume.
		Fade(fadeValue);
	}
    
    public void Fade(float value)
    {
        MusicManager.FadeMusic(musicLayer, value, fadeDuration);
    }
	
	void OnEnable()
	{
		if (fadeInEnable)
		{
			Fade();
		}
	}
	
	void OnDisable()
	{
		if (fadeInDisable)
		{
			Fade();
		}
	}
}
