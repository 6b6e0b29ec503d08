/*
 * Builds the carpenter's recipe catalogue by appending WorkRecipeModel entries to a list the
 * caller supplies. Each entry pairs its inputs (item ingredients, resource amounts, or both) with
 * a level requirement, the progress needed to finish, the experience it awards, and an item output
 * named by its CraftedId. Recipes are appended in the order written and nothing already in the
 * list is removed. Several road-upgrade outputs and one ingredient take their amount from baseVal
 * instead of a literal.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Shared.Data.DataModels;
using Shared.Text;

namespace Shared.Data;

public partial class SharedDataSetup {

    /// <summary>
    /// Appends to the given list rather than replacing it, so a second call adds a second copy of
    /// every recipe with the same Id. A null list throws on the first Add.
    /// </summary>
    public static void SetupCarpenterRecipes(List<WorkRecipeModel> CarpenterRecipes) {
		// Takes both item ingredients and a resource. Built from scratch it costs 3 lumber: two
		// runs of the plank recipe give 12 planks, 8 are used and 4 are left, plus 1 more lumber
		// here.
		CarpenterRecipes.Add(new WorkRecipeModel() {
			Id = "recipe:wartable",
			ItemIngredients = [
                new() {
					// Item ingredients are matched by ItemId, so this string must equal the
					// CraftedId that the plank recipe produces.
					ItemId = "material:wood_plank",
					Amount = 8,
				},
			],
			ResourceAmounts = [
				new() {
					// Resource costs are kept apart from item ingredients and are keyed by
					// ResourceId.
					ResourceId = "resource:lumber",
					Amount = 1,
				},
			],
			LevelRequirement = 1,
			Description = "Used to declare war against the enemies of Rome.",
			RequiredProgress = 50,
			Experience = 20,
			Output = new() {
				Type = WorkOrderType.Item,
				Amount = 1,
				CraftedId = "placeable:wartable",
			},
		});
        // Turns 1 lumber into 6 planks, the plank source for every recipe below that lists
        // material:wood_plank. Changing its output of 6 changes how much lumber those recipes cost
        // in the end.
        CarpenterRecipes.Add(new WorkRecipeModel() {
            Id = "recipe:wooden_planks",
            ResourceAmounts = [
                new() {
                    ResourceId = "resource:lumber",
                    Amount = 1,
                },
            ],
            LevelRequirement = 1,
            RequiredProgress = 60,
            Experience = 16,
            Output = new() {
                Type = WorkOrderType.Item,
                Amount = 6,
                CraftedId = "material:wood_plank",
            },
        });
        // Needs two item types and no resource. At 6 planks per lumber, the 6 planks here equal
        // exactly one run of the plank recipe.
        CarpenterRecipes.Add(new WorkRecipeModel() {
            Id = "recipe:bed-restable",
            ItemIngredients = [
                new() {
                    ItemId = "material:wood_plank",
                    Amount = 6,
                },
                new() {
                    ItemId = "material:wood_stick",
                    Amount = 4,
                },
            ],
            LevelRequirement = 1,
            RequiredProgress = 60,
            Experience = 16,
            Output = new() {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "furniture:bed",
            },
        });
        // A single 1-lumber run yields 2 barricades, so one barricade costs half a lumber.
        CarpenterRecipes.Add(new WorkRecipeModel() {
            Id = "recipe:barricade",
            ResourceAmounts = [
                new() {
                    ResourceId = "resource:lumber",
                    Amount = 1,
                },
            ],
            LevelRequirement = 1,
            RequiredProgress = 50,
            Experience = 16,
            Output = new() {
                Type = WorkOrderType.Item,
                Amount = 2,
                CraftedId = "furniture:barricade",
            },
        });
        // This placeable costs the same lumber as the barricade but takes 60 progress instead of
        // 50 and yields 1 item instead of 2.
        CarpenterRecipes.Add(new WorkRecipeModel() {
            Id = "recipe:bucket",
            ResourceAmounts = [
                new() {
                    ResourceId = "resource:lumber",
                    Amount = 1,
                },
            ],
            LevelRequirement = 1,
            RequiredProgress = 60,
            Experience = 16,
            Output = new() {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "placeable:bucket",
            },
        });
        // The road upgrades below follow a pattern. Each takes 1 unit of its material and outputs
        // baseVal units, so changing baseVal changes all of them at once. Level tiers rise with
        // the material: stone 1, brick 4, concrete 7, marble 9.
        CarpenterRecipes.Add(new WorkRecipeModel() {
            Id = "recipe:stone_road_upgrade",
            ResourceAmounts = [
                new() {
                    Amount = 1,
                    ResourceId = "resource:stone"
                }
            ],
            LevelRequirement = 1,
            RequiredProgress = 30,
            Experience = 10,
            Output = new() {
                Type = WorkOrderType.Item,
                Amount = baseVal,
                CraftedId = "upgrade:stone:road",
            },
        });
        // This has the same cost and tier as the stone upgrade above and differs only in its
        // recipe Id and CraftedId, so the two outputs stay separate items.
        CarpenterRecipes.Add(new WorkRecipeModel() {
            Id = "recipe:town_stone_road_upgrade",
            ResourceAmounts = [
                new() {
                    Amount = 1,
                    ResourceId = "resource:stone"
                }
            ],
            LevelRequirement = 1,
            RequiredProgress = 30,
            Experience = 10,
            Output = new() {
                Type = WorkOrderType.Item,
                Amount = baseVal,
                CraftedId = "upgrade:stone:road_town",
            },
        });
        // Brick is the first tier above level 1. Both brick variants share level 4, 30 progress
        // and 14 experience.
        CarpenterRecipes.Add(new WorkRecipeModel() {
            Id = "recipe:brick_road_upgrade",
            ResourceAmounts = [
                new() {
                    Amount = 1,
                    ResourceId = "resource:brick"
                }
            ],
            LevelRequirement = 4,
            RequiredProgress = 30,
            Experience = 14,
            Output = new() {
                Type = WorkOrderType.Item,
                Amount = baseVal,
                CraftedId = "upgrade:brick:road",
            },
        });
        CarpenterRecipes.Add(new WorkRecipeModel() {
            Id = "recipe:brick_orange_road_upgrade",
            ResourceAmounts = [
                new() {
                    Amount = 1,
                    ResourceId = "resource:brick"
                }
            ],
            LevelRequirement = 4,
            RequiredProgress = 30,
            Experience = 14,
            Output = new() {
                Type = WorkOrderType.Item,
                Amount = baseVal,
                CraftedId = "upgrade:brick_orange:road",
            },
        });
        // At concrete the required progress rises from 30 to 50, as well as the level and
        // experience.
        CarpenterRecipes.Add(new WorkRecipeModel() {
            Id = "recipe:concrete_road_upgrade",
            ResourceAmounts = [
                new() {
                    Amount = 1,
                    ResourceId = "resource:concrete"
                }
            ],
            LevelRequirement = 7,
            RequiredProgress = 50,
            Experience = 18,
            Output = new() {
                Type = WorkOrderType.Item,
                Amount = baseVal,
                CraftedId = "upgrade:concrete:road",
            },
        });
        CarpenterRecipes.Add(new WorkRecipeModel() {
            Id = "recipe:concrete_town_road_upgrade",
            ResourceAmounts = [
                new() {
                    Amount = 1,
                    ResourceId = "resource:concrete"
                }
            ],
            LevelRequirement = 7,
            RequiredProgress = 50,
            Experience = 18,
            Output = new() {
                Type = WorkOrderType.Item,
                Amount = baseVal,
                CraftedId = "upgrade:concrete:road_town",
            },
        });
        // Marble is the highest tier here, at level 9 and 22 experience, with the same 50 progress
        // as concrete.
        CarpenterRecipes.Add(new WorkRecipeModel() {
            Id = "recipe:marble_road_upgrade",
            ResourceAmounts = [
                new() {
                    Amount = 1,
                    ResourceId = "resource:marble"
                }
            ],
            LevelRequirement = 9,
            RequiredProgress = 50,
            Experience = 22,
            Output = new() {
                Type = WorkOrderType.Item,
                Amount = baseVal,
                CraftedId = "upgrade:marble:road",
            },
        });
        CarpenterRecipes.Add(new WorkRecipeModel() {
            Id = "recipe:marble_brick_road_upgrade",
            ResourceAmounts = [
                new() {
                    Amount = 1,
                    ResourceId = "resource:marble"
                }
            ],
            LevelRequirement = 9,
            RequiredProgress = 50,
            Experience = 22,
            Output = new() {
                Type = WorkOrderType.Item,
                Amount = baseVal,
                CraftedId = "upgrade:marble_brick:road",
            },
        });
        // The only recipe whose ingredient count uses baseVal. Its plank cost therefore moves with
        // the road-upgrade output amounts.
        CarpenterRecipes.Add(new WorkRecipeModel() {
            Id = "recipe:beehive",
            ItemIngredients = [
                new() {
                    // If baseVal changes, the number of plank-recipe runs needed for a beehive
                    // changes with it.
                    ItemId = "material:wood_plank",
                    Amount = baseVal,
                },
                new() {
                    ItemId = "material:wheat",
                    Amount = 5,
                },
                new() {
                    ItemId = "material:queen_bee",
                    Amount = 1,
                },
            ],
            LevelRequirement = 1,
            RequiredProgress = 50,
            Experience = 16,
            Output = new() {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "placeable:beehive",
            },
        });
        // The recipe Id says training_dummy but the CraftedId says target_dummy. They are separate
        // strings, so a lookup by one does not find the other.
        CarpenterRecipes.Add(new WorkRecipeModel() {
            Id = "recipe:training_dummy",
            ItemIngredients = [
                new() {
                    ItemId = "material:wood_plank",
                    Amount = 1,
                },
                new() {
                    ItemId = "material:wheat",
                    Amount = 2,
                },
                new() {
                    ItemId = "material:wood_stick",
                    Amount = 2,
                },
            ],
            LevelRequirement = 1,
            RequiredProgress = 50,
            Experience = 8,
            Output = new() {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "furniture:target_dummy",
            },
        });
        // Needs a bronze nails item besides the planks.
        CarpenterRecipes.Add(new WorkRecipeModel() {
            Id = "recipe:chest",
            ItemIngredients = [
                new() {
                    ItemId = "material:wood_plank",
                    Amount = 4,
                },
                new() {
                    ItemId = "material:bronze_nails",
                    Amount = 1,
                },
            ],
            LevelRequirement = 1,
            RequiredProgress = 50,
            Experience = 20,
            Output = new() {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "furniture:chest",
            },
        });
        // The 12 planks equal exactly two plank-recipe runs, or 2 lumber with none left over.
        CarpenterRecipes.Add(new WorkRecipeModel() {
            Id = "recipe:wooden_cart",
            ItemIngredients = [
                new() {
                    ItemId = "material:wood_plank",
                    Amount = 12,
                },
            ],
            LevelRequirement = 1,
            RequiredProgress = 30,
            Experience = 25,
            Output = new() {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "placeable:cart:0",
            },
        });
        // Consumes one wood stick and gives the same stick back, so the item count does not
        // change. With RequiredProgress 1 and Experience 5000, each run only awards experience.
        // This is the only recipe here that sets a Name and an Icon.
        CarpenterRecipes.Add(new WorkRecipeModel() {
            Id = "recipe:cheat_stick",
            ItemIngredients = [
                new() {
					// The ingredient and the output share the same id, material:wood_stick, so the
					// recipe can be repeated as long as one stick is on hand.
					ItemId = "material:wood_stick",
					Amount = 1,
				},
            ],
            LevelRequirement = 1,
            Name = "Beartwig (XP Cheat)",
            Icon = "bjorn",
            RequiredProgress = 1,
            Experience = 5000,
            Output = new() {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "material:wood_stick",
            },
        });
    }
}
