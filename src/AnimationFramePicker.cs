using UnityEngine;

/// <summary>
/// Picks frames from a sprite sheet in Resources. It is created in field initialisers, so the
/// constructor only records the sheet's name; Init loads the frames once the engine runs.
/// </summary>
public class AnimationFramePicker
{
	private string sheetname;
	private Sprite[] sprites;
	private SpriteRenderer spriterenderer;

	public AnimationFramePicker(string sheet)
	{
		sheetname = sheet;
	}

	/// <summary>
	/// Loads the sheet's frames.
	/// </summary>
	public void Init(bool load)
	{
		sprites = Resources.LoadAll<Sprite>(sheetname);
	}

	public void setSpriteRenderer(SpriteRenderer sr)
	{
		spriterenderer = sr;
	}

	public void ChangeSprite(int frame)
	{
		spriterenderer.sprite = sprites[frame];
	}
}
