/*
 * Declares a chest controller subtype that adds nothing to ChestController.
 */
namespace Calratec.Entities.Controllers.LootableChestController;

public class LootableChestController : Calratec.Entities.Controllers.Other.ChestController;
