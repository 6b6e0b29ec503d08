namespace Shared.Models.Citizens;

/// <summary>
/// {0} in each line is replaced by the name of the requested item.
/// </summary>
public enum CitizenRequestStringId
{
    DoYouHaveAny,                   //Do you have any {0}?
    ISeemToHaveLostMy,              //I seem to have lost my {0}.
    LifeWouldBeALotEasierWithSome,  //Life would be a lot easier with some {0}.
    GodToldMeIShouldGet,            //A god told me I should get my hands on some {0}.
    TryingToGetMyHandsOn,           //I'm on the hunt for some {0}.
    IfYouRunIntoAny,                //If you run into any {0}, lemme know!
}
