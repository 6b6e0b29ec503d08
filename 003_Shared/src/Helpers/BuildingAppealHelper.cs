/*
 * Turns a building's appeal into a happiness bonus along a stepped curve, and scales a building's
 * stored maximum appeal by a stat; the two methods do not call each other.
 */
using Microsoft.Xna.Framework;
using Shared.Data;


namespace Shared.Helpers
{
    public static class BuildingAppealHelper
    {
        /// <summary>
        /// The curve holds ascending thresholds. Each step whose threshold the appeal exceeds adds
        /// the full step modifier, and the first step it does not exceed adds a share proportional
        /// to the appeal's position within that step, after which the loop stops. Example: curve
        /// [10, 30], modifier 2 and appeal 20 give 2 plus Lerp(0, 2, 10/20) = 1, so 3.
        /// </summary>
        public static float CalculateHappinessFromAppeal(
            float currentAppeal, 
            float[] buildingAppealStepCurve, 
            float buildingHappinessStepModifier)
        {
            float happinessModifier = 0;
            float previousStepThreshold = 0;
            for (var i = 0; i < buildingAppealStepCurve.Length; i++)
            {
                var currentStep = buildingAppealStepCurve[i];
                
                float currentStepThreshold = previousStepThreshold;
                previousStepThreshold = currentStep;
                
                if (currentAppeal > previousStepThreshold)
                {
                    happinessModifier += buildingHappinessStepModifier;
                    continue;
                }
                
                currentAppeal -= currentStepThreshold;
                currentStep -= currentStepThreshold;
                
                happinessModifier += MathHelper.Lerp(0, buildingHappinessStepModifier, currentAppeal / currentStep);

                break;
            }

            return happinessModifier;
        }
        
        /// <summary>
        /// Returns null if the building cannot have appeal and 0 appeal is not a valid value.
        /// </summary>
        public static float? GetMaxAppealForBuilding(string buildingDataId, float maxAppealModifierStat)
        {
            var buildingData = BuildingDataBase.GetBuildingOrMissing(buildingDataId);
            if (buildingData.MaxBuildingAppeal == 0)
                return null;
            
            return buildingData.MaxBuildingAppeal * maxAppealModifierStat;
        }
    }
}
