/*
 * Fades a full-screen image in or out by stepping its alpha each frame. The static FadeIn and
 * FadeOut calls go through the Instance set in Start, so they must not run before then. Starting a
 * fade stops a running one first.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FadeScreen : MonoBehaviour
{
	public static FadeScreen Instance;

	public Image FadeImage;

	private bool _isProcessing;

	[SerializeField] private float _speed = 5;

	void Start()
	{
		Instance = this;
	}

	public static void FadeIn()
	{
		if (Instance._isProcessing)
		{
			Instance.StopAllCoroutines();
		}

		Instance.StartCoroutine(Instance.DoFadeIn());
	}

	public static void FadeOut()
	{
		if (Instance._isProcessing)
		{
			Instance.StopAllCoroutines();
		}

		Instance.StartCoroutine(Instance.DoFadeOut());
	}

	/// <summary>
	/// Does nothing if the image is already opaque.
	/// </summary>
	private IEnumerator DoFadeIn()
	{
		if (FadeImage.color.a >= 1) yield break;

		_isProcessing = true;

		while (FadeImage.color.a < 1)
		{
			var col = FadeImage.color;
			// With speed 5 at 60 fps, alpha rises by about 0.083 per frame, so a full fade lasts
			// about 0.2 seconds.
			col.a += Time.deltaTime * _speed;
			FadeImage.color = col;
			yield return null;
		}

		// This snaps away any overshoot from the last step.
		var done = FadeImage.color;
		done.a = 1f;
		FadeImage.color = done;

		_isProcessing = false;
	}

	private IEnumerator DoFadeOut()
	{
		if (FadeImage.color.a <= 0f) yield break;

		_isProcessing = true;

		while (FadeImage.color.a > 0)
		{
			var col = FadeImage.color;
			col.a -= Time.deltaTime * _speed;
			FadeImage.color = col;
			yield return null;
		}

		var done = FadeImage.color;
		done.a = 0f;
		FadeImage.color = done;

		_isProcessing = false;
	}
}
