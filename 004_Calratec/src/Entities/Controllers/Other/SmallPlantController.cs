/*
 * Reuses BushController's behaviour unchanged and adds no members of its own.
 */
namespace Calratec.Entities.Controllers.Other;

public class SmallPlantController : BushController
{
    
}
