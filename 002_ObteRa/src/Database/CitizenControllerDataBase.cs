/*
 * Maps job ids to factories for citizen controllers and calls the matching factory on each lookup.
 */
using ObteRa.Citizens.Base;

namespace ObteRa.Database;

public static class CitizenControllerDataBase
{
    public static readonly Dictionary<string, Func<AbstractCitizenController>> JobIdToCitizenControllerMap = new();

    public static void Add(string jobId, Func<AbstractCitizenController> controllerGenerator)
    {
        // Dictionary.Add throws ArgumentException when the job id is already registered, unlike
        // the warning-based registries.
        JobIdToCitizenControllerMap.Add(jobId, controllerGenerator);
    }

    public static void Add(List<(string jobId, Func<AbstractCitizenController> controllerGenerator)> citizenControllersData)
    {
        foreach (var (jobId, controllerGenerator) in citizenControllersData)
        {
            JobIdToCitizenControllerMap.Add(jobId, controllerGenerator);
        }
    }

    /// <summary>
    /// Returns null for a null or empty job id, or one with no factory. Otherwise it calls the
    /// factory each time rather than caching the result.
    /// </summary>
    public static AbstractCitizenController? GetControllerOrNullForJob(string? jobId)
    {
        if (string.IsNullOrEmpty(jobId))
        {
            return null;
        }

        return JobIdToCitizenControllerMap.TryGetValue(jobId, out var controllerGenerator)
            ? controllerGenerator()
            : null;
    }
}
