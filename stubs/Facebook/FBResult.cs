// Stands in for the Facebook SDK's FBResult; plain stand-in holding the text, error and picture of an answer.
using UnityEngine;

public class FBResult
{
	public FBResult(string text, string error)
	{
		Text = text;
		Error = error;
	}

	public string Text { get; private set; }
	public string Error { get; private set; }
	public Texture2D Texture { get; private set; }
}
