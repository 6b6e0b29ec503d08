/*
 * Shows one resource requirement as "remaining/required" next to the resource icon. The text is
 * coloured by whether the stock left after order reservations covers the amount. A tooltip
 * describes the resource and lists the constructions that can supply it. Changing ResourceAmount
 * or ResourceStorageId calls InvalidateData, which recomputes at once from JobUiContext.State. A
 * second call before the next Update only marks a pending refresh, which Update then replays once.
 * An empty list of input constructions gives a red holder and a warning line in the tooltip.
 */
namespace Calratec.CandideUI.Components.Displays;

using Shared.Data;
using Shared.Models.Items;
using Shared.Text;
using Calratec.GameModels.Models.Jobs;
using DorleZa.Shared.Graphics;
using Calratec.CandideUI.Tooltip;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Components.Holder;
using Calratec.CandideUI.JobUiNew;
using Calratec.Graphics;
using Shared.Models.Construction;
using Microsoft.Xna.Framework;

public class WorkRecipeResourceIngredientDisplay : HolderIconLabel
{
	private readonly List<string> _inputConstructionDataIds;
	public static readonly int MaterialRequirementIconLabelWidth = 92;
	private readonly CandideIcon _storageChestIcon;
	private ResourceAmount _resourceAmount;
	/// <summary>
	/// Set once a recompute has run since the last Update; later calls are deferred until Update
	/// clears it.
	/// </summary>
	private bool _invalidData;
	/// <summary>
	/// Lets a storage change recompute at once, even when the refresh would otherwise be deferred.
	/// </summary>
	private bool _storagesChanged;
	private bool _refreshPending;
	private Guid? _resourceStorageId;
	/// <summary>
	/// Written by InvalidateData whenever it completes the recompute.
	/// </summary>
	public bool ItemIngredientsMet;

	public WorkRecipeResourceIngredientDisplay(Job job, List<string> inputConstructionDataIds, IconFlag sizeFlags = IconSet.DefaultIconFlag, FontStashSharp.RichText.TextHorizontalAlignment textAlign = FontStashSharp.RichText.TextHorizontalAlignment.Left) : base(sizeFlags, textAlign)
	{
		_inputConstructionDataIds = inputConstructionDataIds;
		Width = MaterialRequirementIconLabelWidth;
		GetPreferredTooltipGrowthDirection = () => CandideTooltipGrowthDirection.Left;
		_storageChestIcon = new CandideIcon(IconFlag.Shadow){Icon = "furniture:chest", HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Center, GridColumn = 1, Visible = false};
		((CandideGrid)Child).AddChild(_storageChestIcon);
		// No input constructions means nothing can supply this resource, so the holder is styled
		// red.
		if (_inputConstructionDataIds.Count == 0) HolderStyle = HolderStyle.Red;
	}

	public Guid? ResourceStorageId
	{
		get => _resourceStorageId;
		set
		{
			// A storage change marks storages as changed, so the following InvalidateData is not
			// deferred.
			if (_resourceStorageId == value) return;
			_resourceStorageId = value;
			_storagesChanged = true;
			InvalidateData();
		}
	}

	public ResourceAmount ResourceAmount
	{
		get => _resourceAmount;
		set
		{
			// If the value is the same as the existing value, don't do anything
			if (_resourceAmount.Amount == value.Amount && _resourceAmount.ResourceId == value.ResourceId) return;
			// Only Amount and ResourceId are compared, so an assignment that changes neither
			// causes no refresh.
			_resourceAmount = value;
			InvalidateData();
		}
	}

