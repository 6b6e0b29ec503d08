/*
 * Fills a list the caller supplies with the bakery's crafting recipes. Each recipe is a
 * WorkRecipeModel that names the items and amounts it consumes, the level it needs, the progress
 * it takes, the experience it grants and the single item it outputs. SetupBakeryRecipes is the
 * only method, and it only appends. It reads baseVal for one amount and keeps no other state. The
 * entries are grouped in regions by level, and several outputs (honey, bread, sausage, cheese)
 * come back as ingredients of other entries, so an id changed in one place must also be changed
 * wherever it appears as an ingredient.
 */
using System.Collections.Generic;
using Shared.Data.DataModels;
using Shared.Models;
using Shared.Models.Items;
using Shared.Text;

namespace Shared.Data;

public partial class SharedDataSetup {
	/// <summary>
	/// Appends to the given list in the order written and never clears it, so calling this twice on
	/// one list adds every recipe a second time. A null list throws on the first Add. Duplicate Ids
	/// are not checked here; the 24 Id strings below are all distinct.
	/// </summary>
	public static void SetupBakeryRecipes(List<WorkRecipeModel> BakeryRecipes) {
		#region Level 1
		// Bread is one of the two entries that set Name, through an explicit StringId conversion
		// of the literal; the others leave Name unset. Its 30f of progress for 3f of experience is
		// 0.1 experience per unit of progress, the lowest ratio in this list. Its output,
		// food:bread, is an ingredient of recipe:moretum and recipe:meatballs.
		BakeryRecipes.Add(new WorkRecipeModel {
			Id = "recipe:bread",
			LevelRequirement = 1,
			Name = (StringId)"Bread",
			Icon = "bread",
			RequiredProgress = 30f,
			Experience = 3f,
			FuelSourceRequirements = new FuelSourceRequirements { Active = true },
			Output = new WorkOutputModel {
				Type = WorkOrderType.Item,
				Amount = 1,
				CraftedId = "food:bread"
			},
			ItemIngredients = new ItemAmount[] {
				new ItemAmount { ItemId = "material:flour", Amount = 1}
			}
		});
		// This entry lists ingredients first and uses a bracketed collection expression, which
		// takes the property's type; the other entries spell out new ItemAmount[]. It sets no
		// Icon, Name or FuelSourceRequirements, so those keep the model's defaults. Three
		// honey_comb give one food:honey, which ten later recipes consume.
		BakeryRecipes.Add(new WorkRecipeModel {
			Id = "recipe:honey",
			ItemIngredients = [
				new ItemAmount { ItemId = "material:honey_comb", Amount = 3}
			],
			LevelRequirement = 1,
			RequiredProgress = 15f,
			Experience = 7f,
			Output = new WorkOutputModel {
				Type = WorkOrderType.Item,
				Amount = 1,
				CraftedId = "food:honey"
			}
		});
		// The Id suffix, Icon and CraftedId are three different strings (salad, fruit_salad,
		// food:emperors_salad), so recipe ids and output item ids can't be derived from each
		// other. Like recipe:honey and recipe:cheat, it sets no FuelSourceRequirements. It takes
		// nine items in total: 1 + 2 + 3 + 3.
		BakeryRecipes.Add(new WorkRecipeModel {
			Id = "recipe:salad",
			LevelRequirement = 1,
			Icon = "fruit_salad",
			RequiredProgress = 60f,
			Experience = 20f,
			Output = new WorkOutputModel {
				Type = WorkOrderType.Item,
				Amount = 1,
				CraftedId = "food:emperors_salad"
			},
			ItemIngredients = new ItemAmount[] {
				new ItemAmount { ItemId = "food:cabbage", Amount = 1},
				new ItemAmount { ItemId = "food:apple", Amount = 2},
				new ItemAmount { ItemId = "food:olive", Amount = 3},
				new ItemAmount { ItemId = "food:pine_nuts", Amount = 3}
			}
		});
		// Ingredient ids can carry a second colon-separated part, as in food:mushroom:boletus, and
		// are always written out in full. material:wood_stick is also consumed by
		// recipe:scorpion_skewer and recipe:cheat.
		BakeryRecipes.Add(new WorkRecipeModel {
			Id = "recipe:mushroom_skewer",
			LevelRequirement = 1,
			Icon = "skewer",
			RequiredProgress = 40f,
			Experience = 15f,
			FuelSourceRequirements = new FuelSourceRequirements { Active = true },
			Output = new WorkOutputModel {
				Type = WorkOrderType.Item,
				Amount = 1,
				CraftedId = "food:mushroom_skewer"
			},
			ItemIngredients = new ItemAmount[] {
				new ItemAmount { ItemId = "material:wood_stick", Amount = 1},
				new ItemAmount { ItemId = "food:mushroom:boletus", Amount = 2},
				new ItemAmount { ItemId = "food:mushroom:chanterelle", Amount = 2}
			}
		});
		// One flour plus two of each of three berry kinds makes seven items, for 60f of progress
		// and 20f of experience.
		BakeryRecipes.Add(new WorkRecipeModel {
			Id = "recipe:crostata",
			LevelRequirement = 1,
			Icon = "pie",
			RequiredProgress = 60f,
			Experience = 20f,
			FuelSourceRequirements = new FuelSourceRequirements { Active = true },
			Output = new WorkOutputModel {
				Type = WorkOrderType.Item,
				Amount = 1,
				CraftedId = "food:crostata"
			},
			ItemIngredients = new ItemAmount[] {
				new ItemAmount { ItemId = "material:flour", Amount = 1},
				new ItemAmount { ItemId = "food:berry:white_currant", Amount = 2},
				new ItemAmount { ItemId = "food:berry:red_currant", Amount = 2},
				new ItemAmount { ItemId = "food:berry:blackberry", Amount = 2}
			}
		});
		#endregion
		#region Level 2
		// Consumes food:honey, which within this list comes only from recipe:honey, and
		// food:cheese, which comes only from recipe:cheat. From here on the last ItemAmount in
		// each initializer has a trailing comma, which C# array initializers allow.
		BakeryRecipes.Add(new WorkRecipeModel {
			Id = "recipe:globi",
			FuelSourceRequirements = new FuelSourceRequirements { Active = true },
			ItemIngredients = new ItemAmount[] {
				new ItemAmount { ItemId = "material:flour", Amount = 1},
				new ItemAmount { ItemId = "food:honey", Amount = 1},
				new ItemAmount { ItemId = "food:cheese", Amount = 1},
				new ItemAmount { ItemId = "material:olive_oil", Amount = 1},
			},
			LevelRequirement = 1,
			RequiredProgress = 60f,
			Experience = 24f,
			Output = new WorkOutputModel {
				Type = WorkOrderType.Item,
				Amount = 1,
				CraftedId = "food:globi"
			}
		});
		// Worked chain: recipe:pinsa takes two food:sausage. One pinsa therefore needs two runs of
		// this recipe, which use two meat_small and two onions and take 2 × 20f = 40f of progress
		// before pinsa's own 80f.
		BakeryRecipes.Add(new WorkRecipeModel {
			Id = "recipe:sausage",
			FuelSourceRequirements = new FuelSourceRequirements { Active = true },
			ItemIngredients = new ItemAmount[] {
				new ItemAmount { ItemId = "material:meat_small", Amount = 1},
				new ItemAmount { ItemId = "food:onion", Amount = 1},
			},
			LevelRequirement = 1,
			RequiredProgress = 20f,
			Experience = 4f,
			Output = new WorkOutputModel {
				Type = WorkOrderType.Item,
				Amount = 1,
				CraftedId = "food:sausage"
			}
		});
		// The first entry with LevelRequirement 2. It gives 12f of experience for 25f of progress,
		// and uses two olive_oil against the single fish.
		BakeryRecipes.Add(new WorkRecipeModel {
			Id = "recipe:deepfried_fish",
			FuelSourceRequirements = new FuelSourceRequirements { Active = true },
			ItemIngredients = new ItemAmount[] {
				new ItemAmount { ItemId = "food:fish", Amount = 1},
				new ItemAmount { ItemId = "material:olive_oil", Amount = 2},
			},
			LevelRequirement = 2,
			RequiredProgress = 25f,
			Experience = 12f,
			Output = new WorkOutputModel {
				Type = WorkOrderType.Item,
				Amount = 1,
				CraftedId = "food:deepfried_fish"
			}
		});
		// Three ingredients, one of each, with food:honey again coming from recipe:honey's output.
		BakeryRecipes.Add(new WorkRecipeModel {
			Id = "recipe:dulca_domestica",
			FuelSourceRequirements = new FuelSourceRequirements { Active = true },
			ItemIngredients = new ItemAmount[] {
				new ItemAmount { ItemId = "food:pine_nuts", Amount = 1},
				new ItemAmount { ItemId = "food:honey", Amount = 1},
				new ItemAmount { ItemId = "food:dates", Amount = 1},
			},
			LevelRequirement = 2,
			RequiredProgress = 40f,
			Experience = 17f,
			Output = new WorkOutputModel {
				Type = WorkOrderType.Item,
				Amount = 1,
				CraftedId = "food:dulca_domestica"
			}
		});
		// Uses the same flour, honey and cheese as recipe:globi, but bay_leaf replaces olive_oil.
		// It requires level 2 and gives 22f of experience against globi's 24f.
		BakeryRecipes.Add(new WorkRecipeModel {
			Id = "recipe:libum",
			FuelSourceRequirements = new FuelSourceRequirements { Active = true },
			ItemIngredients = new ItemAmount[] {
				new ItemAmount { ItemId = "material:flour", Amount = 1},
				new ItemAmount { ItemId = "food:honey", Amount = 1},
				new ItemAmount { ItemId = "food:cheese", Amount = 1},
				new ItemAmount { ItemId = "material:herb:bay_leaf", Amount = 1},
			},
			LevelRequirement = 2,
			RequiredProgress = 60f,
			Experience = 22f,
			Output = new WorkOutputModel {
				Type = WorkOrderType.Item,
				Amount = 1,
				CraftedId = "food:libum"
			}
		});
		#endregion
		#region Level 3
		// The four crab_meat are the largest single amount in this entry, which takes seven items
		// in total for 60f of progress.
		BakeryRecipes.Add(new WorkRecipeModel {
			Id = "recipe:isicia_marina",
			FuelSourceRequirements = new FuelSourceRequirements { Active = true },
			ItemIngredients = new ItemAmount[] {
				new ItemAmount { ItemId = "food:dates", Amount = 1},
				new ItemAmount { ItemId = "material:garum", Amount = 1},
				new ItemAmount { ItemId = "food:crab_meat", Amount = 4},
				new ItemAmount { ItemId = "food:honey", Amount = 1},
			},
			LevelRequirement = 3,
			RequiredProgress = 60f,
			Experience = 25f,
			Output = new WorkOutputModel {
				Type = WorkOrderType.Item,
				Amount = 1,
				CraftedId = "food:isicia_marina"
			}
		});
		// Five apricots dominate the cost: eight items in total for 60f of progress and 22f of
		// experience.
		BakeryRecipes.Add(new WorkRecipeModel {
			Id = "recipe:gustum_de_praecoquis",
			FuelSourceRequirements = new FuelSourceRequirements { Active = true },
			ItemIngredients = new ItemAmount[] {
				new ItemAmount { ItemId = "food:apricot", Amount = 5},
				new ItemAmount { ItemId = "food:honey", Amount = 1},
				new ItemAmount { ItemId = "material:herb:mint", Amount = 1},
				new ItemAmount { ItemId = "material:garum", Amount = 1},
			},
			LevelRequirement = 3,
			RequiredProgress = 60f,
			Experience = 22f,
			Output = new WorkOutputModel {
				Type = WorkOrderType.Item,
				Amount = 1,
				CraftedId = "food:gustum_de_praecoquis"
			}
		});
		// Five ingredients, one of them a wood_stick as in recipe:mushroom_skewer. It needs 80f of
		// progress and gives 36f of experience, the most of the level 3 entries.
		BakeryRecipes.Add(new WorkRecipeModel {
			Id = "recipe:scorpion_skewer",
			FuelSourceRequirements = new FuelSourceRequirements { Active = true },
			ItemIngredients = new ItemAmount[] {
				new ItemAmount { ItemId = "material:meat_scorpion", Amount = 1},
				new ItemAmount { ItemId = "food:apricot", Amount = 1},
				new ItemAmount { ItemId = "food:honey", Amount = 1},
				new ItemAmount { ItemId = "material:herb:coriander", Amount = 2},
				new ItemAmount { ItemId = "material:wood_stick", Amount = 1},
			},
			LevelRequirement = 3,
			RequiredProgress = 80f,
			Experience = 36f,
			Output = new WorkOutputModel {
				Type = WorkOrderType.Item,
				Amount = 1,
				CraftedId = "food:scorpion_skewer"
			}
		});
		#endregion
		#region Level 4
		// Needs food:bread, whose only source in this list is recipe:bread, so this entry's full
		// cost includes one more flour and 30f more progress.
		BakeryRecipes.Add(new WorkRecipeModel {
			Id = "recipe:moretum",
			FuelSourceRequirements = new FuelSourceRequirements { Active = true },
			ItemIngredients = new ItemAmount[] {
				new ItemAmount { ItemId = "food:pine_nuts", Amount = 1},
				new ItemAmount { ItemId = "food:bread", Amount = 1},
				new ItemAmount { ItemId = "food:cheese", Amount = 1},
				new ItemAmount { ItemId = "material:olive_oil", Amount = 1},
			},
			LevelRequirement = 4,
			RequiredProgress = 60f,
			Experience = 23f,
			Output = new WorkOutputModel {
				Type = WorkOrderType.Item,
				Amount = 1,
				CraftedId = "food:moretum"
			}
		});
		// Two meat_large, plus one each of garum, wine and bread; bread again comes from
		// recipe:bread.
		BakeryRecipes.Add(new WorkRecipeModel {
			Id = "recipe:meatballs",
			FuelSourceRequirements = new FuelSourceRequirements { Active = true },
			ItemIngredients = new ItemAmount[] {
				new ItemAmount { ItemId = "material:meat_large", Amount = 2},
				new ItemAmount { ItemId = "material:garum", Amount = 1},
				new ItemAmount { ItemId = "food:wine", Amount = 1},
				new ItemAmount { ItemId = "food:bread", Amount = 1},
			},
			LevelRequirement = 4,
			RequiredProgress = 60f,
			Experience = 24f,
			Output = new WorkOutputModel {
				Type = WorkOrderType.Item,
				Amount = 1,
				CraftedId = "food:meatballs"
			}
		});
		#endregion
		#region Level 5
		// Five ingredients making seven items (2 + 2 + 1 + 1 + 1). It needs 80f of progress and
		// gives 32f of experience.
		BakeryRecipes.Add(new WorkRecipeModel {
			Id = "recipe:minutal_matianum",
			FuelSourceRequirements = new FuelSourceRequirements { Active = true },
			ItemIngredients = new ItemAmount[] {
				new ItemAmount { ItemId = "food:apple", Amount = 2},
				new ItemAmount { ItemId = "material:meat_medium", Amount = 2},
				new ItemAmount { ItemId = "food:honey", Amount = 1},
				new ItemAmount { ItemId = "material:herb:mint", Amount = 1},
				new ItemAmount { ItemId = "material:garum", Amount = 1},
			},
			LevelRequirement = 5,
			RequiredProgress = 80f,
			Experience = 32f,
			Output = new WorkOutputModel {
				Type = WorkOrderType.Item,
				Amount = 1,
				CraftedId = "food:minutal_matianum"
			}
		});
		// Six ingredients making ten items (4 + 2 + 1 + 1 + 1 + 1). It needs 120f of progress and
		// gives 44f of experience.
		BakeryRecipes.Add(new WorkRecipeModel {
			Id = "recipe:patina_de_malis",
			FuelSourceRequirements = new FuelSourceRequirements { Active = true },
			ItemIngredients = new ItemAmount[] {
				new ItemAmount { ItemId = "food:apple", Amount = 4},
				new ItemAmount { ItemId = "food:egg", Amount = 2},
				new ItemAmount { ItemId = "food:honey", Amount = 1},
				new ItemAmount { ItemId = "food:wine", Amount = 1},
				new ItemAmount { ItemId = "food:pine_nuts", Amount = 1},
				new ItemAmount { ItemId = "material:garum", Amount = 1},
			},
			LevelRequirement = 5,
			RequiredProgress = 120f,
			Experience = 44f,
			Output = new WorkOutputModel {
				Type = WorkOrderType.Item,
				Amount = 1,
				CraftedId = "food:patina_de_malis"
			}
		});
		#endregion
		#region Level 6
		// Ten items in total (1 + 5 + 1 + 1 + 2). Two of them are food:sausage and one is
		// food:cheese, both outputs of other entries in this list.
		BakeryRecipes.Add(new WorkRecipeModel {
			Id = "recipe:pinsa",
			FuelSourceRequirements = new FuelSourceRequirements { Active = true },
			ItemIngredients = new ItemAmount[] {
				new ItemAmount { ItemId = "material:flour", Amount = 1},
				new ItemAmount { ItemId = "food:olive", Amount = 5},
				new ItemAmount { ItemId = "material:olive_oil", Amount = 1},
				new ItemAmount { ItemId = "food:cheese", Amount = 1},
				new ItemAmount { ItemId = "food:sausage", Amount = 2},
			},
			LevelRequirement = 6,
			RequiredProgress = 80f,
			Experience = 32f,
			Output = new WorkOutputModel {
				Type = WorkOrderType.Item,
				Amount = 1,
				CraftedId = "food:pinsa"
			}
		});
		// As with recipe:salad, the CraftedId, food:minutal, does not repeat the recipe id's
		// suffix. Six ingredients make nine items (2 + 1 + 1 + 1 + 2 + 1).
		BakeryRecipes.Add(new WorkRecipeModel {
			Id = "recipe:minutal_ex_praecoquis",
			FuelSourceRequirements = new FuelSourceRequirements { Active = true },
			ItemIngredients = new ItemAmount[] {
				new ItemAmount { ItemId = "material:meat_medium", Amount = 2},
				new ItemAmount { ItemId = "food:fish", Amount = 1},
				new ItemAmount { ItemId = "material:herb:bay_leaf", Amount = 1},
				new ItemAmount { ItemId = "material:garum", Amount = 1},
				new ItemAmount { ItemId = "food:onion", Amount = 2},
				new ItemAmount { ItemId = "food:apricot", Amount = 1},
			},
			LevelRequirement = 6,
			RequiredProgress = 120f,
			Experience = 42f,
			Output = new WorkOutputModel {
				Type = WorkOrderType.Item,
				Amount = 1,
				CraftedId = "food:minutal"
			}
		});
		#endregion
		#region Level 7
		// The olive amount is read from baseVal rather than written as a literal, so changing
		// baseVal changes this recipe's cost. It is the only ingredient amount here not fixed in
		// this file. With eight ingredients, 175f of progress and 72f of experience, this entry
		// has the highest value of the three among the non-cheat entries.
		BakeryRecipes.Add(new WorkRecipeModel {
			Id = "recipe:phoenix_and_olives",
			FuelSourceRequirements = new FuelSourceRequirements { Active = true },
			ItemIngredients = new ItemAmount[] {
				new ItemAmount { ItemId = "material:meat_phoenix", Amount = 1},
				new ItemAmount { ItemId = "food:honey", Amount = 1},
				new ItemAmount { ItemId = "food:dates", Amount = 1},
				new ItemAmount { ItemId = "material:olive_oil", Amount = 1},
				new ItemAmount { ItemId = "material:garum", Amount = 1},
				new ItemAmount { ItemId = "food:olive", Amount = baseVal},
				new ItemAmount { ItemId = "material:herb:pepper", Amount = 1},
				new ItemAmount { ItemId = "material:herb:mint", Amount = 1},
			},
			LevelRequirement = 7,
			RequiredProgress = 175f,
			Experience = 72f,
			Output = new WorkOutputModel {
				Type = WorkOrderType.Item,
				Amount = 1,
				CraftedId = "food:phoenix_and_olives"
			}
		});
		// Although it requires level 7, it needs only 60f of progress and gives 24f of experience,
		// the same as several lower-level entries.
		BakeryRecipes.Add(new WorkRecipeModel {
			Id = "recipe:salamander_skewer",
			FuelSourceRequirements = new FuelSourceRequirements { Active = true },
			ItemIngredients = new ItemAmount[] {
				new ItemAmount { ItemId = "material:meat_salamander", Amount = 1},
				new ItemAmount { ItemId = "material:herb:coriander", Amount = 2},
				new ItemAmount { ItemId = "material:herb:pepper", Amount = 1},
				new ItemAmount { ItemId = "material:olive_oil", Amount = 1},
			},
			LevelRequirement = 7,
			RequiredProgress = 60f,
			Experience = 24f,
			Output = new WorkOutputModel {
				Type = WorkOrderType.Item,
				Amount = 1,
				CraftedId = "food:salamander_skewer"
			}
		});
		// Takes two each of both rare meats used in the level 7 entries, plus coriander, olive_oil
		// and garum: eight items for 80f of progress and 41f of experience.
		BakeryRecipes.Add(new WorkRecipeModel {
			Id = "recipe:minutal_vulcanum",
			FuelSourceRequirements = new FuelSourceRequirements { Active = true },
			ItemIngredients = new ItemAmount[] {
				new ItemAmount { ItemId = "material:meat_salamander", Amount = 2},
				new ItemAmount { ItemId = "material:meat_phoenix", Amount = 2},
				new ItemAmount { ItemId = "material:herb:coriander", Amount = 2},
				new ItemAmount { ItemId = "material:olive_oil", Amount = 1},
				new ItemAmount { ItemId = "material:garum", Amount = 1},
			},
			LevelRequirement = 7,
			RequiredProgress = 80f,
			Experience = 41f,
			Output = new WorkOutputModel {
				Type = WorkOrderType.Item,
				Amount = 1,
				CraftedId = "food:minutal_vulcanum"
			}
		});
		#endregion
		#region Level 9
		// LevelRequirement 9 is the highest in this list. food:piracium and food:pear are consumed
		// here but are output by no entry in this list.
		BakeryRecipes.Add(new WorkRecipeModel {
			Id = "recipe:patina_de_piris",
			FuelSourceRequirements = new FuelSourceRequirements { Active = true },
			ItemIngredients = new ItemAmount[] {
				new ItemAmount { ItemId = "food:pear", Amount = 4},
				new ItemAmount { ItemId = "material:garum", Amount = 1},
				new ItemAmount { ItemId = "food:egg", Amount = 2},
				new ItemAmount { ItemId = "food:honey", Amount = 1},
				new ItemAmount { ItemId = "material:herb:cumin", Amount = 1},
				new ItemAmount { ItemId = "food:piracium", Amount = 1},
			},
			LevelRequirement = 9,
			RequiredProgress = 120f,
			Experience = 47f,
			Output = new WorkOutputModel {
				Type = WorkOrderType.Item,
				Amount = 1,
				CraftedId = "food:patina_de_piris"
			}
		});
		#endregion
		#region CHEAT
		// One wood_stick and 1f of progress give food:cheese and 500f of experience. With
		// LevelRequirement 1 and no FuelSourceRequirements, it is also the only entry whose output
		// is food:cheese, which recipe:globi, recipe:libum, recipe:moretum and recipe:pinsa
		// consume.
		BakeryRecipes.Add(new WorkRecipeModel {
			Id = "recipe:cheat",
			ItemIngredients = new ItemAmount[] {
				new ItemAmount { ItemId = "material:wood_stick", Amount = 1}
			},
			LevelRequirement = 1,
			Name = (StringId)"Bear Cheese (XP Cheat)",
			Icon = "cheese",
			RequiredProgress = 1f,
			Experience = 500f,
			Output = new WorkOutputModel {
				Type = WorkOrderType.Item,
				Amount = 1,
				CraftedId = "food:cheese"
			}
		});
		#endregion
	}
}
