/*
 * Turns a god's two hand-written favour columns into linked FavourData records appended to the
 * caller's list. Setup fills a static scratch list from Column1 and converts it as UI column 0. It
 * then refills the list from Column2 for column 1, and finally links each unlock to its target.
 */
using Shared.Text;

namespace Shared.Data.Favour;

internal abstract class GodFavourSetup
{
	internal abstract string IdPrefix { get; }
	internal abstract string God { get; }

	protected abstract void Column1(List<FavourSetupData> column);
	protected abstract void Column2(List<FavourSetupData> column);

	internal void Setup(List<FavourData> worshipUnlocks)
	{
		ReuseListFavour.Clear();
		var idPrefix = IdPrefix;
		var god = God;
		void CreateWorshipUnlocks(int column)
		{
			var index = 0;
			foreach (var columnWorship in ReuseList)
			{
				var worship = new FavourData
				{
					Name = (StringId)columnWorship.Name,
					UiColumn = column,
					Id = idPrefix + columnWorship.ShortId,
					TierRow = index,
					GodId = god,
					FlagId = columnWorship.FlagId,
					AuraId = columnWorship.AuraId,
					Icon = columnWorship.Icon,
					FlagValue1 = columnWorship.FlagValue1,
					FlagValue2 = columnWorship.FlagValue2,
					PlayerCraftingRecipeId = columnWorship.PlayerCraftingRecipeId,
				};
				if (!string.IsNullOrEmpty(columnWorship.Description))
				{
					worship.Description = (StringId)columnWorship.Description;
				}

				// UnlocksId is checked only against the current column, so a target in the other
				// column throws GodFavourSetupException.
				if (columnWorship.UnlocksId != null)
				{
					// Find the worshipId
					if (!ReuseList.Exists(w => w.ShortId == columnWorship.UnlocksId))
					{
						throw new GodFavourSetupException($"Can't find favour with ID {columnWorship.UnlocksId}");
					}

					worship.RequirementForId = idPrefix + columnWorship.UnlocksId;
				}

				ReuseListFavour.Add(worship);
				index++;
			}
		}

		ReuseList.Clear();
		Column1(ReuseList);
		CreateWorshipUnlocks(0);
		ReuseList.Clear();
		Column2(ReuseList);
		CreateWorshipUnlocks(1);

		// Reverse link: if favour a has UnlocksId b, a.RequirementForId is prefix plus b and
		// b.RequiredId becomes prefix plus a.
		foreach (var favour in ReuseListFavour)
		{
			if (favour.RequirementForId != null)
			{
				foreach (var requirement in ReuseListFavour)
				{
					if (favour.RequirementForId == requirement.Id)
					{
						requirement.RequiredId = favour.Id;
					}
				}
			}

			// Appends without clearing, so one list can collect every god's favours.
			worshipUnlocks.Add(favour);
		}
	}

	/// <summary>
	/// Static and shared by every god, so Setup calls must not overlap; Setup clears both lists
	/// before reuse.
	/// </summary>
	private static readonly List<FavourSetupData> ReuseList = [];
	private static readonly List<FavourData> ReuseListFavour = [];
}