	public void InvalidateData()
	{
		// For example, setting ResourceAmount twice in one frame recomputes on the first call and
		// only sets _refreshPending on the second; Update then replays it.
		if (_invalidData && !_storagesChanged)
		{
			_refreshPending = true;
			return;
		}
		_invalidData = true;

		var resource = ConstructionResourcesDataBase.GetConstructionResourceOrMissing(ResourceAmount.ResourceId);
		// Without storage state the method returns with the text unchanged, _invalidData still set
		// and _storagesChanged still set.
		if (JobUiContext.State.ResourceStorageState == null) return;

		if (!JobUiContext.State.ResourceStorageState.AvailableResources.TryGetValue(ResourceAmount.ResourceId, out var available)) available = 0;
		var reserved = 0;
		var ordersState = JobUiContext.State.OrdersState;
		// A resource missing from either dictionary counts as 0. For example, 10 available, 4
		// reserved and 5 required shows "6/5" in the normal colour, while 8 required shows "6/8"
		// in the warning colour.
		if (ordersState != null && !ordersState.GetReservedResourceAggregate().MaterialAmounts.TryGetValue(ResourceAmount.ResourceId, out reserved)) reserved = 0;
		var remaining = available - reserved;
		var text = $"{remaining}/{ResourceAmount.Amount}";
		ItemIngredientsMet = remaining >= ResourceAmount.Amount;

		TextColor = ItemIngredientsMet ? StyleHelper.TextNormalColor : StyleHelper.TextWarningColor;
		Text = text;
		Icon = resource.Icon;
		CandideIcon.IconFlags = IconFlag.Shadow;
		// The tooltip is built each time it is requested, from the resource found during this
		// recompute.
		GetTooltipContent = () =>
		{
			var tooltipElements = new List<CandideUiElement>
			{
				new CandideTextLabel
				{
					TextColor = StyleHelper.TextNormalColor,
					DisabledTextColor = StyleHelper.TextNormalColor,
					Text = resource.Name.GetTranslation(),
					TextStyle = CandideTextStyle.Title,
					Wrap = true,
				},
				new CandideHorizontalSeparator
				{
					HorizontalAlignment = HorizontalAlignment.Stretch,
					Padding = new CandideThickness(0, 2, 0, 8),
				},

				new CandideTextLabel
				{
					TextColor = StyleHelper.TextNormalColor,
					DisabledTextColor = StyleHelper.TextNormalColor,
					Text = resource.Description.GetTranslation(),
					TextStyle = CandideTextStyle.Main,
					Wrap = true,
				},
			};
			// With no inputs, the tooltip adds a red warning line; otherwise it adds a green
			// heading followed by one bulleted line per construction, with its icon.
			if (_inputConstructionDataIds.Count == 0)
				tooltipElements.Add(new CandideTextLabel
				{
					TextColor = StyleHelper.RedWarningText,
					StringId = "Job_Recipes_ResourceInputs_None",
					TextStyle = CandideTextStyle.Main,
					Wrap = true,
					Margin = new CandideThickness(0, 12, 0, 0),
				});
			else
			{
				tooltipElements.Add(new CandideTextLabel
				{
					StringId = "Job_Recipes_ResourceInputs",
					TextStyle = CandideTextStyle.Main,
					TextColor = StyleHelper.ColorItemGreen,
					Wrap = true,
					Margin = new CandideThickness(0, 12, 0, 0),
				});
				foreach (var constructionId in _inputConstructionDataIds)
				{
					var construction = ConstructionDataBase.GetConstructionOrMissing(constructionId);
					tooltipElements.Add(new TranslationCenteredIconLabel(IconFlag.NoBackground)
						{Text = " • " + construction.Name.GetTranslation(), CandideIcon = {Scale = new Vector2(0.75f)}, Icon = construction.IconId});
				}
			}

			return tooltipElements;
		};
		// The chest icon is kept hidden after each recompute.
		_storageChestIcon.Visible = false;
		_storagesChanged = false;
	}

	public override void Update(GameTime gameTime)
	{
		base.Update(gameTime);
		if (_invalidData)
		{
			// Clearing the flag lets the next InvalidateData recompute, and a pending one is
			// replayed exactly once here.
			_invalidData = false;
			if (_refreshPending)
			{
				_refreshPending = false;
				InvalidateData();
			}
		}
	}
}
