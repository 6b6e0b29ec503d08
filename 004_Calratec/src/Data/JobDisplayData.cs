/*
 * Pairs a job id with an array of work-recipe filters.
 */
using Calratec.CandideUI.Helpers;
using Calratec.CalratecUI.Helpers;

namespace Calratec.Data;

public class JobDisplayData
{
    public string JobId;
    public WorkRecipeFilter[] Filters;
}
