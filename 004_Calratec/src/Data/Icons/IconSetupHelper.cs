/*
 * Builds icon-variation dictionaries from a bundle of optional sprite sheets, so an icon can be
 * described by which sheets it has plus one frame index instead of listing every key by hand. A
 * size key is added only when its sheet is set. Its white variant is added only when both the size
 * sheet and the white sheet are set, so a white sheet without its base sheet is ignored.
 * IconSheetMetaData covers small and medium, and IconSheetMetaData2 adds large.
 */
using DorleZa.Shared;
using DorleZa.Shared.Graphics;

namespace Calratec.Data.Icons;

public static class IconSetupHelper
{
	/// <summary>
	/// Returns at most four keys, None, White, Medium and White|Medium, all with the same frame.
	/// Example: with Small, SmallWhiteOutline and Medium set and MediumWhiteOutline null, the
	/// result holds None, White and Medium. If every field is null the result is empty. The keys
	/// are distinct, so Add never meets a duplicate. No Yellow or Outline keys are produced.
	/// </summary>
	public static Dictionary<IconFlag, Icon> CreateIconVariations(IconSheetMetaData spriteSheetMetaData, int frame)
	{
		Dictionary<IconFlag, Icon> result = new();
		if (spriteSheetMetaData.Small != null)
		{
			result.Add(IconFlag.None, new(spriteSheetMetaData.Small, frame));
			if (spriteSheetMetaData.SmallWhiteOutline != null)
			{
				result.Add(IconFlag.White, new(spriteSheetMetaData.SmallWhiteOutline, frame));
			}
		}
		if (spriteSheetMetaData.Medium != null)
		{
			result.Add(IconFlag.Medium, new(spriteSheetMetaData.Medium, frame));
			if (spriteSheetMetaData.MediumWhiteOutline != null)
			{
				result.Add(IconFlag.White | IconFlag.Medium, new(spriteSheetMetaData.MediumWhiteOutline, frame));
			}
		}
		return result;
	}

	/// <summary>
	/// Follows the same steps as CreateIconVariations and adds a third block for Large and
	/// White|Large, so the result holds up to six keys.
	/// </summary>
	public static Dictionary<IconFlag, Icon> CreateIconLargeVariations(IconSheetMetaData2 spriteSheetMetaData, int frame)
	{
		Dictionary<IconFlag, Icon> result = new();
		if (spriteSheetMetaData.Small != null)
		{
			result.Add(IconFlag.None, new(spriteSheetMetaData.Small, frame));
			if (spriteSheetMetaData.SmallWhiteOutline != null)
			{
				result.Add(IconFlag.White, new(spriteSheetMetaData.SmallWhiteOutline, frame));
			}
		}
		if (spriteSheetMetaData.Medium != null)
		{
			result.Add(IconFlag.Medium, new(spriteSheetMetaData.Medium, frame));
			if (spriteSheetMetaData.MediumWhiteOutline != null)
			{
				result.Add(IconFlag.White | IconFlag.Medium, new(spriteSheetMetaData.MediumWhiteOutline, frame));
			}
		}
		if (spriteSheetMetaData.Large != null)
		{
			result.Add(IconFlag.Large, new(spriteSheetMetaData.Large, frame));
			if (spriteSheetMetaData.LargeWhiteOutline != null)
			{
				result.Add(IconFlag.White | IconFlag.Large, new(spriteSheetMetaData.LargeWhiteOutline, frame));
			}
		}
		return result;
	}
}

public class IconSheetMetaData
{
	public SpriteSheet? Small;
	public SpriteSheet? SmallWhiteOutline;
	public SpriteSheet? Medium;
	public SpriteSheet? MediumWhiteOutline;
}

public class IconSheetMetaData2
{
	public SpriteSheet? Small;
	public SpriteSheet? SmallWhiteOutline;
	public SpriteSheet? Medium;
	public SpriteSheet? MediumWhiteOutline;
	public SpriteSheet? Large;
	public SpriteSheet? LargeWhiteOutline;
}
