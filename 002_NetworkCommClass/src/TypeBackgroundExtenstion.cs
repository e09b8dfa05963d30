// The game's missing TypeBackgroundExtenstion, rewritten from its callers: a replacement.

// How BackgroundManager extends the background past an edge: by repeating the image or by a colour.
public enum TypeBackgroundExtenstion
{
	REPEAT_IMAGE,
	FILL_COLOR,
}
