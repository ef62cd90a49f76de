/*
 * Reveals a UILabel's text one character at a time from a coroutine started on enable. It checks
 * every updateFrequency seconds and pauses longer after sentence ends and line breaks. Typing
 * makes it re-read the label text and start over.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class Typewriter : MonoBehaviour
{
	public float updateFrequency = 0.05f;
	public int charsPerSecond =40;
    public bool quest = false;
    public UIDraggablePanel drag;

    UILabel mLabel;
	string mText;
	int mOffset = 0;
	float mNextChar = 0;

	IEnumerator TypeWrite ()
	{
		while (true)
		{
			if (mLabel == null)
			{
				mLabel = GetComponent<UILabel>();
				// Wraps the text to the label width once, so characters revealed later don't
				// reflow earlier lines.
				mText = mLabel.font.WrapText(mLabel.text, mLabel.lineWidth / mLabel.cachedTransform.localScale.x, 0, true);
			}

			if (mOffset < mText.Length && mNextChar <= Time.time)
			{
				charsPerSecond = Mathf.Max(1, charsPerSecond);
				// At 40 chars/s the delay is 0.025s, or 0.1s after punctuation. With
				// updateFrequency 0.05 at most one character appears per check, about 20/s.
				float delay = 1f / charsPerSecond;

				// Automatically delay the next line and sentence
				char c = mText[mOffset];
				if (c == '.' || c == '\n' || c == '!' || c == '?') delay *= 4f;

				mNextChar = Time.time + delay;
				mLabel.text = mText.Substring(0, ++mOffset);
			}

			if (mOffset >= mText.Length)
			{
				StopCoroutine("TypeWrite");
			}
            yield return new WaitForSeconds(updateFrequency);
		}
	}
	void OnEnable(){
		drag.Start();
		StartCoroutine("TypeWrite");
	}
	void Typing(){
		mLabel = null;
		mOffset = 0;
	}
}
